/*
 * Drives a computer-controlled skier that, on each physics step, steers toward a target set by its
 * current mode. The target is the next pole in GM's pole list, a point beside the Player, or a
 * point far below and to the right of the Player. SkiToPlayer, SkiThroughLevel, EatenByYeti,
 * SkiOffRight and ExistWithObject set the mode, reset heading and velocity, and clear or set
 * stopSkiing. FixedUpdate then turns angle toward targetAngle, applies velocity with friction that
 * depends on the surface, and drives the skis, arms, body, particles and sound from the gap
 * between the two angles. Once a mode's end condition sets stopSkiing, FixedUpdate skids the skier
 * to a halt. HitCliff and Land bracket a fall, during which steering is suspended and the trail is
 * detached and later respawned.
 */
using UnityEngine;
using HelperFunctions;

public class PlayerAI : Singleton<PlayerAI>
{
    public ParticleSystem leftSkiParticles;
    public Transform leftSkiParticleAnchor;
    public ParticleSystem rightSkiParticles;
    public Transform rightSkiParticleAnchor;
    public ParticleSystem landingParticles;

    public TrailRenderer trail;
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
	public SpriteRenderer hat;
	public SpriteRenderer leftSkiSprite;
	public SpriteRenderer rightSkiSprite;

	/// <summary>
	/// Current motion in units per second; every mode starter zeroes it and Land scales it down.
	/// </summary>
	Vector2 velocity = Vector2.zero;
    /// <summary>
    /// Heading the skier moves along. A z of 180 turns the local up vector (0,1) into (0,-1),
    /// straight down the slope, and each step turns it toward targetAngle at a limited rate.
    /// </summary>
    Quaternion angle = Quaternion.Euler(0f, 0f, 180f);
    Quaternion targetAngle = Quaternion.Euler(0f, 0f, 180f);
    /// <summary>
    /// Fixed reference for measuring how far the heading is from straight down.
    /// </summary>
    Quaternion straightDown = Quaternion.Euler(0f, 0f, 180f);
	public Transform shadow;
	public TrailRenderer trailPrefab;
	public Vector3 trailPos;

	Sprite[] hatFrames;
	float hatAnimSpeed;
	float currHatAnimTime;
	int currHatAnimFrame = 0;

	public BodyDefinition defaultBody;
	public GearDefinition defaultGear;
	public HatDefinition defaultHat;

    /// <summary>
    /// During the stop skid, velocity is multiplied by skidCurr, which drops by skidInc each step.
    /// The factors 1, 0.99 and 0.98 leave 0.9702 of the starting speed after three steps; mode
    /// starters reset skidCurr to 1.
    /// </summary>
    float skidInc = 0.01f;
    float skidCurr = 1f;

    /// <summary>
    /// Captured in Start and restored by ResetTrail after a trail has been hidden by setting its
    /// time to -1.
    /// </summary>
    float defaultTrailTime;
    float defaultEmissionRate;

    public float acceleration;
    public Transform skis;
    public Transform body;

    /// <summary>
    /// While stopSkiing is true, FixedUpdate runs only the skid-to-stop branch; it starts true, so
    /// the skier stays idle until a mode starter clears it.
    /// </summary>
    [HideInInspector]
    public bool stopSkiing = true;
    /// <summary>
    /// Set once the skid has brought speed under 0.05, which ends the stopped branch's per-step
    /// reposing.
    /// </summary>
    public bool stoppedMoving;
    Vector2 lastTouchPos;
    Vector2 realLastTouchPos;
    bool movedThisTouch;
    float prevTouchAngle;
    [HideInInspector]
    public bool swipeMode;
    int directionChangesThisTouch = 0;

    /// <summary>
    /// HitCliff sets fallSpeed to -2, so the skier first rises briefly; it then grows by
    /// fallAcceleration per second until it reaches maxFallSpeed.
    /// </summary>
    float fallAcceleration = 30f;
    float fallSpeed = 5f;
    float maxFallSpeed = 100f;
    [HideInInspector]
    public bool hitObstacle;
    [HideInInspector]
    public bool onIcyGround;
    [HideInInspector]
    public bool onDeepSnow;
    public bool falling = false;
    float fallHeight;
    SkiMode skiMode = SkiMode.skiOffRight;

    /// <summary>
    /// Index into GM.Instance.poleList of the pole being aimed for; it advances only as poles are
    /// passed, and the mode starters reset it to 0.
    /// </summary>
    int nextFlagPointer;

