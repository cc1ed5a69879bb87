/*
 * Sets z to y times 0.1 at Start and again whenever Refresh is called.
 */
using UnityEngine;

public class ZDepthStatic : MonoBehaviour {
    void Start () {
        Helper2D.SetPosZ(transform,transform.position.y * 0.1f);
	}

    public void Refresh () {
        Helper2D.SetPosZ(transform,transform.position.y * 0.1f);
	}
}
