using System;
using UnityEngine;

public class RandomPosSwitch : MonoBehaviour {

	public Vector3 altPos;

	// Use this for initialization
	void Start () 
	{
		// Picks either spot evenly; altPos is a world position.
		if (UnityEngine.Random.value > 0.5f) 
			transform.position = altPos;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
