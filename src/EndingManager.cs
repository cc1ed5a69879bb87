/*
 * Drives the final level's chaser and ending scenes, and the rotating chasers of crazy endless
 * mode. StartFinalLevel spawns the chaser chosen by ProgressManager.myEnding, and EndFinalLevel
 * plays the matching ending coroutine, which chains GravestoneMoment and EndGame. EndGame stores
 * endingCompleted, so later final levels go straight to the gravestone branch. In crazy endless,
 * StartCrazyEndless must run first to set endingChaser, after which FixedUpdate swaps the chaser
 * on a timer. endingChaser is the single shared chaser that the crash and ending coroutines act
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EndingManager : Singleton<EndingManager> {
    public Chaser bearPrefab;
    public Chaser yetiPrefab;
    public Targeter heliPrefab;
    public CharacterEvent[] endingEvents;   //0 = bear, 1 = heli, 2 = yeti
    public CharacterEvent heliEvent;

    [HideInInspector]
    public GameObject endingChaser;

    public Image fadeOut;
    public Image fadeIn;

    private bool heliSoundActive;
    public bool crashedIntoBear = false;

    public GameObject endlessBestRunLine;

    /// <summary>
    /// Seconds left until the next crazy-endless chaser swap.
    /// </summary>
    public float crazyEndlessTimer = 8f;
    /// <summary>
    /// Uses the crazy-endless order 0 bear, 1 yeti, 2 heli, which differs from the endingEvents
    /// order; its starting value of 1 matches the yeti that StartCrazyEndless spawns first.
    /// </summary>
    private int lastCrazyChaser = 1;

    void FixedUpdate() {
        // The countdown runs only during a started, unfinished race in crazy time extension mode.
        if (Singleton<GM>.Instance.timeExtensionMode 
            && Singleton<ProcGen>.Instance.currentEndlessModeIsCrazy 
            && Singleton<GM>.Instance.raceStarted 
            && !Singleton<GM>.Instance.raceComplete) 
        {
            crazyEndlessTimer -= Time.fixedDeltaTime;

            if (crazyEndlessTimer < 0f) {
                crazyEndlessTimer = 22f;

                // Footprints are recycled only when the chaser has a Chaser component; the heli
                // prefab is a Targeter.
                if (endingChaser.GetComponent<Chaser>() != null) {
                    endingChaser.GetComponent<Chaser>().RecycleFP();
                }
                endingChaser.Recycle();
                // Random.Range(1,3) yields 1 or 2, so adding it to the last index mod 3 always
                // picks a different chaser; for example, last 1 plus 2 gives 0, the bear.
                int randomChaser = Random.Range(1, 3);
                randomChaser = (randomChaser + lastCrazyChaser) % 3;
                lastCrazyChaser = randomChaser;

                if (randomChaser == 0) {
                    endingChaser = bearPrefab.Spawn((Vector3)((Vector2)Singleton<Player>.Instance.transform.position + new Vector2(100f,100f))).gameObject;
                } else if (randomChaser == 1) {
                    endingChaser = yetiPrefab.Spawn((Vector3)((Vector2)Singleton<Player>.Instance.transform.position + new Vector2(100f,100f))).gameObject;
                } else {
                    endingChaser = heliPrefab.Spawn((Vector3)((Vector2)Singleton<Player>.Instance.transform.position + new Vector2(20f,20f))).gameObject;
                    // The heli stays 28 seconds instead of 22, and its sound is stopped once the
                    // timer falls below 8, which is 20 seconds after it appears.
                    crazyEndlessTimer = 28f;
                    heliSoundActive = true;
                }
            } else if (heliSoundActive && crazyEndlessTimer < 8f) {
                Singleton<SoundManager>.Instance.StopHelicopter(4f);
                heliSoundActive = false;
            }
        }
    }

    public void StartCrazyEndless() {
        // The yeti spawns at +100,+100 from the player, and the first swap comes after 8 seconds.
        endingChaser = yetiPrefab.Spawn((Vector3)((Vector2)Singleton<Player>.Instance.transform.position + new Vector2(100f,100f))).gameObject;
        crazyEndlessTimer = 8f;
        crashedIntoBear = false;
        Singleton<SoundManager>.Instance.StopHelicopter(0f);
        heliSoundActive = false;
    }

    public void StartFinalLevel(bool nextLevel){
        // On the first-time path, the race clock is reset and the chaser for myEnding is spawned
        // (0 bear, 1 heli, 2 yeti); any other value spawns nothing.
        if (!Singleton<ProgressManager>.Instance.endingCompleted) {
            Singleton<GM>.instance.raceTime = 0f;
            Singleton<GM>.instance.raceStarted = false;
            if (Singleton<ProgressManager>.Instance.myEnding == 0) {
                endingChaser = bearPrefab.Spawn((Vector3)((Vector2)Singleton<Player>.Instance.transform.position + new Vector2(100f,100f))).gameObject;
            } else if (Singleton<ProgressManager>.Instance.myEnding == 1) {
                endingChaser = heliPrefab.Spawn((Vector3)((Vector2)Singleton<Player>.Instance.transform.position + new Vector2(20f,20f))).gameObject;
            } else if (Singleton<ProgressManager>.Instance.myEnding == 2) {
                endingChaser = yetiPrefab.Spawn((Vector3)((Vector2)Singleton<Player>.Instance.transform.position + new Vector2(100f,100f))).gameObject;
            }
        } else {
            // Once the ending has been completed, the level plays only the gravestone scene, with
            // the player hidden unless nextLevel is set.
            if (!nextLevel){
                Singleton<Player>.Instance.gameObject.SetActive(false);
            }
            StartCoroutine(GravestoneMoment());
        }
    }

    public void EndFinalLevel(){
        // Does nothing in time extension mode. The bear and yeti endings share
        // BearEndingCoroutine.
        if (!Singleton<GM>.Instance.timeExtensionMode) {
            Singleton<GM>.Instance.timer.gameObject.SetActive(false);
            //If bear ending, bear eats you and then gravestone
            if (Singleton<ProgressManager>.Instance.myEnding == 0) {
                StartCoroutine(BearEndingCoroutine());
            }
            //Heli ending, chatter, gravestone
            else if (Singleton<ProgressManager>.Instance.myEnding == 1) {
                StartCoroutine(HeliEndingCoroutine());
            }
            //Yeti ending, Yeti eats you and then gravestone
            else if (Singleton<ProgressManager>.Instance.myEnding == 2) {
                StartCoroutine(BearEndingCoroutine());
            }
            // The ending coroutines keep running on their own, so the achievement progress is
            // reported immediately rather than after the ending plays.
            Singleton<SocialManager>.Instance.ProgressAchievement(13, 100);
        }
    }


    public void CrashedIntoBearYetiEndless() {
        StartCoroutine(CrashedIntoBearEndless());
    }

    /// <summary>
    /// Runs the same catch sequence as BearEndingCoroutine but without the camera move, gravestone
    /// or end of game, and also sets crashedIntoBear. It assumes endingChaser carries a Chaser
    /// component.
    /// </summary>
    IEnumerator CrashedIntoBearEndless(){
        crashedIntoBear = true;
        Bounds camBounds = Helper2D.OrthographicBounds(Camera.main);
        // A chaser outside the camera's orthographic bounds is moved next to the player: 18 units
        // along chargeDir, truncated to int, and 6 units up, so a chargeDir of -1 gives x -18.
        if (camBounds.max.x < endingChaser.transform.position.x ||
            camBounds.min.x > endingChaser.transform.position.x ||
            camBounds.max.y < endingChaser.transform.position.y ||
            camBounds.min.y > endingChaser.transform.position.y) {
            endingChaser.transform.position = Singleton<Player>.Instance.transform.position + new Vector3((int)(endingChaser.GetComponent<Chaser>().chargeDir*18f), 6f, 0f);
        }
        endingChaser.GetComponent<Chaser>().isChasing = true;
        // Waits frame by frame until the chaser is within about 0.63 units of the player, which is
        // a squared distance of 0.4.
        while ((endingChaser.transform.position - Singleton<Player>.Instance.transform.position).sqrMagnitude > 0.4f){
            yield return 0;
        }
        // The player is snapped into the mouth before HitObstacle, and then chasing stops so the
        // chaser stays put during the roar.
        Singleton<Player>.Instance.transform.position = endingChaser.GetComponent<Chaser>().mouthTransform.position;
        Singleton<Player>.Instance.HitObstacle(endingChaser.transform.position, true);
        endingChaser.GetComponent<Chaser>().isChasing = false;
        endingChaser.GetComponent<Chaser>().skierFinished = true;
        yield return StartCoroutine(endingChaser.GetComponent<Chaser>().GameOverRoar());
    }

    public IEnumerator BearEndingCoroutine(){
        Bounds camBounds = Helper2D.OrthographicBounds(Camera.main);
        if (camBounds.max.x < endingChaser.transform.position.x ||
            camBounds.min.x > endingChaser.transform.position.x ||
            camBounds.max.y < endingChaser.transform.position.y ||
            camBounds.min.y > endingChaser.transform.position.y) {
            endingChaser.transform.position = Singleton<Player>.Instance.transform.position + new Vector3((int)(endingChaser.GetComponent<Chaser>().chargeDir*18f), 6f, 0f);
        }
        endingChaser.GetComponent<Chaser>().isChasing = true;
        while ((endingChaser.transform.position - Singleton<Player>.Instance.transform.position).sqrMagnitude > 0.4f){
            yield return 0;
        }
        Singleton<Player>.Instance.transform.position = endingChaser.GetComponent<Chaser>().mouthTransform.position;
        Singleton<Player>.Instance.HitObstacle(endingChaser.transform.position, true);
        endingChaser.GetComponent<Chaser>().isChasing = false;
        endingChaser.GetComponent<Chaser>().skierFinished = true;
        yield return StartCoroutine(endingChaser.GetComponent<Chaser>().GameOverRoar());
        // Drops the camera target by 2 units; MoveToTarget runs alongside and is not awaited while
        // GravestoneMoment plays.
        Singleton<Player>.Instance.cameraTarget.position = Singleton<Player>.Instance.cameraTarget.position + new Vector3(0f, -2f, 0f);
        StartCoroutine(Singleton<CameraRig>.Instance.MoveToTarget(0.8f));
        yield return StartCoroutine(GravestoneMoment());
        endingChaser.GetComponent<Chaser>().RecycleFP();

        // endingCompleted is still false on this first pass, so GravestoneMoment did not run
        // EndGame and it is started here.
        StartCoroutine(EndGame());
    }

    public IEnumerator HeliEndingCoroutine() {
        Singleton<Player>.Instance.cameraTarget.position = Singleton<Player>.Instance.cameraTarget.position + new Vector3(0f, -2f, 0f);
        StartCoroutine(Singleton<CameraRig>.Instance.MoveToTarget(0.8f));

        Singleton<CharacterEventManager>.Instance.chatText.text = string.Empty;
        Singleton<CharacterEventManager>.Instance.chatWindow.SetActive(false);
        Singleton<CharacterEventManager>.Instance.isGravestoneMoment = true;
        // The heli-specific event plays first, then the shared gravestone event.
        yield return StartCoroutine(Singleton<CharacterEventManager>.Instance.CharacterEventCoroutine(heliEvent));
        yield return StartCoroutine(GravestoneMoment());
        StartCoroutine(EndGame());
    }

    public IEnumerator GravestoneMoment(){
        Singleton<CharacterEventManager>.Instance.chatText.text = string.Empty;
        Singleton<CharacterEventManager>.Instance.chatWindow.SetActive(false);
        Singleton<CharacterEventManager>.Instance.isGravestoneMoment = true;
        // endingEvents is indexed by myEnding, so it needs an entry for every ending value that is
        // used.
        yield return StartCoroutine(Singleton<CharacterEventManager>.Instance.CharacterEventCoroutine(endingEvents[Singleton<ProgressManager>.Instance.myEnding]));
        // On the replay path endingCompleted is already set, so EndGame runs inside the gravestone
        // moment and the flag is cleared only after it finishes.
        if (Singleton<ProgressManager>.Instance.endingCompleted) {
            yield return StartCoroutine(EndGame());
        }
        Singleton<CharacterEventManager>.Instance.isGravestoneMoment = false;
    }

    public IEnumerator EndGame(){
        // Saved through PlayerPrefsX, so StartFinalLevel takes the gravestone branch in later
        // sessions too.
        Singleton<ProgressManager>.Instance.endingCompleted = true;
        PlayerPrefsX.SetBool("endingCompleted", Singleton<ProgressManager>.Instance.endingCompleted);
        // fadeOut starts clear and fades to black over 2 seconds, while fadeIn is switched on
        // already black. The player, which StartFinalLevel may have hidden, is reactivated before
        // the game returns to the menu.
        fadeOut.color = Color.clear;
        fadeOut.gameObject.SetActive(true);
        fadeIn.gameObject.SetActive(true);
        fadeIn.color = Color.black;
        yield return StartCoroutine(Auto.ColorTo(fadeOut, Color.black, 2f));
        Singleton<Player>.Instance.gameObject.SetActive(true);
        Singleton<Player>.instance.cameraTarget.position = Vector3.zero;
        Singleton<GM>.Instance.Menu(true, 2);
        Singleton<SceneManager>.Instance.ShowSettings(true);
    }
}
