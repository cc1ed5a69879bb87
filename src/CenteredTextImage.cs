/*
 * Keeps its RectTransform width equal to the child text's preferred width plus the image's width,
 * with the height unchanged. It sets this in Awake and again every frame, so the width tracks text
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;


public class CenteredTextImage : MonoBehaviour 
{
    RectTransform rectTransform;
    Text text;
    Image image;

	// Use this for initialization
	void Awake () 
    {
        rectTransform = GetComponent<RectTransform>();	
        text = GetComponentInChildren<Text>();
        // GetComponentInChildren checks this object first, so an Image on this object itself is
        // found before one on a child.
        image = GetComponentInChildren<Image>();
        rectTransform.sizeDelta = new Vector2 (text.preferredWidth + image.rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
	}
	
	// Update is called once per frame
	void Update () 
    {
        rectTransform.sizeDelta = new Vector2(text.preferredWidth + image.rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
	}
}
