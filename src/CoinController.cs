using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A coin label showing GamePref.getCoin(); updates count its TextValueCountTo to the new total.
/// </summary>
public class CoinController : MonoBehaviour
{
    Text text;

    void Awake()
    {
        text = GetComponentInChildren<Text>();
    }

    void Start()
    {
        text.text = GamePref.getCoin().ToString();
    }

    /// <summary>
    /// Counts to the coins after delay seconds over duration seconds; a duration of 0 sets the
    /// label at once.
    /// </summary>
    public void updateUI(int delay, float duration)
    {
        if (duration == 0)
            text.text = GamePref.getCoin().ToString();
        else
            text.GetComponent<TextValueCountTo>().newValueTo(GamePref.getCoin(), duration, delay);
    }
}
