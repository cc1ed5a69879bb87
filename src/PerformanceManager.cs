/*
 * On screens above 390 dpi and 1000 pixels wide, halves the resolution and sets a static
 * inputMultiplier of 2 for other code.
 */
using UnityEngine;

public class PerformanceManager : MonoBehaviour {
	[HideInInspector]
	public static float inputMultiplier = 1f;

	void Awake() {
		if (Screen.dpi > 390f && Screen.width > 1000) {
			Screen.SetResolution(Screen.width / 2, Screen.height / 2, true);
			inputMultiplier = 2f;
		}
	}
}
