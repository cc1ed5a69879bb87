/*
 * Shows the time until the next event as HH:MM:SS and refreshes it once a second while the
 * component is enabled.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DailyRaceTimer : MonoBehaviour {
    Text text;

    void Awake() {
        text = GetComponent<Text>();
    }
    void OnEnable() {
        // The coroutine is started by name so that the string StopCoroutine in OnDisable can halt
        // it.
        StartCoroutine("UpdateTimer");
    }
    void OnDisable() {
        StopCoroutine("UpdateTimer");
    }

    IEnumerator UpdateTimer()
    {
        while(true){
            TimeSpan ts = TimeSpan.FromSeconds(Singleton<SocialManager>.Instance.SecondsUntilNextEvent());

            // Only the Hours component is shown, so whole days are dropped: 90000 seconds displays
            // as 01:00:00.
            text.text = ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
            yield return new WaitForSeconds(1f);
        }
    }
}
