/*
 * Holds one time-scale request; TimeManager adds and removes requests by this object's reference.
 */
using UnityEngine;

public class TimeScale {
    public float scale;

    public TimeScale (float scale) {
        this.scale = scale;
    }
}
