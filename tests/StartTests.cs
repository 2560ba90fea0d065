/*
 * Checks that the loader opens the title screen and is then gone, and that Return followed by one
 * more step brings up the map, interactive and showing level names.
 */
using UnityEngine;
using Xunit;

public class StartTests : TestGame {
	[Fact]
	public void LoaderKeepsTheMapAndOpensTheTitleThenSelectBringsTheMapIn() {
		Start();
		Assert.Equal(GameGlobals.TITLE_SCREEN, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.False(Loader.Instance);
		Assert.Contains("Version 1.1.0", ScreenText());
		Assert.DoesNotContain("02x01", ScreenText());

		Step(KeyCode.Return);
		Step();

		Assert.True(MapGenerator.Instance);
		Assert.Equal(MapGenerator.MapState.Interactive, MapGenerator.Instance.State);
		Assert.Contains("02x01", ScreenText());
		Assert.Empty(Engine.Exceptions);
	}
}
