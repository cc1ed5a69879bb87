/*
 * Drives the skier each physics step. Touch or arrow-key input sets a target heading, and the
 * actual heading turns toward it at a rate that depends on the surface. Velocity is then
 * accelerated and damped, and the skis, arms, body texture, hat, particles, ski sounds and camera
 * shake are all posed from how far the heading lags the target. Outside a running race,
 * FixedUpdate instead skids the skier to a stop, drifts a crashed skier, or waits for a start
 * gesture that calls GM.Instance.StartRace. The public HitObstacle, MissFlag and HitCliff methods
 * set the shared hitObstacle, missedFlag and falling flags that FixedUpdate branches on, and they
 * start coroutines; ResetLevel restores every flag and the straight-down pose. StartStorm runs
 * rain and lightning separately from movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SRVR;

public class Player : Singleton<Player>
{
	/// <summary>
	/// Movement in units per second, applied with transform.Translate in the player's local space
	/// after being multiplied by boost.
	/// </summary>
	public Vector2 velocity;

	public ParticleSystem leftSkiParticles;
	public Transform leftSkiParticleAnchor;

	public ParticleSystem rightSkiParticles;
	public Transform rightSkiParticleAnchor;

	public ParticleSystem landingParticles;
	public ParticleSystem skidParticles;
	public ParticleSystem jumpSpecialParticles;

	[HideInInspector]
	public TrailRenderer trail;

	public Collider2D skiCollider;

	public Quaternion currentAngle
	{
		get {
			return angle;
		}
	}

	public Transform leftSki;
	public Transform rightSki;

	public Transform leftArm;
	public Transform leftArmOffset;
	public SpriteRenderer leftArmHand;
	public SpriteRenderer leftArmPole;

	public Transform rightArm;
	public Transform rightArmOffset;
	public SpriteRenderer rightArmHand;
	public SpriteRenderer rightArmPole;

	public Renderer bodyRenderer;
	public HatRenderer hatRenderer;

	public SpriteRenderer leftFoot;
	public SpriteRenderer rightFoot;

	public SpriteRenderer leftSkiSprite;
	public SpriteRenderer rightSkiSprite;

	public Transform shadow;
	public Transform cameraTarget;

	public TrailRenderer trailPrefab;
	public Vector3 trailPos;

	public BodyDefinition defaultBody;
	public GearDefinition defaultGear;
	public HatDefinition defaultHat;

	/// <summary>
	/// Captured in Start from the first trail so that ResetTrail can restore it after a trail's
	/// time has been forced to -1.
	/// </summary>
	float defaultTrailTime;
	/// <summary>
	/// Read in Start before the ski emitters are zeroed, and used as the base for the speed- and
	/// turn-based emission rates.
	/// </summary>
	float defaultEmissionRate;

	/// <summary>
	/// Current heading. A z rotation of 180 turns the up vector (0,1,0) into (0,-1,0), so this
	/// value starts as straight downhill; targetAngle is where input wants the heading to go.
	/// </summary>
	Quaternion angle = Quaternion.Euler(0, 0, 180);
	Quaternion targetAngle = Quaternion.Euler(0, 0, 180);

	Quaternion straightDown = Quaternion.Euler(0, 0, 180);

	public float acceleration;

	public Transform skis;
	public Transform body;

	[HideInInspector]
	public bool canStart = true;

	public bool stoppedMoving;

	TimeScale timeScale;

	/// <summary>
	/// Swipe anchor. It moves only when a swipe direction is committed, while realLastTouchPos
	/// follows every Moved sample.
	/// </summary>
	Vector2 lastTouchPos;
	Vector2 realLastTouchPos;

	bool movedThisTouch;

	float prevTouchAngle;

	[HideInInspector]
	public bool swipeMode = false;

	int directionChangesThisTouch;

	/// <summary>
	/// Per-step velocity multiplier while skidding to a stop. skidCurr is set back to skidStart at
	/// each race start and drops by skidInc every fixed step.
	/// </summary>
	float skidStart = 1f;
	float skidInc = 0.01f;
	float skidCurr = 1f;

	[HideInInspector]
	public bool hitObstacle;

	public bool missedFlag;

	public bool cantReallyStart;

	/// <summary>
	/// Set only by a touch that begins while waiting to start, so a touch already held from before
	/// the reset cannot start a swipe-mode race.
	/// </summary>
	bool newTouchStarted = false;

	[HideInInspector]
	public bool onIcyGround = false;
	[HideInInspector]
	public bool onDeepSnow= false;

	public Animator flashAnimator;
	
	public bool falling;

	/// <summary>
	/// fallSpeed rises by fallAcceleration per second while falling. HitCliff sets it to -2 first,
	/// so the skier hops up for about 2/30 ≈ 0.07 s before descending.
	/// </summary>
	float fallAcceleration = 30f;
	float fallSpeed = 5f;
	float maxFallSpeed = 100f;

	public ParticleSystem stormRain;

	/// <summary>
	/// Holds every trail ever spawned, including trails detached at cliffs, so ResetLevel can still
	/// reach them after trail has been nulled.
	/// </summary>
	public List<TrailRenderer> trailRendererList = new List<TrailRenderer>();

	public GameObject bloodPool;

	public Transform centreTransform;

	/// <summary>
	/// Total drop of the current fall, summed over chained cliffs. Land uses it to scale speed
	/// loss, the camera dip and the particle count.
	/// </summary>
	float fallHeight;

	/// <summary>
	/// Speed multiplier that grows slowly at high speed and falls back quickly below it; see
	/// FixedUpdate.
	/// </summary>
	public float boost = 1f;

	/// <summary>
	/// Read once when StormCoroutine starts. StartStorm restarts the coroutine, so a new size takes
	/// effect.
	/// </summary>
	float stormSize = 1f;

	public bool flagsMatter = true;

	void Awake()
	{
		// Registers a time scale of 1 that FixedUpdate later lowers for slow motion during sharp
		// turns and falls.
		timeScale = TimeManager.AddScale(1);

		trailPrefab.CreatePool (2);
	}

	void Start()
	{
		// The trail must be spawned before defaultTrailTime is read from it a few lines below.
		trail = trailPrefab.Spawn(transform, trailPos);
		trailRendererList.Add(trail);

		// This must run before the emitters are zeroed, or the default rate would be read as 0.
		defaultEmissionRate = leftSkiParticles.emissionRate;
		defaultTrailTime = trail.time;

		// Starting stays possible only because canStart begins true; ResetLevel clears it and
		// relies on this same delayed CanStart call to turn it back on.
		Invoke("CanStart", 0.1f);

		leftSkiParticles.emissionRate = 0;
		rightSkiParticles.emissionRate = 0;

		skis.localRotation = angle;

		SetHat(InventoryManager.Instance.GetHatWithID(InventoryManager.Instance.currHat));
		SetBody(InventoryManager.Instance.GetBodyWithID(InventoryManager.Instance.currBody));
		SetGear(InventoryManager.Instance.GetGearWithID(InventoryManager.Instance.currGear));

		SetSkidStance();
	}

	void FixedUpdate()
	{
		// The first branch is the active race; the second handles the finish or a missed flag; the
		// last covers a crash or waiting to start.
		if(GM.Instance.raceStarted && !GM.Instance.raceComplete && !hitObstacle)
		{
			// A missed flag normally stops steering. In time-extension mode a fall still in
			// progress keeps running, so the skier can land.
			if(!missedFlag || (GM.Instance.timeExtensionMode && falling))
			{	
				stoppedMoving = false;

				// boost climbs when speed squared is above 120 (a speed of about 11). At 1/16 per
				// second, going from 1 to 1.2 takes 3.2 s; below that speed it drops at 3 per
				// second.
				if(velocity.sqrMagnitude > 120 && boost < 1.2f)
				{
					boost += Time.deltaTime/16;
				}
				else if(velocity.sqrMagnitude < 120 && boost > 1)
				{
					boost -= Time.deltaTime*3;
				}

				// If the skier is more than 100 units to either side of the next pole, it counts
				// as a miss. With flagsMatter off, this becomes a crash at the skier's own
				// position.
				if(Mathf.Abs(GM.Instance.nextPole.transform.position.x - shadow.transform.position.x) > 100f) 
				{
					SocialManager.Instance.ProgressAchievement(23, 100f);
					if(flagsMatter)
					{
						GM.Instance.MissFlag((GM.Instance.nextPole.colour == FlagColour.red));
					}
					else
					{
						HitObstacle(transform.position);
					}
				}
			
				if(Input.touchCount > 0)
				{
					// A new touch resets the swipe anchors and counters, so each swipe is measured
					// only from its own start.
					if(Input.GetTouch(0).phase == TouchPhase.Began)
					{
						lastTouchPos = Input.GetTouch(0).position;
						realLastTouchPos = Input.GetTouch(0).position;
						directionChangesThisTouch = 0;
						movedThisTouch = false;
					}
					else if(Input.GetTouch(0).phase == TouchPhase.Moved)
					{
						if(swipeMode)
						{
							Vector2 currTouchPos = Input.GetTouch(0).position;
							// Atan2 gives the swipe direction and subtracting 90° turns it into a
							// z rotation whose up vector points along the swipe. For example, a
							// straight-down swipe gives atan2(-1,0) = -90°, minus 90° = -180°,
							// which is the same as the 180 of straightDown.
							Quaternion newTargetAngle = Quaternion.Euler(0, 0, Mathf.Atan2(currTouchPos.y - lastTouchPos.y, currTouchPos.x - lastTouchPos.x) * Mathf.Rad2Deg - 90f);
							
							float diff = Quaternion.Angle(targetAngle, newTargetAngle);
							diff = Mathf.Min(diff, 180);

							float dotDistance = 0.2f;
							
							bool almostTurnedBackSurpressed = false;
							
							// Pixel distances are divided by Screen.dpi to get inches, scaled by
							// the input multiplier. After the first move, a sample more than 0.05
							// in long that points within 15° of the previous sample commits at
							// once instead of waiting for the 0.2 in threshold.
							if(movedThisTouch && Vector2.Distance(realLastTouchPos, currTouchPos)*PerformanceManager.inputMultiplier/Screen.dpi > 0.05f)
							{
								if(Mathf.Abs(prevTouchAngle - newTargetAngle.eulerAngles.z) < 15f)
								{
									almostTurnedBackSurpressed = true;
								}
							}
							
							prevTouchAngle = newTargetAngle.eulerAngles.z;
							
							realLastTouchPos = currTouchPos;
							
							// The target changes only once the finger has travelled dotDistance
							// (0.2 in scaled) from the anchor, or when the early commit above
							// fires. This stops jitter in small movements from turning the skis.
							if(Vector2.Distance(lastTouchPos, currTouchPos)*PerformanceManager.inputMultiplier/Screen.dpi > dotDistance || almostTurnedBackSurpressed)
							{
								targetAngle = newTargetAngle;
								lastTouchPos = currTouchPos;
								directionChangesThisTouch++;
							}
							
							movedThisTouch = true;
						}
						else
						{
							Touch touch = Input.GetTouch(0);
							// In drag mode only horizontal movement counts: a drag of +1 inch
							// (scaled) maps to +175° added to the target.
							float xDiffRemapped = Helper2D.Map((touch.position.x - lastTouchPos.x)*PerformanceManager.inputMultiplier/Screen.dpi, -1, 1, -175f, 175f);
							targetAngle.eulerAngles += new Vector3(0, 0, xDiffRemapped);
							lastTouchPos = touch.position;
						}
					}
					else if(Input.GetTouch(0).phase == TouchPhase.Ended)
					{
					}
					
					// eulerAngles.z is always within 0–360, so clamping to 95–265 keeps the
					// heading within 85° of straight down on either side. For example, 180 + 175 =
					// 355 is clamped to 265. The arrow-key paths below skip this clamp.
					float targetZ = targetAngle.eulerAngles.z;
					if(targetZ < 95)
					{
						targetZ = 95;
					}
					else if(targetZ > 265)
					{
						targetZ = 265;
					}
					targetAngle = Quaternion.Euler(0, 0, targetZ);
				}
				else if(Input.GetKey(KeyCode.LeftArrow))
				{
					targetAngle.eulerAngles -= new Vector3(0, 0, 180f*Time.deltaTime);
				}
				else if(Input.GetKey(KeyCode.RightArrow))
				{
					targetAngle.eulerAngles += new Vector3(0, 0, 180f*Time.deltaTime);
				}
				else if(Input.GetKey(KeyCode.DownArrow))
				{
					targetAngle.eulerAngles = new Vector3(0, 0, 180);
				}

				if(!falling)
				{
					if(!onIcyGround && !onDeepSnow)
					{
						// The heading lags the target. The turn rate is 100°/s on normal snow,
						// 70°/s in deep snow, and on ice it falls from 100°/s at speed 0 to 35°/s
						// at speed 20.
						angle = Quaternion.RotateTowards(angle, targetAngle, 100f*Time.deltaTime); 
					}
					else if(onIcyGround)
					{
						angle = Quaternion.RotateTowards(angle, targetAngle, Helper2D.Map(velocity.magnitude, 0, 20, 100, 35f)*Time.deltaTime);  
					}
					else if(onDeepSnow)
					{
						angle = Quaternion.RotateTowards(angle, targetAngle, 70f*Time.deltaTime); 
					}
					
					float accelMultiplier = Helper2D.Map(Quaternion.Angle(angle, straightDown), 0, 90, 1, 1);
					
					// Acceleration pushes along the current heading, not the target, so speed
					// builds in the direction the skis actually point.
					velocity += (Vector2)(angle*new Vector3(0, 1, 0)) * acceleration * accelMultiplier * Time.deltaTime;

					// Below speed 15, an extra push toward the target heading lets a slow or
					// stopped skier get moving in the new direction; the push is halved on ice.
					if(velocity.magnitude < 15f)
					{
						if(!onIcyGround && !onDeepSnow)
						{
							velocity += (Vector2)(targetAngle*new Vector3(0, 1, 0)) * 30f * Time.deltaTime;
						}
						else if(onIcyGround)
						{
							velocity += (Vector2)(targetAngle*new Vector3(0, 1, 0)) * 15f * Time.deltaTime;
						}
						else if(onDeepSnow)
						{
							velocity += (Vector2)(targetAngle*new Vector3(0, 1, 0)) * 30f * Time.deltaTime;
						}
					}
				}
				
				// This lag between heading and target, capped at 90°, drives almost everything
				// below: friction, slow motion, particles, pose and sound.
				float anglesDiff = Quaternion.Angle(angle, targetAngle);
				float anglesDiffClamped = Mathf.Min(anglesDiff, 90);

				if(!falling)
				{
					if(!onIcyGround && !onDeepSnow)
					{
						// These multipliers are applied once per fixed step and are not scaled by
						// deltaTime. Sharper lag brakes harder, from 0.98 down to 0.92 on normal
						// snow, and deep snow always uses 0.92.
						velocity *= Helper2D.Map(anglesDiffClamped, 0, 90, 0.98f, 0.92f);
					}
					else if(onIcyGround)
					{
						velocity *= Helper2D.Map(anglesDiffClamped, 0, 90, 0.99f, 0.96f);
					}
					else if(onDeepSnow)
					{
						velocity *= Helper2D.Map(anglesDiffClamped, 0, 90, 0.92f, 0.92f);
					}

					Easer ease = Ease.FromType(EaseType.CubeIn);

					// Heading away from straight down causes extra braking, with a cubic ease so
					// that gentle traversing costs little and near-sideways heading approaches a
					// 0.92 factor.
					float t = ease(Quaternion.Angle(angle, straightDown)/90f);

					velocity *= Mathf.Lerp(1, 0.92f, t);
				}
				
				transform.Translate(velocity*boost*Time.deltaTime);

				if(falling)
				{
					// The check happens before the increment, so fallSpeed can end a little above
					// maxFallSpeed.
					if(fallSpeed < maxFallSpeed)
					{
						fallSpeed += fallAcceleration*Time.deltaTime;
					}
					transform.Translate(new Vector3(0, -fallSpeed*Time.deltaTime, 0));

					// Once the skier descends, the shadow and camera target move up locally by the
					// same amount, which cancels the player's drop in world space. The player then
					// falls toward the shadow.
					if(fallSpeed > 0)
					{
						shadow.Translate(new Vector3(0, fallSpeed*Time.deltaTime, 0));
						cameraTarget.Translate(new Vector3(0, fallSpeed*Time.deltaTime, 0));
					}

					if(InventoryManager.Instance.currBody == -1)
					{
						// Deeper falls slow time. The shadow offset is clamped to -4..-1 and
						// mapped to a scale of 1..0.45, and body id -1 gets this stronger slow
						// motion; other bodies get the -4..-2 to 1..0.75 mapping.
						timeScale.scale = Helper2D.Map(Mathf.Clamp(shadow.transform.localPosition.y, -4f, -1f), -1, -4, 1, 0.45f);
					}
					else
					{
						timeScale.scale = Helper2D.Map(Mathf.Clamp(shadow.transform.localPosition.y, -4f, -2f), -2, -4, 1, 0.75f);
					}

					// The shadow starts at local y = -height. Landing happens once the total
					// descent has climbed it back above 0; for example, a 3-unit cliff lands after
					// just over 3 units of descent.
					if(shadow.localPosition.y > 0)
					{
						Land();
					}
				}

				// Comparing the heading with the target plus 1° shows which side of the target the
				// heading lies on, and so which way the skier is turning. That choice decides
				// which ski sprays more, which arm lowers and which way the skis shift.
				Quaternion angleAdvanced = Quaternion.Euler(0, 0, targetAngle.eulerAngles.z + 1);

				float advAnglesDiff = Quaternion.Angle(angle, angleAdvanced);

				bool advancedLessThanReal = advAnglesDiff < anglesDiff;

				if(!falling)
				{
					// Sharp turns slow time, down to 0.8 at 90° of lag. During a fall the fall
					// block above sets the scale instead.
					timeScale.scale = Helper2D.Map(anglesDiffClamped, 0, 90, 1, 0.8f);
					 
					float targetPartciclesEmissionRate = Helper2D.Map(velocity.magnitude, 0, 20, defaultEmissionRate, defaultEmissionRate*2f)*Helper2D.Map(anglesDiffClamped, 0f, 90, 0.75f, 1.75f);

					if(onIcyGround)
					{
						targetPartciclesEmissionRate /= 4f;
					}
					else if(onDeepSnow)
					{
						targetPartciclesEmissionRate *= 4f;
					}

					// With more than 30° of lag, one ski gets six times the base emission rate,
					// giving a one-sided spray in the direction of the turn.
					if(anglesDiffClamped > 30)
					{
						if(!advancedLessThanReal)
						{
							leftSkiParticles.emissionRate = targetPartciclesEmissionRate;
							rightSkiParticles.emissionRate = targetPartciclesEmissionRate*6f;
						}
						else
						{
							leftSkiParticles.emissionRate = targetPartciclesEmissionRate*6f;
							rightSkiParticles.emissionRate = targetPartciclesEmissionRate;
						}
					}
					else
					{
						leftSkiParticles.emissionRate = targetPartciclesEmissionRate;
						rightSkiParticles.emissionRate = targetPartciclesEmissionRate;
					}
				}
				else
				{
					leftSkiParticles.emissionRate = 0;
					rightSkiParticles.emissionRate = 0;
				}

				// The body sits 0.12 up when going straight and dips to -0.06 at full lag, so it
				// crouches into turns.
				float targetBodyYPosOffset = Helper2D.Map(anglesDiffClamped, 0, 90, 0.12f, -0.06f); 

				Helper2D.SetLocalPosY(body, targetBodyYPosOffset);

				float targetArmRotOffset = Helper2D.Map(anglesDiffClamped, 0, 90, 0, 45);

				if(advancedLessThanReal)
				{
					Helper2D.SetLocalEulerZ(rightArmHand.transform, -targetArmRotOffset);
					Helper2D.SetLocalEulerZ(leftArmHand.transform, 0);
				}
				else
				{
					Helper2D.SetLocalEulerZ(rightArmHand.transform, 0);
					Helper2D.SetLocalEulerZ(leftArmHand.transform, targetArmRotOffset);
				}

				float targetArmZPosOffset = Helper2D.Map(anglesDiffClamped, 0, 90, 0, -0.32f); 

				if(advancedLessThanReal)
				{
					Helper2D.SetLocalPosY(rightArmOffset, targetArmZPosOffset);
					Helper2D.SetLocalPosY(leftArmOffset, 0);
				}
				else
				{
					Helper2D.SetLocalPosY(rightArmOffset, 0);
					Helper2D.SetLocalPosY(leftArmOffset, targetArmZPosOffset);
				}

				Quaternion targetArmRot = Quaternion.Euler(0, 0, targetAngle.eulerAngles.z - 180);

				// A fixed 0.3 lerp per fixed step eases the arms toward the target heading shifted
				// by 180°. The check below swaps their depth so that the arm on the near side
				// draws in front.
				leftArm.localRotation = Quaternion.Lerp(leftArm.localRotation, targetArmRot, 0.3f);
				rightArm.localRotation = Quaternion.Lerp(rightArm.localRotation, targetArmRot, 0.3f);

				if(leftArm.localRotation.eulerAngles.z > 0 && leftArm.localRotation.eulerAngles.z < 180)
				{
					Helper2D.SetLocalPosZ(leftArm, 0.025f);
					Helper2D.SetLocalPosZ(rightArm, 0.1f);
				}
				else
				{
					Helper2D.SetLocalPosZ(leftArm, 0.1f);
					Helper2D.SetLocalPosZ(rightArm, 0.025f);
				}

				// The texture offset picks a sprite column from the target heading: z 90 maps to
				// 0.545454 and z 270 to 0. The midpoint 0.27272728 is straight down (z 180), the
				// value DieCoroutine and ResetLevel write.
				bodyRenderer.material.SetTextureOffset("_MainTex", Vector2.Lerp(bodyRenderer.material.GetTextureOffset("_MainTex"), new Vector2(Helper2D.Map(targetAngle.eulerAngles.z, 90, 270, 0.545454f, 0), 0), 0.35f));
				hatRenderer.SetDirection(targetAngle.eulerAngles.z, 0.35f);

				float targetSkiYPos = Helper2D.Map(anglesDiffClamped, 0, 90, 0, 0.15f);

				if(advancedLessThanReal)
				{
					Helper2D.SetLocalPosY(rightSki, targetSkiYPos*2f);
					Helper2D.SetLocalPosY(leftSki, targetSkiYPos*1.5f);
					Helper2D.SetLocalPosX(skis, targetSkiYPos);
				}
				else
				{
					Helper2D.SetLocalPosY(rightSki, targetSkiYPos*1.5f);
					Helper2D.SetLocalPosY(leftSki, targetSkiYPos*2f);
					Helper2D.SetLocalPosX(skis, -targetSkiYPos);
				}

				// The skis follow the target heading quickly, at 0.2 per step, while the movement
				// heading lags behind. This is what makes the visible lag between the two.
				skis.localRotation = Quaternion.Lerp(skis.localRotation, targetAngle, 0.2f);

				if(onIcyGround)
				{
					SoundManager.Instance.OnIce();
				}
				else if(onDeepSnow)
				{
					SoundManager.Instance.SetSkiPitch(Helper2D.Map(anglesDiffClamped, 0, 90, 0.8f, 0.5f));
					SoundManager.Instance.OnDeep();
				}
				else
				{
					SoundManager.Instance.SetSkiPitch(Helper2D.Map(anglesDiffClamped, 0, 90, 1.6f, 0.8f));
					SoundManager.Instance.OnSoft();
				}
				// These volume mixes rise with turn lag, so carving sharply sounds louder, and
				// pitch drops with the lag.
				SoundManager.Instance.ice_iceSnowVolume = 1f;
				SoundManager.Instance.deep_softSnowVolume = Helper2D.Map(anglesDiffClamped, 0, 90, 0.05f, 0.5f);
				SoundManager.Instance.deep_deepSnowVolume = Helper2D.Map(anglesDiffClamped, 0, 90, 0.5f, 1f);
				SoundManager.Instance.soft_softSnowVolume = Helper2D.Map(anglesDiffClamped, 0, 90, 0.075f, 0.9f);
				SoundManager.Instance.soft_deepSnowVolume = Helper2D.Map(anglesDiffClamped, 0, 90, 0.05f, 1f);

				if(!hitObstacle)
				{
					if(onIcyGround)
					{
						CameraRig.Instance.SetShake(0.1f, 0.01f);
					}
					else
					{
						CameraRig.Instance.SetShake(0, 0);
					}
				}
			}
		}
		else if(GM.Instance.raceComplete || missedFlag)
		{
			if(!hitObstacle && !falling)
			{
				// Each step multiplies the velocity by a factor that shrinks by 0.01 (1, 0.99,
				// 0.98 and so on), so the skid stops quickly. Stopping is declared once the speed
				// is under 0.05.
				velocity *= skidCurr;
				skidCurr -= skidInc;
				transform.Translate(velocity*boost*Time.deltaTime);
				skidParticles.emissionRate = Helper2D.Map(velocity.magnitude, 20, 0, 40, 0);
				Helper2D.SetEulerZ(skidParticles.transform, currentAngle.eulerAngles.z);
				if(velocity.magnitude < 0.05f)
				{
					stoppedMoving = true;
					skidParticles.Stop();
				}
				else
				{
					if(!skidParticles.isPlaying)
					{
						skidParticles.Play();
					}
				}
				// The skid pose is reapplied every step because nothing else in this branch poses
				// the limbs.
				SetSkidStance();
				timeScale.scale = 1;

				SoundManager.Instance.StopSkiing();

				if(!hitObstacle)
				{
					CameraRig.Instance.SetShake(0, 0);
				}
			}
		}
		else
		{
			// A crashed skier keeps sliding at 20% of the last velocity in world space, since the
			// body itself has been rotated; in time-extension mode there is no slide.
			if(hitObstacle)
			{
				if(!GM.instance.timeExtensionMode)
				{
					transform.Translate(velocity*Time.deltaTime*0.2f, Space.World);
				}
			}
			else if(canStart)
			{
				if(swipeMode)
				{
					if(Input.touchCount > 0)
					{
						if(Input.GetTouch(0).phase == TouchPhase.Began)
						{
							lastTouchPos = Input.GetTouch(0).position;
							newTouchStarted = true;
						}
						else if(Input.GetTouch(0).phase == TouchPhase.Moved && newTouchStarted)
						{
							Vector2 currTouchPos = Input.GetTouch(0).position;
							// This check uses plain inches with no input multiplier: the swipe
							// must cover 0.2 in from the touch start before the race starts
							// heading in the swipe direction.
							if(Vector2.Distance(lastTouchPos, currTouchPos)/Screen.dpi > 0.2f)
							{
								targetAngle = Quaternion.Euler(0, 0, Mathf.Atan2(currTouchPos.y - lastTouchPos.y, currTouchPos.x - lastTouchPos.x) * Mathf.Rad2Deg - 90f);
								lastTouchPos = currTouchPos;

								GM.Instance.StartRace();

								skidCurr = skidStart;
							}
						}
					}
				}
				else
				{
					if(Input.touchCount > 0)
					{
						if(Input.GetTouch(0).phase == TouchPhase.Began)
						{
							// && binds tighter than ||, so the condition reads (level > 0 and tap
							// below 60% of the viewport) or tap below 35%. On level 0 only the
							// bottom 35% starts the race.
							if(GM.Instance.currentLevel > 0 && Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position).y < 0.6f || Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position).y < 0.35f)
							{
								targetAngle = straightDown;
								lastTouchPos = Input.GetTouch(0).position;

								GM.Instance.StartRace();

								skidCurr = skidStart;
							}
						}
					}
				}

				if(Input.GetKeyDown(KeyCode.DownArrow))
				{
					GM.Instance.StartRace();
					
					skidCurr = skidStart;
				}
			}
		}
	}

	/// <summary>
	/// Counts an attempt and disables the ski collider so that later hits cannot start a second
	/// death coroutine. The skier falls toward the side away from the obstacle, and secondDeath
	/// skips the tip-over and blood placement.
	/// </summary>
	public void HitObstacle(Vector3 position, bool secondDeath = false)
	{
		GM.Instance.currentGoalAttempts++;
		hitObstacle = true;

		skiCollider.enabled = false;

		if(transform.position.x < position.x)
		{
			StartCoroutine(DieCoroutine(true, secondDeath));
		}
		else
		{
			StartCoroutine(DieCoroutine(false, secondDeath));
		}
	}

	IEnumerator DieCoroutine(bool fallLeft, bool secondDeath = false)
	{
		// Rotating the whole transform by ±90° lays the skier on their side. The blood pool is
		// placed 1 unit to that side and only made visible by Bleed.
		if(!secondDeath)
		{
			if(fallLeft)
			{
				Helper2D.SetLocalEulerZ(transform, 90);
				Helper2D.SetPosX(bloodPool.transform, (transform.position.x - 1f));
			}
			else
			{
				Helper2D.SetLocalEulerZ(transform, -90);
				Helper2D.SetPosX(bloodPool.transform, (transform.position.x + 1f));
			}
		}

		leftSkiParticles.emissionRate = 0;
		rightSkiParticles.emissionRate = 0;

		// The limbs are given random poses within small ranges, so each crash looks slightly
		// different.
		skis.localRotation = straightDown;

		Helper2D.SetLocalPosY(leftSki, Random.Range(-0.1f, 0.1f));
		Helper2D.SetLocalEulerZ(leftSki, Random.Range(15, 45));

		Helper2D.SetLocalPosY(rightSki, Random.Range(-0.1f, 0.1f));
		Helper2D.SetLocalEulerZ(rightSki, Random.Range(15, 45));

		Helper2D.SetLocalPosX(skis, 0.1f);

		Helper2D.SetLocalPosY(leftArmOffset, Random.Range(-0.1f, 0.1f));
		Helper2D.SetLocalEulerZ(leftArm, Random.Range(-30f, 30f));
		Helper2D.SetLocalEulerZ(leftArmHand.transform, Random.Range(-30f, 30f));
		Helper2D.SetLocalPosZ(leftArm, 0.025f);

		Helper2D.SetLocalPosY(rightArmOffset, Random.Range(-0.1f, 0.1f));
		Helper2D.SetLocalEulerZ(rightArm, Random.Range(-30f, 30f));
		Helper2D.SetLocalEulerZ(rightArmHand.transform, Random.Range(-30f, 30f));
		Helper2D.SetLocalPosZ(rightArm, 0.025f);

		Helper2D.SetLocalScaleY(body, 1f);

		Helper2D.SetLocalEulerZ(leftArmPole.transform, 0);
		Helper2D.SetLocalEulerZ(rightArmPole.transform, 0);

		bodyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.27272728f, 0));
		hatRenderer.SetDirection(180, 1f);

		flashAnimator.SetTrigger("Flash");

		CameraRig.Instance.DeadTarget(velocity);

		CameraRig.Instance.SetShake(0.3f, 0.01f);

		// The camera shakes for 0.1 s, then there is a further 0.2 s pause before the outcome is
		// decided.
		yield return StartCoroutine(Auto.Wait(0.1f));

		CameraRig.Instance.SetShake(0f, 0);

		yield return StartCoroutine(Auto.Wait(0.2f));

		// If the race is already complete or time-extension mode is on, the crash only plays out
		// the visuals. With flagsMatter off, the final-level ending is triggered only on a first
		// death while the ending chaser has no Targeter.
		if(!GM.Instance.raceComplete && !GM.Instance.timeExtensionMode)
		{
			if(flagsMatter)
			{
				GameStats.Instance.LevelFailed(GM.Instance.currentLevel);
				GM.Instance.RetryLevel(false, false);
			}
			else
			{
				velocity = Vector3.zero;
				if(!secondDeath && (EndingManager.Instance.endingChaser.GetComponent<Targeter>() == null))
				{
					EndingManager.Instance.EndFinalLevel();
				}
			}
		}
	}

	/// <summary>
	/// nextLevel keeps the current position, trails and crash pose, and resets only the motion,
	/// surface, fall and start state. A retry also teleports the skier to the level start and
	/// restores the full pose.
	/// </summary>
	public void ResetLevel(bool nextLevel)
	{
		bloodPool.SetActive(false);

		boost = 1;

		timeScale.scale = 1f;
		if(!nextLevel)
		{
			transform.position = GM.Instance.currentLevelStartPoint;
		}
		velocity = Vector3.zero;

		newTouchStarted = false;

		hitObstacle = false;
		onDeepSnow = false;
		onIcyGround = false;

		skiCollider.enabled = true;

		flagsMatter = true;

		Helper2D.SetLocalPosY(shadow, 0);
		Helper2D.SetLocalPosY(cameraTarget, 0);

		falling = false;

		if(!nextLevel)
		{
			foreach (TrailRenderer tr in trailRendererList)
			{
				if(tr != null)
				{
					if(tr.gameObject.activeSelf)
					{
						// Every active trail, including ones detached at cliffs, gets time -1. The
						// current trail is set back to its default 0.05 s later by ResetTrail.
						tr.time = -1;
					}
				}
			}

			// trail is null if the reset happens mid-fall, after HitCliff detached it, so a fresh
			// one is spawned.
			if(trail == null)
			{
				trail = trailPrefab.Spawn(transform, trailPos);
				trailRendererList.Add(trail);
			}

			Invoke("ResetTrail", 0.05f);
		}

		leftSkiParticles.Clear();
		rightSkiParticles.Clear();
		
		skidParticles.Clear();
		skidParticles.Stop(true);

		leftSkiParticles.emissionRate = 0;
		rightSkiParticles.emissionRate = 0;

		jumpSpecialParticles.Clear();
		jumpSpecialParticles.Stop();
		
		// Starting is blocked until CanStart runs 0.1 s later, so the input that caused the retry
		// cannot also start the new run.
		canStart = false;

		Invoke("CanStart", 0.1f);

		missedFlag = false;

		angle = Quaternion.Euler(0, 0, 180);
		targetAngle = Quaternion.Euler(0, 0, 180);

		if(!nextLevel)
		{
			Helper2D.SetLocalEulerZ(transform, 0);

			skis.localRotation = targetAngle;
			
			Helper2D.SetLocalPosY(leftSki, 0);
			Helper2D.SetLocalEulerZ(leftSki, 0);
			
			Helper2D.SetLocalPosY(rightSki, 0);
			Helper2D.SetLocalEulerZ(rightSki, 0);
			
			Helper2D.SetLocalPosX(skis, 0);
			
			Helper2D.SetLocalPosY(leftArmOffset, 0);
			Helper2D.SetLocalEulerZ(leftArm, 0);
			Helper2D.SetLocalEulerZ(leftArmHand.transform, 0);
			Helper2D.SetLocalPosZ(leftArm, 0.025f);
			
			Helper2D.SetLocalPosY(rightArmOffset, 0);
			Helper2D.SetLocalEulerZ(rightArm, 0);
			Helper2D.SetLocalEulerZ(rightArmHand.transform, 0);
			Helper2D.SetLocalPosZ(rightArm, 0.025f);
			
			Helper2D.SetLocalScaleY(body, 1f);

			Helper2D.SetLocalEulerZ(leftArmPole.transform, 0);
			Helper2D.SetLocalEulerZ(rightArmPole.transform, 0);

			bodyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.27272728f, 0));
			hatRenderer.SetDirection(180, 1f);

			SetSkidStance();
		}

		SoundManager.Instance.StopSkiing();

		CameraRig.Instance.SetShake(0, 0);
	}

	void ResetTrail()
	{
		if(trail != null)
		{
			trail.time = defaultTrailTime;
		}
	}

	void CanStart()
	{
		// cantReallyStart lets outside code keep the skier from starting even after the delay
		// ends.
		if(!cantReallyStart)
		{
			canStart = true;
		}
	}

	public void SetBody(BodyDefinition b)
	{
		// Applies a body's texture and boot and glove colours. Start calls this with the
		// inventory's current selection, and the other Set methods follow the same pattern.
		bodyRenderer.material.SetTexture("_MainTex", b.tex);

		leftFoot.color = b.bootColour;
		rightFoot.color = b.bootColour;

		leftArmHand.color = b.gloveColour;
		rightArmHand.color = b.gloveColour;
	}

	public void SetGear(GearDefinition g)
	{
		leftArmPole.color = g.poleColour;
		rightArmPole.color = g.poleColour;

		leftSkiSprite.sprite = g.leftSki;
		leftSkiSprite.color = g.leftSkiColour;
		
		rightSkiSprite.sprite = g.rightSki;
		rightSkiSprite.color = g.rightSkiColour;
	}

	public void SetHat(HatDefinition h)
	{
		// The hat material takes five texture slots: main, front and back details, and their
		// masks.
		hatRenderer.hatRenderer.material.SetTexture("_MainTex", h.hatMain);
		hatRenderer.hatRenderer.material.SetTexture("_DetailTex", h.hatDetail);
		hatRenderer.hatRenderer.material.SetTexture("_DetailBackTex", h.hatDetailBack);
		hatRenderer.hatRenderer.material.SetTexture("_Mask", h.detailMask);
		hatRenderer.hatRenderer.material.SetTexture("_MaskBack", h.detailBackMask);
	}
	
	public void StopMoving()
	{
		velocity = Vector3.zero;
	}

	/// <summary>
	/// Sets missedFlag, which moves FixedUpdate into its skid branch, then fails and retries the
	/// level after 1 s in the tutorial or 0.5 s otherwise.
	/// </summary>
	public void MissFlag()
	{
		missedFlag = true;

		StartCoroutine(FailCoroutine());
	}

	IEnumerator FailCoroutine()
	{
		if(GM.Instance.tutorialActive)
		{
			yield return StartCoroutine(Auto.Wait(1f));
		}
		else
		{
			yield return StartCoroutine(Auto.Wait(0.5f));
		}

		GameStats.Instance.LevelFailed(GM.Instance.currentLevel);
		GM.Instance.RetryLevel(false, false);
	}

	public void HitCliff(float height)
	{
		// The first cliff starts a fall; a cliff met while already falling just adds its height to
		// the fall in progress.
		if(!falling)
		{
			falling = true;

			onIcyGround = false;
			onDeepSnow = false;

			if(!missedFlag)
			{
				// The negative start speed gives the small upward hop. The shadow is pushed down
				// by the cliff height, and FixedUpdate counts down to landing from there.
				fallSpeed = -2f;
				Helper2D.SetLocalPosY(shadow, -height);
				fallHeight = height;

				SoundManager.Instance.StopSkiing();

				// The trail is detached and left on the slope so it does not streak through the
				// air. Land spawns a new one.
				trail.transform.SetParent(null);
				trail = null;
				skiCollider.enabled = false;

				SocialManager.Instance.ProgressAchievement(21, 1f);

				if(InventoryManager.Instance.currBody == -1)
				{
					jumpSpecialParticles.Play();
				}
			}
		}
		else
		{
			// A chained cliff drops the shadow further and grows fallHeight, so the landing
			// penalty and particle count include the extra height.
			fallHeight += height;
			Helper2D.SetLocalPosY(shadow, shadow.transform.localPosition.y - height);

			SocialManager.Instance.ProgressAchievement(22, 100f);
		}
	}

	void Land()
	{
		// A landing costs speed in proportion to the drop, with the drop capped at 4: no loss at 0
		// and a 0.6 factor at 4 or more.
		velocity *= Helper2D.Map(Mathf.Clamp(fallHeight, 0f, 4f), 0f, 4f, 1f, 0.6f);

		falling = false;

		Helper2D.SetLocalPosY(shadow, 0);
		Helper2D.SetLocalPosY(cameraTarget, 0);

		// The camera target eases back from a dip of fallHeight/2 + 1; for example, a 2-unit drop
		// starts 2 units down.
		StartCoroutine(Auto.MoveFrom(cameraTarget, new Vector3(0, -(fallHeight/2f + 1f)), 0.2f, EaseType.CubeOut));

		SoundManager.Instance.StartSkiing();
		SoundManager.Instance.FallLanding();

		trail = trailPrefab.Spawn(transform, trailPos);
		trailRendererList.Add(trail);
		Invoke("ResetTrail", 0.05f);
		skiCollider.enabled = true;
		timeScale.scale = 1f;

		// 25 particles are emitted per unit of drop; for example, fallHeight 2 gives (100 × 2)/4 =
		// 50.
		landingParticles.Emit((int)((100f*fallHeight)/4f));
		jumpSpecialParticles.Stop();
	}

	void SetSkidStance()
	{
		// A sideways stance: skis at 270°, arms at 90°, and a texture offset of 0, which is the
		// same column the heading mapping gives for z 270.
		Helper2D.SetLocalEulerZ(skis, 270);
		
		Helper2D.SetLocalPosX(skis, 0);
		
		Helper2D.SetLocalPosY(leftSki, 0);
		Helper2D.SetLocalPosY(rightSki, 0);

		leftSkiParticles.emissionRate = 0;
		rightSkiParticles.emissionRate = 0;
		
		Helper2D.SetLocalEulerZ(leftArm, 90);
		Helper2D.SetLocalPosZ(leftArm, 0.025f);
		Helper2D.SetLocalPosY(leftArmOffset, 0);
		Helper2D.SetLocalEulerZ(leftArmHand.transform, 20);
		
		Helper2D.SetLocalEulerZ(rightArm, 90);
		Helper2D.SetLocalPosZ(rightArm, 0.1f);
		Helper2D.SetLocalPosY(rightArmOffset, 0);
		Helper2D.SetLocalEulerZ(rightArmHand.transform, 0);
		
		bodyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, 0));
		hatRenderer.SetDirection(270, 1f);
	}

	public void StartStorm(float stormSize)
	{
		this.stormSize = stormSize;

		// Stopping by name matches the name-based start below, so only one thunder loop runs at a
		// time. A size of 0 or less only stops the rain and sound.
		StopCoroutine("StormCoroutine");
		if(stormSize > 0)
		{
			stormRain.Play();
			SoundManager.Instance.StartRaining();
			// Rain density grows with size, plus a floor of 5; for example, a size of 1 gives 25.
			stormRain.emissionRate = stormSize*20f + 5f;
			StartCoroutine("StormCoroutine");
		}
		else
		{
			stormRain.Stop();
			SoundManager.Instance.StopRaining();
		}
	}

	IEnumerator StormCoroutine()
	{
		// Larger storms give thunder more often, shorter flash-to-sound gaps and louder sound. At
		// size 1 the waits are random between 1 and 6 s, with a 0.2 s gap.
		float thunderRate = Helper2D.Map(stormSize, 0, 1, 4, 1);
		float thunderLength = Helper2D.Map(stormSize, 0, 1, 1.2f, 0.2f);

		float thunderVol = Helper2D.Map(stormSize, 0, 1, 0.8f, 1f);

		while(true)
		{
			yield return StartCoroutine(Auto.Wait(Random.Range(thunderRate, 6*thunderRate)));

			int temp = 1;
			// Random.Range with ints excludes its upper bound: small storms pick 0–1, medium
			// storms 0–2 and large storms 1–2. The chosen index names the flash trigger, for
			// example 0 gives "Lightening1", and it picks the thunder sound.
			if(stormSize < 0.33f)
			{
				temp = Random.Range(0, 2);
			}
			else if(stormSize < 0.66f)
			{
				temp = Random.Range(0, 3);
			}
			else
			{
				temp = Random.Range(1, 3);
			}

			flashAnimator.SetTrigger("Lightening" + (temp + 1));
			CameraRig.Instance.SetShake(0.5f*stormSize, 0.01f);
			// The shake lasts 0.12 s, and the rest of thunderLength passes before the sound plays,
			// so the sound follows the flash.
			yield return StartCoroutine(Auto.Wait(0.12f));
			CameraRig.Instance.SetShake(0, 0);
			yield return StartCoroutine(Auto.Wait(thunderLength - 0.12f));

			SoundManager.Instance.Thunder(temp, thunderVol);
		}
	}

	/// <summary>
	/// Public coroutine that grows the blood pool from nothing to 0.9 scale over 4 s. DieCoroutine
	/// only places the pool; ResetLevel hides it again.
	/// </summary>
	public IEnumerator Bleed()
	{
		bloodPool.transform.localScale = Vector3.zero;
		bloodPool.SetActive(true);
		yield return StartCoroutine(Auto.ScaleTo(bloodPool.transform, new Vector3(0.9f, 0.9f, 1), 4f));
	}
}
