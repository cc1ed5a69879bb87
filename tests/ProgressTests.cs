/*
 * Checks when the endless, hardcore and challenge mountains open and what the progress screen
 * shows, for saves built from a highest level, endless and hardcore bests and an ending flag. Each
 * case launches a fresh save, presses a mountain tab and reads either the refusal prompt or the
 * opened mountain, then the rank or the progress texts.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	/// <summary>
	/// Each call replaces the whole save, since StartAt clears PlayerPrefs first, so one test can
	/// launch several saves in turn.
	/// </summary>
	void StartWith(int highestLevel, int endlessBest = 0, int hardBest = 0, bool endingCompleted = false)
	{
		StartAt(highestLevel, () => {
			PlayerPrefs.SetInt("endlessDistance", endlessBest);
			PlayerPrefs.SetInt("endlessHardDistance", hardBest);
			PlayerPrefsX.SetBool("endingCompleted", endingCompleted);
		});
	}

	// Presses a mountain tab; returns the prompt shown, or null when the mountain opened.
	static string PressTab(string button)
	{
		// Any prompt left from an earlier press is closed first, so an open prompt afterwards can
		// only come from this press.
		Prompt.Instance.ClosePrompt();
		Host.Run("click SceneManager." + button);
		Host.Run("wait 0.2");
		return Prompt.Instance.promptRoot.activeSelf ? Prompt.Instance.message.text : null;
	}

	static ProgressScreen ShowProgress()
	{
		Host.Run("click SceneManager.ShowProgress");
		return ProgressScreen.Instance;
	}

	[Fact]
	public void EndlessMountainOpensAtRun145AndHardcoreAfterTheEnding()
	{
		StartWith(143);
		// Highest level 143 is refused and 144 opens the mountain, the prompt calling that
		// threshold run 145.
		Assert.Contains("run 145", PressTab("InfiniteMountainButtonPressed"));
		Assert.Equal("LOCKED", ShowProgress().endless.text);

		StartWith(144);
		Assert.Null(PressTab("InfiniteMountainButtonPressed"));
		Assert.True(MapSpawner.Instance.infiniteMountainActive);
		Assert.True(MapUI.Instance.infiniteHardLocked.activeSelf);
		Assert.Equal("0m", ShowProgress().endless.text);
		Assert.Equal("LOCKED", ShowProgress().hardcore.text);

		StartWith(144, 1000, 3000, true);
		Assert.Null(PressTab("InfiniteMountainButtonPressed"));
		Assert.True(MapUI.Instance.infiniteHardUnlocked.activeSelf);
		Assert.Equal("1000m", ShowProgress().endless.text);
		Assert.Equal("3000m", ShowProgress().hardcore.text);
	}

	[Fact]
	public void EndlessGoalsAddXpAndRankSixOpensChallengeMountain()
	{
		// Run 80 alone gives rank 5, 25 XP short of rank 6.
		StartWith(80, 999);
		Assert.Equal(5, ProgressManager.Instance.GetRank());
		Assert.Contains("Challenge Mountain", PressTab("ChallengeMountainButtonPressed"));

		StartWith(80, ProgressManager.ENDLESS_GOLD);
		Assert.Equal(6, ProgressManager.Instance.GetRank());
		Assert.Null(PressTab("ChallengeMountainButtonPressed"));
		Assert.True(MapSpawner.Instance.challengeMountainActive);

		// With the ending completed, a hardcore best one short of ENDLESS_HARD_RED leaves the rank
		// at 6.
		StartWith(80, 0, ProgressManager.ENDLESS_HARD_RED - 1, true);
		Assert.Equal(6, ProgressManager.Instance.GetRank());
		// Both golds and both reds add 300 XP to run 80's 425.
		StartWith(80, ProgressManager.ENDLESS_RED, ProgressManager.ENDLESS_HARD_RED, true);
		Assert.Equal("LEVEL 8", ShowProgress().rank.text);
	}
}
