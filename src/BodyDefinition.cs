/*
 * Serializable data for one body item: its name, texture, glove and boot tints, and a shop tint
 * that defaults to white.
 */
using UnityEngine;
using System;

[Serializable]
public class BodyDefinition : MonoBehaviour 
{
	public string itemName;
	public Texture tex;
	public Color gloveColour;
	public Color bootColour;
    public Color shopColour = Color.white;
}
