/*
 * Starts loading the game scene in the background, waits until it finishes or ten seconds pass,
 * then destroys the assigned camera and this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SwitchScene : MonoBehaviour {
	public GameObject cam;

	private IEnumerator Start () {
		AsyncOperation loadingOperation =  Application.LoadLevelAsync("GameScene");
		float timer = 0;

		while (timer < 10f && !loadingOperation.isDone) {
			timer += Time.deltaTime;
			yield return 0;
		}    

        Debug.Log("YOLO");
        Destroy(cam);
        Destroy(gameObject);
	}
}
