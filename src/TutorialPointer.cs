/*
 * Resets world z rotation to zero after each frame's updates, keeping it upright whatever rotates
 * its parent.
 */
using UnityEngine;

public class TutorialPointer : MonoBehaviour {
    void LateUpdate () {
        Helper2D.SetEulerZ(transform,0);
    }
}
