/*
 * Picks a tile's sprite from a number based on its height, and records whether the sprite comes
 * from the light or the dark set.
 */
using UnityEngine;

public class CliffTile : MonoBehaviour {
	public Sprite[] cliffSprites;
	public Sprite[] darkCliffSprites;
	public int spriteNum;
	public bool isDark;

	[HideInInspector]
	public int size = 10;

	public SpriteRenderer spriteRenderer;

	public void InitFromLoad(int spriteNum, bool isDark = false)
	{
		// Numbers above 87 carry the dark flag: 95 becomes 7, dark, and the sprite index is 87 - 7
		// = 80.
		if (spriteNum > 87) 
		{
			spriteNum -= 88;
			isDark = true;
		}
		this. isDark = isDark;
		this.spriteNum = spriteNum;
		if (!isDark) {
			this.spriteRenderer.sprite = this.cliffSprites[87 - spriteNum];
		} else {
			this.spriteRenderer.sprite = this.darkCliffSprites[87 - spriteNum];
		}
	}

    public void Init(int num, bool isDark = false, bool changeLighting = false)
    {
        size = num;
        // Each size owns eight numbers, with a random variant from 0 to 6: size 3 gives 24 to 30.
        spriteNum = (num * 8) + Random.Range(0, 7);
		if (changeLighting)
		{
			this.isDark = isDark;
			InitFromLoad (spriteNum, isDark);
		}
		else
		{
			// Without changeLighting, the tile keeps its current shading.
			InitFromLoad (spriteNum, this.isDark);
		}
    }

	public void ChangeColour(bool changeToDark)
	{
		if (!changeToDark) 
		{
			this.isDark = false;
			this.spriteRenderer.sprite = this.cliffSprites[87 - spriteNum];
		} 
		else
		{
			this.isDark = true;
			this.spriteRenderer.sprite = this.darkCliffSprites[87 - spriteNum];
		}
	}
}