    /// <summary>
    /// Lets the first SkiToPlayer keep the trail showing; later calls hide it first so it does not
    /// streak from the previous position.
    /// </summary>
    bool firstTrail = true;

    /// <summary>
    /// Y level at which yeti mode ends the run; 0 means not chosen yet, so FixedUpdate picks a
    /// value on its next step.
    /// </summary>
    float deathHeight;

    private Character currentCharacter;
    private GameObject accompanyingObject;
    public GameObject SerenitysDeerCorpse;

    void Awake()
    {
        // The first character definition supplies the starting look; the trail is spawned here so
        // that Start can read its time.
        currentCharacter = CharacterEventManager.Instance.characterDefs[0];
        SetHat(currentCharacter.hat);
        SetBody(currentCharacter.body);
        SetGear(currentCharacter.gear);
        trail = trailPrefab.Spawn(transform, trailPos);

    }

    void Start()
    {
        // The defaults are read before emission is zeroed below; swapping these steps would store
        // 0 as the default rate.
        defaultEmissionRate = leftSkiParticles.emissionRate;
        defaultTrailTime = trail.time;
        Invoke("CanStart", 0.1f);

        leftSkiParticles.emissionRate = 0f;
        rightSkiParticles.emissionRate = 0f;
        skis.localRotation = angle;


    }

