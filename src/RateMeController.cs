using UnityEngine;

/// <summary>
/// The rate-me popup, opened on the top canvas when the game has one.
/// </summary>
public class RateMeController : MonoBehaviour
{
    public static void showRateMe()
    {
        if (Resources.Load<GameObject>("Rate Me") != null)
            DailyRewardController.InstantiatePopup<GameObject>("Rate Me");
    }
}
