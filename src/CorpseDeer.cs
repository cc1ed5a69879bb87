/*
 * Lays a straight double row of footprints through a given point and parks itself off-screen when
 * cleared. Create always calls CleanUp first, so the prints from the previous call are recycled
 * before new ones are laid.
 */
using UnityEngine;
using System.Collections.Generic;

public class CorpseDeer : Singleton<CorpseDeer> {
    public GameObject footPrintPrefab;
    private List<GameObject> FPList = new List<GameObject>();


    public void Create(Vector3 point) {
        CleanUp();

        transform.position = new Vector3(point.x, point.y, point.z + 1f);
        // Stepping by 1.8 from -40 while below 40 gives 45 passes, the last at i = 39.2, so 90
        // prints span about 80 units.
        for (float i = -40f; i < 40f; i += 1.8f) {
            GameObject a = footPrintPrefab.Spawn (transform.position + new Vector3 (i + 0.4f, 0.17f, 0.5f));
            a.transform.localScale = new Vector2 (2f, 2.2f);
            FPList.Add (a);

            a = footPrintPrefab.Spawn (transform.position + new Vector3 (i - 0.4f, -0.17f, 0.5f));
            a.transform.localScale = new Vector2 (2f, 2.2f);
            FPList.Add (a);
        }

        // Random.Range with int bounds excludes the upper bound, so this is an even choice between
        // the mirrored and the normal facing.
        if (Random.Range(0,2) == 1) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        } else {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void CleanUp() {
        transform.position = new Vector3(100f, 100f, 0f);
        for (int i = 0; i < FPList.Count; i++) {
            FPList[i].Recycle();
        }
        FPList = new List<GameObject>();
    }
}