    void FixedUpdate()
    {
        if (!stopSkiing)
        {
            stoppedMoving = false;
            Vector2 targetPos = Vector2.zero;
            // Both pole-following modes share this logic. A pole counts as passed once the skier
            // is below its y plus 1.5, and a finish pole stops the run instead of advancing the
            // index.
            if (skiMode == SkiMode.skiThroughLevel || skiMode == SkiMode.eatenByYeti)
            {
                if (transform.position.y < GM.Instance.poleList[nextFlagPointer].transform.position.y + 1.5f)
                {
                    if (GM.Instance.poleList[nextFlagPointer].colour == FlagColour.finish)
                    {
                        stopSkiing = true;
                        SoundManager.Instance.AISkiingStop();
                    }
                    else
                    {
                        nextFlagPointer++;
                    }
                }
                // Blue poles are aimed at 3 to the right and red poles 3 to the left, each 1 unit
                // above the pole, so the skier rounds them on opposite sides.
                if (GM.Instance.poleList[nextFlagPointer].colour == FlagColour.blue)
                {
                    targetPos = (Vector2)(GM.Instance.poleList[nextFlagPointer].transform.position) + new Vector2(3f, 1f);

                }
                else if (GM.Instance.poleList[nextFlagPointer].colour == FlagColour.red)
                {
                    targetPos = (Vector2)(GM.Instance.poleList[nextFlagPointer].transform.position) + new Vector2(-3f, 1f);
                }
                else
                {
                    targetPos = (Vector2)GM.Instance.poleList[nextFlagPointer].transform.position;
                }

                if (skiMode == SkiMode.eatenByYeti)
                {
                    //set death height
                    if (deathHeight == 0f)
                    {
                        // The height is drawn between one screen height plus 3 below the current
                        // position and 5 above the pole at index 5, or the last pole if there are
                        // fewer. For Larry the lower value is always used.
                        if (CharacterEventManager.Instance.currentEvent.charEnum != CharacterEnum.Larry)
                        {
                            deathHeight = Random.Range(transform.position.y - Helper2D.OrthographicBounds(Camera.main).size.y - 3f, GM.Instance.poleList[Mathf.Min(GM.Instance.poleList.Count - 1, 5)].transform.position.y + 5f);
                        }
                        else
                        {
                            deathHeight = transform.position.y - Helper2D.OrthographicBounds(Camera.main).size.y - 3f;
                        }
                    }
                    else
                    {
                        if (transform.position.y < deathHeight)
                        {
                            // A corpse is created at the trail's position and the skier is parked
                            // at (100,100). The trail is unparented during the move so it does not
                            // jump along, and Larry's death is saved to PlayerPrefs.
                            velocity = Vector2.zero;
                            Corpse.Instance.CleanUp();
                            Corpse.Instance.Create(trail.transform.position, currentCharacter);
                            stopSkiing = true;
                            trail.transform.SetParent(null);
                            transform.position = new Vector2(100f, 100f);
                            trail.transform.SetParent(transform);
                            SoundManager.Instance.AISkiingStop();
                            SoundManager.Instance.EatenByYeti();
                            if (CharacterEventManager.Instance.currentEvent.charEnum == CharacterEnum.Larry)
                            {
                                PlayerPrefsX.SetBool("LarryAlive",false);
                            }
                        }
                    }
                }

            }
            else if (skiMode == SkiMode.skiToPlayer)
            {
                // The target sits 1.6 to the right of the Player; the run ends once the skier is
                // less than 2.25 above it, but never in mid-fall.
                targetPos = (Vector2)Player.Instance.transform.position + new Vector2(1.6f, 0f);
                if (transform.position.y - targetPos.y < 2.25f && !falling)
                {
                    stopSkiing = true;
                    SoundManager.Instance.SkidToStop();
                    SoundManager.Instance.AISkiingStop();

                }
            }
            else if (skiMode == SkiMode.skiOffRight)
            {
                // A point 100 to the right of and 50 below the Player pulls the skier off screen;
                // skiing stops once within 20 units of it vertically.
                targetPos = (Vector2)Player.Instance.transform.position + new Vector2(100f, -50f);
                if (transform.position.y - targetPos.y < 20f)
                {
                    stopSkiing = true;
                    SoundManager.Instance.AISkiingStop();
                }
            }
            // Atan2 of the offset from target to skier, plus 90, gives the heading. For a target
            // directly below, atan2(positive, 0) is 90, so the heading is 180, matching
            // straightDown; a target directly to the right gives 180 + 90 = 270.
            targetAngle = Quaternion.Euler(0, 0, 90f + Mathf.Rad2Deg * Mathf.Atan2(transform.position.y - targetPos.y, transform.position.x - targetPos.x));

            //target angle
            if (!falling)
            {
                // The turn rate is 200 degrees per second on normal snow and 70 in deep snow. On
                // ice, Map is given speeds 0 to 20 and rates 100 down to 35, so faster skiers turn
                // more slowly.
                if (!onIcyGround && !onDeepSnow)
                {
                    angle = Quaternion.RotateTowards(angle, targetAngle, 200f * Time.deltaTime);
                }
                else
                {
                    if (onIcyGround)
                    {
                        angle = Quaternion.RotateTowards(angle, targetAngle, Helper2D.Map(velocity.magnitude, 0, 20, 100f, 35f) * Time.deltaTime);
                    }
                    else if (onDeepSnow)
                    {
                        angle = Quaternion.RotateTowards(angle, targetAngle, 70f * Time.deltaTime);
                    }

                }
                //set acceleration based on angle
                float actualAcceleration = Helper2D.Map(Quaternion.Angle(angle, straightDown), 0f, 90f, 1f, 1f);

                // Acceleration is applied along the current heading. Below speed 15, an extra push
                // along the target heading (30, or 15 on ice) gets the skier moving again after
                // stops or sharp turns.
                velocity += (Vector2)(angle * new Vector3(0f, 1f, 0f)) * acceleration * actualAcceleration * Time.deltaTime;
                if (velocity.magnitude < 15)
                {
                    if (!onIcyGround && !onDeepSnow)
                    {
                        velocity += (Vector2)(targetAngle * new Vector3(0f, 1f, 0f)) * 30f * Time.deltaTime;
                    }
                    else if (onIcyGround)
                    {
                        velocity += (Vector2)(targetAngle * new Vector3(0f, 1f, 0f)) * 15f * Time.deltaTime;

                    }
                    else if (onDeepSnow)
                    {
                        velocity += (Vector2)(targetAngle * new Vector3(0f, 1f, 0f)) * 30f * Time.deltaTime;

                    }

                }
            }

            //deacceleration
            float angleDiff = Quaternion.Angle(angle, targetAngle);
            float angleDiffClamped = Mathf.Min(angleDiff, 90f);

            // Per-step friction grows with the gap between heading and target, clamped at 90
            // degrees. Map endpoints run from 0.98 to 0.92 on normal snow and from 0.99 to 0.96 on
            // ice, and stay at 0.92 in deep snow.
            if (!falling)
            {
                if (!onIcyGround && !onDeepSnow)
                {
                    velocity *= Helper2D.Map(angleDiffClamped, 0, 90, 0.98f, 0.92f);
                }
                else
                {
                    if (onIcyGround)
                    {
                        velocity *= Helper2D.Map(angleDiffClamped, 0, 90, 0.99f, 0.96f);
                    }
                    else if (onDeepSnow)
                    {
                        velocity *= Helper2D.Map(angleDiffClamped, 0, 90, 0.92f, 0.92f);
                    }

                }

                Easer ease = Ease.FromType(EaseType.CubeIn);
                // Quaternion.Angle can reach 180, giving a ratio up to 2, but Mathf.Lerp clamps
                // its t to 1. Any heading at least 90 degrees away from straight down therefore
                // multiplies speed by 0.92.
                float speedResultant = ease(Quaternion.Angle(angle, straightDown) / 90f);
                velocity *= Mathf.Lerp(1f, 0.92f, speedResultant);
            }


            //apply velocity
            transform.Translate(velocity * 1.1f * Time.deltaTime);



            //do falling animation and stuff
            if (falling)
            {
                if (fallSpeed < maxFallSpeed)
                {
                    fallSpeed += fallAcceleration * Time.deltaTime;
                }
                // The skier moves down by fallSpeed while the shadow, which starts at -height, is
                // moved up by the same amount; once the shadow's local y passes 0, Land runs.
                // While fallSpeed is still negative, the skier rises and the shadow stays put.
                transform.Translate(new Vector3(0f, -fallSpeed * Time.deltaTime, 0f));
                if (fallSpeed > 0)
                {
                    shadow.Translate(new Vector3(0f, fallSpeed * Time.deltaTime, 0f));
                }

                if (shadow.localPosition.y > 0f)
                {
                    Land();
                }

            }


            //bool pulling arm
            Quaternion targetAngle2 = Quaternion.Euler(0, 0, targetAngle.eulerAngles.z + 1f);
            // Comparing the gap against a target nudged 1 degree higher tells which side of the
            // target the heading is on. pullTowardsRight then picks which ski sprays more, which
            // arm pulls and which ski lifts.
            float angleDiff2 = Quaternion.Angle(angle, targetAngle2);
            bool pullTowardsRight = angleDiff2 < angleDiff;


            //snow particles rate
            if (!falling)
            {

                // Snow spray scales with speed and with turn sharpness. It is quartered on ice and
                // quadrupled in deep snow, and in turns sharper than 30 degrees one ski gets six
                // times the rate.
                float emissionRate = Helper2D.Map(velocity.magnitude, 0, 20, defaultEmissionRate, defaultEmissionRate * 2f) * Helper2D.Map(angleDiffClamped, 0f, 90, 0.75f, 1.75f);
                if (onIcyGround)
                {
                    emissionRate /= 4f;
                }
                else if (onDeepSnow)
                {
                    emissionRate *= 4f;
                }

                if (angleDiffClamped > 30f)
                {
                    if (!pullTowardsRight)
                    {
                        leftSkiParticles.emissionRate = emissionRate;
                        rightSkiParticles.emissionRate = emissionRate * 6f;
                    }
                    else
                    {
                        leftSkiParticles.emissionRate = emissionRate * 6f;
                        rightSkiParticles.emissionRate = emissionRate;
                    }
                }
                else
                {
                    leftSkiParticles.emissionRate = emissionRate;
                    rightSkiParticles.emissionRate = emissionRate;
                }
            }
            else
            {
                leftSkiParticles.emissionRate = 0f;
                rightSkiParticles.emissionRate = 0f;
            }




            //body move down a bit
            float yOffsetBody = Helper2D.Map(angleDiffClamped, 0, 90, 0.12f, 0.02f);
            // The body sits lower as the turn sharpens, with Map endpoints of 0.12 and 0.02.
            Helper2D.SetLocalPosY(body, yOffsetBody);

            //swing arms
            float armRotAmount = Helper2D.Map(angleDiffClamped, 0, 90, 0, 25);
            // Only the arm on the pulling side rotates its hand, by up to 25 degrees, and drops
            // its offset point by up to 0.2. The other arm is set back to 0 so no pose is left
            // over from the last turn.
            if (pullTowardsRight)
            {
                Helper2D.SetLocalEulerZ(rightArmHand.transform, -armRotAmount);
				Helper2D.SetLocalEulerZ(leftArmHand.transform, 0);

			}
            else
            {
                Helper2D.SetLocalEulerZ(rightArmHand.transform, 0);
				Helper2D.SetLocalEulerZ(leftArmHand.transform, armRotAmount);

			}
            // & move rotation point for pole length feel
			float poleRotAmount = Helper2D.Map(angleDiffClamped, 0,90,0f,-0.2f);
			if(pullTowardsRight){
				Helper2D.SetLocalPosY(rightArmOffset, poleRotAmount);
				Helper2D.SetLocalPosY(leftArmOffset, 0);
			}else{
				Helper2D.SetLocalPosY(rightArmOffset, 0);
				Helper2D.SetLocalPosY(leftArmOffset, poleRotAmount);
			}


            // Both arms ease 30 percent per step toward the target heading turned back by 180
            // degrees.
            Quaternion targetArmAngle = Quaternion.Euler(0, 0, targetAngle.eulerAngles.z - 180f);
            leftArm.localRotation = Quaternion.Lerp(leftArm.localRotation, targetArmAngle, 0.3f);
            rightArm.localRotation = Quaternion.Lerp(rightArm.localRotation, targetArmAngle, 0.3f);

            //move arms forward
            if (leftArm.localRotation.eulerAngles.z > 0 && leftArm.localRotation.eulerAngles.z < 180)
            {
                // The Z depths swap which arm is drawn in front, depending on whether the left
                // arm's rotation lies between 0 and 180 degrees.
                Helper2D.SetLocalPosZ(leftArm, 0.025f);
                Helper2D.SetLocalPosZ(rightArm, 0.1f);
            }
            else
            {
                Helper2D.SetLocalPosZ(leftArm, 0.1f);
                Helper2D.SetLocalPosZ(rightArm, 0.025f);
            }



            //flip the character image
            bodyRenderer.material.SetTextureOffset( "_MainTex", Vector2.Lerp(
                bodyRenderer.material.GetTextureOffset("_MainTex"),
                new Vector2( Helper2D.Map(targetAngle.eulerAngles.z, 90, 270, 0.545454f, 0), 0f)
                                                    ,0.35f));
            // The body texture offset and the hat direction both follow targetAngle, each easing
            // 35 percent per step. Headings from 90 to 270 are passed to Map as offsets from
            // 0.545454 down to 0.
            hatRenderer.SetDirection(targetAngle.eulerAngles.z, 0.35f);
            //skis turn big
            float skiAngle = Helper2D.Map(angleDiffClamped, 0, 90, 0f, 0.125f);

            // The skis shift sideways toward the turn, and the ski on the pulling side lifts more:
            // 2x versus 1.5x of a value of up to 0.125.
            if (pullTowardsRight)
            {
                Helper2D.SetLocalPosY(rightSki, skiAngle * 2);
                Helper2D.SetLocalPosY(leftSki, skiAngle * 1.5f);
                Helper2D.SetLocalPosX(skis, skiAngle);
            }
            else
            {
                Helper2D.SetLocalPosY(rightSki, skiAngle * 1.5f);
                Helper2D.SetLocalPosY(leftSki, skiAngle * 2);
                Helper2D.SetLocalPosX(skis, -skiAngle);
            }


            //ski angle
            skis.localRotation = Quaternion.Lerp(skis.localRotation, targetAngle, 0.2f);

            //ski sound
            SoundManager.Instance.aiSkiing.pitch = Helper2D.Map(angleDiffClamped, 0, 90, 1.6f, 0.8f);
            // Volume rises with turn sharpness and is then scaled by distance to the Player. The
            // distance is clamped to 5–15 and mapped from 1 to 0, so beyond 15 units the AI skiing
            // sound is silent.
            SoundManager.Instance.aiSkiing.volume = Helper2D.Map(angleDiffClamped, 0, 90, 0.05f, 0.7f);
            SoundManager.Instance.aiSkiing.volume *= Helper2D.Map(Mathf.Clamp(Vector2.Distance(transform.position, Player.Instance.transform.position), 5f, 15f), 5f, 15f, 1f, 0f);


        }
        else
        {
            // The stopped branch keeps sliding the skier at decaying speed and holds a fixed
            // side-on pose every step until stoppedMoving is set.
            if (stopSkiing && !stoppedMoving)
            {
                velocity *= skidCurr;
                skidCurr -= skidInc;
                transform.Translate(velocity * Time.deltaTime);
                if (velocity.magnitude < 0.05f)
                {
                    stoppedMoving = true;
                }
                // The stopped pose faces 90 degrees and uses the same 0.545454 offset and hat
                // direction 90 that sideways headings get while skiing.
                Helper2D.SetLocalEulerZ(skis, 90f);
                Helper2D.SetLocalPosX(skis, 0f);
                Helper2D.SetLocalPosY(leftSki, 0f);
                Helper2D.SetLocalPosY(rightSki, 0f);
                leftSkiParticles.emissionRate = 0f;
                rightSkiParticles.emissionRate = 0f;
                Helper2D.SetLocalEulerZ(leftArm, 270f);
                Helper2D.SetLocalPosZ(leftArm, 0.1f);
                Helper2D.SetLocalPosY(leftArmOffset, 0f);
                Helper2D.SetLocalEulerZ(leftArmHand.transform, 0f);
                Helper2D.SetLocalEulerZ(rightArm, 270f);
                Helper2D.SetLocalPosZ(rightArm, 0.025f);
                Helper2D.SetLocalPosY(rightArmOffset, 0f);
                Helper2D.SetLocalEulerZ(rightArmHand.transform, 20f);
                bodyRenderer.material.SetTextureOffset("_MainTex", new Vector2(0.545454f, 0f));
                hatRenderer.SetDirection(90f, 1f);
            }
        }

    }

