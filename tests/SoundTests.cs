/*
 * Checks that SoundManager's audio follows gameplay: the snow loops play only while a race runs,
 * the music clip switches with the selected 80s gear, and the helicopter fades in, fades out and
 * stops. Each test starts the game from prefs and drives it with Host.Run commands or direct
 * SoundManager calls.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	/// <summary>
	/// Counts as skiing only when all three snow loops play together.
	/// </summary>
	bool Skiing(SoundManager sound)
	{
		return sound.softSnow.isPlaying && sound.iceSnow.isPlaying && sound.deepSnow.isPlaying;
	}

	[Fact]
	public void SkiLoopFollowsTheRaceAndMusicFollowsTheGear()
	{
		Host.Start(prefs);
		SoundManager sound = SoundManager.Instance;
		// Hides the splash, closes the Nepal screen and turns swipe off, so a tap starts the race
		// and arrow keys steer.
		Host.Run("click splashRoot.SetActive false");
		Host.Run("click SceneManager.NepalClose");
		Host.Run("click SceneManager.SetSwipeMode false");
		Host.Run("click SceneManager.LoadLevel 0");
		Host.Run("wait 1");
		Assert.False(Skiing(sound));
		Assert.True(sound.music.isPlaying);
		Assert.Same(sound.musicTrack, sound.music.clip);

		Host.Run("touch 360 300");
		Assert.True(GM.Instance.raceStarted);
		Assert.True(Skiing(sound));

		// Level 0's four gates, then the finish.
		foreach (string command in new[] { "wait 0.9", "key RightArrow 0.25", "wait 0.6", "key LeftArrow 0.5", "wait 1.5", "key RightArrow 0.6", "wait 1.2", "key DownArrow 0.5" })
		{
			Host.Run(command);
			Assert.True(Skiing(sound));
		}
		// The run must finish with no missed flag, and the loops must stop once the race is
		// complete.
		Host.Run("wait 3");
		Assert.True(GM.Instance.raceComplete);
		Assert.False(Player.Instance.missedFlag);
		Assert.False(Skiing(sound));

		// The 80s gear brings its own track; the store stand-in answers unpaid, so the pack is
		// granted here.
		IapManager.Instance.iapEightiesOwned = true;
		Host.Run("click SceneManager.GearMenuButtonPressed");
		// Selecting id -1 in list 2 equips the 80s item and switches to its track; id 0 switches
		// back.
		Host.Run("click InventoryMenu.SelectItem 2 -1");
		Assert.True(sound.music.isPlaying);
		Assert.Same(sound.eightiesMusicTrack, sound.music.clip);
		Host.Run("click InventoryMenu.SelectItem 2 0");
		Assert.Same(sound.musicTrack, sound.music.clip);
	}

	[Fact]
	public void HelicopterFadesInAndOutThenStops()
	{
		Host.Start(prefs);
		SoundManager sound = SoundManager.Instance;
		// With a 2 s fade-in, the volume is about halfway after 1 s and at full helicopterVolume
		// after 2.5 s.
		sound.StartHelicopter(2f);
		Host.Run("wait 1");
		Assert.True(sound.helicopter.isPlaying);
		Assert.InRange(sound.helicopter.volume, 0.3f, 0.7f);
		Host.Run("wait 1.5");
		Assert.Equal(sound.helicopterVolume, sound.helicopter.volume);
		// A 4 s fade-out is about halfway after 2 s; a zero-length stop ends playback within 0.1
		// s.
		sound.StopHelicopter(4f);
		Host.Run("wait 2");
		Assert.True(sound.helicopter.isPlaying);
		Assert.InRange(sound.helicopter.volume, 0.3f, 0.7f);
		sound.StopHelicopter(0f);
		Host.Run("wait 0.1");
		Assert.False(sound.helicopter.isPlaying);
	}
}
