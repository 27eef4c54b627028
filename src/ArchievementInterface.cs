using System;
using UnityEngine;

/// <summary>
/// One achievement: reach NumberKill to claim rewardCoin once a day. Progress and the claim day
/// are kept in preferences keyed by the object's name.
/// </summary>
public abstract class ArchievementInterface : ScriptableObject
{
    public int rewardCoin;
    public int NumberKill;

    public abstract string description();
    public abstract void resetArchievement();

    [NonSerialized]
    GameIntegerPreference m_currentKill;
    public GameIntegerPreference CurrentKill
    {
        get
        {
            if (m_currentKill == null)
            {
                m_currentKill = new GameIntegerPreference(name + ".current", 0);
            }
            return m_currentKill;
        }
    }

    [NonSerialized]
    GameStringPreference m_pickedDay;
    GameStringPreference pickedDay
    {
        get
        {
            if (m_pickedDay == null)
            {
                m_pickedDay = new GameStringPreference(name + ".picked", string.Empty);
            }
            return m_pickedDay;
        }
    }

    static string today
    {
        get { return DateTime.Now.ToString("dd/MM/yyyy"); }
    }

    public bool isPickedRewardToday()
    {
        return pickedDay.getValue() == today;
    }

    /// <summary>
    /// Claims the reward: grants the coins (the coin labels count to them), marks today and starts
    /// the next round from 0.
    /// </summary>
    public void setPicked()
    {
        GamePref.addCoin(rewardCoin);
        foreach (var coinController in FindObjectsOfType<CoinController>())
        {
            coinController.updateUI(0, 0.6f);
        }
        pickedDay.setValue(today);
        CurrentKill.setValue(0);
        resetArchievement();
    }
}
