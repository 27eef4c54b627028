/*
 * Records daily rewards in PlayerPrefs: a key named after today's date marks today as rewarded,
 * and a counter under rewardDayID grows by one on the first claim each day.
 */
using UnityEngine;
using System;

public static class DailyRewardPref {
    static string rewardFormat = "todayReward";
    static string rewardDayID = "todayRewardDayID";

    public static bool isTodayRewarded() {
        string todayKey = DateTime.Now.ToString("dd/MM/yyyy");
        if(PlayerPrefs.HasKey(todayKey)) {
            return true;
        } else {
            return false;
        }
    }
    public static void setTodayRewarded() {
        string todayKey = DateTime.Now.ToString("dd/MM/yyyy");
        if(!PlayerPrefs.HasKey(todayKey)) {
            setDayID(getDayID() + 1);
            PlayerPrefs.SetInt(todayKey, 1);
            PlayerPrefs.Save();
        }
    }

    public static int getDayID() {
        string todayKey = DateTime.Now.ToString("dd/MM/yyyy");
        var val = 0;
        if(PlayerPrefs.HasKey(todayKey)) {
            // After today's claim the counter is one ahead, so subtracting one keeps the same ID
            // all day: 3 before claiming, 4 stored, 3 read.
            val = PlayerPrefs.GetInt(rewardDayID, 0) - 1;
        } else {
            val = PlayerPrefs.GetInt(rewardDayID, 0);
        }
        return val;
    }

    static void setDayID(int val) {
        PlayerPrefs.SetInt(rewardDayID, val);
        PlayerPrefs.Save();
    }
}
