/*
 * Each time a bird is enabled it picks random speeds, a horizontal direction toward the player and
 * a random flap phase. Every frame it then flies and speeds up, its shadow drops, its depth
 * follows the shadow, it cycles through three sprites, and it recycles itself after eight seconds.
 */
using UnityEngine;

public class Bird : MonoBehaviour 
{
	
	public Sprite[] spriteArray;
	public GameObject shadow;
	public SpriteRenderer spriteRenderer;
	
	float xSpeed;
	float ySpeed;
	
	int dir = 1;
	int vertDir = 1;
	
	float lifeSpan;
	
	float flapTimer = 0.05f;
	public float flapTimerBase;
	int currentFrame = 1;
	
	public float speed;
	
	void OnEnable()
	{
		// Integer Range excludes the upper bound, so xSpeed is 1 to 6 times speed and ySpeed is 1
		// or 2 times speed.
		xSpeed = UnityEngine.Random.Range(1,7) * speed;
		ySpeed = UnityEngine.Random.Range(1,3) * speed;
		// Mathf.Sign returns 1 for zero, so a bird level with the player heads right.
		dir = (int)Mathf.Sign(Player.Instance.transform.position.x - transform.position.x);
		lifeSpan = 8;
		flapTimer = UnityEngine.Random.Range(0,flapTimerBase);
		currentFrame = UnityEngine.Random.Range(0,3);
		
		// The shadow restarts 3 units below the bird, then sinks 1 local unit per second in
		// Update.
		shadow.transform.localPosition = new Vector2(0, -3f);
	}
	
	void Update () 
	{
		transform.Translate(Time.deltaTime * xSpeed * dir, Time.deltaTime * ySpeed * vertDir, 0);
		shadow.transform.localPosition += new Vector3(0, -Time.deltaTime, 0);
		// Depth follows the shadow's height, so a lower shadow gives a smaller z.
		Helper2D.SetPosZ(transform, shadow.transform.position.y * 0.1f);
		
		xSpeed += Time.deltaTime * 2 * speed;
		ySpeed += Time.deltaTime * 4 * speed;
		
		lifeSpan -= Time.deltaTime;
		if(lifeSpan < 0)
		gameObject.Recycle();
		
		flapTimer -= Time.deltaTime;
		if(flapTimer < 0)
		{
			// Frames cycle 0, 1, 2, 0, so spriteArray needs at least three entries.
			if(currentFrame == 2)
				currentFrame = 0;
			else
				currentFrame ++;
			
			spriteRenderer.sprite = spriteArray[currentFrame];
			flapTimer = flapTimerBase;
		}
	}
	/// <summary>
	/// OnEnable never resets vertDir, so the last value passed here carries over when the bird is
	/// reused.
	/// </summary>
	public void Init(int vertDir)
	{
		this.vertDir = vertDir;
	}
}
