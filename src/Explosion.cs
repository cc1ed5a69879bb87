/*
 * Shrinks a pooled explosion from full size to the curve's end and returns it to the pool.
 */
using UnityEngine;
using System.Collections;

public class Explosion : MonoBehaviour {

	public AnimationCurve animationCurve;
	public float duration;
	
	private void OnEnable () {
		StartCoroutine (Shrink ());
	}

	private IEnumerator Shrink () {
		// Resets scale on each enable, since a recycled object keeps its last scale.
		transform.localScale = Vector3.one;
		float elapsed = 0f;

		while (elapsed < duration) {
			// Scale is one minus the curve at elapsed/duration; a curve value of 0.25 halfway
			// gives scale 0.75.
			float scale = 1f - animationCurve.Evaluate (elapsed / duration);
			transform.localScale = new Vector3 (scale, scale, scale);
			elapsed += Time.deltaTime;
			yield return null;
		}

		gameObject.Recycle ();
	}

}