    public void SkiToPlayer(Character newCharacter, bool heliDrop = false)
    {
        currentCharacter = newCharacter;
        SetHat(currentCharacter.hat);
        SetBody(currentCharacter.body);
        SetGear(currentCharacter.gear);

        // On the first call the trail is left alone. Later calls set its time to -1 to hide the
        // old trail, and ResetTrail restores the default 0.05 seconds later.
        if (firstTrail)
        {
            firstTrail = false;

        }
        else
        {
            trail.time = -1;
        }
        trail.transform.localPosition = trailPos;
        velocity = Vector2.zero;
        Helper2D.SetLocalPosY(shadow, 0f);
        angle = Quaternion.Euler(0f, 0f, 180f);
        targetAngle = Quaternion.Euler(0f, 0f, 180f);
        Invoke("ResetTrail", 0.05f);
        skidCurr = 1f;
        // A normal arrival starts 12 to the right of and 12 above the Player. A helicopter drop
        // starts beside the helicopter, falls from height 7 through HitCliff and faces 270, which
        // points right; HitCliff stops the skiing sound, so none is started on that path.
        if (!heliDrop)
        {
            transform.position = Player.Instance.transform.position + new Vector3(12f, 12f, 0f);
            SoundManager.Instance.AISkiingStart();
        }
        else
        {
            transform.position = Helicopter.Instance.heli.transform.position + new Vector3(2f, 0f, 1f);
            HitCliff(7f);
            angle = Quaternion.Euler(0f, 0f, 270f);
            targetAngle = Quaternion.Euler(0f, 0f, 270f);
        }
        stopSkiing = false;
        skiMode = SkiMode.skiToPlayer;
        // Any object left over from ExistWithObject is destroyed so it does not remain beside the
        // new run.
        if (accompanyingObject != null)
        {
            Destroy(accompanyingObject);
            accompanyingObject = null;
        }
    }

