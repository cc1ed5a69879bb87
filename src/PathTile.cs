/*
 * Picks a random sprite for each path tile when it first starts.
 */
using UnityEngine;
public class PathTile : MonoBehaviour {
	public Sprite[] spriteArray;
	
	void Start () {
        //get a random sprite
        GetComponent<SpriteRenderer>().sprite = spriteArray[UnityEngine.Random.Range(0, spriteArray.Length)];
	}
}
