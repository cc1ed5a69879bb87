// Stand-in for the Google Play Games services plug-in: a signed-in local player, leaderboards that keep
// submitted scores in memory (per board, per player), achievements that record progress or add up the steps
// of incremental ones, and UI/share calls that only log.
using System.Collections.Generic;
using UnityEngine;

public struct GameServicesScore
{
	public string playerName;
	public float score;
	public bool friend;

	public GameServicesScore(string playerName, float score, bool friend)
	{
		this.playerName = playerName;
		this.score = score;
		this.friend = friend;
	}
}

public static class GameServices
{
	public static string localPlayerName = "Player";
	public static bool failLoads;

	public static Dictionary<string, Dictionary<string, GameServicesScore>> boards = new Dictionary<string, Dictionary<string, GameServicesScore>>();
	public static Dictionary<string, float> achievements = new Dictionary<string, float>();

	public static void Reset()
	{
		localPlayerName = "Player";
		failLoads = false;
		boards.Clear();
		achievements.Clear();
	}

	/// <summary>
	/// Keeps the better score per player; lowerIsBetter for times, otherwise higher wins.
	/// </summary>
	public static void SubmitScore(string boardId, float score, bool lowerIsBetter, string playerName = null, bool friend = true)
	{
		if (playerName == null)
			playerName = localPlayerName;
		Dictionary<string, GameServicesScore> board;
		if (!boards.TryGetValue(boardId, out board))
		{
			board = new Dictionary<string, GameServicesScore>();
			boards[boardId] = board;
		}
		GameServicesScore old;
		if (board.TryGetValue(playerName, out old) && (lowerIsBetter ? old.score <= score : old.score >= score))
			return;
		board[playerName] = new GameServicesScore(playerName, score, friend || playerName == localPlayerName);
		Debug.Log("GameServices: submit " + score + " to " + boardId + " for " + playerName);
	}

	/// <summary>
	/// Calls back with the board's scores best first (friends and the local player only when friendsOnly), or null when the load fails.
	/// </summary>
	public static void LoadScores(string boardId, bool friendsOnly, bool lowerIsBetter, System.Action<List<GameServicesScore>> callback)
	{
		if (failLoads)
		{
			Debug.Log("GameServices: load of " + boardId + " failed");
			callback(null);
			return;
		}
		List<GameServicesScore> list = new List<GameServicesScore>();
		Dictionary<string, GameServicesScore> board;
		if (boards.TryGetValue(boardId, out board))
		{
			foreach (GameServicesScore s in board.Values)
			{
				if (!friendsOnly || s.friend)
					list.Add(s);
			}
		}
		list.Sort((a, b) => lowerIsBetter ? a.score.CompareTo(b.score) : b.score.CompareTo(a.score));
		callback(list);
	}

	public static void ReportProgress(string achievementId, float progress)
	{
		float old;
		achievements.TryGetValue(achievementId, out old);
		achievements[achievementId] = Mathf.Min(100f, Mathf.Max(old, progress));
		Debug.Log("GameServices: achievement " + achievementId + " progress " + progress);
	}

	/// <summary>
	/// An incremental achievement of 100 steps: the steps add up and it unlocks at 100.
	/// </summary>
	public static void IncrementAchievement(string achievementId, int steps)
	{
		float old;
		achievements.TryGetValue(achievementId, out old);
		ReportProgress(achievementId, old + steps);
	}

	public static void ShowLeaderboardsUI()
	{
		Debug.Log("GameServices: show leaderboards");
	}

	public static void ShowAchievementsUI()
	{
		Debug.Log("GameServices: show achievements");
	}

	public static void Share(string message, Texture2D image)
	{
		Debug.Log("GameServices: share \"" + message + "\"" + (image != null ? " with screenshot" : ""));
	}
}
