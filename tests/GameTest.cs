using System;
using System.IO;

/// <summary>
/// Each test starts from its own empty PlayerPrefs file, removed afterwards.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefs = Path.GetTempFileName();

	public void Dispose()
	{
		File.Delete(prefs);
	}
}
