/*
 * Inspector data for one ski set: its name, ski sprites, and tints for skis, poles and shop.
 */
using UnityEngine;
using System;

[Serializable]
public class GearDefinition : MonoBehaviour 
{
	public string itemName;
	public Sprite leftSki;
	public Sprite rightSki;
	public Color leftSkiColour = Color.white;
	public Color rightSkiColour = Color.white;
	public Color poleColour = Color.white;
	public Color shopColour = Color.white;
}
