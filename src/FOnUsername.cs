/*
 * Keeps an online username and a 12-character player ID in PlayerPrefs, saving after each write;
 * the ID is loaded once into a static cache and generated only when none is stored.
 */
using System;
using UnityEngine;
using System.Linq;

public static class FOnUsername
{

    private static string usernameKey = "OnlineUsername";

    public static string getUsername()
    {
        return PlayerPrefs.GetString(usernameKey, String.Empty);
    }

    public static void setUsername(string input)
    {
        PlayerPrefs.SetString(usernameKey, input);
        PlayerPrefs.Save();
    }

    private static string cachedId;
    public static string userID
    {
        get
        {
            if (cachedId == null)
            {
                cachedId = PlayerPrefs.GetString(usernameKey + "ID", null);
            }
            if (cachedId == null || cachedId.Length == 0)
            {
                // Each of the 12 alphabet copies yields one character at Random.Range(0, 36),
                // whose integer upper bound is exclusive, so indices 0 to 35 are possible.
                cachedId = new string(
                    Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", 12)
                        .Select(chars => chars[UnityEngine.Random.Range(0, chars.Length)]).ToArray()
                );
                // Saving under the username key plus "ID" lets later sessions reuse this ID.
                PlayerPrefs.SetString(usernameKey + "ID", cachedId);
                PlayerPrefs.Save();
            }
            return cachedId;
        }
    }
}
