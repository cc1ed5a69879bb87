/*
 * Steers a pursuer toward an offset from the player, or toward the world origin early in time
 * extension mode, and moves a separate target transform that trails the player. When the firing
 * cooldown runs out and the target sits on the player, Fire runs as a coroutine. After a delay it
 * either hits, which sets playerShot and plays a rope-and-agent sequence ending the final level,
 * or misses, which pins the target at firingPosition for 0.2 s through the firing flag and then
 * hides its sprite briefly. playerShot stops all further shooting and switches FixedUpdate to
 * fixed speed values.
 */
using UnityEngine;
using System.Collections;

public class Targeter : MonoBehaviour {
    public float acceleration = 3f;
    public float maxSpeed = 30f;
    private Vector2 velocity;
    private Vector2 shadowTargetOffset = new Vector2(5f,15f);
    public Transform shadow;
    public Transform target;
    private Vector2 firingPosition = Vector2.zero;
    private bool firing;
    private bool playerShot;
    public ParticleSystem fireParticles;
    private float firingCooldown = 5f;
    public Transform rope;
    public Transform agent;
    bool pursuitStarted;

    void Start () {
    }

    void FixedUpdate () {
        if (Singleton<GM>.Instance.raceStarted) {
            if (!pursuitStarted) {
                Singleton<SoundManager>.Instance.StartHelicopter(5f);
                pursuitStarted = true; // The helicopter sound is doing weird things right at the beginning of the game so we need to wait until the level starts
                // Once the race starts the vertical part of the offset is dropped, so the pursuer
                // aims level with the player, 5 units to the side.
                shadowTargetOffset = new Vector2(5f,0f);
                Singleton<Player>.Instance.flagsMatter = false;
            }
        }
        if (!playerShot) {
            if (Singleton<GM>.Instance.timeExtensionMode) {
                acceleration = 29f;
                maxSpeed = 24f;
            }
            else {
                // Difficulty grows with race time, e.g. raceTime 40 gives acceleration 25 + 5 = 30
                // and maxSpeed 20 + 8 = 28.
                acceleration = 25f + (Singleton<GM>.Instance.raceTime /8);
                maxSpeed = 20f + (Singleton<GM>.Instance.raceTime /5);
            }
        }
        else {
            // After the hit these fixed values let it keep up while it settles at the new close
            // offset set in Fire.
            acceleration = 22f;
            maxSpeed = 30f;
        }
        Vector2 moveDelta;
        // In time extension mode, while crazyEndlessTimer is below 8, the pursuer and the target
        // both head for the origin instead of the player.
        if (Singleton<GM>.Instance.timeExtensionMode && Singleton<EndingManager>.Instance.crazyEndlessTimer < 8) {
            moveDelta = new Vector2(0,0) - (Vector2)transform.position;
        }
        else {
            moveDelta = (Vector2)Singleton<Player>.Instance.centreTransform.position + shadowTargetOffset - (Vector2)transform.position;
        }
        // Only the direction is used, so the pull is the same at any distance.
        moveDelta = moveDelta.normalized;
	    velocity += moveDelta * acceleration * Time.fixedDeltaTime;
        // Drag along the velocity direction is 20 per second while moving up (positive y) and 10
        // otherwise; at zero velocity the normalized vector is zero, so nothing is subtracted.
        if (velocity.y > 0) {
            velocity -= velocity.normalized * Time.fixedDeltaTime * 20;
        }
        else {
	        velocity -= velocity.normalized * Time.fixedDeltaTime * 10;
        }
        // The shadow's local z rotation follows horizontal velocity through Helper2D.Map, given
        // the 10 to -10 and 85 to 95 ranges.
        float heliOffset = Helper2D.Map(velocity.x, 10, -10, 85f, 95f);
        Helper2D.SetLocalEulerZ(shadow, heliOffset);

	    // Cap speed
	    if (velocity.magnitude > maxSpeed) {
		    velocity = velocity.normalized * maxSpeed;
	    }
    	
	    transform.position += (Vector3)velocity * Time.fixedDeltaTime;

        // Starts at 5, so the first shot comes no sooner than five seconds in, and it keeps
        // counting down while Fire is still waiting.
        firingCooldown -= Time.fixedDeltaTime;
        if (firingCooldown < 0) {
            // Passes when the target is within 0.4 units of the player's centre, or when the
            // target is inactive, which takes the reload branch below.
            if (Vector2.Distance(Singleton<Player>.Instance.centreTransform.position,target.position) < 0.4f || !target.gameObject.activeSelf) {
                if (!playerShot) {
                    // In time extension mode shooting stops once the race is complete.
                    if (!Singleton<GM>.Instance.timeExtensionMode || !Singleton<GM>.Instance.raceComplete) {
                        if (target.gameObject.activeSelf) {
                            // Shoot
                            StartCoroutine(Fire());
                            if (!Singleton<GM>.Instance.timeExtensionMode) {
                                 firingCooldown = 3f;
                            }
                            else {
                                 firingCooldown = 1.5f;
                            }
                        }
                        else {
                            // Reload
                            target.gameObject.SetActive(true);
                            if (!Singleton<GM>.Instance.timeExtensionMode) {
                                firingCooldown = 5f;
                            }
                            else {
                                firingCooldown = 2.5f;
                            }
                        }
                    }
                }
            }
        }
        if (!firing) {
            // Each step the target closes a share of the remaining gap, e.g. raceTime 20 with a
            // 0.02 s step gives (5 + 2) * 0.02 = 0.14 of the distance.
            if (Singleton<GM>.Instance.timeExtensionMode && Singleton<EndingManager>.Instance.crazyEndlessTimer < 8) {
                target.position = Vector2.Lerp(target.position,Vector3.zero,(5f + (Singleton<GM>.Instance.raceTime /10))*Time.fixedDeltaTime);
            }
            else if (Singleton<GM>.Instance.timeExtensionMode) {
                target.position = Vector2.Lerp(target.position,Singleton<Player>.Instance.centreTransform.position, 5f*Time.fixedDeltaTime);
            }
            else {
                target.position = Vector2.Lerp(target.position,Singleton<Player>.Instance.centreTransform.position, (5f + (Singleton<GM>.Instance.raceTime /10))*Time.fixedDeltaTime);
            }
        }
        else {
            // While firing the target stays where the shot landed instead of following the player.
            target.position = firingPosition;
        }
    }

