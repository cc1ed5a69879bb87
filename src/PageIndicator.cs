using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageIndicator : MonoBehaviour {

	public Color activeColor;
	public Color inactiveColor;

	List<Image> images = new List<Image>();

	/// <summary>
	/// Only children that have an Image are counted, in sibling order.
	/// </summary>
	void Start() {
		//For each child, if that child has an image, save a reference
		for (int i = 0; i < transform.childCount; i++) {
			Image img = transform.GetChild(i).GetComponent<Image>();
			if (img != null) {
				images.Add(img);
			}
		}
	}

	//This method is called by a shop menu when the scroll view is
	//scrolled. It highlights the image of the current page
	public void ValueChanged(Vector2 value) {
		// Each page owns half the spacing each side; with 5 pages, amnt is 0.125 and the centres
		// are 0, 0.25, up to 1. With a single image this divides by zero.
		float amnt = 1f / ((float)images.Count - 1f) * 0.5f;
		for (int i = 0; i < images.Count; i++) {
			float x = (float)i / (((float)images.Count) - 1f);
			if (value.x >= x - amnt && value.x <= x + amnt) {
				images[i].color = activeColor;
			} else {
				images[i].color = inactiveColor;
			}
		}
	}
}
