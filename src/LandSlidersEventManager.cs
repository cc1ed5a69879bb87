/*
 * Places clue objects for a level: each ClueDef whose level matches is spawned from the prefab at
 * its offset from the start point, and ClearClues recycles them.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ClueDef
{
	public int level;
	public Vector2 offset;
	public Sprite graphic;
}


public class LandSlidersEventManager : Singleton<LandSlidersEventManager>
{
	public LandSlidersClue cluePrefab;
	public ClueDef[] clues;

	void Awake()
	{
		cluePrefab.CreatePool(10);
	}

	public void NextLevel(int level, Vector2 startPoint)
	{
		for (int i = 0; i < clues.Length; ++i)
		{
			if (level == clues[i].level)
			{
				// Example: offset (2,-1) and start point (10,5) give (12,4,90); z is always 90.
				var pos = new Vector3(clues[i].offset.x + startPoint.x, clues[i].offset.y + startPoint.y, 90);
				cluePrefab.Spawn(pos).spriteRenderer.sprite = clues[i].graphic;
			}
		}
	}

	public void ClearClues()
	{
		cluePrefab.RecycleAll();
	}
}
