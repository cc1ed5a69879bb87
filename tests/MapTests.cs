/*
 * Drives the level map, settings pages, lighting and sound through the host's text commands and
 * checks the resulting scene state. Touches and drags are given in screen pixels, so ScreenOf and
 * Px turn a button's world position into command text. AssertWindowsMatchData checks that the
 * streamed buttons, lines, trees and cliffs still agree with the spawner's data after a scroll,
 * and WaitFor polls conditions while game time advances.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>
	/// One decimal with the invariant culture gives a dot separator on any locale, e.g. 12.345f
	/// gives "12.3".
	/// </summary>
	static string Px(float v)
	{
		return v.ToString("F1", CultureInfo.InvariantCulture);
	}

	// Where a world point shows on screen through the map camera.
	static Vector2 ScreenOf(Vector3 world)
	{
		Camera cam = MapCameraTarget.Instance.mapCamera;
		// Orthographic size is half the view height in world units; e.g. size 640 on a 1280-pixel
		// screen gives 1 unit per pixel, so a point 100 units right of the camera lands 100 pixels
		// right of centre.
		float unitsPerPixel = 2f * cam.orthographicSize / Screen.height;
		return new Vector2(Screen.width / 2f + (world.x - cam.transform.position.x) / unitsPerPixel,
			Screen.height / 2f + (world.y - cam.transform.position.y) / unitsPerPixel);
	}

	static GameObject Button(int level)
	{
		// Null when the level is outside the spawned window, which the scroll tests use to find
		// where the window ends.
		return MapSpawner.Instance.activeButtons.Find(b => b.GetComponent<MapLevelButton>().levelNum == level);
	}

	// Every button, line end, tree and cliff shown sits where the data puts its index.
	static void AssertWindowsMatchData()
	{
		MapSpawner spawner = MapSpawner.Instance;
		MapCameraTarget target = MapCameraTarget.Instance;
		// Exactly 16 buttons are expected, in level order from currButtonTop, each at the
		// spawner's position for its index.
		Assert.Equal(16, spawner.activeButtons.Count);
		for (int i = 0; i < spawner.activeButtons.Count; i++)
		{
			Assert.Equal(target.currButtonTop + i, spawner.activeButtons[i].GetComponent<MapLevelButton>().levelNum);
			Assert.Equal((Vector3)spawner.GetButtonPositionAtIndex(target.currButtonTop + i), spawner.activeButtons[i].transform.localPosition);
		}
		for (int i = 0; i < spawner.activeLines.Count; i++)
		{
			// Line i is expected halfway between buttons i and i+1, measured in 2D so depth is
			// ignored.
			Vector3 mid = (spawner.activeButtons[i].transform.position + spawner.activeButtons[i + 1].transform.position) / 2;
			Assert.True(Vector2.Distance(mid, spawner.activeLines[i].transform.position) < 0.01f);
		}
		// Only every 37th tree and cliff is sampled; cliffs are compared by sprite number modulo
		// 88, not by position.
		for (int i = 0; i < spawner.activeTrees.Count; i += 37)
			Assert.Equal(spawner.GetTreePositionAtIndex(target.currTreeTop + i), (Vector2)spawner.activeTrees[i].transform.localPosition);
		for (int i = 0; i < spawner.activeCliffs.Count; i += 37)
			Assert.Equal(spawner.GetCliffDataAtIndex(target.currCliffTop + i).spriteNum % 88, spawner.activeCliffs[i].spriteNum);
	}

	[Fact]
	public void DragScrollsWithinLimitsAndStreamsTheWindows()
	{
		// The camera opens centred on level 100's button, and the button window begins eight
		// levels earlier, at 92.
		StartAt(100);
		MapCameraTarget target = MapCameraTarget.Instance;
		MapSpawner spawner = MapSpawner.Instance;
		float level100 = spawner.GetButtonPositionAtIndex(100).y;
		Assert.Equal(level100, target.transform.position.y);
		Assert.Equal(92, target.currButtonTop);

		// Finger down the screen: the view climbs towards level 1.
		Host.Run("drag 360 1100 360 200 0.5");
		float y = target.transform.position.y;
		// Screen y grows upwards, so dragging from 1100 to 200 moves the finger down, and the
		// camera must end over 200 units higher.
		Assert.True(y > level100 + 200f);
		Assert.True(target.currButtonTop < 92);
		AssertWindowsMatchData();
		// The buttons of the levels scrolled to are on screen.
		Assert.Contains(spawner.activeButtons, b => Mathf.Abs(b.transform.position.y - y) < 100f);

		// At most 40 drags, so the test ends even if the limit is never reached; the assertions
		// below then fail.
		for (int i = 0; i < 40 && target.transform.position.y < target.cameraTopLimit; i++)
			Host.Run("drag 360 1200 360 100 0.1");
		Assert.Equal(target.cameraTopLimit, target.transform.position.y);
		Assert.Equal(0, target.currButtonTop);
		AssertWindowsMatchData();

		for (int i = 0; i < 40 && target.transform.position.y > target.cameraBotLimit; i++)
			Host.Run("drag 360 100 360 1200 0.1");
		Assert.Equal(target.cameraBotLimit, target.transform.position.y);
		// The bottom limit is one unit below the highest level's button; with the window at 92 its
		// 16 buttons cover levels 92 to 107, so 108 has none.
		Assert.Equal(level100 - 1f, target.cameraBotLimit);
		Assert.NotNull(Button(100));
		Assert.Null(Button(108));
		AssertWindowsMatchData();
	}

	[Fact]
	public void MoveToTopThenLatestGlidesThereAndBack()
	{
		StartAt(300);
		MapCameraTarget target = MapCameraTarget.Instance;
		float latest = MapSpawner.Instance.GetButtonPositionAtIndex(300).y;

		Host.Run("click MapUI.MoveToTop");
		Host.Run("wait 0.2");
		// Checked mid-way, the camera lies between the latest level and the top at 0, so the move
		// is a glide, not a jump.
		Assert.True(target.transform.position.y > latest && target.transform.position.y < 0f);
		Host.Run("wait 4");
		Assert.Equal(0f, target.transform.position.y);
		Assert.Equal(0f, MapCameraTarget.Instance.mapCamera.transform.position.y, 2);
		Assert.NotNull(Button(0));
		AssertWindowsMatchData();

		Host.Run("click MapUI.MoveToLatest");
		Host.Run("wait 4");
		Assert.Equal(latest, target.transform.position.y);
		Assert.NotNull(Button(300));
		// As at level 100, the window begins eight levels before the centred one: 300 gives 292.
		Assert.Equal(292, target.currButtonTop);
		AssertWindowsMatchData();
	}

	[Fact]
	public void TapLoadsTheCurrentLevelButADragOverItDoesNot()
	{
		StartAt(5);
		GameObject mapRoot = SceneManager.Instance.mapRoot;

		// A locked level's button is disabled, so a tap on it does nothing.
		Vector2 locked = ScreenOf(Button(6).transform.position);
		Host.Run("touch " + Px(locked.x) + " " + Px(locked.y));
		Assert.True(mapRoot.activeSelf);

		Vector2 at = ScreenOf(Button(5).transform.position);
		// A 150-pixel drag starting on button 5 must not load the level; the button records it in
		// moved.
		Host.Run("drag " + Px(at.x) + " " + Px(at.y) + " " + Px(at.x) + " " + Px(at.y + 150) + " 0.3");
		Assert.True(mapRoot.activeSelf);
		Assert.True(Button(5).GetComponent<MapButton>().moved);

		// The drag scrolled the map, so the button's screen position is measured again.
		at = ScreenOf(Button(5).transform.position);
		Host.Run("touch " + Px(at.x) + " " + Px(at.y));
		Assert.False(mapRoot.activeSelf);
		Assert.True(SceneManager.Instance.gameRoot.activeSelf);
		Assert.Equal(5, GM.Instance.currentLevel);
	}

	static bool WaitFor(Func<bool> condition, float seconds)
	{
		// Each pass advances 0.1 seconds of game time; the condition is tested once more after the
		// last wait, and false means it never held.
		for (float t = 0f; t < seconds; t += 0.1f)
		{
			if (condition())
				return true;
			Host.Run("wait 0.1");
		}
		return condition();
	}

	[Fact]
	public void HelicopterDropsTheAlternateCharacterWhoSkisOn()
	{
		StartAt(84);
		CharacterEventManager events = CharacterEventManager.Instance;
		Host.Run("click SceneManager.LoadLevel 84");
		CharacterEvent e = events.currentEvent;
		// The second chat line carries the [Hel] tag, and altEnum names a character other than
		// charEnum: the one expected to be dropped.
		Assert.Contains("[Hel]", e.chatList[1]);
		Character dropped = events.characterDefs[(int)e.altEnum];
		Assert.NotEqual(events.characterDefs[(int)e.charEnum], dropped);

		Assert.True(WaitFor(() => events.chatWindow.activeSelf, 10f));
		Host.Run("wait 1");
		Assert.Equal(new Vector3(100f, 100f, 0f), Helicopter.Instance.transform.position);
		Host.Run("click CharacterEventManager.ScreenTapped");
		Assert.True(WaitFor(() => !events.chatWindow.activeSelf, 1f));

		// The helicopter comes into view, then leaves and is parked again.
		Bounds view = Helper2D.OrthographicBounds(Camera.main);
		// The z is replaced by the view centre's, so only x and y decide whether the helicopter is
		// in view.
		Assert.True(WaitFor(() => view.Contains(new Vector3(Helicopter.Instance.heli.transform.position.x, Helicopter.Instance.heli.transform.position.y, view.center.z)), 3f));
		Assert.True(WaitFor(() => events.chatWindow.activeSelf, 10f));
		Assert.Equal(dropped.name, events.charName.text);
		Assert.Equal(new Vector3(100f, 100f, 0f), Helicopter.Instance.transform.position);
		// currentCharacter is private, so reflection reads which character the AI skier is.
		FieldInfo current = typeof(PlayerAI).GetField("currentCharacter", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.Same(dropped, current.GetValue(PlayerAI.Instance));
		// It landed beside the player.
		Assert.True(Vector2.Distance(PlayerAI.Instance.transform.position, Player.Instance.transform.position) < 5f);

		for (int i = 0; i < 2; i++)
		{
			Host.Run("wait 1.5");
			Host.Run("click CharacterEventManager.ScreenTapped");
		}
		Assert.True(WaitFor(() => Player.Instance.canStart, 3f));
		Assert.False(PlayerAI.Instance.stopSkiing);
		Assert.Same(dropped, current.GetValue(PlayerAI.Instance));

		// A yeti scene's fly-over crosses the view from the left and parks again.
		Host.Run("click Helicopter.FlyOver true");
		Host.Run("wait 0.3");
		float x = Helicopter.Instance.transform.position.x;
		view = Helper2D.OrthographicBounds(Camera.main);
		Assert.True(x > view.min.x - 10f && x < view.center.x);
		Host.Run("wait 0.3");
		Assert.True(Helicopter.Instance.transform.position.x > x);
		Host.Run("wait 2");
		Assert.Equal(new Vector3(100f, 100f, 0f), Helicopter.Instance.transform.position);
	}

	[Fact]
	public void SettingsPagesSnapToCreditsAndToTheNearestPage()
	{
		StartAt(0);
		ScrollRect pages = SceneManager.Instance.settingsRoot.GetComponentInChildren<ScrollRect>(true);

		Host.Run("click SceneManager.ShowSettings true");
		Host.Run("wait 1");
		// With four page dots the pages sit at 0, 1/3, 2/3 and 1, so 1/3 is the second page and
		// only its dot is active.
		Assert.Equal(1f / 3f, pages.horizontalNormalizedPosition, 4);
		PageIndicator dots = SceneManager.Instance.settingsRoot.GetComponentInChildren<PageIndicator>();
		for (int i = 0; i < 4; i++)
			Assert.Equal(i == 1 ? dots.activeColor : dots.inactiveColor, dots.transform.GetChild(i).GetComponent<Image>().color);

		// A drag let go between pages 1 and 2, nearer 2, settles on page 2.
		pages.horizontalNormalizedPosition = 0.6f;
		Host.Run("wait 1");
		// 0.6 is 0.067 from 2/3 but 0.267 from 1/3, so it snaps to 2/3.
		Assert.Equal(2f / 3f, pages.horizontalNormalizedPosition, 4);

		Host.Run("click SceneManager.HideSettings");
		Host.Run("click SceneManager.NepalDetails");
		Host.Run("wait 0.5");
		Assert.Equal(1f, pages.horizontalNormalizedPosition, 4);
	}

	static void LightingOff()
	{
		PlayerPrefsX.SetBool("lighting", false);
	}

	[Fact]
	public void LightingSwitchedOffKeepsTheMapColourCorrectionOffOnEveryMountain()
	{
		// Rank 7: the challenge mountain is open.
		StartAt(100, LightingOff);
		ColorCorrectionManager colours = ColorCorrectionManager.Instance;
		Assert.False(colours.mapCC.enabled);
		Host.Run("click SceneManager.ChallengeMountainButtonPressed");
		Assert.False(colours.mapCC.enabled);
		Host.Run("click SceneManager.ZenButtonPressed");
		Assert.False(colours.mapCC.enabled);
	}

	[Fact]
	public void MuteSwitchIsSavedAndAppliedAtTheNextLaunch()
	{
		StartAt(0);
		Host.Run("click SceneManager.ShowSettings false");
		Host.Run("click SoundManager.SwitchMute");
		Assert.Equal(0f, AudioListener.volume);

		// A new launch starts at full volume and applies the saved switch.
		AudioListener.volume = 1f;
		// Volume is reset by hand so the 0 below can only come from the saved mute switch.
		Host.Start(prefs);
		Assert.Equal(0f, AudioListener.volume);
		Host.Run("click SoundManager.SwitchMute");
		Assert.Equal(1f, AudioListener.volume);
		// With a default of true, a missing key would fail here, so this checks false was really
		// saved.
		Assert.False(PlayerPrefsX.GetBool("mute", true));
	}
}
