/*
 * Follows the target on the map. Each physics step the rig eases toward the target plus offset and
 * is always clamped above MinY; after DeadTarget it drifts with decaying velocity. A random shake
 * runs on a child anchor, and the position is passed to the scrolling background. Start places the
 * screen edges once, sized exactly to the view, and they are not moved afterwards. MoveToTarget
 * pauses following during a fixed 0.8 second eased move.
 */
using UnityEngine;
using System.Collections;

//Inherits from singleton class
public class CameraRigMap : Singleton<CameraRigMap> 
{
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
	bool targetDead = false;
	Vector3 shakeStart = Vector3.zero;
	Vector2 velocity;
	
	public GameObject screenEdgeLeft;
	public GameObject screenEdgeRight;
	public GameObject screenEdgeBottom;
	
	float resistance = 0.97f;

	
	void Start () 
	{
		Bounds camBounds = Helper2D.OrthographicBounds(mCamera);
		if (screenEdgeLeft != null)
		{
			screenEdgeLeft.transform.position = camBounds.center - new Vector3(camBounds.size.x / 2f, 0, 0);
			// Edges are scaled to exactly the view size here, not doubled.
			screenEdgeLeft.transform.localScale = new Vector3(1, camBounds.size.y, 1);
			screenEdgeRight.transform.position = camBounds.center + new Vector3(camBounds.size.x / 2f, 0, 0);
			screenEdgeRight.transform.localScale = new Vector3(1, camBounds.size.y, 1);
			screenEdgeBottom.transform.position = camBounds.center - new Vector3(0, camBounds.size.y / 2f, 0);
			screenEdgeBottom.transform.localScale = new Vector3(camBounds.size.x, 1, 1);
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
				// Each step closes 20% of the gap; assigning a Vector2 sets z to 0.
				transform.position = Vector2.Lerp(transform.position, target.position + offset, 0.2f);
				
				// Keeps the view from going below MinY, which SetFinishLinePos puts 5 above the
				// finish line.
				if (transform.position.y < MinY)
					Helper2D.SetPosY(transform, MinY);
			}
		}
		else if (targetDead)
		{
			// The drift slows by 0.97 per step, so a velocity of 10 becomes 9.7, then 9.41.
			transform.Translate(velocity * Time.deltaTime);
			velocity *= resistance;
		}
		
		if (shakeFrequency > 0)
		{
			// Each shake leg moves the anchor toward a random point within shakeIntensity over
			// shakeFrequency seconds, then a new point is chosen.
			if (shakeTimer < shakeFrequency)
			{
				shakeTimer += Time.deltaTime;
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
	}
	
	public void ResetLevel()
	{
		// Snaps to the target plus offset with z 0 and clears the dead state so following resumes.
		transform.position = (Vector2)(target.position + offset);
		targetDead = false;
	}
	
	public void SetShake(float intensity, float frequency)
	{
		shakeIntensity = intensity;
		shakeFrequency = frequency;
		
		// A zero frequency recentres the anchor at once, so no shake offset is left.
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
	/// transitioning stays true for the whole move, which stops FixedUpdate from following
	/// meanwhile.
	/// </summary>
	public IEnumerator MoveToTarget()
	{
		transitioning = true;
		Vector2 t = target.position + offset;
		yield return StartCoroutine(Auto.MoveTo(transform, t, 0.8f, EaseType.SineInOut));
		transitioning = false;
	}
	
	public void DeadTarget(Vector2 v)
	{
		velocity = v;
		targetDead = true;
	}
}
