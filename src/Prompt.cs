/*
 * Shows a message in a popup by setting its text and activating the root; ClosePrompt hides it
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Prompt : Singleton<Prompt> {
	
	public Text message;
	public GameObject promptRoot;
	
	public void DisplayPrompt(string s)
	{
		message.text = s;
		promptRoot.SetActive(true);
	}
	
	public void ClosePrompt()
	{
		promptRoot.SetActive(false);
	}
}
