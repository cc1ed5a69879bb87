/*
 * Checks the game's data tables and what is built from them: the level rows and challenge rows as
 * LevelLoader reads them, the map MapSpawner lays out, the gates of a loaded course, and a bird
 * tree sending its birds. Each test starts the host on the prefs file and then drives the game
 * through Host.Run commands or by setting singleton fields directly.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void LevelTablesReadEveryRow()
	{
		Host.Start(prefs);
		LevelLoader loader = LevelLoader.Instance;

		// Every row from 0 to 840 is read. Column 0 must be nonzero, and column 1 must be at least
		// 4. CourseHasGatesAndFinish uses column 1 as the gate count. Row 841 lies past the table
		// and throws.
		for (int i = 0; i <= 840; i++)
		{
			Assert.NotEqual(0f, loader.GetLevelDetailWithIndex(i, 0));
			Assert.True(loader.GetLevelDetailWithIndex(i, 1) >= 4);
		}
		Assert.Throws<IndexOutOfRangeException>(() => loader.GetLevelDetailWithIndex(841, 0));
		Assert.True(loader.IsHardLevel(39));
		Assert.False(loader.IsHardLevel(40));
		Assert.False(loader.IsHardLevel(840));

		// The challenge lookups run with the challenge mountain flag set. The flag is cleared
		// again before the culture check.
		MapSpawner.Instance.challengeMountainActive = true;
		for (int i = 0; i < 40; i++)
		{
			Assert.False(string.IsNullOrEmpty(loader.HardLevelName(i)));
			Assert.True(loader.ChallengeTimeGold(i) < loader.ChallengeTimeEasy(i));
		}
		Assert.Equal("Ash Run", loader.HardLevelName(0));
		Assert.Equal(30.5f, loader.ChallengeTimeEasy(0));
		Assert.Equal(22f, loader.ChallengeTimeGold(0));
		Assert.Equal("Heart of Fire", loader.HardLevelName(39));
		Assert.Equal(61f, loader.ChallengeTimeGold(39));
		// Row 40 does not exist, so the fixed fallback is returned.
		Assert.Equal(110f, loader.ChallengeTimeEasy(40));
		MapSpawner.Instance.challengeMountainActive = false;

		// On a device whose culture writes decimal commas, the tables' points still read as points.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Assert.Equal(30.5f, loader.ConvertStringFloat("30.5"));
	}

	[Fact]
	public void MapShowsTopMiddleAndLastLevel()
	{
		Host.Start(prefs);
		MapSpawner map = MapSpawner.Instance;

		// The first, a middle and the last level are each centred with setMenuPos. For each one,
		// GenerateMap must include that level's button among the active ones, and the tree and
		// cliff counts must stay at 600 and 540 whichever level it is.
		foreach (int level in new[] { 0, 420, 840 })
		{
			SceneManager.Instance.setMenuPos = true;
			SceneManager.Instance.currLevel = level;
			Host.Run("click MapSpawner.GenerateMap");
			Assert.Contains(map.activeButtons, b => b.GetComponent<MapLevelButton>().levelNum == level);
			Assert.Equal(600, map.activeTrees.Count);
			Assert.Equal(540, map.activeCliffs.Count);
		}
		// Dark tiles are stored 88 up; a loaded tile keeps its shade and a sprite number in range.
		Assert.All(map.activeCliffs, c => Assert.InRange(c.spriteNum, 0, 87));
		Assert.Contains(map.activeCliffs, c => c.isDark);

		// SwitchMountain 1 moves to the challenge mountain. Its active buttons must be exactly
		// levels 0 to 15, in order, with the same tree and cliff counts.
		Host.Run("click SceneManager.SwitchMountain 1");
		Assert.True(map.challengeMountainActive);
		Assert.Equal(Enumerable.Range(0, 16), map.activeButtons.Select(b => b.GetComponent<MapLevelButton>().levelNum));
		Assert.Equal(600, map.activeTrees.Count);
		Assert.Equal(540, map.activeCliffs.Count);
	}

	[Fact]
	public void CourseHasGatesAndFinish()
	{
		// Column 1 of row 839 is the gate count. The pole list holds that many gates, alternating
		// red and blue starting from red, plus one finish pole at the end.
		int level = 839;
		Host.Start(prefs);
		Host.Run("click SceneManager.LoadLevel " + level);

		var poles = GM.Instance.poleList;
		int gates = (int)LevelLoader.Instance.GetLevelDetailWithIndex(level, 1);
		Assert.Equal(gates + 1, poles.Count);
		for (int i = 0; i < gates; i++)
			Assert.Equal(i % 2 == 0 ? FlagColour.red : FlagColour.blue, poles[i].colour);
		Assert.Equal(FlagColour.finish, poles[gates].colour);
		Assert.True(GM.Instance.timeRequired > 0);
	}

	[Fact]
	public void TheLastBirdTreeSendsItsBirds()
	{
		Host.Start(prefs);
		Host.Run("click SceneManager.LoadLevel 20");
		ProcGen gen = ProcGen.Instance;
		Obstacle tree = gen.leftTreeList[gen.leftTreeList.Count - 1];
		// The last left tree becomes the only bird tree, with 2 birds and a bird distance of 10.
		// The skier is placed 14 units up in y from it, and after one second both birds exist as
		// Bird objects and the tree has none left.
		tree.birdNumber = 2;
		tree.birdDist = 10;
		gen.birdTreeList.Clear();
		gen.birdTreeList.Add(tree);

		Player.Instance.transform.position = tree.transform.position + new Vector3(0, 14, 0);
		Host.Run("wait 1");

		Assert.Equal(0, tree.birdNumber);
		Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Bird>().Length);
	}
}
