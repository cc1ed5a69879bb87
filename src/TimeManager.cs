/*
 * Combines any number of requested time scales into Unity's global time each LateUpdate, using the
 * smallest one and never more than 1, and scales the physics step by the same factor. Callers keep
 * the TimeScale returned by AddScale and hand it back to RemoveScale; Pause and Resume manage one
 * zero scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeManager : Singleton<TimeManager> {
    // Singleton
    private float baseFixedTime;
    private TimeScale pauseScale;
    List<TimeScale> currentScales = new List<TimeScale>();

	// Use this for initialization
	void Start () {
		// Read before any scaling, so later fixed steps are always derived from the unscaled
		// value.
		baseFixedTime = Time.fixedDeltaTime;
	}
	void LateUpdate () {
	    SetTimeScale();
	}

    public static TimeScale AddScale (float scale) {
        TimeScale newScale = new TimeScale(scale);
        Singleton<TimeManager>.Instance.currentScales.Add(newScale);
        return newScale;
    }

    public static void RemoveScale (TimeScale scale) {
        Singleton<TimeManager>.Instance.currentScales.Remove(scale);
    }

    public void Pause () {
        pauseScale = AddScale(0);
    }

    public void Resume () {
        if (pauseScale != null) {
            RemoveScale(pauseScale);
            pauseScale = null;
        }
    }

    void SetTimeScale () {
	    float timeScale = 1;
	    foreach (TimeScale scale in currentScales) {
		    // Scales 0.5 and 0.2 give 0.2; values above 1 never win, and an empty list gives 1.
		    if (scale.scale < timeScale) {
			    timeScale = scale.scale;
		    }
	    }
	    Time.timeScale = timeScale;
        Time.fixedDeltaTime = timeScale * baseFixedTime;
    }
	
	void OnDisable () {
		// Restores normal speed and the base physics step when this manager is disabled.
		Time.timeScale = 1;
		Time.fixedDeltaTime = baseFixedTime;
	}
}
