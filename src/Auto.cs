using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class Auto
{
	public static IEnumerator Wait(float duration)
	{
		for (float timer = 0; timer < duration; timer += Time.deltaTime)
			yield return null;
	}

	public static IEnumerator MoveTo(this Transform transform, Vector3 target, float duration)
	{
		return MoveTo(transform, target, duration, EaseType.Linear);
	}

	public static IEnumerator MoveTo(this Transform transform, Vector3 target, float duration, EaseType ease)
	{
		return Tween(transform.localPosition, target, duration, ease, v => transform.localPosition = v);
	}

	/// <summary>
	/// Jumps to source at once, then moves back to where the transform was.
	/// </summary>
	public static IEnumerator MoveFrom(this Transform transform, Vector3 source, float duration, EaseType ease)
	{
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
		return Tween(transform.localScale, target, duration, ease, v => transform.localScale = v);
	}

	/// <summary>
	/// Eases from start to target over duration, handing each step to set, and ends exactly on target.
	/// </summary>
	static IEnumerator Tween(Vector3 start, Vector3 target, float duration, EaseType ease, System.Action<Vector3> set)
	{
		Easer easer = Ease.FromType(ease);
		Vector3 range = target - start;
		float elapsed = 0;
		while (elapsed < duration)
		{
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
			set(start + range * easer(elapsed / duration));
			yield return null;
		}
		set(target);
	}

	public static IEnumerator ColorTo(this Image image, Color target, float duration)
	{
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
