using UnityEngine;

/// <summary>
/// Turns the hat's sprite sheet to the skier's heading, like Player does for the body sheet.
/// </summary>
public class HatRenderer : MonoBehaviour 
{
	public Renderer hatRenderer;

	/// <summary>
	/// angle is the heading in degrees (90 right .. 270 left); t eases towards the frame, 1 snaps.
	/// </summary>
	public void SetDirection(float angle, float t)
	{
		Vector2 target = new Vector2(Helper2D.Map(angle, 90, 270, 0.545454f, 0), 0);
		Vector2 current = hatRenderer.material.GetTextureOffset("_MainTex");
		hatRenderer.material.SetTextureOffset("_MainTex", Vector2.Lerp(current, target, t));
	}
}
