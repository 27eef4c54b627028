using System.Collections;
using UnityEngine;

/// <summary>
/// Opens the sale popup delay seconds (real time) after it starts, when the game has one.
/// </summary>
public class SalePopupShowDelay : MonoBehaviour
{
    public float delay;

    void Start()
    {
        StartCoroutine(show());
    }

    IEnumerator show()
    {
        yield return new WaitForSecondsRealtime(delay);
        if (Resources.Load<GameObject>("Sale Popup") != null)
            DailyRewardController.InstantiatePopup<GameObject>("Sale Popup");
    }
}
