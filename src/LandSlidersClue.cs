/*
 * Holds the sprite renderer that a spawned clue's graphic is assigned to.
 */
using UnityEngine;

public class LandSlidersClue : MonoBehaviour
{
	public SpriteRenderer spriteRenderer;
}
