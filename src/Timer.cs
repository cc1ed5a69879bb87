/*
 * Exposes Beep, which plays the timer beep through the SoundManager singleton.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
    public void Beep () {
        Singleton<SoundManager>.Instance.TimerBeep();
    }
}
