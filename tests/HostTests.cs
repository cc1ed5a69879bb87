/*
 * Launches the game on a fresh save and reads the scene back through show commands: map up, game
 * down, latest level 1, rank 0, splash and nepalRoot still showing.
 */
using Xunit;

public class HostTests : GameTest
{
	[Fact]
	public void StartShowsTheMapWithThePlayersProgress()
	{
		Host.Start(prefs);

		// Each show reply is trimmed before comparing, so surrounding whitespace cannot fail it.
		Assert.Equal("mapRoot.activeSelf = True", Host.Run("show mapRoot.activeSelf").Trim());
		Assert.Equal("gameRoot.activeSelf = False", Host.Run("show gameRoot.activeSelf").Trim());
		Assert.Equal("MapUI.latestText.text = 1", Host.Run("show MapUI.latestText.text").Trim());
		Assert.Equal("MapUI.rankText.text = 0", Host.Run("show MapUI.rankText.text").Trim());
		Assert.Equal("splashRoot.activeSelf = True", Host.Run("show splashRoot.activeSelf").Trim());
		Assert.Equal("nepalRoot.activeSelf = True", Host.Run("show nepalRoot.activeSelf").Trim());
	}
}
