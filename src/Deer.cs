/*
 * Runs a roadside deer that stares when the player comes near, flees sideways, then halts, leaving
 * footprints behind. RestartDeer places it and lays an arrival trail, CreateFootPrint adds prints
 * while it runs, and RecycleDeer returns the prints and the deer itself. FPList holds every print
 * the deer owns so that they can all be recycled together.
 */
using UnityEngine;
using System.Collections.Generic;

public class Deer : MonoBehaviour {
    public Animator anim;
    /// <summary>
    /// 0 waiting, 1 staring, 2 fleeing, 3 stopped; RestartDeer is the only place that sets it back
    /// to 0.
    /// </summary>
    private int currentState = 0;
    private float xVelocity = 0f;

    public GameObject footPrintPrefab;
    private List<GameObject> FPList;

    private int dir = 1;

    public ParticleSystem landingParticles;

    private Vector2 spawnPos = Vector2.zero;
    private Vector2 spawnStartPos = Vector2.zero;

    void Start () {
        
    }
    
    void FixedUpdate () {
        if (xVelocity != 0f) {
            // Moves xVelocity*dir units per second along x; at the flee speed of 8, the 40-unit
            // limit below is reached in about five seconds.
            transform.Translate(new Vector3(xVelocity*Time.fixedDeltaTime*dir, 0f, 0f));
        }
        if (currentState == 0) {
            // This is a signed difference, so it is true once the player is less than 16 units
            // above the deer and stays true while the player is below it.
            if (Singleton<Player>.Instance.transform.position.y -  transform.position.y < 16) {
                anim.SetTrigger("StartStare");
                currentState = 1;
            }
        } else if (currentState == 1) {
            if (Singleton<Player>.Instance.transform.position.y -  transform.position.y < 9) {
                anim.SetTrigger("StartFlee");
                currentState = 2;
                xVelocity = 8f;
                landingParticles.Emit(20);
            }
        } else if (currentState == 2) {
            if (Mathf.Abs(transform.position.x-spawnPos.x) > 40f) {
                anim.SetTrigger("Restart");
                currentState = 3;
                xVelocity = 0f;
            }
        }
    }

    public void CliffCheck() {
        bool conflictsWithCliff = false;
        for (int i = 0; i < Singleton<ProcGen>.Instance.cliffList.Count; i++) {
            // Any cliff within 10 units of the spawn point vertically counts as a conflict.
            if (Mathf.Abs(Singleton<ProcGen>.Instance.cliffList[i].transform.position.y - spawnPos.y) < 10f) {
                conflictsWithCliff = true;
            }
        }

        if (conflictsWithCliff) {
            // Because the spawn and start points are both set to (100,100), the trail length is
            // zero and the restart lays no footprints.
            spawnPos = new Vector2(100,100);
            spawnStartPos = new Vector2(100,100);
            RestartDeer();
        }
    }

    public void RestartDeer(Vector2 pos, Vector2 startPos, int dir) {
        this.spawnPos = pos;
        this.spawnStartPos = startPos;
        this.dir = dir;
        RestartDeer();
    }

    public void RestartDeer() {
        // FPList stays null until the first restart, which is why it is checked here.
        if (FPList != null && FPList.Count > 0) {
            foreach (GameObject i in FPList) {
                i.Recycle();
            }
            FPList.Clear();
        }

        anim.SetTrigger("Restart");
        transform.position = spawnPos;
        currentState = 0;
        xVelocity = 0f;
        if (dir == 1) {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        } else {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        FPList = new List<GameObject>();
        bool alt = true;
        // Lays one print per whole unit of horizontal distance, placed behind the deer against
        // dir, so a 3.5-unit gap gives prints at i = 0, 1, 2 and 3. Every other print sits 0.2
        // further back along x and 0.2 higher.
        for (float i = 0f; i < Mathf.Abs(spawnPos.x - spawnStartPos.x); i = i+1){
            if (alt) {
                alt = false;
                FPList.Add(footPrintPrefab.Spawn(new Vector2(spawnPos.x-(i*dir)-0.2f, spawnPos.y+0.3f)));
            } else {
                alt = true;
                FPList.Add(footPrintPrefab.Spawn(new Vector2(spawnPos.x-(i*dir), spawnPos.y+0.1f)));
            }
        }
    }

    public void RecycleDeer() {
        // Relies on FPList existing, so RestartDeer must have run at least once before this is
        // called.
        foreach (GameObject i in FPList) {
            i.Recycle();
        }
        FPList.Clear();
        this.Recycle();
    }

    public void CreateFootPrint() {
        // The volume argument is the distance to the player passed through Helper2D.Map with the
        // ranges 0–20 and 1–0.
        Singleton<SoundManager>.Instance.DearGallop(Helper2D.Map(Vector2.Distance(transform.position, Singleton<Player>.Instance.transform.position), 0f, 20f, 1f, 0f));
        // Lays two pairs of prints ahead of the deer along dir, one pair 0.1 up and the other 0.3
        // up.
        GameObject a = footPrintPrefab.Spawn(new Vector2(transform.position.x+(0.1f*dir), transform.position.y+0.1f));
        a.transform.localScale = Vector2.one;
        FPList.Add(a);

        a = footPrintPrefab.Spawn(new Vector2(transform.position.x+(0.6f*dir), transform.position.y+0.1f));
        a.transform.localScale = Vector2.one;
        FPList.Add(a);

        a = footPrintPrefab.Spawn(new Vector2(transform.position.x+(0.3f*dir), transform.position.y+ 0.3f));
        a.transform.localScale = Vector2.one;
        FPList.Add(a);

        a = footPrintPrefab.Spawn(new Vector2(transform.position.x+(0.8f*dir), transform.position.y+ 0.3f));
        a.transform.localScale = Vector2.one;
        FPList.Add(a);
        landingParticles.Emit(10);
    }
}
