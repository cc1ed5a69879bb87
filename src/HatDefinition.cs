/*
 * Inspector data for one hat: its name, main and detail textures, their masks and shop colour.
 */
using UnityEngine;
using System;

[Serializable]
public class HatDefinition : MonoBehaviour 
{
	public string itemName;
	public Texture hatMain;
	public Texture hatDetail;
	public Texture hatDetailBack;
	public Texture detailMask;
	public Texture detailBackMask;
	public Color shopColour = Color.white;
}
