/*
 * Setting gear copies its ski sprites and tints onto the preview images and gives both poles the
 * one pole colour. SetFocus scales the container to 0.8, at once during setup and otherwise
 * through an Auto.ScaleTo coroutine. RemoveFocus snaps it to 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop entry previewing a pair of skis and the pole colour.
/// </summary>
public class GearListElement : MonoBehaviour 
{
	public int id;
	public Transform container;
	public Image leftSki;
	public Image rightSki;
	public Image leftPole;
	public Image rightPole;

	GearDefinition _gear;
	public GearDefinition gear
	{
		get
		{
			return _gear;
		}
		set
		{
			_gear = value;
			leftSki.sprite = value.leftSki;
			leftSki.color = value.leftSkiColour;
			rightSki.sprite = value.rightSki;
			rightSki.color = value.rightSkiColour;
			leftPole.color = value.poleColour;
			rightPole.color = value.poleColour;
		}
	}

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
		// Stops that coroutine first so it cannot keep scaling after the snap.
		StopAllCoroutines();
		container.localScale = new Vector3(0.5f, 0.5f, 1);
	}
}
