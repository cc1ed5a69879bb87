using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PluginTests : GameTest
{
	[Fact]
	public void ProgressSurvivesARestart()
	{
		Host.Start(prefs);
		ProgressManager progress = ProgressManager.Instance;
		bool first, gold;
		progress.FinishLevel(0, true, 1f, out first, out gold);
		progress.FinishChallengeLevel(2, 30.25f, out first, out gold);
		progress.SaveEventData(new CharacterEvent { charEnum = CharacterEnum.Welvera, eventNumber = 4 });

		Host.Start(prefs);
		progress = ProgressManager.Instance;
		Assert.Equal(1, progress.currentHighestLevel);
		Assert.Equal(4000, progress.APlusArray.Length);
		Assert.True(progress.APlusArray[0]);
		Assert.Equal(1, progress.firstAPlus);
		Assert.Equal(30.25f, progress.challengeTimesArray[2]);
		Assert.Equal(-1f, progress.challengeTimesArray[3]);
		Assert.True(progress.EDeveloperArray[4]);
		Assert.False(progress.EDeveloperArray[3]);
		Assert.True(progress.hatsUnlockedArray[0]);
	}

	[Fact]
	public void CameraPansToAPositionOverItsDuration()
	{
		Host.Start(prefs);
		Host.Run("click SceneManager.LoadLevel 1");
		CameraRig rig = CameraRig.Instance;
		Vector3 start = rig.transform.localPosition;
		Vector3 goal = new Vector3(start.x + 4f, start.y - 8f, 0f);
		rig.StartCoroutine(rig.MoveToPosition(goal, 1f));
		Host.Run("wait 0.5");
		Assert.InRange(rig.transform.localPosition.y, start.y - 5f, start.y - 3f);
		Host.Run("wait 0.6");
		Assert.Equal(goal, rig.transform.localPosition);
	}

	[Fact]
	public void NextLevelReusesTheRecycledPoles()
	{
		Host.Start(prefs);
		Host.Run("click SceneManager.LoadLevel 1");
		List<Pole> firstLevel = new List<Pole>(GM.Instance.poleList);
		Host.Run("click GM.NextLevel");
		// The old finish line is recycled before the new course is laid, so it comes straight back.
		Assert.Same(firstLevel[firstLevel.Count - 1], GM.Instance.poleList[GM.Instance.poleList.Count - 1]);
		Host.Run("click GM.NextLevel");
		Assert.Contains(GM.Instance.poleList, p => firstLevel.IndexOf(p) >= 0 && p != firstLevel[firstLevel.Count - 1]);
		Assert.All(GM.Instance.poleList, p => Assert.True(p.gameObject.activeInHierarchy));
	}
}
