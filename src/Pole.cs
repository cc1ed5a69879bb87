/*
 * Judges a skier passing one flag pole: each frame until passed, Update compares the player's
 * shadow with the pole, and once the shadow is 0.2 units below it PassFlag decides the outcome.
 * Blue and red poles count as missed or passed by the shadow's x against the pole's x widened by
 * generosityWidth, reporting to GM and SoundManager; a finish pole ends the race or, in time
 * extension mode, grants timeExtensionValue. ClipFlag swaps to the knocked-down sprite when the
 * shadow comes within half the width. ResetLevel, run from Init and OnEnable, restores sprite,
 * scale and passed so a reused pole starts fresh.
 */
using UnityEngine;

public class Pole : MonoBehaviour
{
	public bool passed;
	public float timeExtensionValue;
	/// <summary>
	/// Clip distance is half of this, so the shadow must be within 0.7 units of the pole's position
	/// to knock it down.
	/// </summary>
	float width = 1.4f;
	/// <summary>
	/// Slack on the missing side: for a blue pole at x = 3 the shadow counts as missed only below x
	/// = 2.75.
	/// </summary>
	float generosityWidth = 0.25f;
	public FlagColour colour;
	public Sprite defaultSprite, downSprite, normSprite, normDownSprite, tutSprite, tutDownSprite;
	SpriteRenderer spriteRenderer;
	public Renderer finishLine;
	public Material endlessLineMat, regualarLineMat;
	ZDepthStatic zDepth;

	void Awake()
	{
		zDepth = GetComponent<ZDepthStatic>();
	}
	
	void Start () 
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		if(spriteRenderer != null)
		{
			spriteRenderer.sprite = defaultSprite;
		}
	}

	public void Init(float timeExtensionValue)
	{
		this.timeExtensionValue = timeExtensionValue;
		ResetLevel();
		zDepth.Refresh();
	}

	void OnEnable()
	{
		ResetLevel();
		zDepth.Refresh();
		passed = false;
		if(colour == FlagColour.finish)
		{
			if(Singleton<GM>.Instance.timeExtensionMode)
				finishLine.material = endlessLineMat;
			else
				finishLine.material = regualarLineMat;
		}
	}

	void Update () 
	{
		if(passed == false)
		{
			if(Singleton<Player>.Instance.shadow.position.y + 0.2f < transform.position.y)
				PassFlag();
		}
	}

	void PassFlag()
	{
		passed = true;
		bool flag = colour == FlagColour.blue && Singleton<Player>.Instance.shadow.position.x < (transform.position.x  - generosityWidth);
		bool flag2 = colour == FlagColour.red && Singleton<Player>.Instance.shadow.position.x > (transform.position.x + generosityWidth);
		if((flag || flag2) && !Singleton<Player>.Instance.falling)
		{
			if(Vector2.Distance(Singleton<Player>.Instance.shadow.transform.position, transform.position) < width/2)
				ClipFlag();
			if(!Singleton<GM>.Instance.timeExtensionMode)
			{
				Singleton<GM>.Instance.currentGoalAttempts+=1;
			
				if(Singleton<Player>.Instance.flagsMatter)
				Singleton<GM>.Instance.MissFlag(colour == FlagColour.red);
			
				if(Singleton<Player>.Instance.flagsMatter)
				{
					Singleton<SoundManager>.Instance.FailRace();
					Singleton<SoundManager>.Instance.SkidToStop();
				}
			}
			else
			{
				Singleton<GM>.Instance.MissFlag(colour == FlagColour.red);
			}
		}
		else if(colour == FlagColour.finish)
		{
			if(!Singleton<GM>.Instance.timeExtensionMode)
			{
				Singleton<GM>.Instance.currentGoalAttempts+=1;
				if(!Singleton<Player>.Instance.hitObstacle)
				{
					Singleton<GM>.Instance.FinishRace();
					Singleton<SoundManager>.Instance.FinishRace();
					Singleton<SoundManager>.Instance.SkidToStop();				

					Singleton<ProgressManager>.Instance.SaveEventData(Singleton<CharacterEventManager>.Instance.currentEvent);
				}
			}
			else
			{
				Singleton<Player>.Instance.missedFlag = false;
				Singleton<GM>.Instance.PassTimeExtensionLine(timeExtensionValue);
			}
		}
		else
		{
			bool flag3 = colour == FlagColour.blue && Singleton<Player>.Instance.shadow.position.x > (transform.position.x - generosityWidth);
			bool flag4 = colour == FlagColour.red && Singleton<Player>.Instance.shadow.position.x < (transform.position.x + generosityWidth);
			if(flag3 || flag4)
			{
				if(Vector2.Distance(Singleton<Player>.Instance.shadow.transform.position, transform.position) < width/2)
				{
					ClipFlag();
					Singleton<SocialManager>.Instance.ProgressAchievement(20, 1);
				}
				if(Singleton<Player>.Instance.flagsMatter)
				{
					Singleton<GM>.Instance.PassFlag(this);
					Singleton<SoundManager>.Instance.PassFlag();
				}
			}
			else
			{	
				// Reached when the player is falling on the missing side, which fails the first
				// test; the pole stays unpassed and is judged again next frame.
				passed = false;
			}
		}
	}

	void ClipFlag()
	{
		// Only knocks the pole down when the player is less than 0.8 units above its shadow;
		// otherwise sprite and sound are left unchanged.
		if(Singleton<Player>.Instance.transform.position.y - Singleton<Player>.Instance.shadow.position.y < 0.8f)
		{
			bool flag = colour == FlagColour.blue && Singleton<Player>.Instance.transform.position.x > (transform.position.x - generosityWidth);
			bool flag2 = colour == FlagColour.red && Singleton<Player>.Instance.transform.position.x > (transform.position.x + generosityWidth);
			if(flag || flag2)
			{
				// Mirrors the sprite horizontally; ResetLevel sets scale back to one.
				transform.localScale = new Vector3(-1,1,1);
			}
			spriteRenderer.sprite = downSprite;
			Singleton<SoundManager>.Instance.ClipFlag();
		}
	}

	public void ResetLevel()
	{
		// Levels below 10 use the tutorial sprite pair, later levels the normal pair.
		if(Singleton<GM>.Instance.currentLevel < 10)
		{
			defaultSprite = tutSprite;
			downSprite = tutDownSprite;
		}
		else
		{
			defaultSprite = normSprite;
			downSprite = normDownSprite;
		}

		passed = false;
		if(spriteRenderer != null)
		{
			spriteRenderer.sprite = defaultSprite;
		}
		transform.localScale = Vector3.one;
	}

}
