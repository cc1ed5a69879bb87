/*
 * Serializable bundle for one character: hat, body and gear definitions, a portrait, a name and an
 * accompanying object.
 */
using UnityEngine;
using System;

[Serializable]
public class Character  
{
    public HatDefinition hat;
	public BodyDefinition body;
    public GearDefinition gear;
	public Sprite portrait;
	public string name;
	public GameObject accompanyingObject;
}
