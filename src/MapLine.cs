/*
 * Colours a map line's material as active or inactive, using the challenge colour pair while
 * MapSpawner's challenge mode is active and the normal pair otherwise.
 */
using UnityEngine;

public class MapLine : MonoBehaviour
{
    public Color activeColour;
    public Color inactiveColour;
    public Color challengeActiveColour;
    public Color challengeInactiveColour;

    Material mat;

    void Awake()
    {
        // Renderer.material gives this renderer its own material instance, so recolouring one line
        // leaves other lines unchanged.
        mat = GetComponent<Renderer>().material;
    }

    public void SetActive()
    {
        if (Singleton<MapSpawner>.Instance.challengeMountainActive)
        {
            mat.color = challengeActiveColour;
        }
        else
        {
            mat.color = activeColour;
        }
    }

    public void SetInactive()
    {

        if (Singleton<MapSpawner>.Instance.challengeMountainActive)
        {
            mat.color = challengeInactiveColour;
        }
        else
        {
            mat.color = inactiveColour;
        }
    }
}
