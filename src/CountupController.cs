using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts up from zero in game time after resetTime, up to its finish time, showing the time in
/// text.
/// </summary>
public class CountupController : MonoBehaviour
{
    public Text text;

    float time;
    float finishTime;
    bool counting;

    public void resetTime(float finishTime)
    {
        this.finishTime = finishTime;
        time = 0;
        counting = true;
    }

    public void stopCount()
    {
        counting = false;
    }

    void Update()
    {
        if (!counting)
            return;
        time = Mathf.Min(time + Time.deltaTime, finishTime);
        text.text = CountdownController.secondsToString(time);
    }
}
