using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game services: the daily race's seed and board, the challenge and endless boards, achievements
/// and sharing.
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
	/// <summary>
	/// Values are the achievement numbers the game passes to ProgressAchievement.
	/// </summary>
	public enum AchievementNames
	{
		HEROES_CHEST = 0,
		HALF_HEROES_CHEST = 1,
		CHALLENGE_MOUNTAIN = 2,
		ENDING = 13,
		DEER_HIT = 16,
		FLAG_CLIP = 20,
		CLIFF_JUMP = 21,
		DOUBLE_CLIFF_JUMP = 22,
		OFF_COURSE = 23,
		ENDLESS_UNLOCKED = 24
	}

	private static readonly Dictionary<AchievementNames, string> achievementIds = new Dictionary<AchievementNames, string> {
		{ AchievementNames.HEROES_CHEST, GPGSConstants.achievement_level_110 },
		{ AchievementNames.HALF_HEROES_CHEST, GPGSConstants.achievement_half_way_to_the_top },
		{ AchievementNames.CHALLENGE_MOUNTAIN, GPGSConstants.achievement_challenge_mountain_unlocked },
		{ AchievementNames.ENDING, GPGSConstants.achievement_closure },
		{ AchievementNames.DEER_HIT, GPGSConstants.achievement_doe },
		{ AchievementNames.FLAG_CLIP, GPGSConstants.achievement_living_on_the_edge },
		{ AchievementNames.CLIFF_JUMP, GPGSConstants.achievement_off_the_edge },
		{ AchievementNames.DOUBLE_CLIFF_JUMP, GPGSConstants.achievement_double_cliff_jump },
		{ AchievementNames.OFF_COURSE, GPGSConstants.achievement_explorer },
		{ AchievementNames.ENDLESS_UNLOCKED, GPGSConstants.achievement_endless_mode_unlocked }
	};

	/// <summary>
	/// Challenge run boards in run order: run 0 is board 1.
	/// </summary>
	private static readonly string[] challengeBoards = {
		GPGSConstants.leaderboard_1__pocket_rocket, GPGSConstants.leaderboard_2__the_snake,
		GPGSConstants.leaderboard_3__danger_ice, GPGSConstants.leaderboard_4__off_the_edge,
		GPGSConstants.leaderboard_5__hard_turns, GPGSConstants.leaderboard_6__ohh_deer,
		GPGSConstants.leaderboard_7__velocity, GPGSConstants.leaderboard_8__mind_the_trees,
		GPGSConstants.leaderboard_9__air_time, GPGSConstants.leaderboard_10__the_forest,
		GPGSConstants.leaderboard_11__deep_snow_dodger, GPGSConstants.leaderboard_12__good_work_dylan,
		GPGSConstants.leaderboard_13__paradise_lost, GPGSConstants.leaderboard_14__ice_maiden,
		GPGSConstants.leaderboard_15__lumberjack_wanted, GPGSConstants.leaderboard_16__the_cliff,
		GPGSConstants.leaderboard_17__perseverance, GPGSConstants.leaderboard_18__country_road,
		GPGSConstants.leaderboard_19__the_sum_of_all_deers, GPGSConstants.leaderboard_20__sbend_speedway,
		GPGSConstants.leaderboard_21__do_sweat_the_technique, GPGSConstants.leaderboard_22__leap_of_faith,
		GPGSConstants.leaderboard_23__endurobear_20xx, GPGSConstants.leaderboard_24__the_diplomat,
		GPGSConstants.leaderboard_25__the_chute, GPGSConstants.leaderboard_26__the_corkscrew,
		GPGSConstants.leaderboard_27__what_the_buck, GPGSConstants.leaderboard_28__the_squeeze,
		GPGSConstants.leaderboard_29__angular_madness, GPGSConstants.leaderboard_30__untitled,
		GPGSConstants.leaderboard_31__no_worries, GPGSConstants.leaderboard_32__tight_fit,
		GPGSConstants.leaderboard_33__dont_lose_height, GPGSConstants.leaderboard_34__cliffy_road,
		GPGSConstants.leaderboard_35__wafer_thin, GPGSConstants.leaderboard_36__doe,
		GPGSConstants.leaderboard_37__times_up, GPGSConstants.leaderboard_38__the_slalom_slope,
		GPGSConstants.leaderboard_39__slippery_slide, GPGSConstants.leaderboard_40__the_cliffening
	};

	[HideInInspector]
	public int daySeed;

	/// <summary>
	/// The daily board has no constant in GPGSConstants; each day's race gets its own board.
	/// </summary>
	public string DailyBoardId
	{
		get
		{
			return "daily_" + daySeed;
		}
	}

	private void Awake()
	{
		// SceneManager.LoadDailyRace reads the protected instance field, not Instance.
		instance = this;
		SetDay();
	}

	public void SetDay()
	{
		SetDay(DateTime.UtcNow);
	}

	/// <summary>
	/// The seed is the UTC day number, so every player gets the same course that day.
	/// </summary>
	public void SetDay(DateTime utcNow)
	{
		daySeed = (int)(utcNow.Date - new DateTime(1970, 1, 1)).TotalDays;
	}

	public double SecondsUntilNextEvent()
	{
		DateTime now = DateTime.UtcNow;
		return (now.Date.AddDays(1) - now).TotalSeconds;
	}

	public string GetPlayerName()
	{
		return GameServices.localPlayerName;
	}

	public void LoadScores()
	{
		LeaderboardMenu menu = LeaderboardMenu.Instance;
		menu.ShowLoading();
		GameServices.LoadScores(DailyBoardId, menu.isSocial, true, ScoresLoaded);
	}

	void ScoresLoaded(List<GameServicesScore> scores)
	{
		LeaderboardMenu menu = LeaderboardMenu.Instance;
		if (scores == null)
		{
			menu.ScoreLoadFailed();
			return;
		}
		List<LeaderboardData> rows = new List<LeaderboardData>();
		int playerIndex = -1;
		for (int i = 0; i < scores.Count; i++)
		{
			rows.Add(new LeaderboardData(i + 1, scores[i].score, scores[i].playerName));
			if (scores[i].playerName == GetPlayerName())
				playerIndex = i;
		}
		menu.DisplayScores(rows);
		if (playerIndex >= 0)
		{
			menu.SetPlayerData(playerIndex + 1, scores[playerIndex].score);
		}
		else
		{
			// No time today yet, so RefreshPlayerTime ranks the next one from scratch.
			menu.playerRank = -1;
			menu.currBest = float.MaxValue;
		}
	}

	public void SubmitDailyTime(float time)
	{
		GameServices.SubmitScore(DailyBoardId, time, true);
	}

	public void SubmitChallengeTime(int run, float time)
	{
		if (run >= 0 && run < challengeBoards.Length)
			GameServices.SubmitScore(challengeBoards[run], time, true);
	}

	public void SubmitEndlessDistance(int distance, bool hard)
	{
		GameServices.SubmitScore(hard ? GPGSConstants.leaderboard_endless_mountain__hardcore : GPGSConstants.leaderboard_endless_mountain, distance, false);
	}

	/// <summary>
	/// 100 unlocks a one-off achievement; less is a step of an incremental one, whose steps the service
	/// adds up until they reach 100.
	/// </summary>
	public void ProgressAchievement(int id, float progress)
	{
		string achievementId;
		if (!achievementIds.TryGetValue((AchievementNames)id, out achievementId))
			Debug.LogWarning("No achievement for number " + id);
		else if (progress < 100f)
			GameServices.IncrementAchievement(achievementId, (int)progress);
		else
			GameServices.ReportProgress(achievementId, progress);
	}

	public void ShowSocial()
	{
		GameServices.ShowLeaderboardsUI();
	}

	public void ShowAchievements()
	{
		GameServices.ShowAchievementsUI();
	}

	public void ShareScreen(string message)
	{
		StartCoroutine(ShareScreenSequence(message));
	}

	public IEnumerator ShareScreenSequence(string message)
	{
		// The screenshot is taken once the frame has been drawn.
		yield return new WaitForEndOfFrame();
		Texture2D screenshot = new Texture2D(Screen.width, Screen.height);
		GameServices.Share(message, screenshot);
	}
}
