using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Runs the level flow: start, race timer, gates, finish and the end screen, retry, next level,
/// skip, pause and the way back to the map. LevelLoader and ProcGen fill in the course values just
/// before StartGM.
/// </summary>
public class GM : Singleton<GM>
{
	public const int FINAL_LEVEL = 840;

	// Endless asks ProcGen for the next segment once this few gates are left ahead.
	const int ENDLESS_GATES_AHEAD = 3;
	// From this many failed tries a retry brings the skip offer; from then on a conversation does
	// not call ConversationComplete (CharacterEventManager.cs:233), so the skip button stands alone.
	const int SKIP_OFFER_ATTEMPTS = 2;
	// A used skip allowance is refilled six hours after its first skip, the wait LarryAdviceManager
	// uses for its rewarded tips.
	const int SKIP_REFILL_TIME = 21600;

	public int currentLevel;
	public float timeRequired;
	public float easyTimeRequired;
	public bool currentGoalIsTime;
	public int currentGoalAttempts;
	public Vector3 currentLevelStartPoint;
	public List<Pole> poleList = new List<Pole>();
	public Pole nextPole;
	public int polePassCount;
	public bool raceStarted;
	public bool raceComplete;
	public float raceTime;
	public bool paused;
	public bool swipeMode;
	public bool tutorialActive;
	public bool dailyChallengeMode;
	public bool timeExtensionMode;
	public bool timeExtensionHardMode;
	public bool blockShopButtonAppearing;