    public void ExistWithObject(Character newCharacter, bool withObject)
    {
        currentCharacter = newCharacter;
        SetHat(currentCharacter.hat);
        SetBody(currentCharacter.body);
        SetGear(currentCharacter.gear);

        trail.transform.localPosition = trailPos;
        velocity = Vector2.zero;
        Helper2D.SetLocalPosY(shadow, 0f);
        angle = Quaternion.Euler(0f, 0f, 180f);
        targetAngle = Quaternion.Euler(0f, 0f, 180f);
        skidCurr = 1f;
        // The character is placed 4 to the right of and 12 below the Player, already stopped; with
        // zero velocity, the first stopped-branch step sets stoppedMoving.
        transform.position = Player.Instance.transform.position + new Vector3(4f, -12f, 0f);

        trail.time = -1;
        Invoke("ResetTrail", 0.05f);
        stopSkiing = true;
        if (withObject)
        {
            skiMode = SkiMode.existWithObject;
            // The object is created 3 units to the right. characterDefs[4] past level 300 gets
            // SerenitysDeerCorpse instead of its own object, and both outer branches set the same
            // mode.
            if (newCharacter == CharacterEventManager.Instance.characterDefs[4] && GM.Instance.currentLevel > 300)
            {
                accompanyingObject = (GameObject)Instantiate(SerenitysDeerCorpse, transform.position - new Vector3(-3f, 0f, 0f), Quaternion.identity);
            }
            else
            {
                accompanyingObject = (GameObject)Instantiate(currentCharacter.accompanyingObject, transform.position - new Vector3(-3f, 0f, 0f), Quaternion.identity);
            }

        }
        else
        {
            skiMode = SkiMode.existWithObject;
        }

    }

