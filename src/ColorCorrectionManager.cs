/*
 * Sets the colour-correction curves of the game camera and the map camera from a level number by
 * blending between preset colour stops. For each channel, the first two keys are moved to a point
 * between two stops, given straight-line tangents, and the effect is then refreshed. The challenge
 * mountain uses one fixed preset, and the map also fades in from a blank preset over the first
 * levels.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[System.Serializable]
public class ColorValues
{
	public AnimationCurve r;
	public AnimationCurve g;
	public AnimationCurve b;
	public Color selectiveTarget;
}
public class ColorCorrectionManager : Singleton<ColorCorrectionManager>
{
	public ColorCorrectionCurves cc;
	public ColorCorrectionCurves mapCC;
	public ColorValues[] colorStops;
	public ColorValues challengeMountain;
	public ColorValues blankColours;
	public Color blankKey;
	public Color regularKey;

	/// <summary>
	/// Number of levels the colour stops cover before the cycle repeats.
	/// </summary>
	private int loopRate = 132;

	void Awake()
	{
		// The "lighting" preference, true by default, switches both effects on or off.
		bool ccActive = PlayerPrefsX.GetBool("lighting", true);
        cc.enabled = ccActive;
		mapCC.enabled = ccActive;
	}

	public void SetColorValues(int levelNumber)
    {
		if (Singleton<MapSpawner>.Instance.challengeMountainActive)
		{
			// Copying the keys into new curves keeps later MoveKey calls on cc from changing the
			// preset's own curves.
			cc.redChannel = new AnimationCurve (challengeMountain.r.keys);
			cc.greenChannel = new AnimationCurve (challengeMountain.g.keys);
			cc.blueChannel = new AnimationCurve (challengeMountain.b.keys);

			cc.selectiveToColor = challengeMountain.selectiveTarget;
		}
		else
		{
			// Splits the cycle evenly among the stops: with five stops the range is 33, and level
			// 50 gives i = 1 and a = 17 / 33 ≈ 0.52, about halfway between stops 1 and 2.
			int range = loopRate / (colorStops.Length - 1);
			int i = ((levelNumber % loopRate) / range);
			float a = (float)(levelNumber % range) / range;
			//apply curves to cc
			cc.redChannel.MoveKey(0, GetKey(colorStops[i].r, colorStops[i + 1].r, a, 0));
			cc.redChannel.MoveKey(1, GetKey(colorStops[i].r, colorStops[i + 1].r, a, 1));
			SetCurveLinear (cc.redChannel);

			cc.greenChannel.MoveKey(0, GetKey(colorStops[i].g, colorStops[i + 1].g, a, 0));
			cc.greenChannel.MoveKey(1, GetKey(colorStops[i].g, colorStops[i + 1].g, a, 1));
			SetCurveLinear (cc.greenChannel);

			cc.blueChannel.MoveKey(0, GetKey(colorStops[i].b, colorStops[i + 1].b, a, 0));
			cc.blueChannel.MoveKey(1, GetKey(colorStops[i].b, colorStops[i + 1].b, a, 1));
			SetCurveLinear (cc.blueChannel);

			cc.selectiveToColor = Color.Lerp(colorStops[i].selectiveTarget, colorStops[i + 1].selectiveTarget, a);
		}

		// Pushes the changed curves into the effect.
		cc.UpdateParameters();
    }

	public void SetMapColorValues(int levelNumber)
	{
		if (Singleton<MapSpawner>.Instance.challengeMountainActive)
		{
			mapCC.enabled = PlayerPrefsX.GetBool("lighting", true);
			mapCC.redChannel = new AnimationCurve (challengeMountain.r.keys);
			mapCC.greenChannel = new AnimationCurve (challengeMountain.g.keys);
			mapCC.blueChannel = new AnimationCurve (challengeMountain.b.keys);

			mapCC.selectiveToColor = challengeMountain.selectiveTarget;
			mapCC.selectiveCc = false;
		}
		else if (Singleton<MapSpawner>.Instance.infiniteMountainActive)
		{
			// The infinite mountain gets no map correction.
			mapCC.enabled = false;
		}
		else
		{
			mapCC.enabled = PlayerPrefsX.GetBool("lighting", true);
			mapCC.selectiveCc = true;
			int range = loopRate / (colorStops.Length - 1);
			int i = ((levelNumber % loopRate) / range);
			float a = (float)(levelNumber % range) / range;
			//apply curves to mapCC
			if (levelNumber < 15) 
			{
				// Below level 15, the map blends from the blank preset toward stop 0 by level / 15
				// (level 6 gives 0.4), and the selective key colour fades the same way.
				mapCC.redChannel.MoveKey (0, GetKey (blankColours.r, colorStops [0].r, (float)levelNumber / 15, 0));
				mapCC.redChannel.MoveKey (1, GetKey (blankColours.r, colorStops [0].r, (float)levelNumber / 15, 1));
				SetCurveLinear (mapCC.redChannel);

				mapCC.greenChannel.MoveKey (0, GetKey (blankColours.g, colorStops [0].g, (float)levelNumber / 15, 0));
				mapCC.greenChannel.MoveKey (1, GetKey (blankColours.g, colorStops [0].g, (float)levelNumber / 15, 1));
				SetCurveLinear (mapCC.greenChannel);

				mapCC.blueChannel.MoveKey (0, GetKey (blankColours.b, colorStops [0].b, (float)levelNumber / 15, 0));
				mapCC.blueChannel.MoveKey (1, GetKey (blankColours.b, colorStops [0].b, (float)levelNumber / 15, 1));
				SetCurveLinear (mapCC.blueChannel);

				mapCC.selectiveToColor = Color.Lerp (blankColours.selectiveTarget, colorStops [0].selectiveTarget, (float)levelNumber / 15);
				mapCC.selectiveFromColor = Color.Lerp (blankKey, regularKey, (float)levelNumber / 15);
			} 
			else
			{
				mapCC.redChannel.MoveKey(0, GetKey(colorStops[i].r, colorStops[i + 1].r, a, 0));
				mapCC.redChannel.MoveKey(1, GetKey(colorStops[i].r, colorStops[i + 1].r, a, 1));
				SetCurveLinear (mapCC.redChannel);

				mapCC.greenChannel.MoveKey(0, GetKey(colorStops[i].g, colorStops[i + 1].g, a, 0));
				mapCC.greenChannel.MoveKey(1, GetKey(colorStops[i].g, colorStops[i + 1].g, a, 1));
				SetCurveLinear (mapCC.greenChannel);

				mapCC.blueChannel.MoveKey(0, GetKey(colorStops[i].b, colorStops[i + 1].b, a, 0));
				mapCC.blueChannel.MoveKey(1, GetKey(colorStops[i].b, colorStops[i + 1].b, a, 1));
				SetCurveLinear (mapCC.blueChannel);

				mapCC.selectiveToColor = Color.Lerp(colorStops[i].selectiveTarget, colorStops[i + 1].selectiveTarget, a);
				mapCC.selectiveFromColor = regularKey;
			}
		}

		mapCC.UpdateParameters();
	}

    /// <summary>
    /// Lerps the time and value of the key at this index between two curves and sets tangentMode 2
    /// on the result; SetCurveLinear then fixes the tangents.
    /// </summary>
    private Keyframe GetKey(AnimationCurve start, AnimationCurve end, float t, int index)
    {
        Vector2 startPoint = new Vector2(start.keys[index].time, start.keys[index].value);
        Vector2 endPoint = new Vector2(end.keys[index].time, end.keys[index].value);
        Vector2 lerpedPoint = Vector2.Lerp(startPoint, endPoint, t);
        Keyframe key = new Keyframe(lerpedPoint.x, lerpedPoint.y);
        key.tangentMode = 2;
        return key;
    }

	/// <summary>
	/// Gives each key an in tangent equal to the slope from the previous key and an out tangent
	/// equal to the slope to the next, with 0 at the open ends, so every segment is straight: for
	/// keys (0, 0) and (1, 0.5), both tangents between them are 0.5.
	/// </summary>
	private void SetCurveLinear(AnimationCurve curve)
	{
		for (int i = 0; i < curve.keys.Length; i++) 
		{
			float inTangent = 0;
			float outTangent = 0;
			bool isFirstKey = false;
			bool isLastKey = false;
			Vector2 P1;
			Vector2 P2;
			Vector2 SLOPE;
			// Keyframe is a struct, so this copy is edited and then written back with MoveKey.
			Keyframe myKey = curve[i];
			//İf it's first key
			if (i == 0) 
			{          
				inTangent = 0;
				isFirstKey = true;
			}
			//if it's last key
			if (i == curve.keys.Length - 1) 
			{   
				outTangent = 0;
				isLastKey = true;
			}
			//In & Out tangent calculation (except first and last keys)
			if (!isFirstKey) 
			{
				P1.x = curve.keys[i - 1].time;
				P1.y = curve.keys[i - 1].value;
				P2.x = curve.keys[i].time;
				P2.y = curve.keys[i].value;
				SLOPE = P2 - P1;
				inTangent = SLOPE.y / SLOPE.x;
			}
			if (!isLastKey) 
			{
				P1.x = curve.keys[i].time;
				P1.y = curve.keys[i].value;
				P2.x = curve.keys[i + 1].time;
				P2.y = curve.keys[i + 1].value;
				SLOPE = P2 - P1;
				outTangent = SLOPE.y / SLOPE.x;
			}
			//apply the modifications to animation curve
			myKey.inTangent = inTangent;
			myKey.outTangent = outTangent;
			curve.MoveKey (i, myKey);
		}
	}
}
