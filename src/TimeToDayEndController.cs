/*
 * Refreshes a countdown to local midnight once a second and writes hours, minutes and seconds into
 * the first child Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TimeToDayEndController : MonoBehaviour {
    Text text;

    Text myText {
        get {
            if(text == null) {
                text = GetComponentInChildren<Text>();
            }
            return text;
        }
    }

    void Start() {
        InvokeRepeating("UpdateView", 0, 1);
    }

    public void UpdateView() {
        if(!gameObject.activeInHierarchy) { return; }

        var tomorrow = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(1);
        var now = DateTime.Now;
        var duration = tomorrow.Subtract(now);
        
        // Days is dropped and hours are unpadded, so at 22:59:30 the text reads 1:00:30.
        myText.text = string.Format("{0:D}:{1:D2}:{2:D2}", duration.Hours, duration.Minutes, duration.Seconds);
    }
}
