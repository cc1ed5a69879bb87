/*
 * Places the single corpse with a long trail of footprints and scatters the victim's skis and
 * poles around it. CleanUp moves it to (100, 100) and recycles the prints.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;

public class Corpse : Singleton<Corpse>
{
    public GameObject footPrintPrefab;
    public SpriteRenderer leftSki;
    public SpriteRenderer rightSki;
    public SpriteRenderer leftPole;
    public SpriteRenderer rightPole;

    private List<GameObject> FPList = new List<GameObject>();

    public void Create(Vector3 point, Character victim)
    {
        transform.position = new Vector3(point.x, point.y, point.z + 1);
        // Stepping from -40 to just under 40 by 1.8 gives 45 steps, each spawning a staggered
        // pair, so 90 prints sit 0.5 further in z than the corpse.
        for (float dist = -40; dist < 40; dist += 1.8f)
        {
            GameObject FP = footPrintPrefab.Spawn(transform.position + new Vector3(dist + .4f, .17f, .5f));
            FP.transform.localScale = new Vector2(2f, 2.2f);
            FPList.Add(FP);
            FP = footPrintPrefab.Spawn(transform.position + new Vector3(dist - .4f, -.17f , .5f));
            FP.transform.localScale = new Vector2(2f, 2.2f);
            FPList.Add(FP);
        }

        // The integer range excludes its maximum, so each facing has an even chance.
        if(Random.Range(0, 2) == 1)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
        }

        leftSki.sprite = victim.gear.leftSki;
        leftSki.color = victim.gear.leftSkiColour;
        // Each piece lands within 2 units of the corpse at a random angle.
        leftSki.transform.localPosition = Random.insideUnitCircle * 2;
        Helper2D.SetEulerZ(leftSki.transform, Random.Range(0, 360));
        
        rightSki.sprite = victim.gear.rightSki;
        rightSki.color = victim.gear.rightSkiColour;
        rightSki.transform.localPosition = Random.insideUnitCircle * 2;
        Helper2D.SetEulerZ(rightSki.transform, Random.Range(0, 360));

        leftPole.color = victim.gear.poleColour;
        leftPole.transform.localPosition = Random.insideUnitCircle * 2;
        Helper2D.SetEulerZ(leftPole.transform, Random.Range(0, 360));

        rightPole.color = victim.gear.poleColour;
        rightPole.transform.localPosition = Random.insideUnitCircle * 2;
        Helper2D.SetEulerZ(rightPole.transform, Random.Range(0, 360));
    }

    public void CleanUp()
    {
        // After its prints are recycled, the corpse is moved to (100, 100, 0) and given a fresh
        // list.
        transform.position = new Vector3(100, 100, 0);
        for (int i = 0; i < FPList.Count; i++)
        {
            FPList[i].Recycle();
        }
        FPList = new List<GameObject>();
    }
}
