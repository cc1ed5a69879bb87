/*
 * Scrolls a tiled background through its texture offset. Awake finds the world size of one tile,
 * and ShiftBackground wraps a position into that tile, so with a tile of 10 an x of 23 gives
 * offset 0.3.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour {
	
    private float bgScale;
    private Vector2 uvOffset = Vector2.zero;

    void Awake () {
        bgScale = transform.localScale.x / GetComponent<Renderer>().material.GetTextureScale("_MainTex").x;
    }

    public void ShiftBackground(Vector2 position)
    {
        Vector2 shift = new Vector2((position.x % bgScale), (position.y % bgScale));
        uvOffset = (shift / bgScale);

            if (GetComponent<Renderer>().enabled)
            {
                GetComponent<Renderer>().materials[0].SetTextureOffset("_MainTex", uvOffset);
            }
    }
    
}
