/*
 * Drives a pursuing creature that either chases the player on foot or bursts across the slope in
 * timed side charges. FixedUpdate picks the mode on each physics step from the camera rig's
 * targetDead flag, the game manager's race time and time-extension flag, and whether a charge is
 * already running. The crossCharging flag, shared with the charge coroutines, stops a new charge
 * from starting while one runs. A chase builds a clamped velocity toward the player, and a chaser
 * left more than 16 units behind is moved back below the player. Footprints from CreateFootPrint
 * are kept in FPList until RecycleFP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chaser : MonoBehaviour
{
    /// <summary>
    /// Set once the player comes within range, and cleared when the chaser is moved back after
    /// falling behind.
    /// </summary>
    public bool isChasing;
    /// <summary>
    /// Kept across steps and not reset when a chase ends, so the next chase starts from the old
    /// velocity.
    /// </summary>
    private Vector2 velocity;
    public float acceleration = 6;
    public float maxSpeed = 6;
    public Animator anim;
    public bool skierFinished;
    public Transform mouthTransform;
    /// <summary>
    /// Counts down in fixed steps and blocks turning while positive, which gives a one-second hold
    /// after each real flip.
    /// </summary>
    private float dirChangeTimer;
    /// <summary>
    /// True from the start of a charge until it ends, or for the two seconds of FakeCharge; every
    /// FixedUpdate branch checks it.
    /// </summary>
    private bool crossCharging;
    public GameObject footPrintPrefab;
    private List<GameObject> FPList;
    public Collider2D treeFinder;
    public ParticleSystem landingParticles;
    public bool isYeti;

    /// <summary>
    /// Sets the direction of the next charge and is flipped before each one, so with a start value
    /// of 1 the first charge moves in -x.
    /// </summary>
    public int chargeDir = 1;

    void Start ()
    {
        // Created here rather than at declaration, so CreateFootPrint and RecycleFP need Start to
        // have run first.
        FPList = new List<GameObject>();
    }

    // A chaser recycled mid-charge comes back from the pool ready to charge again.
    void OnDisable ()
    {
        crossCharging = false;
    }
    
    void FixedUpdate ()
    {

        // Chasing needs a dead target and no charge in progress, and it is skipped in
        // time-extension mode unless crashedIntoBear is set.
        if (Singleton<CameraRig>.Instance.targetDead && !crossCharging && (!Singleton<GM>.Instance.timeExtensionMode || Singleton<EndingManager>.Instance.crashedIntoBear))
        {

            //chase player
            if (!Singleton<CameraRig>.Instance.targetDead)
            {
                if (Singleton<GM>.Instance.timeExtensionMode)
                {
                    acceleration = 5;
                    maxSpeed = 10;
                }
                else
                {
                    // Both grow by a tenth of the race time: at raceTime 20, acceleration is 3 and
                    // maxSpeed is 8.
                    acceleration = 1 + Singleton<GM>.Instance.raceTime / 10;
                    maxSpeed = 6 + Singleton<GM>.Instance.raceTime / 10;
                }
            }
            else
            {
                // With the target dead, both values are a fixed 8.
                acceleration = 8f;
                maxSpeed = 8f;
            }

            // Starts a chase once the player is less than 16 units above the chaser or anywhere
            // below it; flagsMatter is cleared and the roar plays only once, because isChasing
            // blocks a repeat.
            if (Singleton<Player>.Instance.transform.position.y - transform.position.y < 16 && !isChasing && !skierFinished)
            {
                Singleton<Player>.Instance.flagsMatter = false;
                isChasing = true;
                StartCoroutine(Roar());
            }

            if (isChasing)
            {
                Vector2 dir;
                // When the chaser is below the player and more than 3 units to the side, it aims 5
                // units below the player instead of at the player.
                if (transform.position.y < Singleton<Player>.Instance.transform.position.y && Mathf.Abs(transform.position.x - Singleton<Player>.Instance.transform.position.x) > 3)
                {
                    dir = ((Vector2)Singleton<Player>.Instance.transform.position - new Vector2(0, 5) - (Vector2)transform.position).normalized;
                }
                else
                {
                    dir = ((Vector2)Singleton<Player>.Instance.transform.position - (Vector2)transform.position).normalized;
                }
                if (!Singleton<CameraRig>.Instance.targetDead)
                {
                    // The horizontal part of the direction is weighted 12 times (2 times once the
                    // target is dead), so the chaser closes sideways faster than vertically;
                    // multiplying by 60 and the fixed step gives acceleration per step at 60 steps
                    // a second.
                    velocity += new Vector2(dir.x * 12, dir.y) * acceleration * 60 * Time.fixedDeltaTime;
                }
                else
                {
                    velocity += new Vector2(dir.x * 2, dir.y) * acceleration * 60 * Time.fixedDeltaTime;

                }

                // Caps the speed and keeps the heading: a velocity of length 12 with maxSpeed 8 is
                // scaled down to 8.
                if (velocity.magnitude > maxSpeed)
                {
                    velocity = velocity.normalized * maxSpeed;
                }
                dirChangeTimer -= Time.fixedDeltaTime;
                // Facing follows the sign of dir.x, but the one-second hold is set only when the
                // scale actually flips, so staying on the same side never locks the chaser.
                if (dir.x > 0 && dirChangeTimer < 0)
                {
                    if (transform.localScale.x == 1)
                    {
                        dirChangeTimer = 1;
                    }
                    transform.localScale = new Vector3(-1, 1, 1);
                }
                else if (dirChangeTimer < 0)
                {

                    if(transform.localScale.x == -1)
                    {
                        dirChangeTimer = 1;
                    }
                    transform.localScale = new Vector3(1, 1, 1);
                }
                // Inside FixedUpdate, Unity reports Time.deltaTime as the fixed step, so this
                // moves the chaser by one step's worth of velocity.
                transform.position += (Vector3)(velocity) * Time.deltaTime;
                anim.SetFloat("Speed", velocity.magnitude);
            }

            // A chaser more than 16 units above the player has fallen behind. It is placed 10
            // units left or right of the player and between 40 and 80 units below, and the chase
            // flag is cleared so the range check can start a chase again.
            if (transform.position.y > Singleton<Player>.Instance.transform.position.y + 16)
            {
                transform.position = new Vector2(Singleton<Player>.Instance.transform.position.x + 10 - Random.Range(0, 2)*20, Singleton<Player>.Instance.transform.position.y + Random.Range(-40, -80));
                isChasing = false;
                anim.SetFloat("Speed", 0);
            }
        }
        else if (!crossCharging && Singleton<GM>.Instance.raceTime > .5f && !Singleton<GM>.Instance.timeExtensionMode)//Cross bump player
        {
            // After half a second of race time and outside time-extension mode, each step with no
            // running charge starts a new cross charge, with flagsMatter switched off first.
            if (Singleton<Player>.Instance.flagsMatter)
            {
                Singleton<Player>.Instance.flagsMatter = false;
            }
            StartCoroutine(CrossChargeCoroutine());
        }
        else if (Singleton<GM>.Instance.timeExtensionMode && !crossCharging)
        {
            // In time-extension mode, charges start only once the player is below y -40, still
            // alive, and the race is not complete.
            if (Singleton<Player>.Instance.transform.position.y < -40 && !Singleton<CameraRig>.Instance.targetDead && !Singleton<GM>.Instance.raceComplete)
            {
                StartCoroutine(CrossChargeCoroutine());
            }
        }
    }

    /// <summary>
    /// Holds crossCharging for two seconds without moving, so FixedUpdate does not retry a skipped
    /// charge on every step.
    /// </summary>
    IEnumerator FakeCharge()
    {
        crossCharging = true;
        yield return StartCoroutine(Auto.Wait(2));
        crossCharging = false;
    }
    IEnumerator CrossChargeCoroutine()
    {
        // Charges get faster and arrive sooner as the race goes on: at raceTime 20, chargeVel is
        // 21 and impactTime is max(1, 1.1) = 1.1; from raceTime 25 on, impactTime stays at 1.
        float chargeVel = 16 + Singleton<GM>.Instance.raceTime/4;
        float impactTime = Mathf.Max(1, 1.5f - Singleton<GM>.Instance.raceTime/50);
        Vector2 targetPoint;
        if (Singleton<GM>.Instance.timeExtensionMode)
        {
            chargeVel = 17;
            impactTime = 2.2f;
            targetPoint = (Vector2)Singleton<Player>.Instance.transform.position + Singleton<Player>.Instance.velocity * impactTime * Singleton<Player>.Instance.boost + new Vector2(0,Random.value*1.5f);
        }
        else
        {
            // The target is where the player will be after impactTime at the current velocity
            // scaled by boost, raised by a random amount of up to max(0, 50 - raceTime) / 20: up
            // to 2 units at raceTime 10, and none from 50 on.
            targetPoint = (Vector2)Singleton<Player>.Instance.transform.position + Singleton<Player>.Instance.velocity * impactTime * Singleton<Player>.Instance.boost + new Vector2(0, Random.value * (Mathf.Max(0, 50 - Singleton<GM>.Instance.raceTime) / 20));
        }

        chargeDir *= -1;

        // A cliff within 30 units vertically of the target point cancels the charge, and
        // FakeCharge runs instead.
        bool cliffTooClose = false;
        for (int i = 0; i < Singleton<ProcGen>.Instance.cliffList.Count; i++)
        {
            if (Mathf.Abs(Singleton<ProcGen>.Instance.cliffList[i].transform.position.y - targetPoint.y) < 30)
            {
                cliffTooClose = true;
            }
        }
        if (!cliffTooClose)
        {
            // In time-extension mode, real charges wait until crazyEndlessTimer passes 8.
            if ((!Singleton<GM>.Instance.timeExtensionMode || Singleton<EndingManager>.Instance.crazyEndlessTimer > 8))
            {
                StartCoroutine(Roar());
                // Starting chargeVel × impactTime units to the side means the chaser reaches the
                // target's x after impactTime seconds; at raceTime 20 that is 21 × 1.1 = 23.1
                // units.
                transform.position = (Vector3)targetPoint + new Vector3(-chargeDir * chargeVel * impactTime, 0, 0);
                crossCharging = true;
                // Faces with scale -1 unless it starts to the right of the player.
                transform.localScale = new Vector3(-1, 1, 1);
                if(transform.position.x > Singleton<Player>.Instance.transform.position.x)
                {
                    transform.localScale = new Vector3(1, 1, 1);
                }
                anim.SetFloat("Speed", 10);
                // The charge runs until the chaser is more than chargeGap × chargeVel from the
                // player horizontally, so it overshoots by a random 0.2 to 2.2 seconds of travel;
                // it stops early if the target dies.
                float chargeGap = Random.Range(impactTime + .2f, impactTime + 2.2f);
                while (!Singleton<CameraRig>.Instance.targetDead && Mathf.Abs(transform.position.x - Singleton<Player>.Instance.transform.position.x) < chargeGap * chargeVel)
                {
                    transform.position += new Vector3(chargeDir * chargeVel, 0, 0) * Time.deltaTime;
                    // Yields once per frame, and the movement uses that frame's deltaTime.
                    yield return 0;
                    
                }
                anim.SetFloat("Speed", 0);
                crossCharging = false;
            }
            else
            {
                yield return StartCoroutine(FakeCharge());
            }
        }
        else
        {
            yield return StartCoroutine(FakeCharge());
        }
    }

    /// <summary>
    /// Plays the footstep sound with a 0 to 20 distance range passed to Helper2D.Map, and spawns no
    /// prints or particles.
    /// </summary>
    public void FootstepSoundOnly()
    {
        Singleton<SoundManager>.Instance.YetiFootstep(Helper2D.Map(Vector2.Distance(transform.position, Singleton<Player>.Instance.transform.position), 0, 20, 1, 0));
    }

	/// <summary>
	/// Plays the footstep sound with a 50-unit distance range, then spawns a pair of prints offset
	/// diagonally by ±offsetX and ±0.15 at z 1; the yeti spreads them 1 unit to each side and emits
	/// 20 particles instead of 10.
	/// </summary>
	public void CreateFootPrint ()
    {
        Singleton<SoundManager>.Instance.YetiFootstep(Helper2D.Map(Vector2.Distance(transform.position, Singleton<Player>.Instance.transform.position), 0, 50, 1, 0));

        float offsetX = .1f;
        if (isYeti)
        {
            offsetX = 1f;
        }
        GameObject FP = footPrintPrefab.Spawn(new Vector3(transform.position.x + offsetX, transform.position.y - .15f, 1));
        FP.transform.localScale = Vector2.one * 2;
        FPList.Add(FP);
        FP = footPrintPrefab.Spawn(new Vector3(transform.position.x - offsetX, transform.position.y + .15f, 1));
        FP.transform.localScale = Vector2.one * 2;
        FPList.Add(FP);
        if (isYeti)
        {
            landingParticles.Emit(20);
        }
        else
        {
            landingParticles.Emit(10);
        }
	}

	/// <summary>
	/// Recycles the prints through the prefab's RecycleAll and empties FPList so that no stale
	/// references are kept.
	/// </summary>
	public void RecycleFP ()
    {
		footPrintPrefab.RecycleAll ();
		FPList.Clear ();
	}
    /// <summary>
    /// For one second the tree finder object is active and the camera shakes; both are switched off
    /// at the end.
    /// </summary>
    IEnumerator Roar ()
    {
        treeFinder.gameObject.SetActive(true);
        Singleton<SoundManager>.Instance.Roar(-1);
        Singleton<CameraRig>.Instance.SetShake(.225f, .01f);
		yield return StartCoroutine (Auto.Wait (1));
        Singleton<CameraRig>.Instance.SetShake(0, 0);
        treeFinder.gameObject.SetActive(false);
    }

    /// <summary>
    /// Game-over sequence: the roar animation and sound start along with the player's Bleed
    /// coroutine, a shake runs from 0.1 to 1.1 seconds, the animation flag is cleared, and after
    /// 0.4 more seconds a stronger shake runs for 2 seconds.
    /// </summary>
    public IEnumerator GameOverRoar ()
    {
        anim.SetFloat("Speed", 0);
        anim.SetBool("Roar", true);
        StartCoroutine(Singleton<Player>.Instance.Bleed());
        Singleton<SoundManager>.Instance.Roar(0);
        yield return StartCoroutine (Auto.Wait (.1f));
        Singleton<CameraRig>.Instance.SetShake(.125f, .01f);
		yield return StartCoroutine (Auto.Wait (1));
        Singleton<CameraRig>.Instance.SetShake(0, 0);
		anim.SetBool ("Roar", false);
		yield return StartCoroutine (Auto.Wait (.4f));
        if (isYeti)
        {
            Singleton<CameraRig>.Instance.SetShake(.225f, .01f);
        }
        else
        {
            Singleton<CameraRig>.Instance.SetShake(.225f, .01f);
        }
        yield return StartCoroutine (Auto.Wait (2));
        Singleton<CameraRig>.Instance.SetShake(0, 0);
	}
}
