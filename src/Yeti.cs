using UnityEngine;

public class Yeti : MonoBehaviour {
    Player player;
    private float acceleration = 10f;
    private float maxSpeed = 10f;
    private Vector2 velocity;
    private Vector3 startPos;
    // Use this for initialization
    void Start () {
        player = Singleton<Player>.Instance;
        startPos = transform.position;
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        if (Singleton<GM>.Instance.raceStarted) {
            Vector2 moveDelta = (Vector2)player.transform.position - (Vector2)transform.position;
            moveDelta = moveDelta.normalized;
            // Acceleration is per second, so at 10, equal to maxSpeed, a second from rest reaches
            // full speed.
            velocity += moveDelta * acceleration * Time.deltaTime;
            if (velocity.magnitude > maxSpeed) {
                velocity = velocity.normalized * maxSpeed;
            }
            // Inside FixedUpdate, Time.deltaTime returns the fixed step.
            transform.position += (Vector3)velocity * Time.deltaTime;
        }
	}

    public void ResetLevel () {
        transform.position = startPos;
        velocity = Vector2.zero;
    }

    void OnTriggerEnter2D (Collider2D other) {
        // The race finishes only once, on the first player contact.
        if (!Singleton<GM>.Instance.raceComplete) {
            if (other.CompareTag("Player")) {
                Singleton<GM>.Instance.FinishRace();
            }
        }
    }
}
