/*
 * Resets its Z rotation to zero every frame in LateUpdate, which runs after all Update calls.
 */
using UnityEngine;

public class Foot : MonoBehaviour {

    void LateUpdate () {
        Helper2D.SetEulerZ(transform, 0f);
    }
}
