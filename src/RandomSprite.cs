/*
 * Sets a sprite from a 1-based index into the normal or challenge array, chosen by whether
 * MapSpawner's challenge mountain is active.
 */
using System;
using UnityEngine;

public class RandomSprite : MonoBehaviour {

	public Sprite[] spriteArray;
	public Sprite[] challengeSpriteArray;
	public int SpriteNum;	
	public int min;
	public int max;

	public SpriteRenderer spriteRenderer;

	void Awake()
	{
		
		// SpriteNum 0 means pick at random from min up to max - 1 when min is above 0; otherwise
		// the sprite is left as it is.
		if(SpriteNum == 0)
		{
		    if(min > 0)
			{
				SpriteNum = UnityEngine.Random.Range(min, max);
				if(!Singleton<MapSpawner>.Instance.challengeMountainActive)
					spriteRenderer.sprite = spriteArray[SpriteNum - 1];
				else
					spriteRenderer.sprite = challengeSpriteArray[SpriteNum - 1];
	   		}
		}
		else
		{
			if(!Singleton<MapSpawner>.Instance.challengeMountainActive)
				spriteRenderer.sprite = spriteArray[SpriteNum - 1];
			else
				spriteRenderer.sprite = challengeSpriteArray[SpriteNum - 1];
		}
	}
	
	/// <summary>
	/// Stores num and swaps the sprite; num must be at least 1.
	/// </summary>
	public void SwitchSprite(int num)
	{
		SpriteNum = num; 
		if(!Singleton<MapSpawner>.Instance.challengeMountainActive)
			spriteRenderer.sprite = spriteArray[num - 1];
		else
			spriteRenderer.sprite = challengeSpriteArray[num - 1];
	}
}
