using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's coin label; changedWeapon tells that a weapon or hat was bought or equipped here.
/// </summary>
public class ShopCoinController : MonoBehaviour
{
    public Text coinLabel;
    public bool changedWeapon;

    void Start()
    {
        coinLabel.text = GamePref.getCoin().ToString();
    }

    /// <summary>
    /// Counts the label to the coins over duration seconds after delay; a duration of 0 sets it at
    /// once.
    /// </summary>
    public void updateCoinUI(float duration, float delay)
    {
        if (duration == 0)
            coinLabel.text = GamePref.getCoin().ToString();
        else
            coinLabel.GetComponent<TextValueCountTo>().newValueTo(GamePref.getCoin(), duration, delay);
    }
}
