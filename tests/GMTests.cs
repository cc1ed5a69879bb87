/*
 * Plays whole levels through the game's host and checks GM's state, the saved progress and the UI
 * after each run. Each test launches on a fresh prefs file with StartGame or StartAt. It then
 * drives the run in one of two ways: frame by frame with Ski, which sets the arrow keys before
 * each Engine.Frame, or by moving the skier past gates with Pass and PassNextGate. The tests share
 * static singletons such as GM.Instance and Player.Instance, and the assembly turns off test
 * parallelization.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The level flow through GM: races driven by arrow keys (or gate by gate where the course is
// random), with the scene the host builds.
public class GMTests : GameTest
{
	// A first launch past the splash and the charity popup, with tap controls chosen.
	void StartGame(int highestLevel = 0)
	{
		// The prefs path and the highest level are written before Host.Start. highestLevel counts
		// cleared levels, and 0 is a new player.
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.SetInt("currentHighestLevel", highestLevel);
		Host.Start(prefs);
		Host.Run("wait 1");
		Host.Run("click splashRoot.SetActive False");
		Host.Run("click SceneManager.NepalClose");
		Host.Run("click SceneManager.SetSwipeMode False");
	}

	static string Show(string member)
	{
		// The host prints a line such as "GM.raceStarted = False". Everything after the first " =
		// " is returned, here "False", so results are compared as strings.
		string s = Host.Run("show " + member).Trim();
		return s.Substring(s.IndexOf(" = ") + 3);
	}

	static void TapThroughEvent()
	{
		// Taps at most 20 times, half a second apart, while the player still cannot start. A run
		// with no event costs no taps, and a stuck event ends the loop after ten seconds of game
		// time.
		for (int i = 0; i < 20 && Player.Instance.cantReallyStart; i++)
		{
			Host.Run("click CharacterEventManager.ScreenTapped");
			Host.Run("wait 0.5");
		}
	}

	// Arrow keys toward the right side of the next gate, frame by frame, with the down arrow to
	// start (again after a retry), until the race is over or the time is up.
	static void Ski(float seconds)
	{
		// Time advances by Engine.frameTime per frame, so Ski(60) runs at most 60 seconds of game
		// frames.
		for (float t = 0; t < seconds && !GM.Instance.raceComplete; t += Engine.frameTime)
		{
			// Down is set only when the race has not started, the player can start and Down is not
			// already held. It is therefore released on the next frame, which gives a fresh press
			// after every retry.
			bool start = !GM.Instance.raceStarted && Player.Instance.canStart && !Input.GetKey(KeyCode.DownArrow);
			Input.SetKey(KeyCode.DownArrow, start);
			Pole pole = GM.Instance.nextPole;
			Vector3 from = Player.Instance.shadow.position;
			// The aim is 1.5 units to the gate's passing side. A finish pole has side 0, so the
			// aim is its centre.
			Vector3 to = pole.transform.position + new Vector3(Side(pole) * 1.5f, 0, 0);
			// The heading is shifted by 90 degrees: straight down gives -90 from Atan2 and -180
			// after the shift, and straight right gives -90.
			float want = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg - 90f;
			Vector2 v = Player.Instance.velocity;
			// Above 1 unit per second, the velocity's heading error is added again, which
			// overshoots the aim to correct drift. For example, moving at -170 with an aim of -180
			// makes want -190.
			if (v.magnitude > 1f)
				want += Mathf.DeltaAngle(Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg - 90f, want);
			float diff = Mathf.DeltaAngle(Player.Instance.currentAngle.eulerAngles.z, want);
			// A 4 degree dead band leaves both keys up when the skier is nearly on course, so it
			// is not turned back and forth every frame.
			Input.SetKey(KeyCode.RightArrow, diff > 4f);
			Input.SetKey(KeyCode.LeftArrow, diff < -4f);
			Engine.Frame();
		}
		// All three keys are released, so the next wait or press starts from no input.
		Input.SetKey(KeyCode.DownArrow, false);
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetKey(KeyCode.LeftArrow, false);
	}

	// Red gates are passed on their left, blue ones on their right.
	static float Side(Pole pole)
	{
		return pole.colour == FlagColour.red ? -1f : pole.colour == FlagColour.blue ? 1f : 0f;
	}

	// Puts the skier just past the next gate on its right side, for courses too random to steer.
	static void PassNextGate()
	{
		Pass(GM.Instance.nextPole, Side(GM.Instance.nextPole));
	}

	static void Pass(Pole pole, float side)
	{
		// The skier is put 0.6 units to the given side and half a unit lower in y than the pole,
		// with velocity cleared. One frame then lets the game register the gate.
		Player.Instance.transform.position = new Vector3(pole.transform.position.x + side * 0.6f, pole.transform.position.y - 0.5f, 0);
		Player.Instance.velocity = Vector2.zero;
		Engine.Frame();
	}

	[Fact]
	public void StoryLevelRacedWithArrowKeysIsGradedAndSaved()
	{
		StartGame();
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 1");
		Assert.Equal("True", Show("GM.pauseButton.activeSelf"));
		Assert.Equal("False", Show("GM.raceStarted"));

		Ski(60);

		GM gm = GM.Instance;
		Assert.True(gm.raceComplete);
		Assert.Equal(gm.poleList.Count - 1, gm.polePassCount);
		Assert.True(gm.options.activeSelf);
		Assert.False(gm.pauseButton.activeSelf);
		// The finish text is raceTime with two decimals. Clearing level 0 saves a highest level of
		// 1. The A+ flag for level 0 is set exactly when the time met timeRequired.
		Assert.Equal(gm.raceTime.ToString("F2"), gm.finishTimeText.text);
		Assert.Equal("NEXT", gm.nextButton.text.text);
		Assert.Equal(1, PlayerPrefs.GetInt("currentHighestLevel"));
		Assert.Equal(gm.raceTime <= gm.timeRequired, ProgressManager.Instance.APlusArray[0]);
		// After the finish the clock stays stopped, so a further second leaves raceTime unchanged.
		float time = gm.raceTime;
		Host.Run("wait 1");
		Assert.Equal(time, gm.raceTime);

		Host.Run("click GM.Menu False");
		Host.Run("wait 1");
		// After Menu, the map's latest label reads 2, which is one more than the saved highest
		// level of 1.
		Assert.Equal("2", Show("MapUI.latestText.text"));
	}

	[Fact]
	public void MissedGateFailsTheRunAndTheSameCourseStartsAgain()
	{
		StartGame();
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 1");
		Pole first = GM.Instance.poleList[0];
		Vector3 start = GM.Instance.currentLevelStartPoint;
		// Straight down misses the second gate, a blue one passed on its left.
		Host.Run("press DownArrow");
		Host.Run("wait 2.5");

		// Two and a half seconds straight down passes one gate and misses the second. A second
		// later the run has reset: the clock, pass count and gate flags are cleared, the skier is
		// back at the start, and the first pole is the same object as before.
		Assert.True(Player.Instance.missedFlag);
		Assert.Equal("1", Show("GM.polePassCount"));
		Host.Run("wait 1");
		Assert.Equal("False", Show("GM.raceStarted"));
		Assert.Equal("0", Show("GM.raceTime"));
		Assert.Equal("0", Show("GM.polePassCount"));
		Assert.Same(first, GM.Instance.nextPole);
		Assert.False(Player.Instance.missedFlag);
		Assert.Equal(start, Player.Instance.transform.position);
		Assert.All(GM.Instance.poleList, p => Assert.False(p.passed));

		Ski(60);
		Assert.True(GM.Instance.raceComplete);
		// The retried course keeps its pole objects through to the finish.
		Assert.Same(first, GM.Instance.poleList[0]);
	}

	[Fact]
	public void CrashIntoATreeRetriesTheLevel()
	{
		StartGame();
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 1");
		Host.Run("press DownArrow");
		Host.Run("wait 0.5");
		// The skier is dropped onto the first solid, active left tree. After 0.1 seconds the hit
		// registers while the race is still on, and half a second later the retry has run and one
		// goal attempt is counted.
		Obstacle tree = ProcGen.Instance.leftTreeList.Find(t => t.isSolid && t.gameObject.activeSelf);
		Player.Instance.transform.position = new Vector3(tree.transform.position.x, tree.transform.position.y, 0);
		Host.Run("wait 0.1");

		Assert.True(Player.Instance.hitObstacle);
		Assert.Equal("True", Show("GM.raceStarted"));
		Host.Run("wait 0.5");
		Assert.False(Player.Instance.hitObstacle);
		Assert.Equal("False", Show("GM.raceStarted"));
		Assert.Equal(GM.Instance.currentLevelStartPoint, Player.Instance.transform.position);
		Assert.False(CameraRig.Instance.targetDead);
		Assert.Equal(1, GM.Instance.currentGoalAttempts);
	}

	[Fact]
	public void NextButtonContinuesBelowTheFinishWithTheNextLevelsEvent()
	{
		StartGame();
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 1");
		Ski(60);
		// The finish position is kept so the test can check that the next level's first gate lies
		// lower in y.
		Vector3 finish = GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position;

		Host.Run("click GM.NextLevel");

		GM gm = GM.Instance;
		Assert.Equal(1, gm.currentLevel);
		Assert.False(gm.options.activeSelf);
		// NextLevel loads level 1 with the skier already at its start point and its first pole
		// next. The options panel closes.
		Assert.Equal(Player.Instance.transform.position, gm.currentLevelStartPoint);
		Assert.True(gm.poleList[0].transform.position.y < finish.y);
		Assert.Same(gm.poleList[0], gm.nextPole);
		// Level 1 opens with the PathMaker talking; the pause button waits for the end of it.
		Host.Run("wait 2");
		Assert.Equal("True", Show("CharacterEventManager.chatWindow.activeSelf"));
		Assert.False(gm.pauseButton.activeSelf);
		TapThroughEvent();
		Host.Run("wait 1");
		Assert.True(gm.pauseButton.activeSelf);

		Ski(60);
		Assert.True(gm.raceComplete);
		// Clearing level 1 after its event saves a highest level of 2 and sets the first PathMaker
		// flag.
		Assert.Equal(2, ProgressManager.Instance.currentHighestLevel);
		Assert.True(ProgressManager.Instance.EPathMakerArray[0]);
	}

	[Fact]
	public void Level106IsRacedDownItsCliffAndLandsToFinish()
	{
		// With 105 levels cleared, level 105 can be loaded. The first three gates are passed by
		// teleport before the cliff.
		StartGame(105);
		Host.Run("click SceneManager.LoadLevel 105");
		Host.Run("wait 1");
		Host.Run("press DownArrow");
		for (int i = 0; i < 3; i++)
			PassNextGate();
		// Just above the cliff's lip, to the right of the next gate.
		float lipTop = ProcGen.Instance.cliffList[0].topLip.bounds.max.y;
		Player.Instance.transform.position = new Vector3(GM.Instance.nextPole.transform.position.x + 2f, lipTop + 1f, 0);
		Ski(60);
		// Going over the cliff records the off-the-edge achievement in GameServices. Finishing the
		// level makes the highest level 106.
		Assert.True(GameServices.achievements.ContainsKey(GPGSConstants.achievement_off_the_edge));
		Assert.True(GM.Instance.raceComplete);
		Assert.Equal(106, ProgressManager.Instance.currentHighestLevel);
	}

	[Fact]
	public void EndlessTimeRunsDownCheckpointsAddTimeAndTheDistanceIsKept()
	{
		StartGame();
		Host.Run("click SceneManager.InfiniteMountainButtonPressed");
		Host.Run("click SceneManager.LoadEndless False");
		GM gm = GM.Instance;
		// Endless mode starts with more than 5 seconds on the clock. Half a second of running
		// after the start leaves less time than before.
		Assert.True(gm.timeExtensionMode);
		Assert.True(gm.raceTime > 5f);
		Host.Run("wait 1");
		float before = gm.raceTime;
		Host.Run("press DownArrow");
		Host.Run("wait 0.5");
		Assert.True(gm.raceTime < before);

		// Gate by gate until two checkpoints of later segments have been crossed. The segments are
		// random, so the skier's collider is off to keep trees and cliffs out of the way.
		Player.Instance.skiCollider.enabled = false;
		int checkpoints = 0;
		for (int i = 0; i < 40 && checkpoints < 2; i++)
		{
			// A finish-coloured pole is a checkpoint. Passing it adds its timeExtensionValue, less
			// at most 0.1 seconds for the frame that ran.
			bool checkpoint = gm.nextPole.colour == FlagColour.finish;
			float value = gm.nextPole.timeExtensionValue;
			before = gm.raceTime;
			PassNextGate();
			if (checkpoint)
			{
				Assert.InRange(gm.raceTime - before, value - 0.1f, value);
				checkpoints++;
			}
			// After every pass, nextPole is the pole at index polePassCount.
			Assert.Same(gm.poleList[gm.polePassCount], gm.nextPole);
		}
		Assert.Equal(2, checkpoints);
		Assert.False(gm.raceComplete);

		// A gate passed on the wrong side stops the skier; the run goes on until the clock ends
		// it, or a checkpoint reached while falling clears the miss.
		while (gm.poleList[gm.polePassCount + 1].colour != FlagColour.finish)
			PassNextGate();
		Pass(gm.nextPole, -Side(gm.nextPole));
		Assert.True(Player.Instance.missedFlag);
		Vector3 stopped = Player.Instance.transform.position;
		Host.Run("wait 0.5");
		Assert.False(gm.raceComplete);
		// After the miss, the skier stays where it stopped for half a second and the run is not
		// over.
		Assert.Equal(stopped, Player.Instance.transform.position);
		before = gm.raceTime;
		// The checkpoint is passed head on (side 0). This clears the miss and adds time.
		Pass(gm.poleList[gm.polePassCount + 1], 0);
		Assert.False(Player.Instance.missedFlag);
		Assert.True(gm.raceTime > before);

		// With 0.1 seconds left, a 0.2 second wait ends the run at 0. The best distance is saved,
		// shown with an "m" suffix, and the next button reads LOCKED.
		gm.raceTime = 0.1f;
		Host.Run("wait 0.2");
		Assert.True(gm.raceComplete);
		Assert.Equal(0f, gm.raceTime);
		Assert.True(ProgressManager.Instance.endlessBestDistance > 0);
		Assert.Equal(ProgressManager.Instance.endlessBestDistance + "m", gm.finishTimeText.text);
		Assert.Equal("LOCKED", gm.nextButton.text.text);
	}

	[Fact]
	public void ChallengeRunKeepsItsTime()
	{
		// Rank 7: the challenge mountain is open with runs 0 to 3.
		StartGame(100);
		Host.Run("click SceneManager.ChallengeMountainButtonPressed");
		Host.Run("click SceneManager.LoadLevel 0");
		// These match challenge row 0 in DataTests: 30.5 as the easy time and 22 as the gold time,
		// stored in timeRequired.
		Assert.Equal("30.5", Show("GM.easyTimeRequired"));
		Assert.Equal("22", Show("GM.timeRequired"));
		Host.Run("wait 1");
		Host.Run("press DownArrow");
		for (int i = 0; i < 20 && !GM.Instance.raceComplete; i++)
			PassNextGate();

		GM gm = GM.Instance;
		Assert.True(gm.raceComplete);
		// The run's time goes into challengeTimesArray[0] and counts as hard complete. Story
		// progress stays at 100.
		Assert.Equal(gm.raceTime, ProgressManager.Instance.challengeTimesArray[0]);
		Assert.True(ProgressManager.Instance.IsChallengeHardComplete(0));
		Assert.Equal(100, ProgressManager.Instance.currentHighestLevel);
		Assert.Equal("NEXT", gm.nextButton.text.text);
	}

	[Fact]
	public void DailyRaceGoesToTheBoardNotToProgress()
	{
		StartGame();
		Host.Run("click SceneManager.ShowLeaderboard");
		Host.Run("click SceneManager.LoadDailyRace");
		GM gm = GM.Instance;
		Assert.True(gm.dailyChallengeMode);
		// The daily race picks a story level from 200 to 799 inclusive, labelled DAILY RACE.
		Assert.InRange(gm.currentLevel, 200, 799);
		Assert.Equal("DAILY RACE", gm.levelInfo.number.text);
		Host.Run("wait 1");
		Assert.True(gm.pauseButton.activeSelf);
		Assert.False(CharacterEventManager.Instance.chatWindow.activeSelf);
		// The day picks the course, so it is not steered: gate by gate with the collider off.
		Host.Run("press DownArrow");
		Player.Instance.skiCollider.enabled = false;
		for (int i = 0; i < 100 && !gm.raceComplete; i++)
			PassNextGate();

		Assert.True(gm.raceComplete);
		// The run changes neither progress nor currency. Its time is posted under the Player entry
		// on the daily board and kept as LeaderboardMenu's best.
		Assert.Equal(0, ProgressManager.Instance.currentHighestLevel);
		Assert.Equal(0, ProgressManager.Instance.currency);
		Assert.Equal(gm.raceTime, GameServices.boards[SocialManager.Instance.DailyBoardId]["Player"].score);
		Assert.Equal(gm.raceTime, LeaderboardMenu.Instance.currBest);
		Assert.Equal("LOCKED", gm.nextButton.text.text);
	}

	[Fact]
	public void DailyRaceFromTheOtherMountainsIsTheSameStoryCourseWithItsTime()
	{
		// Run 145: the challenge and endless mountains are open. After an endless run's info, the
		// daily race shows its time and not the endless best.
		StartGame(144);
		Host.Run("click SceneManager.InfiniteMountainButtonPressed");
		Host.Run("click SceneManager.LoadEndless False");
		Host.Run("click GM.Menu False");
		Host.Run("wait 1");
		Host.Run("click SceneManager.ShowLeaderboard");
		Host.Run("click SceneManager.LoadDailyRace");
		Assert.True(GM.Instance.levelInfo.time.gameObject.activeSelf);
		Assert.False(GM.Instance.levelInfo.endlessBest.gameObject.activeSelf);
		// This finish is compared, as a Vector2, with the one built after a second StartGame from
		// the challenge mountain. Equal positions show that both routes build the same course.
		Vector2 finish = GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position;

		StartGame(144);
		Host.Run("click SceneManager.ChallengeMountainButtonPressed");
		Host.Run("click SceneManager.ShowLeaderboard");
		// The output of the click and of the following second is joined, so any exception text the
		// host prints fails the test.
		string output = Host.Run("click SceneManager.LoadDailyRace") + Host.Run("wait 1");
		Assert.DoesNotContain("Exception", output);
		Assert.Equal("DAILY RACE", GM.Instance.levelInfo.number.text);
		Assert.Equal(finish, (Vector2)GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position);
	}

	[Fact]
	public void ClearingALevelThatRaisesTheRankShowsTheRankUpScreen()
	{
		// 24 levels cleared is 45 XP; the 25th makes 50, rank 1.
		StartGame(24);
		// The player starts this test at rank 0.
		Assert.Equal(0, ProgressManager.Instance.GetRank());
		Host.Run("click SceneManager.LoadLevel 24");
		Host.Run("wait 1");
		Host.Run("press DownArrow");
		for (int i = 0; i < 20 && !GM.Instance.raceComplete; i++)
			PassNextGate();

		Assert.True(GM.Instance.raceComplete);
		Assert.Equal(1, ProgressManager.Instance.GetRank());
		Assert.Equal("True", Show("GM.rankUpRoot.gameObject.activeSelf"));
		// The rank-up screen shows LEVEL 1. It closes after RankUpFinished and one second.
		Assert.Equal("LEVEL 1", Show("GM.rankUpRoot.rankUpNewRankText.text"));
		Host.Run("click RankRewardController.RankUpFinished");
		Host.Run("wait 1");
		Assert.Equal("False", Show("GM.rankUpRoot.gameObject.activeSelf"));
	}

	[Fact]
	public void PauseStopsTheClockAndMenuGoesBackToTheMap()
	{
		StartGame();
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 1");
		Host.Run("press DownArrow");
		Host.Run("wait 0.5");
		Host.Run("press Escape");
		Assert.Equal("True", Show("GM.paused"));
		Assert.Equal("True", Show("GM.pauseMenu.activeSelf"));
		float time = GM.Instance.raceTime;
		// A paused second leaves raceTime unchanged. After Escape unpauses, half a second moves it
		// on.
		Host.Run("wait 1");
		Assert.Equal(time, GM.Instance.raceTime);

		Host.Run("press Escape");
		Assert.Equal("False", Show("GM.paused"));
		Host.Run("wait 0.5");
		Assert.True(GM.Instance.raceTime > time);

		Host.Run("click GM.Pause");
		Host.Run("click GM.Menu False");
		Host.Run("wait 1");
		// Menu from the pause shows the map and hides the game. It restores timeScale to 1 and
		// clears both the race and the pause.
		Assert.Equal("True", Show("mapRoot.activeSelf"));
		Assert.Equal("False", Show("gameRoot.activeSelf"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(GM.Instance.raceStarted);
		Assert.False(GM.Instance.paused);
	}

	[Fact]
	public void SkippingMarksTheLevelDoneAndGoesOnFromItsFinish()
	{
		StartGame(3);
		Host.Run("click SceneManager.LoadLevel 3");
		TapThroughEvent();
		Vector3 finish = GM.Instance.poleList[GM.Instance.poleList.Count - 1].transform.position;
		// Level 3's event is tapped through first. EnableSkipLevelButton True then shows the skip
		// button.
		Host.Run("click GM.EnableSkipLevelButton True");
		Assert.Equal("True", Show("GM.skipButton.activeSelf"));

		Host.Run("click GM.SkipButtonPressed");

		// The skip counts level 3 as cleared (highest level 4) and loads level 4 from level 3's
		// finish.
		Assert.Equal(4, ProgressManager.Instance.currentHighestLevel);
		Assert.Equal(4, GM.Instance.currentLevel);
		Assert.Equal(finish, GM.Instance.currentLevelStartPoint);
		Assert.False(GM.Instance.skipButton.activeSelf);
	}

	// Starts the run after its event and misses the first gate; the retry follows.
	static void FailOnce()
	{
		TapThroughEvent();
		Host.Run("press DownArrow");
		Host.Run("wait 0.3");
		// The skier is put on the wrong side of the next gate 0.3 seconds after the start. The 1.5
		// second wait leaves time for the retry.
		Pass(GM.Instance.nextPole, -Side(GM.Instance.nextPole));
		Host.Run("wait 1.5");
	}

	[Fact]
	public void RepeatedFailuresBringTheSkipOfferWhileSkipsRemain()
	{
		// The lambda passed to StartAt stores one remaining skip. One failure brings no offer. A
		// second failure, once its event is tapped through, shows the skip button and sets
		// skipEventCounter to 1.
		StartAt(5, () => PlayerPrefs.SetInt("skipsRemaining", 1));
		Host.Run("click SceneManager.LoadLevel 5");
		FailOnce();
		Assert.False(GM.Instance.skipButton.activeSelf);
		FailOnce();
		TapThroughEvent();
		Assert.True(GM.Instance.skipButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("skipEventCounter"));

		Host.Run("click GM.SkipButtonPressed");
		Assert.Equal(6, GM.Instance.currentLevel);
		// The skip uses up the last one and stores a positive first-use time. Two more failures
		// then bring no offer, and the counter stays at 1.
		Assert.Equal(0, PlayerPrefs.GetInt("skipsRemaining"));
		Assert.True(PlayerPrefs.GetInt("firstSkipUsedTime") > 0);

		FailOnce();
		FailOnce();
		TapThroughEvent();
		Assert.False(GM.Instance.skipButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("skipEventCounter"));
	}

	[Fact]
	public void FinalRunLeftFromAPauseRacesAgainAndTheBearEndingTalkEndsSaved()
	{
		// myEnding is set to 0 before launch, and 840 is the last row of the level table.
		StartAt(840, () => PlayerPrefs.SetInt("myEnding", 0));
		Host.Run("click SceneManager.LoadLevel 840");
		Host.Run("wait 1");
		Host.Run("press DownArrow");
		Host.Run("wait 2");
		Host.Run("press Escape");
		// The run is left from the pause menu and loaded again. The pause button must be back and
		// the race must start.
		Host.Run("click GM.Menu False");
		Host.Run("wait 1");
		Host.Run("click SceneManager.LoadLevel 840");
		Host.Run("wait 1");
		Assert.True(GM.Instance.pauseButton.activeSelf);
		Host.Run("press DownArrow");
		Host.Run("wait 1");
		Assert.True(GM.Instance.raceStarted);

		// Into a tree once the bear has made the gates not matter: the ending starts.
		Obstacle tree = ProcGen.Instance.leftTreeList.Find(t => t.isSolid && t.gameObject.activeSelf);
		Player.Instance.transform.position = (Vector2)tree.transform.position;
		// The test waits up to 20 seconds of game time for the chat window. While it shows, the
		// pause button is hidden.
		for (int i = 0; i < 40 && !CharacterEventManager.Instance.chatWindow.activeSelf; i++)
			Host.Run("wait 0.5");
		Assert.False(GM.Instance.pauseButton.activeSelf);
		// Escape is pressed up to ten times, half a second apart, until the ending is recorded. It
		// must not pause the game, and endingCompleted is saved through PlayerPrefsX.
		for (int i = 0; i < 10 && !ProgressManager.Instance.endingCompleted; i++)
		{
			Host.Run("press Escape");
			Host.Run("wait 0.5");
		}
		Assert.False(GM.Instance.paused);
		Assert.True(PlayerPrefsX.GetBool("endingCompleted"));
	}
}
