/*
 * Follows the target in the game scene. Each physics step the rig eases toward the target plus
 * offset and stays above MinY unless time extension mode is on; once the target is dead it drifts
 * with decaying velocity instead. A random shake runs on a child anchor, and the rig's position is
 * passed to the scrolling background. Start places the screen-edge objects from the camera bounds,
 * and outside swipe mode the bottom edge follows the first touch. Coroutines move or zoom the
 * camera while transitioning pauses following; only MoveToTarget clears transitioning again.
 */
using UnityEngine;
using System.Collections;

public class CameraRig : Singleton<CameraRig> 
{
    /// <summary>
    /// The lowest y the rig may reach while following. SetFinishLinePos sets it 5 above the finish
    /// line.
    /// </summary>
    public float MinY { get; set; }

    // Components
    public Camera mCamera;

    // Our Focus
    public Transform target;
    // The part of the camera we'll move for shaking
    public Transform shakeAnchor;
    // The position we'll be shaking around
    Vector3 shakeTarget = Vector3.zero;
    public Vector3 offset;
    public ScrollingBackground bg;
    public bool snapToTarget;
    // These control how intense and long we shake for
    float shakeIntensity;
    float shakeFrequency;
    float shakeTimer;
    bool transitioning = false;
    public bool targetDead = false;
    Vector3 shakeStart = Vector3.zero;
    /// <summary>
    /// Drift velocity given by DeadTarget, decayed every step after the target dies.
    /// </summary>
    Vector2 velocity;

    public GameObject screenEdgeLeft;
    public GameObject screenEdgeRight;
    public GameObject screenEdgeBottom;

    /// <summary>
    /// Per-step drift multiplier: at 0.97, velocity falls to about 74% after ten steps.
    /// </summary>
    float resistance = 0.97f;

	void Start () 
    {
        Bounds camBounds = Helper2D.OrthographicBounds(mCamera);
        // Only the left edge is checked for null, so the right and bottom edges must be set
        // whenever the left one is.
        if (screenEdgeLeft != null)
        {
            // Places the edges at the left, right and bottom of the view, scaled to twice the view
            // size so they reach past the corners.
            screenEdgeLeft.transform.position = camBounds.center - new Vector3(camBounds.size.x / 2f, 0, 0);
            screenEdgeLeft.transform.localScale = new Vector3(1, camBounds.size.y * 2, 1);
            screenEdgeRight.transform.position = camBounds.center + new Vector3(camBounds.size.x / 2f, 0, 0);
            screenEdgeRight.transform.localScale = new Vector3(1, camBounds.size.y * 2, 1);
            screenEdgeBottom.transform.position = camBounds.center - new Vector3(0, camBounds.size.y / 2f, 0);
            screenEdgeBottom.transform.localScale = new Vector3(camBounds.size.x * 2, 1, 1);
        }
	}
	
