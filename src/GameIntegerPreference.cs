/*
 * Stores an integer in PlayerPrefs under a fixed key, falling back to defaultValue when the key is
 * missing.
 */
using UnityEngine;

public class GameIntegerPreference
{
    string name;
    /// <summary>
    /// Public, so callers can change the fallback after construction.
    /// </summary>
    public int defaultValue;
    public GameIntegerPreference(string name, int defaultValue = 0)
    {
        this.name = name;
        this.defaultValue = defaultValue;
    }

    public int getValue()
    {
        return PlayerPrefs.GetInt(name, this.defaultValue);
    }

    public void setValue(int v)
    {
        PlayerPrefs.SetInt(name, v);
        PlayerPrefs.Save();
    }
}
