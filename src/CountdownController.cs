using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Counts down from duration in game time, showing the time left in its Text; at zero it raises
/// onCountFinish once and stops.
/// </summary>
public class CountdownController : MonoBehaviour
{
    public float duration;
    public UnityEvent onCountFinish = new UnityEvent();

    Text text;
    float timeLeft;
    bool counting;

    /// <summary>
    /// Whole seconds rounded up, as "m:ss": 75 gives "1:15", 4.2 gives "0:05".
    /// </summary>
    public static string secondsToString(float seconds)
    {
        int s = Mathf.CeilToInt(seconds);
        return (s / 60) + ":" + (s % 60).ToString("00");
    }

    void Awake()
    {
        text = GetComponentInChildren<Text>();
    }

    void OnEnable()
    {
        resetTime(duration);
    }

    public void resetTime(float t)
    {
        duration = t;
        timeLeft = t;
        counting = true;
    }

    void Update()
    {
        if (!counting)
            return;
        timeLeft = Mathf.Max(0f, timeLeft - Time.deltaTime);
        text.text = secondsToString(timeLeft);
        if (timeLeft <= 0f)
        {
            counting = false;
            onCountFinish.Invoke();
        }
    }
}
