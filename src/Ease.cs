/*
 * Maps an EaseType to an Easer that turns progress t from 0 to 1 into eased progress, 0 at the
 * start and 1 at the end; unlisted types fall back to Linear. Each Out curve mirrors its In as 1 -
 * In(1 - t), and all InOut curves except SineInOut come from InOut.
 */
using System;

public static class Ease
{
	const float PI = (float)Math.PI;
	const float HalfPI = PI / 2f;

	public static Easer FromType(EaseType type)
	{
		switch (type)
		{
			case EaseType.QuadIn: return QuadIn;
			case EaseType.QuadOut: return QuadOut;
			case EaseType.QuadInOut: return QuadInOut;
			case EaseType.CubeIn: return CubeIn;
			case EaseType.CubeOut: return CubeOut;
			case EaseType.CubeInOut: return CubeInOut;
			case EaseType.BackIn: return BackIn;
			case EaseType.BackOut: return BackOut;
			case EaseType.BackInOut: return BackInOut;
			case EaseType.ExpoIn: return ExpoIn;
			case EaseType.ExpoOut: return ExpoOut;
			case EaseType.ExpoInOut: return ExpoInOut;
			case EaseType.SineIn: return SineIn;
			case EaseType.SineOut: return SineOut;
			case EaseType.SineInOut: return SineInOut;
			case EaseType.ElasticIn: return ElasticIn;
			case EaseType.ElasticOut: return ElasticOut;
			case EaseType.ElasticInOut: return ElasticInOut;
			default: return Linear;
		}
	}

	static float InOut(Easer easeIn, float t)
	{
		// Runs the In curve at double speed on each half, mirrored on the second: QuadInOut gives
		// 0.125 at t = 0.25 and 0.875 at t = 0.75.
		return t < 0.5f ? easeIn(t * 2f) / 2f : 1f - easeIn(2f - t * 2f) / 2f;
	}

	static float Linear(float t)
	{
		return t;
	}

	static float QuadIn(float t)
	{
		return t * t;
	}

	static float QuadOut(float t)
	{
		return 1f - QuadIn(1f - t);
	}

	static float QuadInOut(float t)
	{
		return InOut(QuadIn, t);
	}

	static float CubeIn(float t)
	{
		return t * t * t;
	}

	static float CubeOut(float t)
	{
		return 1f - CubeIn(1f - t);
	}

	static float CubeInOut(float t)
	{
		return InOut(CubeIn, t);
	}

	static float BackIn(float t)
	{
		// The two constants differ by 1, so BackIn(1) is 1; midway it dips below 0, about -0.088
		// at t = 0.5.
		return t * t * (2.70158f * t - 1.70158f);
	}

	static float BackOut(float t)
	{
		return 1f - BackIn(1f - t);
	}

	static float BackInOut(float t)
	{
		return InOut(BackIn, t);
	}

	static float ExpoIn(float t)
	{
		// The power alone gives 2^-10, about 0.001, at t = 0, so t ≤ 0 is pinned to 0.
		return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
	}

	static float ExpoOut(float t)
	{
		return 1f - ExpoIn(1f - t);
	}

	static float ExpoInOut(float t)
	{
		return InOut(ExpoIn, t);
	}

	static float SineIn(float t)
	{
		return 1f - (float)Math.Cos(t * HalfPI);
	}

	static float SineOut(float t)
	{
		return (float)Math.Sin(t * HalfPI);
	}

	static float SineInOut(float t)
	{
		return (1f - (float)Math.Cos(t * PI)) / 2f;
	}

	static float ElasticIn(float t)
	{
		return 1f - ElasticOut(1f - t);
	}

	static float ElasticOut(float t)
	{
		// Exact endpoints: the formula gives about 1.0005 at t = 1; inside the range it
		// overshoots, to 1.25 at t = 0.1.
		if (t <= 0f || t >= 1f)
			return t <= 0f ? 0f : 1f;
		return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * (2f * PI) / 0.3f)) + 1f;
	}

	static float ElasticInOut(float t)
	{
		return InOut(ElasticIn, t);
	}
}
