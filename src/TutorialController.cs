/*
 * Shows a tutorial object and can hand off to the next controller once the player moves below this
 * object's y position minus passOffset. A first tutorial is hidden when GM.tutorialActive equals
 * swipe and shown otherwise; later ones start hidden until a previous controller activates them.
 * passed makes each handoff happen only once.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {
    public bool firstTutorial;
    public GameObject tutorial; 
    public TutorialController nextTutorial;
    public Animator animator;
    public bool swipe;
    bool passed;
    float passOffset;

	// Use this for initialization
	void Start () {
        if (swipe) {
            // Swipe tutorials fire the animator trigger at Start as well as in ActiveTutorial.
            animator.SetTrigger("Swipe");
            passOffset = 0;
            SetupTutorial();

        }
        else {
            SetupTutorial();
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (!passed) {
	        if (Singleton<Player>.Instance.transform.position.y < transform.position.y - passOffset) {
                if (nextTutorial != null) {
                    // The next tutorial is activated only when tutorialActive differs from swipe.
                    if (Singleton<GM>.Instance.tutorialActive != swipe) {
                        nextTutorial.ActiveTutorial();
                    }
                }
                if (swipe) {
                    tutorial.SetActive(false);
                }
                passed = true;
            }
        }
	}

    public void SetupTutorial () {
        if (!firstTutorial) {
            tutorial.SetActive(false);
        }
        else {
            if (Singleton<GM>.Instance.tutorialActive == swipe) {
                tutorial.SetActive(false);
            }
            else {
                ActiveTutorial();
            }
        }
        passed = false;
    }

    public void ActiveTutorial () {
        tutorial.SetActive(true);
        if (swipe) {
            animator.SetTrigger("Swipe");
        }
    }
}
