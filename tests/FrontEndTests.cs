/*
 * Drives the front end through key presses and checks what reaches the screen, the save and the
 * active scene: the title, the map's selection and unlocking, the options, statistics and
 * resolution menus, the delete-save reload and the googly-eyes alert. Each test starts through the
 * TestGame base (Start or StartMap), moves on with Step, Steps, Engine.Frame or Engine.Run, then
 * asserts on ScreenText, GameGlobals' levels, Save and SceneManager. Most tests end by requiring
 * Engine.Exceptions to be empty, so anything recorded there fails them even when the visible
 * result is right.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FrontEndTests : TestGame {
	const string EyesAlert = "Googly eyes unlocked!\nTurn them on in the options.";

	/// <summary>
	/// The tests write PlayerUnlocked, PlayerCompletes and PlayerTime straight onto the returned
	/// object before the map reads them.
	/// </summary>
	static LevelData Level(int stage, int number) {
		return GameGlobals.Instance.GetLevel(stage, number);
	}

	/// <summary>
	/// Steps(7, KeyCode.DownArrow) moves seven menu rows; with no keys it just lets that many steps
	/// pass.
	/// </summary>
	void Steps(int count, params KeyCode[] keys) {
		for (int i = 0; i < count; i++)
			Step(keys);
	}

	[Fact]
	public void TitleShowsTheVersionAndRemovesTheShowAndDemoObjectsInAFullBuild() {
		Start();

		Assert.Contains("Version 1.1.0", ScreenText());
		Assert.Null(GameObject.Find("Press"));
		Assert.Null(GameObject.Find("Demo"));
		Assert.DoesNotContain("Press Return", ScreenText());
		Assert.DoesNotContain("Demo", ScreenText());
	}

	[Fact]
	public void ArrowsMoveBetweenNeighboursAndReturnLaunchesTheSelectedUnlockedLevel() {
		Start();
		Level(2, 1).PlayerUnlocked = true;
		Level(1, 2).PlayerUnlocked = true;
		// Return on the title opens the map, and the extra Step lets it show the selected level's
		// panel.
		Step(KeyCode.Return);
		Step();
		// The selection starts on 2x1. Its panel lists the name, three times and N/A, one per
		// line.
		Assert.Contains("02x01\n00:03:50\n00:08:50\n00:28:50\nN/A", ScreenText());

		// DownArrow from 2x1 lands on 1x2, which the test unlocked above.
		Step(KeyCode.DownArrow);
		Assert.Contains("01x02\n00:04:50\n00:09:50\n00:29:50\nN/A", ScreenText());

		Step(KeyCode.RightArrow);
		// 1x3 is locked, so its panel shows the lock message in place of the times. Return on it
		// does nothing: the map lives in the title scene, and that scene stays active.
		Assert.Contains("01x03\nLOCKED\n\nComplete a neighbouring level to unlock this one.", ScreenText());
		Assert.DoesNotContain("N/A", ScreenText());
		Step(KeyCode.Return);
		Assert.Equal(GameGlobals.TITLE_SCREEN, SceneManager.GetActiveScene().name);

		// LeftArrow goes back to 1x2. Return then loads tutorial_2, records 1x2 as the last played
		// level, and the level's HUD names it.
		Step(KeyCode.LeftArrow);
		Step(KeyCode.Return);
		Assert.Equal("tutorial_2", SceneManager.GetActiveScene().name);
		Assert.Equal(1, Save.LastPlayedLevelStage);
		Assert.Equal(2, Save.LastPlayedLevelNumber);
		Assert.Contains("LEVEL 01x02", ScreenText());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ANewSaveUnlocksTheFirstLevelAtTheMapsFirstInteraction() {
		Start();
		// A fresh save counts no unlocked level until the map's first interaction, which unlocks
		// 2x1 alone and shows it selected.
		Assert.Equal(0, GameGlobals.Instance.NumberOfLevelsUnlocked());

		Step(KeyCode.Return);
		Step();

		Assert.True(Level(2, 1).PlayerUnlocked);
		Assert.Equal(1, GameGlobals.Instance.NumberOfLevelsUnlocked());
		Assert.Contains("02x01\n00:03:50\n00:08:50\n00:28:50\nN/A", ScreenText());
		Assert.DoesNotContain("LOCKED", ScreenText());
		Assert.Empty(Engine.Exceptions);
	}

	// CheckUnlocking's hex neighbours: on an even stage (number, number + 1) above and below, on an odd stage (number - 1, number).
	[Theory]
	[InlineData(2, 1, "1x2")]
	[InlineData(3, 9, "3x8 3x10 4x8 4x9 2x8")]
	public void ACompletedLevelUnlocksItsHexNeighboursOneByOneAndTheSelectionMovesToOne(int stage, int number, string neighbours) {
		// The level is marked as completed with a time equal to its TargetTimeS and as the last
		// one played, so going back to the map triggers its unlocking.
		Start();
		LevelData level = Level(stage, number);
		level.PlayerUnlocked = true;
		level.PlayerCompletes = 1;
		level.PlayerTime = level.TargetTimeS;
		Save.LastPlayedLevelStage = stage;
		Save.LastPlayedLevelNumber = number;
		// The text '3x8 3x10' becomes Level(3, 8) and Level(3, 10).
		List<LevelData> expected = neighbours.Split(' ').Select(n => n.Split('x')).Select(n => Level(int.Parse(n[0]), int.Parse(n[1]))).ToList();
		Step(KeyCode.Return);

		// These are the map circles matching an expected neighbour, each watched through its Image
		// colour.
		List<Image> circles = Engine.SceneObjects.Select(go => go.GetComponent<FrontEndCircle>())
			.Where(c => c && expected.Any(l => l.Stage == c.levelStage && l.Number == c.levelNumber)).Select(c => c.GetComponent<Image>()).ToList();
		Dictionary<Image, Color> colours = circles.ToDictionary(c => c, c => c.color);
		Dictionary<Image, int> settled = new Dictionary<Image, int>();
		// Runs 30 fps frames until the map is Interactive, capped at 300 frames (ten seconds). For
		// each circle it records the last frame on which its colour changed.
		for (int frame = 0; frame < 300 && MapGenerator.Instance.State != MapGenerator.MapState.Interactive; frame++) {
			Engine.Frame(1f / 30f);
			foreach (Image circle in circles.Where(c => c.color != colours[c])) {
				colours[circle] = circle.color;
				settled[circle] = frame;
			}
		}

		// Exactly the neighbours and the completed level end up unlocked.
		Assert.Equal(expected.Append(level).Select(l => l.UniqueID).OrderBy(id => id),
			GameGlobals.Instance.Levels.Where(l => l.PlayerUnlocked).Select(l => l.UniqueID).OrderBy(id => id));
		// As many distinct last-change frames as neighbours means no two circles finished changing
		// on the same frame, so they were unlocked one by one.
		Assert.Equal(expected.Count, settled.Values.Distinct().Count());
		Step();
		// Assert.Contains with a predicate only needs one neighbour's panel on screen, which shows
		// the selection moved to a neighbour.
		Assert.Contains(expected, l => ScreenText().Contains(l.FormattedLevelString + "\n" + l.TargetTimesString + "\nN/A"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void OptionsCycleClampAndTranslateAndTheirConfirmsCancelOrQuit() {
		StartMap();
		// Escape on the map opens the options, with render mode on the first row set to None.
		Step(KeyCode.Escape);
		Assert.Contains("Render mode : None", ScreenText());

		Step(KeyCode.DownArrow);
		// LeftArrow writes the new render mode to the save at once, None becoming RE_pixel, and
		// the label follows.
		Step(KeyCode.LeftArrow);
		Assert.Equal(RenderEffects.RenderEffect.RE_pixel, Save.RenderMode);
		Assert.Contains("Render mode : Pixelated", ScreenText());

		Step(KeyCode.DownArrow);
		// RightArrow leaves the volume at 10, the top of its range. LeftArrow then gives 9, and
		// the SFX bus gets the 0–10 value divided by ten, 0.9.
		Step(KeyCode.RightArrow);
		Assert.Equal(10f, Save.SFXVolume);
		Assert.Contains("Sound effects : 10", ScreenText());
		Step(KeyCode.LeftArrow);
		Assert.Equal(9f, Save.SFXVolume);
		Assert.Equal(0.9f, MasterAudio.BusVolumes["SFX"], 4);
		Assert.Contains("Sound effects : 9", ScreenText());

		// Three rows further down is the language. Switching it to French redraws every label, the
		// music row included.
		Steps(3, KeyCode.DownArrow);
		Step(KeyCode.RightArrow);
		Assert.Contains("Langue : Français", ScreenText());
		Assert.Contains("Musique : 10", ScreenText());

		Level(1, 2).PlayerUnlocked = true;
		// Two rows down is the delete-save prompt. Return on its first choice cancels: the state
		// is back to Options and 1x2 stays unlocked.
		Steps(2, KeyCode.DownArrow);
		Step(KeyCode.Return);
		Assert.Contains("Supprimer la sauvegarde ?", ScreenText());
		Step(KeyCode.Return);
		Assert.Equal(MapGenerator.MapState.Options, MapGenerator.Instance.State);
		Assert.True(Level(1, 2).PlayerUnlocked);

		Step(KeyCode.DownArrow);
		Step(KeyCode.Return);
		Assert.Contains("Quitter le jeu ?", ScreenText());
		// DownArrow picks the confirming choice. The quit request arrives after more than half a
		// second but within one and a half.
		Step(KeyCode.DownArrow);
		Engine.Press(KeyCode.Return);
		Engine.Run(0.5f);
		Assert.False(Engine.QuitRequested);
		Engine.Run(1f);
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void DeleteSaveResetsTheSaveAndTheGameReloadsThroughTheLoaderToTheTitle() {
		StartMap();
		Level(1, 2).PlayerUnlocked = true;
		// The old GameGlobals is kept to prove the reload builds a new one.
		GameGlobals before = GameGlobals.Instance;
		Step(KeyCode.Escape);
		// The seventh row below the top is delete save.
		Steps(7, KeyCode.DownArrow);
		Step(KeyCode.Return);
		Assert.Contains("Delete save?", ScreenText());
		// DownArrow picks the confirming choice. Four steps let the reload run through the loader
		// back to the title.
		Step(KeyCode.DownArrow);
		Step(KeyCode.Return);
		Steps(4);

		Assert.NotSame(before, GameGlobals.Instance);
		Assert.Equal(GameGlobals.TITLE_SCREEN, SceneManager.GetActiveScene().name);
		Assert.False(Level(1, 2).PlayerUnlocked);
		// Unlike a first start, where the count is 0 until the map is reached, the reloaded save
		// already counts one unlocked level.
		Assert.Equal(1, GameGlobals.Instance.NumberOfLevelsUnlocked());
		Step(KeyCode.Return);
		Step();
		Assert.Equal(MapGenerator.MapState.Interactive, MapGenerator.Instance.State);
		Assert.Contains("02x01", ScreenText());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StatisticsListTheStatsAndResolutionListsTheDisplaysModesAndSetsTheChosenOne() {
		StartMap();
		Step(KeyCode.Escape);
		// Return on the top row opens Statistics.
		Step(KeyCode.Return);
		Assert.Equal(MapGenerator.MapState.Statistics, MapGenerator.Instance.State);
		// With one of 101 levels unlocked, completion reads 00.0% and the count is zero-padded to
		// three digits.
		Assert.Contains("Completion\n00.0%", ScreenText());
		Assert.Contains("Levels unlocked\n001/101", ScreenText());

		// Backspace returns to the options, where the resolution row is four below the top.
		Step(KeyCode.Backspace);
		Steps(4, KeyCode.DownArrow);
		Step(KeyCode.Return);
		// Each mode appears twice, full screen then (Windowed), largest first, followed by Switch
		// monitor.
		Assert.Contains("1920 x 1080 @ 60Hz\n1920 x 1080 @ 60Hz (Windowed)\n1600 x 900 @ 60Hz\n1600 x 900 @ 60Hz (Windowed)\n"
			+ "1280 x 720 @ 60Hz\n1280 x 720 @ 60Hz (Windowed)\nSwitch monitor", ScreenText());

		// Five rows below the first entry is index 5, 1280 x 720 (Windowed). Return applies it
		// with full screen off.
		Steps(5, KeyCode.DownArrow);
		Step(KeyCode.Return);
		Assert.Equal(1280, Screen.currentResolution.width);
		Assert.Equal(720, Screen.currentResolution.height);
		Assert.False(Screen.fullScreen);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheGooglyEyesAlertShowsOnceAndNotOnTheNextVisit() {
		Start();
		// Completing the level with ID eyes_1 is what earns the alert.
		GameGlobals.Instance.GetLevel("eyes_1").PlayerCompletes = 1;
		Step(KeyCode.Return);
		Steps(5);
		Assert.Contains(EyesAlert, ScreenText());
		// The alert is marked as shown in the save as soon as it appears.
		Assert.True(Save.GetMessageShown(MapGenerator.AlertMessages.GooglyEyes));
		Engine.Run(16f);
		Assert.DoesNotContain(EyesAlert, ScreenText());

		// Return starts a level, Escape and Backspace quit it to the title, and Return reopens the
		// map, where the saved flag keeps the alert away.
		Step(KeyCode.Return);
		Step(KeyCode.Escape);
		Step(KeyCode.Backspace);
		Step(KeyCode.Return);
		Engine.Run(6f);

		Assert.Equal(MapGenerator.MapState.Interactive, MapGenerator.Instance.State);
		Assert.DoesNotContain(EyesAlert, ScreenText());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ControlNamesComeFromTheInputMapAndShowInTheOptionsLegend() {
		StartMap();

		Assert.Equal("Return", GameGlobals.Instance.GetControlString(GameGlobals.ControlType.Continue));
		Assert.Equal("Escape", GameGlobals.Instance.GetControlString(GameGlobals.ControlType.Pause));
		Assert.Equal("Backspace", GameGlobals.Instance.GetControlString(GameGlobals.ControlType.Quit));
		Assert.Equal("R", GameGlobals.Instance.GetControlString(GameGlobals.ControlType.Retry));
		Assert.Equal("Space", GameGlobals.Instance.GetControlString(GameGlobals.ControlType.Jump));
		Step(KeyCode.Escape);
		// The legend names the Continue and Quit keys with their action words.
		Assert.Contains("Return : Select    Backspace : Back", ScreenText());
		// Five rows down is the language row, reached by 1 + 1 + 3 moves in the options test.
		// Switching it translates the action words but keeps the key names.
		Steps(5, KeyCode.DownArrow);
		Step(KeyCode.RightArrow);
		Assert.Contains("Return : Choisir    Backspace : Retour", ScreenText());
		Assert.Empty(Engine.Exceptions);
	}
}