    IEnumerator Fire () {
        if (Singleton<GM>.Instance.timeExtensionMode) {
            // Before the shot: a fixed 0.6 s here, otherwise 0.6 minus raceTime/50 clamped at 0,
            // so raceTime 10 gives 0.4 s and 30 or more gives none.
            yield return StartCoroutine(Auto.Wait(Mathf.Max(0.6f,0)));
        }
        else {
            yield return StartCoroutine(Auto.Wait(Mathf.Max(0.6f - Singleton<GM>.Instance.raceTime /50,0)));
        }
        Singleton<SoundManager>.Instance.GunShot();

        // Tested after the delay against the target's current position, so the player can escape a
        // shot during the wait.
        if (Vector2.Distance(target.transform.position,Singleton<Player>.Instance.centreTransform.position) < 0.4f) {
            if (Singleton<GM>.Instance.timeExtensionMode) {
                Singleton<GM>.Instance.FinishRace();
            }
            StartCoroutine(Singleton<Player>.Instance.Bleed());
            Singleton<Player>.Instance.HitObstacle(transform.position,Singleton<CameraRig>.Instance.targetDead); // Player gets hit
            Singleton<SoundManager>.Instance.StopSkiing();
            // Set before the long sequence so FixedUpdate stops shooting and uses the fixed speed
            // values right away.
            playerShot = true;
            target.gameObject.SetActive(false);
            shadowTargetOffset = new Vector2 (1.8f,0f);
            yield return StartCoroutine(Auto.Wait(3f));
            // The rope starts at the top edge of the main camera's view, 0.4 left of the shadow,
            // with z just below the shadow's, then drops to just under it.
            rope.position = new Vector3(shadow.position.x - 0.4f,Helper2D.OrthographicBounds(Camera.main).max.y, shadow.position.z-0.001f);
            rope.gameObject.SetActive(true);
            yield return StartCoroutine(Auto.MoveTo(rope, shadow.localPosition - new Vector3(0,0.4f,0.001f),0.3f));
            yield return StartCoroutine(Auto.Wait(0.5f));
            agent.position = new Vector3(shadow.position.x,Helper2D.OrthographicBounds(Camera.main).max.y, shadow.position.z-0.002f);
            agent.gameObject.SetActive(true);
            Singleton<SoundManager>.Instance.Zipline();
            yield return StartCoroutine(Auto.MoveTo(agent, shadow.localPosition - new Vector3(0,0,0.002f),0.6f));
            // Detached before its last move, so the walk to 1.3 units right of the player is not
            // carried along by the former parent.
            agent.parent = null;
            yield return StartCoroutine(Auto.Wait(1f));
            yield return StartCoroutine(Auto.MoveTo(agent, Singleton<Player>.Instance.centreTransform.position + new Vector3(1.3f,0,0),0.5f));
            Singleton<EndingManager>.Instance.EndFinalLevel();
        }
        else {
            // Miss: 40 particles at the target, then firing pins it for 0.2 s before the sprite is
            // hidden for 0.4 s.
            fireParticles.transform.position = target.transform.position;
            fireParticles.Emit(40);
            firing = true;
            firingPosition = target.transform.position;
            yield return StartCoroutine(Auto.Wait(0.2f));
            firing = false;
            target.GetComponent<SpriteRenderer>().enabled = false;
            yield return StartCoroutine(Auto.Wait(0.4f));
            target.GetComponent<SpriteRenderer>().enabled = true;
        }
    }

}
