/*
 * Colours a trail material either with a fixed colour or, while the equipped gear index is -1,
 * with a gradient that cycles every loopDuration seconds.
 */
using UnityEngine;

public class NeonTrail : MonoBehaviour {
	public TrailRenderer trail;
	public Color defaultColor;
	public Gradient gradient;
	public float loopDuration;
	bool neonActive;
	float t;

	void OnEnable() {
		SetNeon(Singleton<InventoryManager>.Instance.currGear == -1);
	}

	public void SetNeon(bool neon) {
		t = 0f;
		neonActive = neon;

		//not neon = default color, so just set it
		if (!neon) {
			trail.sharedMaterial.SetColor("_Color", defaultColor);
		}
	}

	void Update() {
		if (neonActive) {
			t += Time.deltaTime;
			if (t > loopDuration) {
				t = 0f;
			}
			// t over loopDuration runs from 0 to 1. For example, 1.5 s into a 3 s loop samples the
			// gradient's midpoint.
			trail.sharedMaterial.SetColor("_Color", gradient.Evaluate(t / loopDuration));
		}
	}
}
