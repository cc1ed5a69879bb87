using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts from its own empty PlayerPrefs file, removed afterwards.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();

	/// <summary>
	/// Starts on the map of a save that has reached highestLevel and seen the first-launch popup,
	/// with the splash dismissed; morePrefs adds to the save first.
	/// </summary>
	protected void StartAt(int highestLevel, Action morePrefs = null)
	{
		PlayerPrefs.FilePath = prefs;
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("currentHighestLevel", highestLevel);
		PlayerPrefsX.SetBool("NepalSeen", true);
		if (morePrefs != null)
			morePrefs();
		Host.Start(prefs);
		Host.Run("click splashRoot.SetActive false");
		Host.Run("wait 0.2");
	}

	public void Dispose()
	{
		File.Delete(prefs);
	}
}