	public Sprite challengeNode;
	public FlagIndicator flagIndicator;
	public NextButton nextButton;
	public GameObject options;
	public GameObject pauseButton;
	public GameObject pauseMenu;
	public GameObject skipButton;
	public Timer timer;
	public Text timerText;
	public Text finishTimeText;
	public Text moneyText;
	public Text moneyTextRaceComplete;
	public LevelInfo levelInfo;
	public RankRewardController rankUpRoot;
	public TutorialController[] tutorials;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if(raceStarted && !raceComplete)
		{
			if(timeExtensionMode)
			{
				raceTime -= Time.deltaTime;
				if(raceTime <= 0)
				{
					raceTime = 0;
					FinishRace();
				}
			}
			else
			{
				raceTime += Time.deltaTime;
			}
		}
		timerText.text = raceTime.ToString("F2");
		// Once the final level's chaser has the skier, the back key belongs to the ending's talk.
		if(currentLevel >= FINAL_LEVEL && Player.Instance.hitObstacle)
			pauseButton.SetActive(false);
	}

	public void StartGM(int level, bool dailyRace = false)
	{
		dailyChallengeMode = dailyRace;
		BeginLevel(level, false);
	}

	/// <summary>
	/// The course is already generated; this sets up the run on it and plays the level's event.
	/// </summary>
	void BeginLevel(int level, bool nextLevel)
	{
		currentLevelStartPoint = Player.Instance.transform.position;
		raceStarted = false;
		raceComplete = false;
		// Endless starts with the time ProcGen gave it.
		if(!timeExtensionMode)
			raceTime = 0;
		polePassCount = 0;
		SetNextPole();
		HideRunUI();

		// A new player's first run, and the first after a control change on the map, get the tutorial.
		RefreshTutorialType(SceneManager.Instance.forceShowTutorial || ProgressManager.Instance.currentHighestLevel == 0);
		SceneManager.Instance.forceShowTutorial = false;

		CameraRig.Instance.SetFinishLinePos(poleList[poleList.Count - 1].transform.position.y);
		CameraRig.Instance.ResetLevel();
		ColorCorrectionManager.Instance.SetColorValues(Mathf.Max(level, 0));
		levelInfo.ShowLevel(level);
		LandSlidersEventManager.Instance.ClearClues();
		LandSlidersEventManager.Instance.NextLevel(level, currentLevelStartPoint);

		PlayLevelEvent(nextLevel);
	}

	/// <summary>
	/// The daily race is the same course for everyone, so it gets no story event.
	/// </summary>
	void PlayLevelEvent(bool nextLevel)
	{
		bool held = false;
		if(dailyChallengeMode)
		{
			Player.Instance.StartStorm(0);
			Player.Instance.cantReallyStart = false;
			Player.Instance.canStart = true;
			CharacterEventManager.Instance.currentEvent = null;
		}
		else if(PlaySkipOffer())
		{
			held = true;
		}
		else
		{
			held = CharacterEventManager.Instance.PlayEvent(nextLevel);
		}
		if(!held)
			ShowPreRaceUI();
	}

	/// <summary>
	/// After repeated failed tries of a story level, while skips remain, the next skip event plays
	/// in place of the level's event; its [Slb] line shows the skip button.
	/// </summary>
	bool PlaySkipOffer()
	{
		ProgressManager progress = ProgressManager.Instance;
		CharacterEventManager events = CharacterEventManager.Instance;
		if(timeExtensionMode || MapSpawner.Instance.challengeMountainActive || currentLevel >= FINAL_LEVEL || currentGoalAttempts < SKIP_OFFER_ATTEMPTS)
			return false;
		RefillSkips();
		if(progress.skipsRemaining <= 0)
			return false;
		CharacterEvent e = events.AdSkipEvents[progress.skipEventCounter % events.AdSkipEvents.Count];
		progress.skipEventCounter++;
		PlayerPrefs.SetInt("skipEventCounter", progress.skipEventCounter);
		events.StartCoroutine(events.CharacterEventCoroutine(e));
		return true;
	}

	void RefillSkips()
	{
		ProgressManager progress = ProgressManager.Instance;
		if(progress.firstSkipUsedTime >= 0 && LarryAdviceManager.Instance.GetCurrTime() >= progress.firstSkipUsedTime + SKIP_REFILL_TIME)
		{
			progress.skipsRemaining = ProgressManager.SKIPS_ALLOWED;
			progress.firstSkipUsedTime = -1;
			PlayerPrefs.SetInt("skipsRemaining", progress.skipsRemaining);
			PlayerPrefs.SetInt("firstSkipUsedTime", progress.firstSkipUsedTime);
		}
	}

	public void ConversationComplete()
	{
		ShowPreRaceUI();
	}

	void ShowPreRaceUI()
	{
		levelInfo.gameObject.SetActive(true);
		pauseButton.SetActive(true);
		timer.gameObject.SetActive(true);
	}

	void HideRunUI()
	{
		options.SetActive(false);
		pauseButton.SetActive(false);
		timer.gameObject.SetActive(false);
		levelInfo.gameObject.SetActive(false);
		rankUpRoot.gameObject.SetActive(false);
		pauseMenu.SetActive(false);
		skipButton.SetActive(false);
		if(dailyChallengeMode)
			LeaderboardMenu.Instance.inGameParent.gameObject.SetActive(false);
	}

	public void StartRace()
	{
		if(raceStarted || raceComplete)
			return;
		raceStarted = true;
		levelInfo.gameObject.SetActive(false);
		skipButton.SetActive(false);
		pauseButton.SetActive(true);
		timer.gameObject.SetActive(true);
		SoundManager.Instance.StartSkiing();
	}

	public void PassFlag(Pole pole)
	{
		polePassCount = Mathf.Max(polePassCount, poleList.IndexOf(pole) + 1);
		AdvanceCourse();
	}

	/// <summary>
	/// Endless checkpoints sit in poleList too, so the next gate moves past this one.
	/// </summary>
	public void PassTimeExtensionLine(float value)
	{
		raceTime += value;
		for(int i = polePassCount; i < poleList.Count; i++)
		{
			if(poleList[i].colour == FlagColour.finish)
			{
				polePassCount = i + 1;
				break;
			}
		}
		AdvanceCourse();
	}

	/// <summary>
	/// In endless the next segment is generated before the gates run out; ProcGen then lowers
	/// polePassCount by the gates it recycled.
	/// </summary>
	void AdvanceCourse()
	{
		if(timeExtensionMode && !raceComplete && poleList.Count - polePassCount <= ENDLESS_GATES_AHEAD)
			ProcGen.Instance.GenerateNextBatchOfEndless(false);
		SetNextPole();
	}

	void SetNextPole()
	{
		if(poleList.Count > 0)
			nextPole = poleList[Mathf.Min(polePassCount, poleList.Count - 1)];
		else
			nextPole = null;
	}

	/// <summary>
	/// A miss fails a story, challenge or daily run. In endless the skier stops until a checkpoint
	/// clears missedFlag (only reachable while falling) or the time runs out.
	/// </summary>
	public void MissFlag(bool red)
	{
		if(raceComplete || Player.Instance.missedFlag)
			return;
		if(timeExtensionMode)
			Player.Instance.missedFlag = true;
		else
			Player.Instance.MissFlag();
	}

	public void FinishRace()
	{
		if(raceComplete)
			return;
		raceComplete = true;

		ProgressManager progress = ProgressManager.Instance;
		int oldRank = progress.GetRank();
		int oldCurrency = progress.currency;
		bool firstComplete, firstGold, firstRed, newBest;
		bool challenge = MapSpawner.Instance.challengeMountainActive;
		bool canGoNext = false;

		if(timeExtensionMode)
		{
			int distance = (int)-Player.Instance.transform.position.y;
			progress.FinishEndlessLevel(distance, timeExtensionHardMode, out firstGold, out firstRed, out newBest);
			SocialManager.Instance.SubmitEndlessDistance(distance, timeExtensionHardMode);
		}
		else if(dailyChallengeMode)
		{
			SocialManager.Instance.SubmitDailyTime(raceTime);
			LeaderboardMenu.Instance.RefreshPlayerTime(raceTime);
			LeaderboardMenu.Instance.inGameParent.gameObject.SetActive(true);
		}
		else if(challenge)
		{
			progress.FinishChallengeLevel(currentLevel, raceTime, out firstComplete, out firstGold);
			SocialManager.Instance.SubmitChallengeTime(currentLevel, raceTime);
			canGoNext = currentLevel + 1 <= progress.GetChallengeHighest();
		}
		else
		{
			// The final level is the ending's; finishing it would push progress past the map.
			if(currentLevel < FINAL_LEVEL)
				progress.FinishLevel(currentLevel, raceTime <= timeRequired, raceTime - timeRequired, out firstComplete, out firstGold);
			canGoNext = currentLevel + 1 <= progress.currentHighestLevel && currentLevel + 1 <= FINAL_LEVEL;
		}

		CharacterEventManager.Instance.FinishRace();

		pauseButton.SetActive(false);
		skipButton.SetActive(false);
		options.SetActive(true);
		if(canGoNext)
			nextButton.Unlock();
		else
			nextButton.Lock();
		finishTimeText.text = timeExtensionMode ? (int)-Player.Instance.transform.position.y + "m" : raceTime.ToString("F2");
		// The coin animations only play when the run paid something.
		blockShopButtonAppearing = progress.currency == oldCurrency;

		int newRank = progress.GetRank();
		if(newRank > oldRank && newRank <= progress.rankRewards.Length)
		{
			rankUpRoot.gameObject.SetActive(true);
			rankUpRoot.RankUp(newRank);
		}
		// After the rank-up, whose item reward costs coins.
		UpdateMoney();
	}

	/// <summary>
	/// The same course again from its start. Every caller passes (false, false). While
	/// SceneManager is leaving for the map only the reset is done.
	/// </summary>
	public void RetryLevel(bool a, bool b)
	{
		bool leaving = SceneManager.Instance.changingScenes;
		raceStarted = false;
		raceComplete = false;
		if(paused)
			Resume();
		RecycleFinalChaser();

		Player.Instance.ResetLevel(false);
		PlayerAI.Instance.ResetLevel(false);
		CameraRig.Instance.ResetLevel();

		if(timeExtensionMode && !leaving)
		{
			ProcGen.Instance.ResetEndlessLevel();
		}
		else
		{
			raceTime = 0;
			foreach(Pole pole in poleList)
				pole.ResetLevel();
			ProcGen.Instance.ResetDeers();
		}
		polePassCount = 0;
		SetNextPole();
		PathMaker.Instance.ResetPath();
		HideRunUI();

		if(!leaving)
			PlayLevelEvent(false);
	}

	/// <summary>
	/// The final level spawns its chaser each time its event plays, so the old one goes first.
	/// </summary>
	void RecycleFinalChaser()
	{
		GameObject chaser = EndingManager.Instance.endingChaser;
		if(currentLevel >= FINAL_LEVEL && chaser != null && chaser.activeSelf)
		{
			if(chaser.GetComponent<Chaser>() != null)
				chaser.GetComponent<Chaser>().RecycleFP();
			chaser.Recycle();
		}
	}

	/// <summary>
	/// End screen RETRY button.
	/// </summary>
	public void Retry()
	{
		RetryLevel(false, false);
	}

	/// <summary>
	/// End screen NEXT button: the next course starts below the finish line the skier stands on.
	/// </summary>
	public void NextLevel()
	{
		HideRunUI();
		LevelLoader.Instance.LoadLevel(currentLevel + 1);
		ProcGen.Instance.ClearLevelAbove();
		Player.Instance.ResetLevel(true);
		PlayerAI.Instance.ResetLevel(true);
		BeginLevel(currentLevel, true);
	}

	public void EnableSkipLevelButton(bool enable)
	{
		skipButton.SetActive(enable);
		if(enable)
			AdManager.Instance.CacheRewarded();
	}

	/// <summary>
	/// Skip button: the reward (SkipLevel) comes after the video, or at once without one. Ignored
	/// while an event still holds the start.
	/// </summary>
	public void SkipButtonPressed()
	{
		if(raceStarted || Player.Instance.cantReallyStart)
			return;
		skipButton.SetActive(false);
		AdManager.Instance.DisplayRewarded();
	}

	/// <summary>
	/// Marks the story level done and goes on from its finish line.
	/// </summary>
	public void SkipLevel()
	{
		bool firstComplete, firstGold;
		ProgressManager progress = ProgressManager.Instance;
		if(!timeExtensionMode && !dailyChallengeMode && !MapSpawner.Instance.challengeMountainActive && currentLevel < FINAL_LEVEL)
		{
			progress.FinishLevel(currentLevel, false, 0, out firstComplete, out firstGold);
			// The first skip of an allowance starts its refill wait.
			if(progress.firstSkipUsedTime < 0)
			{
				progress.firstSkipUsedTime = LarryAdviceManager.Instance.GetCurrTime();
				PlayerPrefs.SetInt("firstSkipUsedTime", progress.firstSkipUsedTime);
			}
			progress.skipsRemaining--;
			PlayerPrefs.SetInt("skipsRemaining", progress.skipsRemaining);
		}
		Player.Instance.transform.position = poleList[poleList.Count - 1].transform.position;
		NextLevel();
	}

	public void Pause()
	{
		if(paused)
			return;
		paused = true;
		TimeManager.Instance.Pause();
		pauseButton.SetActive(false);
		pauseMenu.SetActive(true);
	}

	public void Resume()
	{
		if(!paused)
			return;
		paused = false;
		TimeManager.Instance.Resume();
		pauseMenu.SetActive(false);
		pauseButton.SetActive(true);
	}

	/// <summary>
	/// Back to the map; switchMountain with target 0 zen, 1 challenge, 2 endless.
	/// </summary>
	public void Menu(bool switchMountain, int target = 0)
	{
		if(paused)
			Resume();
		SceneManager.Instance.LoadMap(switchMountain, target);
	}

	public void ResetGM()
	{
		HideRunUI();
		raceStarted = false;
		raceComplete = false;
		paused = false;
		dailyChallengeMode = false;
		timeExtensionMode = false;
		timeExtensionHardMode = false;
		blockShopButtonAppearing = false;
		raceTime = 0;
	}

	/// <summary>
	/// The in-run coin label and the end screen's one.
	/// </summary>
	public void UpdateMoney()
	{
		moneyText.text = ProgressManager.Instance.currency.ToString();
		UpdateMoneyRaceComplete();
	}

	public void UpdateMoneyRaceComplete()
	{
		moneyTextRaceComplete.text = ProgressManager.Instance.currency.ToString();
	}

	/// <summary>
	/// A control change during a run shows the new mode's tutorial at once.
	/// </summary>
	public void RefreshTutorialType()
	{
		RefreshTutorialType(true);
	}

	/// <summary>
	/// TutorialController shows a tutorial when tutorialActive differs from its swipe flag, so
	/// tutorialActive is the opposite of swipe mode. On runs without a tutorial the controllers
	/// are switched off, which also keeps their Start from setting one up.
	/// </summary>
	void RefreshTutorialType(bool show)
	{
		swipeMode = PlayerPrefsX.GetBool("SwipeMode");
		Player.Instance.swipeMode = swipeMode;
		tutorialActive = !swipeMode;
		foreach(TutorialController t in tutorials)
		{
			t.gameObject.SetActive(show);
			t.SetupTutorial();
		}
	}
}
