/*
 * Coroutine helpers that a MonoBehaviour runs through StartCoroutine; each yields once a frame and
 * advances by Time.deltaTime. Position and scale tweens share Tween, which takes its curve from
 * Ease.FromType, while colour fades are linear.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class Auto
{
	public static IEnumerator Wait(float duration)
	{
		// A duration of 0 or less finishes without yielding a frame.
		for (float timer = 0; timer < duration; timer += Time.deltaTime)
			yield return null;
	}

	public static IEnumerator MoveTo(this Transform transform, Vector3 target, float duration)
	{
		return MoveTo(transform, target, duration, EaseType.Linear);
	}

	public static IEnumerator MoveTo(this Transform transform, Vector3 target, float duration, EaseType ease)
	{
		// MoveTo is not an iterator, so the start position is read when MoveTo is called, not when
		// the coroutine first runs.
		return Tween(transform, transform.localPosition, target, duration, ease, false);
	}

	/// <summary>
	/// Jumps to source at once, then moves back to where the transform was.
	/// </summary>
	public static IEnumerator MoveFrom(this Transform transform, Vector3 source, float duration, EaseType ease)
	{
		// Read before the jump, since the jump overwrites it.
		Vector3 target = transform.localPosition;
		transform.localPosition = source;
		return MoveTo(transform, target, duration, ease);
	}

	public static IEnumerator ScaleTo(this Transform transform, Vector3 target, float duration)
	{
		return ScaleTo(transform, target, duration, EaseType.Linear);
	}

	public static IEnumerator ScaleTo(this Transform transform, Vector3 target, float duration, EaseType ease)
	{
		return Tween(transform, transform.localScale, target, duration, ease, true);
	}

	/// <summary>
	/// Eases the local position, or the local scale, from start to target over duration, and ends
	/// exactly on target.
	/// </summary>
	static IEnumerator Tween(Transform transform, Vector3 start, Vector3 target, float duration, EaseType ease, bool scale)
	{
		Easer easer = Ease.FromType(ease);
		Vector3 range = target - start;
		float elapsed = 0;
		while (elapsed < duration)
		{
			// Clamping makes the last frame reach t = 1: with duration 0.5 and frames of 0.2,
			// elapsed goes 0.2, 0.4, 0.5.
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
			Set(transform, start + range * easer(elapsed / duration), scale);
			yield return null;
		}
		// Covers a duration of 0 or less, where the loop never runs.
		Set(transform, target, scale);
	}

	static void Set(Transform transform, Vector3 value, bool scale)
	{
		if (scale)
			transform.localScale = value;
		else
			transform.localPosition = value;
	}

	public static IEnumerator ColorTo(this Image image, Color target, float duration)
	{
		// Unlike Tween's start, this colour is read on the coroutine's first step.
		Color start = image.color;
		float elapsed = 0;
		while (elapsed < duration)
		{
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
			image.color = Color.Lerp(start, target, elapsed / duration);
			yield return null;
		}
		image.color = target;
	}
}
