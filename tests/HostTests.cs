using Xunit;

public class HostTests : GameTest
{
	// The example session of README.md: dismiss the splash and the first-launch popup, pick tap
	// controls, load level 1 and race it through its four gates to the finish.
	static readonly string[] ExampleSession = {
		"wait 4",
		"click splashRoot.SetActive False",
		"click SceneManager.NepalClose",
		"click MapUI.ShowControlOptions",
		"click SceneManager.SetSwipeMode False",
		"click SceneManager.LoadLevel 0",
		"wait 1",
		"touch 360 300",
		"wait 0.9",
		"key RightArrow 0.25",
		"wait 0.6",
		"key LeftArrow 0.5",
		"wait 1.5",
		"key RightArrow 0.6",
		"wait 1.2",
		"key DownArrow 0.5",
		"wait 3",
	};

	[Fact]
	public void StartShowsTheMapWithThePlayersProgress()
	{
		Host.Start(prefs);

		Assert.Equal("mapRoot.activeSelf = True", Host.Run("show mapRoot.activeSelf").Trim());
		Assert.Equal("gameRoot.activeSelf = False", Host.Run("show gameRoot.activeSelf").Trim());
		Assert.Equal("MapUI.latestText.text = 1", Host.Run("show MapUI.latestText.text").Trim());
		Assert.Equal("MapUI.rankText.text = 0", Host.Run("show MapUI.rankText.text").Trim());
		Assert.Equal("splashRoot.activeSelf = True", Host.Run("show splashRoot.activeSelf").Trim());
		Assert.Equal("nepalRoot.activeSelf = True", Host.Run("show nepalRoot.activeSelf").Trim());
	}

	[Fact]
	public void ExampleSessionRacesLevelOneToTheFinish()
	{
		Host.Start(prefs);
		foreach (string line in ExampleSession)
			Host.Run(line);

		Assert.Equal("GM.raceComplete = True", Host.Run("show GM.raceComplete").Trim());
		Assert.Equal("GM.polePassCount = 4", Host.Run("show GM.polePassCount").Trim());
		Assert.Equal("ProgressManager.currentHighestLevel = 1", Host.Run("show ProgressManager.currentHighestLevel").Trim());

		// The menu button of the end screen returns to the map, where level 2 is now the latest.
		Host.Run("click GM.Menu False");
		Host.Run("wait 1");
		Assert.Equal("MapUI.latestText.text = 2", Host.Run("show MapUI.latestText.text").Trim());
	}

	[Fact]
	public void UnknownTargetsAndCommandsAreReportedNotThrown()
	{
		Host.Start(prefs);

		Assert.StartsWith("Error: no object or component named Nothing", Host.Run("click Nothing.Method"));
		Assert.StartsWith("Error: unknown command 'jump'", Host.Run("jump 3"));
		Assert.StartsWith("Error: usage: key K S", Host.Run("key LeftArrow"));
	}
}
