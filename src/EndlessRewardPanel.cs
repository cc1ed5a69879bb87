/*
 * Holds bronze, silver and gold goal transforms; Start and Update are empty.
 */
using UnityEngine;

public class EndlessRewardPanel : MonoBehaviour {

    public Transform goalBronze;
    public Transform goalSilver;
    public Transform goalGold;

    void Start () {
    }
    
    void Update () {
    }
}
