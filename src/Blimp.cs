/*
 * Caches the SpriteRenderer in Start, so AssignSprite only works after Start has run; it then
 * picks a random sprite from blimpSprites.
 */
using UnityEngine;

public class Blimp : MonoBehaviour 
{
	SpriteRenderer sprite;
	
	public Sprite[] blimpSprites;
	
	void Start()
	{
		sprite = GetComponent<SpriteRenderer>();
	}
	
	public void AssignSprite()
	{
		sprite.sprite = blimpSprites[UnityEngine.Random.Range(0, blimpSprites.Length)];
	}
}
