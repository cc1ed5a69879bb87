/*
 * Picks a random billboard sprite, from the defaced set once ads are removed.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {

    SpriteRenderer sprite;
    public Sprite[] billboardSprites;
    public Sprite[] defacedBillboardSprites;

	void Awake () {
        sprite = GetComponent<SpriteRenderer>();
	}

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so every index of the chosen array
    /// can be picked.
    /// </summary>
    public void AssignSprite()
    {
        if (!IapManager.Instance.removeAds)
            sprite.sprite = billboardSprites[Random.Range(0, billboardSprites.Length)];
        else
            sprite.sprite = defacedBillboardSprites[Random.Range(0, defacedBillboardSprites.Length)];
    }
}
