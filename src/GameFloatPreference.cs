/*
 * Stores a float in PlayerPrefs under a fixed key, falling back to the default when the key is
 * missing.
 */
using UnityEngine;

public class GameFloatPreference
{
    string name;
    float defaultValue;
    public GameFloatPreference(string name, float defaultValue = 0)
    {
        this.name = name;
        this.defaultValue = defaultValue;
    }

    public float getValue()
    {
        return PlayerPrefs.GetFloat(name, this.defaultValue);
    }

    public void setValue(float v)
    {
        // Save writes to disk on every set instead of waiting for application exit.
        PlayerPrefs.SetFloat(name, v);
        PlayerPrefs.Save();
    }
}
