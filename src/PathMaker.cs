using System.Collections.Generic;
using UnityEngine;

public class PathMaker : Singleton<PathMaker> {
	public Transform gameRoot;
	public GameObject pathTilePrefab;
	public List<GameObject> tileList = new List<GameObject>();
	/// <summary>
	/// Tiles are laid one unit apart going down in y, starting 15 above.
	/// </summary>
	float currentYVal = 15f;
	float currentXVal;

	void Start() {
		//As this happens in Start, we will be able to to recyle without issue
		pathTilePrefab.CreatePool(200);
	}

	void Update() {
		if (!Singleton<SceneManager>.Instance.changingScenes) {

			//spawn tiles until we are just below the camera
			while (currentYVal > ((Camera.main.transform.position.y) - 15f)) {
				// we need to find our x val based from y
				if (currentYVal > Singleton<GM>.Instance.poleList[Singleton<GM>.Instance.poleList.Count - 1].transform.position.y) {
					//get the x val from the poles
					float currXVal;
					currXVal = GetXFromY(currentYVal);
					// Range(-1,1) on ints returns -1 or 0, so the jitter leans left.
					tileList.Add(pathTilePrefab.Spawn(gameRoot, new Vector3(currXVal + UnityEngine.Random.Range(-1, 1), currentYVal, 99f)));
					currentXVal = currXVal;
				} else {
					//don't use the pole lists, just use the last one as a ref
					if (!Singleton<GM>.Instance.timeExtensionMode) { //dont spawn paths if in tegmode
						tileList.Add(pathTilePrefab.Spawn(gameRoot, new Vector3(Singleton<GM>.Instance.poleList[Singleton<GM>.Instance.poleList.Count - 1].transform.position.x + UnityEngine.Random.Range(-1, 1), currentYVal, 99f)));
						currentXVal = Singleton<GM>.Instance.poleList[Singleton<GM>.Instance.poleList.Count - 1].transform.position.x;
					} 
				}
				currentYVal--;
			}
			//Recycle the tile if it is above position
			while (tileList.Count > 0 && tileList[0].transform.position.y - 15f > Camera.main.transform.position.y) {
				GameObject temp = tileList[0];
				tileList.RemoveAt(0);
				temp.Recycle();
			}
		}
	}

	/// <summary>
	/// Assumes yVal is above the lowest pole, otherwise count runs past the end of the list.
	/// </summary>
	float GetXFromY(float yVal) {
		int count = 0;
		while (Singleton<GM>.Instance.poleList[count].transform.position.y > yVal) {
			count++; //this will give us the 2 poles we want to interpolate between, in list (the higher one first)
		}
		Vector2 fromPole, toPole;
		if (count > 0) {
			fromPole = Singleton<GM>.Instance.poleList[count - 1].transform.position;
			toPole = Singleton<GM>.Instance.poleList[count].transform.position;
			if (Singleton<GM>.Instance.poleList[count - 1].colour == FlagColour.red) {
				// The path is moved one unit to the outside of the gate depending on flag colour.
				fromPole.x -= 1; //now doesnt cross gates
				toPole.x += 1;
			} else if (Singleton<GM>.Instance.poleList[count - 1].colour == FlagColour.blue) {
				fromPole.x += 1; //now doesnt cross gates
				toPole.x -= 1;
			}
		} else {
			// Above the first pole, the path eases from the last tile's position down to that
			// pole.
			fromPole = new Vector2(currentXVal, currentYVal + 1f);
			toPole = Singleton<GM>.Instance.poleList[count].transform.position;
		}
		float newX = Helper2D.Map(yVal, fromPole.y, toPole.y, fromPole.x, toPole.x);
		return newX;//gets x value in this range
	}
	//This method clears and recycles all tiles, and starts the path
	//again from the start point of the current level.
	public void ResetPath() {
		// The list is cleared before RecycleAll so no references to pooled tiles remain.
		tileList.Clear();
		pathTilePrefab.RecycleAll();
		currentYVal = Singleton<GM>.Instance.currentLevelStartPoint.y + 15f;
		currentXVal = Singleton<GM>.Instance.currentLevelStartPoint.x;
	}
}
