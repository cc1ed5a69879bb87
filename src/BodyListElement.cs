/*
 * Shows one body option in a list: assigning body builds a sprite from part of its texture and
 * tints the hands and feet, and focus changes the container scale between 0.8 and 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class BodyListElement : MonoBehaviour 
{
	public int id;
	public Transform container;
	public Image bodyImage;
	public Image leftFoot;
	public Image rightFoot;
	public Image leftHand;
	public Image rightHand;
	
	BodyDefinition _body;
	public BodyDefinition body
	{
		get
		{
			return _body;
		}
		set
		{
			_body = value;
			// Takes a 10 by 10 region starting at x = 6; the cast requires tex to be a Texture2D.
			bodyImage.sprite = Sprite.Create((Texture2D)value.tex, new Rect(6, 0, 10, 10), Vector2.zero);
			leftHand.color = value.gloveColour;
			rightHand.color = value.gloveColour;
			leftFoot.color = value.bootColour;
			rightFoot.color = value.bootColour;
		}
	}
	
	/// <summary>
	/// With setup the scale is set at once; otherwise it animates to 0.8 over 0.075 seconds.
	/// </summary>
	public void SetFocus(bool setup = false)
	{
		if (setup)
		{
			container.localScale = new Vector3(0.8f, 0.8f, 1);
		}
		else
		{
			StartCoroutine(Auto.ScaleTo(container, new Vector3(0.8f, 0.8f, 1), 0.075f));
		}
	}
	
	public void RemoveFocus()
	{
		// Stops any running scale animation so it cannot override the reset to 0.5.
		StopAllCoroutines();
		container.localScale = new Vector3(0.5f, 0.5f, 1);
	}
}
