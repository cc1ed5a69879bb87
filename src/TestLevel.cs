/*
 * When no GM is present, loads the game scene additively so this level can run on its own.
 */
using UnityEngine;

public class TestLevel : MonoBehaviour {
    void Awake() {
        if (FindObjectOfType<GM>() == null) {
            Application.LoadLevelAdditive("GameScene");
        }
    }

    void Start () {

    }

    void Update () {
	
    }

}
