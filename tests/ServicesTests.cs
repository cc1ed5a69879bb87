/*
 * Exercises the game's online-service features by driving the UI with Host.Run commands and
 * asserting on singleton state, leaderboard entries, achievement progress, store ownership and
 * recorded Analytics events. Each test first starts the game at a given highest level. It then
 * seeds scores through GameServices or grants purchases through Store, and only after that opens
 * the screen that reads them. The areas covered are the daily seed and its countdown, ranking on
 * the daily board, the friends/global toggle and its failure path, rank rewards and sharing,
 * remove-ads and starter-offer purchases, clipped-flag and deer achievements, and level
 * completed/failed events.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Passes a setup callback to the base StartAt that turns swipe mode on and sets the rating
	/// flag; RemoveAdsDialogue passes false to close rating.
	/// </summary>
	void StartAt(int highestLevel, bool ratingOpen = true)
	{
		StartAt(highestLevel, () => {
			PlayerPrefsX.SetBool("SwipeMode", true);
			PlayerPrefsX.SetBool("ratingOpen", ratingOpen);
		});
	}

	static int EventCount(string name)
	{
		return Analytics.events.Count(e => e.name == name);
	}

	[Fact]
	public void DaySeedIsSharedForAUtcDayAndChangesAtMidnight()
	{
		StartAt(0);
		SocialManager social = SocialManager.Instance;
		// One second after midnight and one second before the next midnight must give the same
		// seed, and the following midnight must change it.
		social.SetDay(new DateTime(2024, 3, 9, 0, 0, 1, DateTimeKind.Utc));
		int seed = social.daySeed;
		social.SetDay(new DateTime(2024, 3, 9, 23, 59, 59, DateTimeKind.Utc));
		Assert.Equal(seed, social.daySeed);
		social.SetDay(new DateTime(2024, 3, 10, 0, 0, 0, DateTimeKind.Utc));
		Assert.NotEqual(seed, social.daySeed);

		// The countdown is checked against the real UTC clock, not the day passed to SetDay, with
		// two seconds of slack for time passing between the reads.
		double untilMidnight = (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
		Assert.InRange(social.SecondsUntilNextEvent(), untilMidnight - 2, untilMidnight + 2);
	}

	[Fact]
	public void DailyRaceTimeIsRankedAmongOtherTimesOnTheBoard()
	{
		StartAt(20);
		Host.Run("click SceneManager.ShowLeaderboard");
		string board = SocialManager.Instance.DailyBoardId;
		// One score below and one far above the player's time, so that time must rank between
		// them.
		GameServices.SubmitScore(board, 0.5f, true, "Alice");
		GameServices.SubmitScore(board, 500f, true, "Bob");

		Host.Run("click SceneManager.LoadDailyRace");
		Host.Run("wait 1");
		// A horizontal drag moves the skier, since StartAt turns swipe mode on.
		Host.Run("drag 360 900 500 900 0.2");
		Host.Run("wait 1");
		Host.Run("click GM.FinishRace");
		float time = GM.Instance.raceTime;
		Assert.True(time > 0.5f);

		Host.Run("click SceneManager.ShowLeaderboard");
		LeaderboardMenu menu = LeaderboardMenu.Instance;
		// Lower times rank higher: 0.5 first, the player's time second, 500 third, so "Player"
		// sits at index 1 and the rank is 2. The fourth entry is hidden because only three scores
		// exist.
		Assert.Equal(new[] { "Alice", "Player", "Bob" }, menu.entries.Take(3).Select(e => e.playerName.text));
		Assert.Equal(time.ToString("F2"), menu.entries[1].score.text);
		Assert.Equal(2, menu.playerRank);
		Assert.False(menu.entries[3].gameObject.activeSelf);
	}

	[Fact]
	public void BoardShowsFriendsOrEveryoneAndAFailedLoadReenablesTheToggles()
	{
		StartAt(0);
		string board = SocialManager.Instance.DailyBoardId;
		// The last argument marks a friend; the default view shows friends only, so the board
		// shows "Friend" alone and the second entry stays hidden.
		GameServices.SubmitScore(board, 40f, true, "Friend", true);
		GameServices.SubmitScore(board, 30f, true, "Stranger", false);
		LeaderboardMenu menu = LeaderboardMenu.Instance;

		Host.Run("click SceneManager.ShowLeaderboard");
		Assert.Equal("Friend", menu.entries[0].playerName.text);
		Assert.False(menu.entries[1].gameObject.activeSelf);

		Host.Run("click LeaderboardMenu.SwitchSocialGlobal");
		// In the global view 30 ranks ahead of 40.
		Assert.Equal(new[] { "Stranger", "Friend" }, menu.entries.Take(2).Select(e => e.playerName.text));

		// With loads failing, the toggle must still leave both buttons interactable, the loading
		// indicator hidden and every entry hidden.
		GameServices.failLoads = true;
		Host.Run("click LeaderboardMenu.SwitchSocialGlobal");
		Assert.True(menu.socialGlobalButton.interactable);
		Assert.True(menu.inGameSocialButton.interactable);
		Assert.False(menu.loading.activeSelf);
		Assert.All(menu.entries, e => Assert.False(e.gameObject.activeSelf));
	}

	[Fact]
	public void RankSixRewardReportsChallengeMountainAndSharesIt()
	{
		StartAt(0);
		GM.Instance.rankUpRoot.gameObject.SetActive(true);
		Host.Run("click RankRewardController.RankUp 6");
		// A value of 100 means the achievement is fully unlocked.
		Assert.Equal(100f, GameServices.achievements[GPGSConstants.achievement_challenge_mountain_unlocked]);

		// Output from the click and from the short wait is joined, so the share line is found in
		// either.
		string output = Host.Run("click RankRewardController.ShareLevelUp");
		output += Host.Run("wait 0.1");
		Assert.Contains("share \"I just levelled up in Skiing Yeti Mountain and unlocked: CHALLENGE MOUNTAIN.", output);
	}

	// Gary's run-10 event asks for a rating; with rating closed and ads on it pitches remove-ads.
	string RemoveAdsDialogue(bool grant)
	{
		StartAt(10, false);
		Host.Run("click SceneManager.LoadLevel 10");
		Host.Run("wait 2");
		Host.Run("click CharacterEventManager.ScreenTapped");
		Host.Run("wait 2");
		Assert.True(CharacterEventManager.Instance.removeAdButtons.activeSelf);
		// With grant set, the store reports the purchase before RemoveAds is clicked; without it
		// the click ends unpaid.
		if (grant)
			Store.GrantForTest(IapManager.REMOVE_ADS_ID);
		Host.Run("click CharacterEventManager.RemoveAds");
		Host.Run("wait 2");
		return CharacterEventManager.Instance.chatText.text;
	}

	[Fact]
	public void RemoveAdsChoiceEndsUnpaidUnlessTheStoreReportsThePurchase()
	{
		Assert.StartsWith("No worries, you can always remove ads via the menu.", RemoveAdsDialogue(false));
		Assert.False(IapManager.Instance.removeAds);
		Host.Run("click AdManager.DisplayRewarded");
		// The unpaid run still shows rewarded ads. After the paid run restarts the game the count
		// is zero, so this relies on each start clearing the recorded events.
		Assert.Equal(1, EventCount("RewardedAdShown"));

		Assert.StartsWith("Thank you so much", RemoveAdsDialogue(true));
		Assert.True(IapManager.Instance.removeAds);
		Host.Run("click AdManager.DisplayRewarded");
		Assert.Equal(0, EventCount("RewardedAdShown"));
	}

	[Fact]
	public void StarterOfferBuysTheEightiesPackOnlyWhenTheStoreReportsIt()
	{
		StartAt(0);
		Host.Run("click SceneManager.ShowStarterOffer");
		Assert.Equal("$0.99", IapManager.Instance.starterCostText.text);
		// The first buy, with nothing granted, must leave the pack unowned and the offer open.
		Host.Run("click IapManager.BuyEighties");
		Assert.False(IapManager.Instance.iapEightiesOwned);
		Assert.True(SceneManager.Instance.starterOfferRoot.activeSelf);

		Store.GrantForTest(IapManager.EIGHTIES_ID);
		Host.Run("click IapManager.BuyEighties");
		// After the granted purchase the offer closes and the inventory opens; each list ends with
		// the pack's item, id -1.
		Assert.False(SceneManager.Instance.starterOfferRoot.activeSelf);
		Assert.True(SceneManager.Instance.inventoryRoot.activeSelf);
		InventoryMenu menu = InventoryMenu.Instance;
		Assert.Equal(-1, menu.hatList.GetComponentsInChildren<HatListElement>().Last().id);
		Assert.Equal(-1, menu.bodyList.GetComponentsInChildren<BodyListElement>().Last().id);
		Assert.Equal(-1, menu.gearList.GetComponentsInChildren<GearListElement>().Last().id);
	}

	[Fact]
	public void ClippedFlagsAndDeerCrashesAddUpTheirAchievements()
	{
		StartAt(20);
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 1");
		Host.Run("press DownArrow");
		// Just past each of the first two gates on the right side, within half the flag's width.
		for (int i = 0; i < 2; i++)
		{
			Pole pole = GM.Instance.nextPole;
			// Red flags get a negative x offset and other colours a positive one, with the skier
			// placed 0.3 below the pole.
			float side = pole.colour == FlagColour.red ? -0.3f : 0.3f;
			Player.Instance.transform.position = pole.transform.position + new Vector3(side, -0.3f, 0);
			// The short wait lets the pass register so nextPole advances before the next move.
			Host.Run("wait 0.05");
		}
		// Two clipped flags give progress 2.
		Assert.Equal(2f, GameServices.achievements[GPGSConstants.achievement_living_on_the_edge]);

		// Level 21 has a deer; each crash ends the run and the level starts again.
		Host.Run("click GM.Menu False");
		Host.Run("wait 1");
		Host.Run("click SceneManager.LoadLevel 20");
		Host.Run("wait 1");
		for (int i = 0; i < 10; i++)
		{
			Host.Run("press DownArrow");
			Host.Run("wait 0.2");
			// The skier is moved onto the deer; the 1.1 s wait covers the crash and the restart.
			// Ten crashes must bring the doe achievement to 100.
			Player.Instance.transform.position = UnityEngine.Object.FindObjectOfType<Deer>().transform.position;
			Host.Run("wait 1.1");
		}
		Assert.Equal(100f, GameServices.achievements[GPGSConstants.achievement_doe]);
	}

	[Fact]
	public void FinishingAndFailingALevelSendTheirEvents()
	{
		StartAt(20);
		Host.Run("click SceneManager.LoadLevel 20");
		Host.Run("wait 1");
		Host.Run("drag 360 900 500 900 0.2");
		Host.Run("click GM.FinishRace");
		// Single also asserts that exactly one LevelCompleted event was sent; its first value is
		// the level index passed to LoadLevel.
		Analytics.Event done = Analytics.events.Single(e => e.name == "LevelCompleted");
		Assert.Equal(20, done.values[0]);

		Host.Run("click GM.Retry");
		Host.Run("wait 1");
		Host.Run("drag 360 900 500 900 0.2");
		// Missing a flag fails the run; the 2 s wait comes before LevelFailed is looked up.
		Host.Run("click GM.MissFlag true");
		Host.Run("wait 2");
		Analytics.Event failed = Analytics.events.Single(e => e.name == "LevelFailed");
		Assert.Equal(20, failed.values[0]);
	}
}
