using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GearTests : GameTest
{
	static HatListElement[] HatElements()
	{
		return InventoryMenu.Instance.hatList.GetComponentsInChildren<HatListElement>();
	}

	static Texture PlayerHat()
	{
		return InventoryManager.Instance.Skier().hatRenderer.hatRenderer.material.GetTexture("_MainTex");
	}

	[Fact]
	public void RankUpItemIsListedEquippedAndKept()
	{
		Host.Start(prefs);
		Host.Run("click splashRoot.SetActive false");
		Host.Run("click SceneManager.NepalClose");
		GameObject menu = SceneManager.Instance.inventoryRoot;

		// Rank 0 without the 80s pack: refused with a prompt, which the back button closes.
		Host.Run("click SceneManager.GearMenuButtonPressed");
		Assert.False(menu.activeSelf);
		Assert.True(Prompt.Instance.promptRoot.activeSelf);
		Host.Run("press Escape");
		Assert.False(Prompt.Instance.promptRoot.activeSelf);

		// Two gold challenge times lift a fresh save above rank 0.
		ProgressManager.Instance.challengeGoldCount = 2;
		Host.Run("click SceneManager.GearMenuButtonPressed");
		Assert.True(menu.activeSelf);
		Assert.Equal(new[] { 0 }, HatElements().Select(e => e.id).ToArray());

		// The first rank-up reward is the starting set's hat.
		GM.Instance.rankUpRoot.gameObject.SetActive(true);
		GM.Instance.rankUpRoot.RankUp(1);
		HatListElement added = HatElements().Single(e => e.id != 0);
		Assert.True(ProgressManager.Instance.hatsUnlockedArray[added.id]);

		Host.Run("click InventoryMenu.SelectItem 0 " + added.id);
		Assert.Equal(added.id, InventoryManager.Instance.currHat);
		Assert.Same(added.hat.hatMain, PlayerHat());

		Host.Run("press Escape");
		Assert.False(menu.activeSelf);
		Assert.False(SceneManager.Instance.inventoryPlayerCamera.activeSelf);

		Host.Start(prefs);
		Assert.True(ProgressManager.Instance.hatsUnlockedArray[added.id]);
		Assert.Equal(added.id, InventoryManager.Instance.currHat);
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 0.5");
		Assert.Same(InventoryManager.Instance.hats[added.id].hatMain, PlayerHat());
	}

	[Fact]
	public void EightiesItemsNeedThePack()
	{
		Host.Start(prefs);
		IapManager.Instance.iapEightiesOwned = true;
		Host.Run("click SceneManager.GearMenuButtonPressed");
		Assert.True(SceneManager.Instance.inventoryRoot.activeSelf);
		Host.Run("click InventoryMenu.SelectItem 2 -1");
		Assert.Equal(-1, InventoryManager.Instance.currGear);

		// Without the pack the 80s gear falls back to the first one at start-up, and is saved.
		Host.Start(prefs);
		Assert.Equal(0, InventoryManager.Instance.currGear);
		Assert.Equal(0, PlayerPrefs.GetInt("currGear"));
	}
}