    public void SkiThroughLevel()
    {
        velocity = Vector2.zero;
        Helper2D.SetLocalPosY(shadow, 0f);
        angle = Quaternion.Euler(0f, 0f, 180f);
        targetAngle = Quaternion.Euler(0f, 0f, 180f);
        skidCurr = 1f;
        stopSkiing = false;
        skiMode = SkiMode.skiThroughLevel;
        // Pole following restarts from the first pole in GM's list.
        nextFlagPointer = 0;
        SoundManager.Instance.AISkiingStart();
    }

    public void EatenByYeti()
    {
        velocity = Vector2.zero;
        Helper2D.SetLocalPosY(shadow, 0f);
        angle = Quaternion.Euler(0f, 0f, 180f);
        targetAngle = Quaternion.Euler(0f, 0f, 180f);
        skidCurr = 1f;
        stopSkiing = false;
        skiMode = SkiMode.eatenByYeti;
        nextFlagPointer = 0;
        // Clearing deathHeight makes FixedUpdate pick a fresh death height on its first step.
        deathHeight = 0f;
        SoundManager.Instance.AISkiingStart();
    }

    public void SkiOffRight()
    {
        velocity = Vector2.zero;
        Helper2D.SetLocalPosY(shadow, 0f);
        angle = Quaternion.Euler(0f, 0f, 180f);
        targetAngle = Quaternion.Euler(0f, 0f, 180f);
        skidCurr = 1f;
        stopSkiing = false;
        skiMode = SkiMode.skiOffRight;
        nextFlagPointer = 0;
        SoundManager.Instance.AISkiingStart();
    }

