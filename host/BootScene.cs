using UnityEngine;

/// <summary>
/// The loader scene the player opens first: SwitchScene with its camera, and PersistentsSpawner
/// with the four persistent manager prefabs (XP table and rank rewards, level tables).
/// </summary>
static class BootScene
{
	public static void Build()
	{
		// SwitchScene comes first, so its Start loads GameScene before ProgressManager.Start runs.
		SwitchScene loader = Make.Obj<SwitchScene>("SwitchScene");
		loader.cam = Make.Obj<Camera>("LoaderCamera").gameObject;

		PersistentsSpawner spawner = Make.Obj<PersistentsSpawner>("PersistentsSpawner");
		ProgressManager progress = Make.Prefab<ProgressManager>("ProgressManager");
		progress.xpToRank = new int[110];
		progress.rankRewards = new RankReward[110];
		for (int i = 0; i < progress.xpToRank.Length; i++)
		{
			progress.xpToRank[i] = 50 + 10 * i;
			// Every sixth rank opens challenge runs (rank 6 the challenge mountain), up to all 40.
			progress.rankRewards[i] = (i + 1) % 6 == 0 && i < 60 ? RankReward.challengeUnlock : RankReward.gearUnlock;
		}
		spawner.progressManagerPrefab = progress.gameObject;
		spawner.gameStatsPrefab = Make.Prefab<GameStats>("GameStats").gameObject;
		LevelLoader levels = Make.Prefab<LevelLoader>("LevelLoader");
		levels.levelFile = Make.Data("levels.csv");
		levels.hardLevelFile = Make.Data("challenge_levels.csv");
		spawner.LevelCreatorPrefab = levels.gameObject;
		spawner.analyticsPrefab = Make.Prefab<GA_SystemTracker>("GA_SystemTracker").gameObject;
	}
}
