/*
 * Keeps one lazily created list with two achievement rows: high score as type 0 and weapon kills
 * as type 1. Each achievement is a ScriptableObject made in code with a name, a coin reward and a
 * kill target. That name also keys its saved progress, because ArchievementInterface builds its
 * preference keys from it.
 */
using UnityEngine;

/// <summary>
/// The achievements shown in the popup, one row each; type groups the rows.
/// </summary>
public class ArchievementList
{
    public class ArchievementEntry
    {
        public int type;
        public ArchievementInterface archievementInterface;
    }

    /// <summary>
    /// Static, so it is set before any instance exists, and the first row of every list refers to
    /// this same object.
    /// </summary>
    public static HighScoreArchievement ACHIEVEMENT_HIGH_SCORE = create<HighScoreArchievement>("Achievement_HighScore", 500, 3);

    static ArchievementList instance;
    public static ArchievementList getInstance()
    {
        if (instance == null)
        {
            instance = new ArchievementList();
        }
        return instance;
    }

    public ArchievementEntry[] archievementList = new ArchievementEntry[]
    {
        new ArchievementEntry { type = 0, archievementInterface = ACHIEVEMENT_HIGH_SCORE },
        new ArchievementEntry { type = 1, archievementInterface = create<UseWeaponKillEnemyArchievement>("Achievement_UseWeaponKillEnemy", 1000, 10) },
    };

    static T create<T>(string name, int rewardCoin, int numberKill) where T : ArchievementInterface
    {
        T a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        a.rewardCoin = rewardCoin;
        a.NumberKill = numberKill;
        return a;
    }
}
