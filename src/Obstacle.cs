/*
 * Gives one placed hazard its behaviour from per-prefab flags. Solid pieces crash the player, and
 * icy or deep patches set surface flags on the player while it overlaps them. Traps catch the
 * player and then re-arm, and trees can release birds. OnEnable sets up per-spawn state again, so
 * an object enabled a second time gets a fresh bird roll and an armed trap sprite. Player hits and
 * hits from the Yeti layer both arrive through one trigger callback and are split by layer.
 */
using System.Collections;
using UnityEngine;

public class Obstacle : MonoBehaviour {

	public bool isSolid = false;
	public bool isDear = false;
	public bool isCliff = false;
	public bool isIcy = false;
	public bool isDeep = false;
	public bool isTree = false;
	public bool isTrap;
	public Sprite trapSprite1;
	public Sprite trapSprite2;
	public ZDepthStatic zDepth;
	public GameObject birdPrefab = null;
	[HideInInspector]
	public int birdNumber;
	[HideInInspector]
	public float birdDist;
	[HideInInspector]
	public bool spawning = false;

	void Awake() {
		zDepth = GetComponent<ZDepthStatic>();
	}

	void OnEnable() {
		if (isDeep || isIcy) {
			Helper2D.SetPosZ(transform, 1f);
		}
		if (isTree) {
			spawning = false;
			// The integer Range returns 2 to 59, so only 2 and 3 pass the check. That is 2 chances
			// in 58, about 3%, and the result is also the bird count.
			int rand = UnityEngine.Random.Range(2, 60); //big numbers, due to very small chance of bird
			if (rand <= 3) {//2 different number of birds possible
				birdNumber = rand;
				birdDist = UnityEngine.Random.Range(5, 10);
				// The tree is listed with ProcGen here so that other code can send its birds
				// later.
				Singleton<ProcGen>.Instance.birdTreeList.Add(this);
			}
		}

		if (isTrap) {
			GetComponent<SpriteRenderer>().sprite = trapSprite1;
			Helper2D.SetPosZ(transform, 0.5f);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		//A trigger is entered both when the player hits an obstacle, or if a 
		//chaser tag hits a tree. Firstly, check for the player player
		if (other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			if (isSolid) {
				// In this mode any solid hit ends the race. A hit on an obstacle carrying a Chaser
				// also triggers the bear or yeti ending first.
				if (Singleton<GM>.Instance.timeExtensionMode) {
					if (GetComponent<Chaser>() != null) {
						Singleton<EndingManager>.Instance.CrashedIntoBearYetiEndless();
					}
					Singleton<GM>.Instance.FinishRace();
				}
				Singleton<Player>.Instance.HitObstacle(transform.position, false);
				if (isDear) {
					Singleton<SocialManager>.Instance.ProgressAchievement(16, 10f);
					Singleton<SoundManager>.Instance.DearCrash();
				} else if (isCliff) {
					Singleton<SoundManager>.Instance.HitCliff();
				} else if (isTrap) {
					GetComponent<SpriteRenderer>().sprite = trapSprite2;
					GetComponent<ZDepthStatic>().Refresh();
					// Holds the player 1.5 units above the trap's position.
					Singleton<Player>.Instance.transform.position = new Vector2(transform.position.x, transform.position.y + 1.5f);
					StartCoroutine(ResetTrap());
					Singleton<SoundManager>.Instance.BearTrap();
				} else {
					Singleton<SoundManager>.Instance.Crash();
				}
				Singleton<SoundManager>.Instance.StopSkiing();
			} else if (isIcy) {
				Singleton<Player>.Instance.onIcyGround = true;
			} else if (isDeep) {
				Singleton<Player>.Instance.onDeepSnow = true;
			}
		} else if (other.gameObject.layer == LayerMask.NameToLayer("Yeti")) {
			if (isTree) {
				// A chaser brushing a tree always scares 1 to 3 birds, replacing any count rolled
				// in OnEnable.
				birdNumber = UnityEngine.Random.Range(1, 4); //three different number of birds possible
				SendBirds();
			}
		}
	}

	/// <summary>
	/// Only the player's exit clears the surface flags that the enter callback set.
	/// </summary>
	void OnTriggerExit2D(Collider2D other) {
		if (other.gameObject.layer != LayerMask.NameToLayer("Player")) {
			return;
		}
		if (isIcy) {
			Singleton<Player>.Instance.onIcyGround = false;
		} else if (isDeep) {
			Singleton<Player>.Instance.onDeepSnow = false;
		}
	}

	public void SendBirds() {
		// Unity cannot start coroutines on an inactive object, hence the check.
		if (isActiveAndEnabled) {
			StartCoroutine(SpawnBirdCoroutine());
		}
	}

	IEnumerator SpawnBirdCoroutine() {
		Singleton<SoundManager>.Instance.BirdFlutter();
		// Range(0, 2) gives 0 or 1, so vertDir is 1 or -1. Every bird in this flock shares it.
		int vertDir = 1 - (UnityEngine.Random.Range(0, 2) * 2);
		for (int i = 0; i < birdNumber; i++) {
			// Birds stack upward, so three birds appear 4, 5 and 6 units above the tree, 0.2 s
			// apart.
			GameObject tempBird = birdPrefab.Spawn(transform.position + (new Vector3(0f, 4 + i, 0.001f)));
			tempBird.GetComponent<Bird>().Init(vertDir);
			yield return StartCoroutine(Auto.Wait(0.2f));
		}

		// Zeroing the count makes a later send spawn nothing until a new count is set.
		birdNumber = 0;
		spawning = false;
	}

	IEnumerator ResetTrap() {
		// Squared distance 50 is about 7.07 units. The implicit Vector2 conversion drops z from
		// the difference.
		while(Vector2.SqrMagnitude(Singleton<Player>.Instance.transform.position - transform.position) < 50f) { 
			yield return 0; //every frame wait until 7 units away from trap
		}
		GetComponent<SpriteRenderer>().sprite = trapSprite1;
		Helper2D.SetPosZ(transform, 0.5f);
	}
}
