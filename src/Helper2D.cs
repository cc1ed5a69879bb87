/*
 * Static helpers: a linear range map, the world rectangle an orthographic camera shows, and
 * Transform extensions that set one axis of position, rotation or scale. Each extension reads the
 * whole vector, edits one component and assigns it back, because Unity's Transform properties hand
 * out copies.
 */
using UnityEngine;

public static class Helper2D
{
	/// <summary>
	/// Does not clamp, so inputs outside the range extrapolate. For example, Map(180, 90, 270,
	/// 0.545454, 0) gives 0.545454 + 0.5 * -0.545454 = 0.272727.
	/// </summary>
	public static float Map(float value, float fromMin, float fromMax, float toMin, float toMax)
	{
		return toMin + (value - fromMin) / (fromMax - fromMin) * (toMax - toMin);
	}

	/// <summary>
	/// orthographicSize is half the view height, so size 5 at aspect 1.6 gives a 16 by 10 box on
	/// the camera.
	/// </summary>
	public static Bounds OrthographicBounds(Camera camera)
	{
		float height = 2f * camera.orthographicSize;
		return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0));
	}

	public static void SetEulerZ(this Transform t, float z)
	{
		Vector3 e = t.eulerAngles;
		e.z = z;
		t.eulerAngles = e;
	}

	public static void SetLocalEulerZ(this Transform t, float z)
	{
		Vector3 e = t.localEulerAngles;
		e.z = z;
		t.localEulerAngles = e;
	}

	public static void SetLocalPosX(this Transform t, float x)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPosY(this Transform t, float y)
	{
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void SetLocalPosZ(this Transform t, float z)
	{
		Vector3 p = t.localPosition;
		p.z = z;
		t.localPosition = p;
	}

	public static void SetLocalScaleY(this Transform t, float y)
	{
		Vector3 s = t.localScale;
		s.y = y;
		t.localScale = s;
	}

	public static void SetPosX(this Transform t, float x)
	{
		Vector3 p = t.position;
		p.x = x;
		t.position = p;
	}

	public static void SetPosY(this Transform t, float y)
	{
		Vector3 p = t.position;
		p.y = y;
		t.position = p;
	}

	public static void SetPosZ(this Transform t, float z)
	{
		Vector3 p = t.position;
		p.z = z;
		t.position = p;
	}
}
