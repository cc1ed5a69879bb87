// Stand-in for Unity Standard Assets' ColorCorrectionCurves image effect: holds its curves and
// selective colours; nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
	}

	public class ColorCorrectionCurves : PostEffectsBase
	{
		public AnimationCurve redChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve greenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		public AnimationCurve blueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

		public bool selectiveCc = false;
		public Color selectiveFromColor = Color.white;
		public Color selectiveToColor = Color.white;

		public void UpdateParameters()
		{
		}
	}
}