    public void HitObstacle(Vector3 position)
    {
        //fake animation - do nothing
    }

    public void ResetLevel(bool nextLevel)
    {
        // A full reset moves the skier to the level start and hides every TrailRenderer in the
        // scene. Only the trail field is restored by ResetTrail, because the loop variable merely
        // hides that field's name.
        if (!nextLevel)
        {
            transform.position = GM.Instance.currentLevelStartPoint;
        }
        velocity = Vector2.zero;
        hitObstacle = false;
        onDeepSnow = false;
        onIcyGround = false;
        Helper2D.SetLocalPosY(shadow, 0f);
        falling = false;
        if (!nextLevel)
        {
            TrailRenderer[] foundTrails = (TrailRenderer[])FindObjectsOfType(typeof(TrailRenderer));
            foreach (TrailRenderer trail in foundTrails)
            {
                trail.time = -1;
            }
            Invoke("ResetTrail", 0.05f);
        }
        leftSkiParticles.Clear();
        rightSkiParticles.Clear();
        leftSkiParticles.emissionRate = 0f;
        rightSkiParticles.emissionRate = 0f;
        angle = Quaternion.Euler(0f, 0f, 180f);
        targetAngle = Quaternion.Euler(0f, 0f, 180f);

        // Full restarts also reset the pose: skis straight down, arms and offsets zeroed, body
        // scale 1, texture offset 3/11 and hat direction 180.
        if (!nextLevel)
        {
            Helper2D.SetLocalEulerZ(transform, 0f);
            skis.localRotation = targetAngle;
            Helper2D.SetLocalPosY(leftSki, 0f);
            Helper2D.SetLocalEulerZ(leftSki, 0f);
            Helper2D.SetLocalPosY(rightSki, 0f);
            Helper2D.SetLocalEulerZ(rightSki, 0f);
            Helper2D.SetLocalPosX(skis, 0f);
            Helper2D.SetLocalPosY(leftArmOffset, 0f);
            Helper2D.SetLocalEulerZ(leftArm, 0f);
            Helper2D.SetLocalEulerZ(leftArmHand.transform, 0);
            Helper2D.SetLocalPosZ(leftArm, 0.025f);
            Helper2D.SetLocalPosY(rightArmOffset, 0f);
            Helper2D.SetLocalEulerZ(rightArm, 0f);
            Helper2D.SetLocalEulerZ(rightArmHand.transform, 0f);
            Helper2D.SetLocalPosZ(rightArm, 0.025f);
            Helper2D.SetLocalScaleY(body, 1f);
			Helper2D.SetLocalEulerZ(leftArmPole.transform,0);
			Helper2D.SetLocalEulerZ(rightArmPole.transform,0);
            bodyRenderer.material.SetTextureOffset("_MainTex", new Vector2(3f / 11f, 0f));
            hatRenderer.SetDirection(180f, 1f);
        }

    }

