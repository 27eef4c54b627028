/*
 * Animates a UI Text from its current number to a target over a set time using unscaled time, so
 * it keeps running while Time.timeScale is zero. newValueTo starts a coroutine that waits for the
 * delay and then sets the target. Update then moves the value each frame, writes the text at most
 * every 0.025 seconds, and ends on the exact target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TextValueCountTo : MonoBehaviour
{
    Text text;
    float currentTime = 0;
    float currentValue;
    int toValue;

    float speed; 

    float clockT;

    float updateValueTime = 0.025f;

    // Use this for initialization
    void Start () {

        text = GetComponent<Text> ();

    }

    // Update is called once per frame
    void Update () {

        // speed starts at 0, so nothing animates until _newValueTo has set a target.
        if (clockT < speed) {
            clockT += Time.unscaledDeltaTime;

            if (clockT >= speed) {
                currentValue = toValue;
                text.text = toValue.ToString ();

            } else {
                float distance = toValue - currentValue;
                float remainTime = speed - clockT;

                // Each frame covers the share of the remaining gap equal to its share of the
                // remaining time; e.g. a distance of 100 with 0.5 s left and a 0.05 s frame adds
                // 10.
                currentValue += distance * (Time.unscaledDeltaTime / remainTime);

                currentTime += Time.unscaledDeltaTime;
                if (currentTime > updateValueTime) {
                    currentTime -= updateValueTime;
                    text.text = ((int) currentValue).ToString ();
                }
            }

        }

    }

    public void newValueTo (int value, float speed = 0.65f, float delay = 0f) {
        StartCoroutine (_newValueTo (value, speed, delay));
    }
    public IEnumerator _newValueTo (int value, float speed = 0.65f, float delay = 0f) {
        yield return new WaitForSecondsRealtime(delay);
        this.speed = speed;
        clockT = 0;
        toValue = value;
        currentTime = 0;
        // The start value is parsed from the label, so the text must hold an integer when the
        // delay ends, or int.Parse throws.
        currentValue = int.Parse (text.text);
    }
}
