/*
 * Calls Recycle on this object once it is more than 20 units above the main camera, first setting
 * any TrailRenderer's time to -1.
 */
using UnityEngine;

public class RecycleOnLeaveScreen : MonoBehaviour {
	
	void Update () 
    {
        if (Camera.main != null)
        {
            if (transform.position.y > Camera.main.transform.position.y + 20f)
            {
                TrailRenderer trail = GetComponent<TrailRenderer>();
                if (trail != null)
                {
                    trail.time = -1f;
                }

                if (gameObject != null)
                {
                    gameObject.Recycle();
                }   
            }
        }
	}
}
