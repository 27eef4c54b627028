/*
 * Waits `time` seconds of unscaled real time after Start, fires onTimeFinished, then removes only
 * this component and leaves its GameObject in place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DelayCallback : MonoBehaviour
{
    public float time = 1;
    public UnityEvent onTimeFinished = new UnityEvent();
    // Use this for initialization
    void Start()
    {
        StartCoroutine(callback(time));
    }

    IEnumerator callback(float t)
    {
        yield return new WaitForSecondsRealtime(t);
        onTimeFinished.Invoke();
        Destroy(this);
    }
}
