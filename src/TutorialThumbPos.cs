using UnityEngine;

/// <summary>
/// Holds a Canvas reference. Start performs nothing.
/// </summary>
public class TutorialThumbPos : MonoBehaviour {
    public Canvas canvas;
	// Use this for initialization
	void Start () {
	}
}
