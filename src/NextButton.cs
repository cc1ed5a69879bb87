/*
 * Switches a button between a locked state, with the locked icon and clicks disabled, and an
 * active NEXT state.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextButton : MonoBehaviour {

	public Image icon;
	public Text text;
	public Sprite nextIcon;
	public Sprite lockedIcon;
	public Button button;
	
	public void Lock() {
		icon.sprite = lockedIcon;
		text.text = "LOCKED";
		button.interactable = false;
	}

	public void Unlock() {
		icon.sprite = nextIcon;
		text.text = "NEXT";
		button.interactable = true;
	}
}
