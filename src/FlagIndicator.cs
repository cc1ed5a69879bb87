/*
 * Points toward the next gate pole while it is off-screen. Each physics step it decides whether to
 * show, clamps its position to the screen edge with a raycast, tints itself by the pole's colour,
 * rotates toward the pole and shrinks with distance. When hidden, it parks at (100,100).
 */
using UnityEngine;

public class FlagIndicator : MonoBehaviour {
    public Color redFlagColour;
    public Color blueFlagColour;

    private float activeTimer = 0f;
    private Pole currentPole;

    private SpriteRenderer spriteRenderer;

    void Start () {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void FixedUpdate () {
        // activeTimer keeps the indicator shown for 0.5 seconds after the pole was last found
        // outside the check area.
        activeTimer -= Time.fixedDeltaTime;

        Bounds screensize = Helper2D.OrthographicBounds(Camera.main);
        Rect screen;

        if (!Singleton<GM>.Instance.swipeMode && Input.touchCount > 0) {
            screen = new Rect(screensize.min.x, screensize.min.y - 4f, screensize.size.x, screensize.size.y + 8f);
        } else {
            screen = new Rect(screensize.min.x, screensize.min.y - 4f, screensize.size.x, screensize.size.y + 8f);
        }

        // Fires when the next pole lies outside the camera view extended 4 units above and below;
        // finish poles never fire it.
        if (Singleton<GM>.Instance.nextPole != null
            && !screen.Contains(Singleton<GM>.Instance.nextPole.transform.position)
            && Singleton<GM>.Instance.nextPole.colour != FlagColour.finish) {
            activeTimer = 0.5f;
            currentPole = Singleton<GM>.Instance.nextPole;
        }

        if (!Singleton<GM>.Instance.swipeMode && Input.touchCount > 0) {
            // With a touch outside swipe mode, the placement area is a band around the camera
            // centre with half-height 2.5 - size.y/2 + touchViewportY*size.y; for example, size.y
            // 20 with a touch at viewport y 0 gives the centre ±7.5.
            screen = new Rect(screensize.min.x,
                                 screensize.center.y + (2.5f - screensize.size.y/2f + (Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position).y) * screensize.size.y), 
                                 screensize.size.x, 
                (2.5f - screensize.size.y/2f + (Camera.main.ScreenToViewportPoint(Input.GetTouch(0).position).y)*screensize.size.y)*(-2f));
        } else {
            screen = new Rect(screensize.min.x,
                                 screensize.min.y, 
                                 screensize.size.x, 
                                 screensize.size.y);
        }

        if (activeTimer > 0f) {
            Vector2 charaPos = Singleton<Player>.Instance.transform.position;
            Vector2 polePos = currentPole.transform.position;
            
            if (!screen.Contains(currentPole.transform.position)) {
                // Casts a ray from the player toward the pole that hits only the ScreenEdge layer
                // within 1000 units; with no hit, the indicator keeps its previous position.
                RaycastHit2D hitobj = Physics2D.Raycast(charaPos, polePos - charaPos, 1000f, 1<<LayerMask.NameToLayer("ScreenEdge"));
                if (hitobj.collider != null) {
                    transform.position = hitobj.point;
                }
            } else {
                transform.position = currentPole.transform.position;
            }

            // Enum value 0 gets red, and any other colour gets blue.
            if ((int)currentPole.colour == 0) {
                spriteRenderer.color = redFlagColour;
            } else {
                spriteRenderer.color = blueFlagColour;
            }

            // Rotate to have it point towards the flag
            Helper2D.SetEulerZ(transform, 57.29578f*Mathf.Atan2(polePos.y - charaPos.y, polePos.x-charaPos.x));

            float dist = Vector2.Distance(transform.position, currentPole.transform.position);
            // Scale is 16/(16+dist) with a floor of 0.4: a distance of 0 gives 1, 16 gives 0.5,
            // and 24 or more gives 0.4.
            transform.localScale = new Vector3(Mathf.Max(16f/(16f+dist), 0.4f), Mathf.Max(16f/(16f+dist), 0.4f), 1f);
        } else {
            transform.position = new Vector3(100f, 100f, 0f);
        }
    }

    public void SetToInactive() {
        activeTimer = 0f;
        currentPole = null;
        transform.position = new Vector3(100f, 100f, 0f);
    }
}
