/*
 * Stores a boolean in PlayerPrefs under a fixed key as the integer 1 or 0.
 */
using UnityEngine;

public class GameBooleanPreference
{
    private string name;
    private bool defaultValue;

    public GameBooleanPreference(string name, bool defaultValue = false)
    {
        this.name = name;
        this.defaultValue = defaultValue;
    }

    public bool getValue()
    {
        // The default applies only when the key is missing; any stored value other than 1 reads as
        // false.
        return PlayerPrefs.GetInt(name, this.defaultValue ? 1 : 0) == 1;
    }

    public void setValue(bool b )
    {
        PlayerPrefs.SetInt(name, b ? 1 :0);
        PlayerPrefs.Save();
    }
}