    public void ResetAI()
    {
        if (accompanyingObject != null)
        {
            Destroy(accompanyingObject);
            accompanyingObject = null;
        }

        // The skier is parked at (0,100,0) with the trail hidden; setting stoppedMoving to false
        // lets the stopped branch run its skid and pose again.
        PlayerAI.Instance.trail.time = -1;
        transform.position = new Vector3(0f, 100f, 0f);

        stopSkiing = true;
        stoppedMoving = false;
        SoundManager.Instance.AISkiingStop();
    }

    public void ResetTrail()
    {
        // This is invoked with a delay after a trail is hidden; the null check covers a trail that
        // no longer exists.
        if (trail != null)
        {
            trail.time = defaultTrailTime;
        }
    }

    public void KeepTrail()
    {
        // The current trail is left detached in the scene, and a fresh one is spawned that stays
        // hidden only until ResetTrail runs.
        trail.transform.SetParent(null);
        trail = trailPrefab.Spawn(transform, trailPos);
        Invoke("ResetTrail", 0.05f);
    }

    void CanStart()
    {

    }

	public void SetBody(BodyDefinition b){
		// The body texture and the boot and glove tints all come from the body definition.
		bodyRenderer.material.SetTexture("_MainTex", b.tex);
		leftFoot.color = b.bootColour;
		rightFoot.color = b.bootColour;
		leftArmHand.color = b.gloveColour;
		rightArmHand.color = b.gloveColour;
	}

	public void SetGear(GearDefinition g){
		leftArmPole.color = g.poleColour;
		rightArmPole.color = g.poleColour;
		leftSkiSprite.sprite = g.leftSki;
		leftSkiSprite.color = g.leftSkiColour;
		rightSkiSprite.sprite = g.rightSki;
		rightSkiSprite.color = g.rightSkiColour;
	}

	public void SetHat(HatDefinition h){
		// The hat's main, detail and mask textures are set on the material of the nested
		// hatRenderer.
		hatRenderer.hatRenderer.material.SetTexture("_MainTex",h.hatMain);
		hatRenderer.hatRenderer.material.SetTexture("_DetailTex",h.hatDetail);
		hatRenderer.hatRenderer.material.SetTexture("_DetailBackTex", h.hatDetailBack);
		hatRenderer.hatRenderer.material.SetTexture("_Mask",h.detailMask);
		hatRenderer.hatRenderer.material.SetTexture("_MaskBack",h.detailBackMask);
	}
		

    //fake animations
    public void StopMoving()
    {
        // This only zeroes speed and stops the skiing sound; stopSkiing is unchanged, so if it is
        // false the skier accelerates again on the next step.
        velocity = Vector2.zero;
        SoundManager.Instance.AISkiingStop();
    }

    public void MissFlag()
    {
        //fake animation here
    }

    public void HitCliff(float height)
    {

        // Starts a fall: surface effects are cleared and fallSpeed of -2 gives a small hop first.
        // The shadow is pushed down by the height, and the trail is detached so it stays where the
        // skier left the ground.
        falling = true;
        onIcyGround = false;
        onDeepSnow = false;
        fallSpeed = -2f;
        Helper2D.SetLocalPosY(shadow, -height);
        fallHeight = height;
        trail.transform.SetParent(null);
        
        SoundManager.Instance.AISkiingStop();
    }

    void Land()
    {
        //landing animation and effects
        StartCoroutine(Auto.MoveFrom(CameraRig.Instance.shakeAnchor, new Vector3(0f, 0.75f, 0f), 0.2f, EaseType.CubeOut));
        // Landing scales speed by the fall height clamped to 0–4, passed to Map as 1 down to 0.6.
        // A height-7 helicopter drop clamps to 4 and keeps 0.6 of its velocity, and a new trail is
        // spawned because HitCliff detached the old one.
        velocity *= Helper2D.Map(Mathf.Clamp(fallHeight, 0f, 4f), 0f, 4f, 1f, 0.6f);
        falling = false;
        Helper2D.SetLocalPosY(shadow, 0f);
        trail = trailPrefab.Spawn(transform, trailPos);
        Invoke("ResetTrail", 0.05f);
        landingParticles.Emit(50);
        SoundManager.Instance.FallLanding();
    }
}
