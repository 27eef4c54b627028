using System;
using UnityEngine;

/// <summary>
/// The player's online record, kept as JSON in PlayerPrefs. The records server is not part of the
/// project: its answer is the saved record, or a new empty one.
/// </summary>
public static class FOnPlayerRecord
{
    static string prefKey = "OnlinePlayerRecord";

    [Serializable]
    public class Records
    {
        public int win, draw, lose, mwin, kills, headshot;
        public float best_survival_time;
        public int best_countdown_score;
    }

    public static void saveRecord(Records record)
    {
        PlayerPrefs.SetString(prefKey, JsonUtility.ToJson(record));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the saved record, or null when none is saved; the server's answer comes through
    /// callback.
    /// </summary>
    public static Records requestPlayerRecord(Action<Records> callback)
    {
        Records saved = null;
        if (PlayerPrefs.HasKey(prefKey))
        {
            saved = JsonUtility.FromJson<Records>(PlayerPrefs.GetString(prefKey));
        }
        callback(saved ?? new Records());
        return saved;
    }
}
