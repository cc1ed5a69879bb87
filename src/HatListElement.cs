using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop entry previewing a hat's main texture.
/// </summary>
public class HatListElement : MonoBehaviour 
{
	public int id;
	public Transform container;
	public Image hatImage;

	HatDefinition _hat;
	public HatDefinition hat
	{
		get
		{
			return _hat;
		}
		set
		{
			_hat = value;
			// Shows only the front frame of the sheet, like BodyListElement.
			hatImage.sprite = Sprite.Create((Texture2D)value.hatMain, new Rect(6, 0, 10, 10), Vector2.zero);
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
		StopAllCoroutines();
		container.localScale = new Vector3(0.5f, 0.5f, 1);
	}
}