    void FixedUpdate()
    {
        if (!transitioning && !targetDead)
        {
			if(snapToTarget)
			{
				transform.position = target.position;
			}
			else
			{
				// Each step closes 20% of the gap; assigning a Vector2 sets the rig's z to 0.
				transform.position = Vector2.Lerp(transform.position, target.position + offset, 0.2f);
				// Replaces the eased x with the target x, offset by the player's z rotation mapped
				// from the 95 to 265 range onto -0.5 to 0.5.
				Helper2D.SetPosX(transform, target.position.x + Helper2D.Map(Player.Instance.currentAngle.eulerAngles.z, 95, 265, -0.5f, 0.5f));
				
				if (transform.position.y < MinY && !GM.Instance.timeExtensionMode)
					Helper2D.SetPosY(transform, MinY);
			}
		}
        else if (targetDead && Player.Instance.flagsMatter)
        {
            transform.Translate(velocity * Time.deltaTime);
            velocity *= resistance;
        }
		else if(targetDead && !Player.Instance.flagsMatter)
		{
			transform.Translate(velocity * Time.deltaTime);
			// Without flagsMatter the multiplier is 0.097, so a velocity of 10 drops to 0.97 after
			// one step and stops almost at once.
			velocity *= resistance * 0.1f;
		}

        // The anchor glides from its last position to a random point within shakeIntensity over
        // shakeFrequency seconds, then picks a new point; a frequency of 0 turns the shake off.
        if (shakeFrequency > 0)
        {
            if (shakeTimer < shakeFrequency)
            {
                shakeTimer += Time.deltaTime;
                // Clamped to 1 so each leg ends exactly on shakeTarget.
                float amount = Mathf.Min(1f, shakeTimer / shakeFrequency);
                shakeAnchor.localPosition = Vector3.Lerp(shakeStart, shakeTarget, amount);
            }
            else
            {
                shakeStart = shakeAnchor.localPosition;
                shakeTarget = UnityEngine.Random.insideUnitCircle * shakeIntensity;
                shakeTimer = 0;
            }
        }

        bg.ShiftBackground(transform.position);


		if(!GM.Instance.swipeMode)
		{
	        Bounds camBounds = Helper2D.OrthographicBounds(mCamera);
	        if (Input.touchCount > 0)
	        {
	            // Puts the bottom edge 2.5 above the touch point, mapped from viewport height into
	            // the view. With a size of 14 (view height 28) and a touch at viewport y 0.5, y is
	            // 2.5 - 14 + 14 = 2.5.
	            screenEdgeBottom.transform.localPosition = new Vector3(0, 2.5f - camBounds.size.y/2f + Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position).y * camBounds.size.y, -1);
	        }
	        else
	        {
	            // With no touch, the bottom edge goes back to the bottom of the view.
	            screenEdgeBottom.transform.position = camBounds.center - new Vector3(0, camBounds.size.y / 2f, 0);
	        }
		}
    }

    public void ResetLevel()
    {
        // Snaps to the target plus offset with z 0 and resumes following after a death;
        // transitioning is left as it was.
        transform.position = (Vector2)(target.position + offset);
        targetDead = false;
    }

    public void SetShake(float intensity, float frequency)
    {
        shakeIntensity = intensity;
        shakeFrequency = frequency;
		
		// A zero frequency also recentres the anchor at once, so no shake offset is left behind.
		if(frequency == 0)
		{
			shakeStart = Vector3.zero;
			shakeTarget = Vector3.zero;
			shakeAnchor.localPosition = Vector3.zero;
		}
    }

    public void SetFinishLinePos(float y)
    {
        MinY = y + 5;
    }

    /// <summary>
    /// Pauses following, eases to the target plus offset with SineInOut, then resumes following.
    /// </summary>
    public IEnumerator MoveToTarget(float duration = 0.8f)
    {
        transitioning = true;
		Vector2 t = target.position + offset;
        yield return StartCoroutine(Auto.MoveTo(transform, t, duration, EaseType.SineInOut));
        transitioning = false;
    }

    /// <summary>
    /// Leaves transitioning true when the move ends, so following stays paused until MoveToTarget
    /// runs.
    /// </summary>
    public IEnumerator MoveToTransform(Transform t, float duration)
    {
        transitioning = true;
        Vector2 target = t.position;
        yield return StartCoroutine(Auto.MoveTo(transform, target, duration, EaseType.SineInOut));
    }

    public IEnumerator MoveToPosition(Vector3 pos, float duration)
    {
        transitioning = true;
        // z is forced to 0 so the rig stays in its plane; transitioning stays true afterwards.
        pos.z = 0;
        yield return StartCoroutine(Auto.MoveTo(transform, pos, duration, EaseType.SineInOut));
    }

    public IEnumerator ZoomTo(float size, float duration)
    {
        float t = 0;
        float startSize = mCamera.orthographicSize;
        Easer ease = Ease.FromType(EaseType.SineInOut);
        // With a duration of 0 the loop is skipped and the size is set straight away.
        while (t < duration)
        {
            t += Time.deltaTime;
            mCamera.orthographicSize = Mathf.Lerp(startSize, size, ease(t / duration));
            yield return 0;
        }
        // t can pass duration on the last frame, so the size is set exactly here.
        mCamera.orthographicSize = size;
    }

    public void DeadTarget(Vector2 v)
    {
        velocity = v;
        targetDead = true;
    }

    public bool IsTransitioning()
    {
        return transitioning;
    }

    public void SetDefaultZoom()
    {
        // Restores the default orthographic size of 14.
        mCamera.orthographicSize = 14;
    }
}
