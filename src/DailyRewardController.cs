/*
 * Shows a seven-day reward popup and pays out the reward for the current day. checkDailyReward
 * opens the "Daily Reward" prefab only if today is unrewarded and the day index is below 7. The
 * popup ticks the current day, and CollectButton grants that day's items and coins once, marks the
 * day rewarded, hides the popup and refreshes coin displays.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardController : MonoBehaviour
{
    public Popup popup;
    public Transform collectButton;
    public DailyRewardItemController[] items;
    // Start is called before the first frame update
    void Start()
    {
        UpdateUI();
    }

    public  static void checkDailyReward()
    {
        var day = DailyRewardPref.getDayID();

        // Days 0 to 6 match the cases in applyReward; from day 7 on no popup opens.
        if(!DailyRewardPref.isTodayRewarded() && day < 7)
        {
            InstantiatePopup<DailyRewardController>("Daily Reward");
        }
        else
        {
            
        }
    }

    public static T  InstantiatePopup<T>(string name) where T : UnityEngine.Object
    {
    // Parents the loaded prefab to the canvas with the highest sortingOrder; a missing Canvas or
    // resource makes Instantiate fail.
    var canvases = FindObjectsOfType<Canvas>()
        .OrderBy(c => c.sortingOrder)
        .LastOrDefault();

      var prefab =  Resources.Load<T>(name);
      T canvasObj = Instantiate(prefab, canvases.transform, false);

      return canvasObj;
    }

    private void UpdateUI()
    {
        var day = DailyRewardPref.getDayID();
        var isRewarded = DailyRewardPref.isTodayRewarded();

        // Only the item at the day index shows a tick; every other item shows its day text. For
        // day 2, items 0, 1, 3 and later show text and item 2 shows the tick.
        for(var i = 0; i < items.Length; i ++)
        {
            if(i < day)
            {
                items[i].setTick(false);
            }
            else if(i == day)
            {
                items[i].setTick(true);
            }
            else
            {
                items[i].setTick(false);
            }
        }
    }

    public void CollectButton()
    {
        var day = DailyRewardPref.getDayID();
        var isRewarded = DailyRewardPref.isTodayRewarded();

        if(! isRewarded )
        {
            applyReward(day );
            DailyRewardPref.setTodayRewarded();

            this.popup.hide();
        }

        // Logged on every press, including presses after today's reward was already taken.
        FirebaseAnalytics.LogEvent("dailyrewarded_" + day);
    }

    private static void applyReward(int day )
    {
        // A day outside 0 to 6 grants nothing. Day 5, for example, grants one health item, two
        // shields and 300 coins.
        switch(day)
        {
            case 0:
            applyReward(0,0,0,0, 100);
            break;
            case 1:
            applyReward(0,2,0,0, 0);
            break;
            case 2:
            applyReward(0,0,1,1, 0);
            break;
            case 3:
            applyReward(0,1,1,0, 200);
            break;
            case 4:
            applyReward(0,0,2,0, 300);
            break;
            case 5:
            applyReward(1,0,2,0, 300);
            break;
            case 6:
            applyReward(2,0,2,0, 500);
            break;
        }

    
    }

    private static void applyReward(int health, int superDamage, int shield, int freeze, int coin)
    {
        // Zero or negative counts are skipped, so each reward row adds only the items it lists.
        if(health > 0)
        {
            ItemPref.addHealthItem(health);
        }
        if(superDamage > 0)
        {
            ItemPref.addSuperDamageItem(superDamage);
        }
        if(shield > 0)
        {
            ItemPref.addShieldItem(shield);
        }
        if(freeze > 0)
        {
            ItemPref.addFreezeItem(freeze);
        }
        if(coin > 0)
        {
            GamePref.addCoin(coin);
        }

        // Refreshes every CoinController in the scene so the new coin total is shown.
        var coinControllers = FindObjectsOfType<CoinController>();
        foreach(var coinController in coinControllers)
        {
            coinController.updateUI(0, 0.6f);
        }
    }
}
