/*
 * Each frame sets z to the source's y times 0.1, using itself when no source is given; y 20 gives
 * z 2.
 */
using UnityEngine;

public class ZDepth : MonoBehaviour {
    public Transform zDepthSource;
    void Awake () {
        if (zDepthSource == null) {
            zDepthSource = transform;
        }
    }

	void Update () {
        Helper2D.SetPosZ(transform,zDepthSource.position.y * 0.1f);
	}
}
