/*
 * Creates each persistent manager from its prefab only when no object of that type exists yet, so
 * loading this scene again adds no duplicates.
 */
using UnityEngine;

public class PersistentsSpawner : MonoBehaviour {

	public GameObject progressManagerPrefab;
	public GameObject gameStatsPrefab;
	public GameObject LevelCreatorPrefab;
	public GameObject analyticsPrefab;

	void Awake() {
		if (FindObjectOfType<ProgressManager>() == null) {
			Instantiate(progressManagerPrefab);
		}
		if (FindObjectOfType<GameStats>() == null) {
			Instantiate(gameStatsPrefab);
		}
		if (FindObjectOfType<LevelLoader>() == null) {
			Instantiate(LevelCreatorPrefab);
		}
		if (FindObjectOfType<GA_SystemTracker>() == null) {
			Instantiate(analyticsPrefab);
		}
	}
}
