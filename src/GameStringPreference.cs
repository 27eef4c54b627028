/*
 * Stores a string in PlayerPrefs under a fixed key; a missing key returns the default, null unless
 * given.
 */
using UnityEngine;

public class GameStringPreference
{
    string name;
    string defaultValue;

    public GameStringPreference(string name, string defaultValue = null)
    {
        this.name = name;
        this.defaultValue = defaultValue;
    }

    public string getValue()
    {
        return PlayerPrefs.GetString(name, this.defaultValue);
    }

    public void setValue(string s)
    {
        // Save flushes each write to disk at once.
        PlayerPrefs.SetString(name, s);
        PlayerPrefs.Save();
    }
}
