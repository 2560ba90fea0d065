/*
 * Plays into the first level and checks the in-level game: HUD text and colours, pausing, retrying
 * and quitting, music and volumes, bullets, switching tiles, palette swaps and trails. It also
 * covers the logo, key-card and loader scenes and the music intensity rule. Tests find game
 * objects by name, set private fields through reflection, advance time with Step or Engine.Run,
 * and assert on Program.Screen text, component state and what MasterAudio recorded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : TestGame {
	/// <summary>
	/// Levels[0] is 2x1 (LEVEL 02x01), the level EnterLevel enters.
	/// </summary>
	static LevelData First { get { return GameGlobals.Instance.Levels[0]; } }

	/// <summary>
	/// One Return/Step pair goes from the title to the map, a second from the map into the selected
	/// level. A positive best is written as the first level's PlayerTime in between, so the HUD
	/// shows it as the goal, e.g. 2.5 as GOAL 00:02:50.
	/// </summary>
	void EnterLevel(float best = 0) {
		Start();
		Step(KeyCode.Return);
		Step();
		if (best > 0)
			First.PlayerTime = best;
		Step(KeyCode.Return);
		Step();
	}

	/// <summary>
	/// GameObject.Find gives null for a missing name, so this throws rather than returning null.
	/// </summary>
	static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	static bool Shown(string text) { return Program.Screen().Contains(text); }

	[Fact]
	public void HudShowsLevelGoalTimerDeathsAndThePausePanelOnlyWhilePaused() {
		// These are the first level's three target times, shown only on the pause panel.
		const string goals = "00:03:50\n00:08:50\n00:28:50";
		EnterLevel(2.5f);
		// The timer reads 00:01:96, under the 2.5 s goal, and is white. The next Step takes it to
		// 00:02:96, past the goal, and it turns red.
		Assert.True(Shown("LEVEL 02x01") && Shown("GOAL 00:02:50") && Shown("00:01:96"));
		Assert.Equal(UIManager.hudWhite, UIManager.Instance.levelTimeText.color);
		Assert.False(Shown(goals));
		Step();
		Assert.True(Shown("00:02:96"));
		Assert.Equal(UIManager.hudRed, UIManager.Instance.levelTimeText.color);

		Step(KeyCode.Escape);
		// The pause panel adds the targets, the best time and a death count of 000.
		Assert.True(Shown(goals) && Shown("00:02:50") && Shown("000"));
		Step(KeyCode.Escape);
		Assert.False(Shown(goals) || Shown("00:02:50") || Shown("000"));

		// R kills both players, so the count reads 002. Six seconds later it is no longer shown.
		Step(KeyCode.R);
		Assert.True(Shown("002"));
		Engine.Run(6);
		Assert.False(Shown("002"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LevelSpawnsStartsPausesRetriesAndQuits() {
		EnterLevel();
		LevelManager level = LevelManager.Instance;
		var players = PlayerManager.Instance.Players;
		// Players spawn teal then orange, both controllable, with the level Idle and its fade
		// alpha at 1.
		Assert.Equal(new[] { GameGlobals.ColourType.Teal, GameGlobals.ColourType.Orange }, players.Select(p => p.eColourType));
		Assert.All(players, p => Assert.True(p.PlayerControllable));
		Assert.Equal(LevelManager.LevelState.Idle, level.State);
		Assert.Equal(1f, level.FadeAlpha);

		Step(KeyCode.Escape);
		Assert.Equal(LevelManager.LevelState.Paused, level.State);
		// Pausing pauses MasterAudio's SFX bus, and unpausing leaves no bus paused.
		Assert.Contains("SFX", MasterAudio.PausedBuses);
		Step(KeyCode.Escape);
		Assert.Equal(LevelManager.LevelState.Idle, level.State);
		Assert.Empty(MasterAudio.PausedBuses);

		// Both players are moved away from their spawns, so the positions checked after the timer
		// prove a respawn. R then costs one death per colour, starts GameOverTimer and takes
		// control away.
		players.ForEach(p => p.transform.position = new Vector3(0, 4, 0));
		Engine.Press(KeyCode.R);
		Engine.Frame(1 / 30f);
		Assert.Equal(LevelManager.LevelState.GameOverTimer, level.State);
		Assert.All(players, p => Assert.False(p.PlayerControllable));
		Assert.Equal(2, level.currentDeaths);
		Assert.Equal(1, First.PlayerTealDeaths);
		Assert.Equal(1, First.PlayerOrangeDeaths);
		// After 1.1 s the level is Idle again, with teal at (-3, 0) and orange at (3, 0).
		Engine.Run(1.1f);
		Assert.Equal(LevelManager.LevelState.Idle, level.State);
		Assert.Equal(new[] { new Vector3(-3, 0, 0), new Vector3(3, 0, 0) }, players.Select(p => p.transform.position));
		Assert.All(players, p => Assert.True(p.PlayerControllable));

		// The save file exists and play time has been counted, about five seconds by now.
		Assert.True(File.Exists("prefs.dat"));
		Assert.InRange(First.PlayTime, 4.9f, 5.1f);

		Step(KeyCode.Escape);
		Step(KeyCode.Backspace);
		Assert.Equal(GameGlobals.TITLE_SCREEN, SceneManager.GetActiveScene().name);
		Assert.Empty(Engine.Exceptions);
		// A fresh LevelData for the same level after Engine.Reset reads the same play time, so it
		// persists across a reset.
		float played = First.PlayTime;
		Engine.Reset();
		Assert.Equal(played, new LevelData("tutorial_1", 2, 1).PlayTime);
	}

	[Fact]
	public void MusicFollowsTitleAndLevelAndVolumesComeFromTheSave() {
		// Volumes set in the save before Start reach MasterAudio as tenths: SFX 3 gives 0.3 on
		// both SFX and UI_SFX, music 4 gives 0.4.
		Save.SFXVolume = 3;
		Save.MusicVolume = 4;
		Start();
		Assert.Equal(0.3f, MasterAudio.BusVolumes["SFX"]);
		Assert.Equal(0.3f, MasterAudio.BusVolumes["UI_SFX"]);
		Assert.Equal(0.4f, MasterAudio.PlaylistMasterVolume);
		Assert.Equal("Music", MasterAudio.CurrentPlaylistName);
		Assert.Equal("Title", MasterAudio.CurrentClip);

		Step(KeyCode.Return);
		Step();
		Step(KeyCode.Return);
		Step();
		// The level's Ingame_01 playlist starts on Intensity2 and after 20 s is on Intensity1.
		Assert.Equal("Ingame_01", MasterAudio.CurrentPlaylistName);
		Assert.Equal("Intensity2", MasterAudio.CurrentClip);
		Engine.Run(20);
		Assert.Equal("Intensity1", MasterAudio.CurrentClip);

		PlaylistController controller = Find<PlaylistController>("PlaylistController");
		Assert.Equal(1f, controller.PlaylistVolume);
		// One Step after CueMusicStop, the controller's volume has gone from 1 to 0 and no
		// playlist is current.
		AudioHandler.Instance.CueMusicStop();
		Step();
		Assert.Equal(0f, controller.PlaylistVolume);
		Assert.Null(MasterAudio.CurrentPlaylistName);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BulletFliesStopsAtItsWallsAndOutOfViewAndItsDistanceSetsTheLoopVolume() {
		EnterLevel();
		Bullet bullet = Find<Bullet>("Bullet");
		// At 3 units a second from y = 1, 0.5 s gives about -0.5. One more second would reach
		// -3.5, so ending between -1.5 and -2.3, inactive, means a wall below stopped it.
		bullet.SetUp(-Vector3.up, 3, GameGlobals.ColourType.Teal);
		bullet.Fire(new Vector3(0, 1, 0));
		Engine.Run(0.5f);
		Assert.True(bullet.gameObject.activeSelf);
		Assert.InRange(bullet.transform.position.y, -1f, 0f);
		Engine.Run(1f);
		Assert.False(bullet.gameObject.activeSelf);
		Assert.InRange(bullet.transform.position.y, -2.3f, -1.5f);

		bullet.SetUp(Vector3.right, 3, GameGlobals.ColourType.Teal);
		// Fired right from x = 4, it is still flying after 0.5 s, then is deactivated between x
		// 8.9 and 10.
		bullet.Fire(new Vector3(4, -1, 0));
		Engine.Run(0.5f);
		Assert.True(bullet.gameObject.activeSelf);
		Engine.Run(2f);
		Assert.False(bullet.gameObject.activeSelf);
		Assert.InRange(bullet.transform.position.x, 8.9f, 10f);

		// A stationary orange bullet at (3, 2) sets the loop volume to (5/6)^4, about 0.48. That
		// same value goes to the BULLET_BY_LOOP group, and the loop sound is played.
		bullet.SetUp(Vector3.zero, 0, GameGlobals.ColourType.Orange);
		bullet.Fire(new Vector3(3, 2, 0));
		Engine.Run(0.1f);
		Assert.Equal((float)Math.Pow(5.0 / 6, 4), AudioHandler.Instance.bulletVolume, 4);
		Assert.Equal(AudioHandler.Instance.bulletVolume, MasterAudio.GroupVolumes["BULLET_BY_LOOP"]);
		Assert.Contains("BULLET_BY_LOOP", MasterAudio.SoundsPlayed);
		// A retry deactivates the bullet.
		Step(KeyCode.R);
		Step();
		Assert.False(bullet.gameObject.activeSelf);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WorldTilesSwitchAndResetTriggerablesChangeColoursAndTrailsDropAndFade() {
		EnterLevel();
		WorldTile floor = Find<WorldTile>("Floor");
		SpriteRenderer floorSprite = floor.GetComponent<SpriteRenderer>();
		// SwitchOff disables the collider at once, but on stays true until the fade ends. After
		// 0.5 s the tile is off and fully transparent.
		floor.SwitchOff();
		Assert.False(floor.GetComponent<BoxCollider2D>().enabled);
		Assert.True(floor.on);
		Engine.Run(0.5f);
		Assert.False(floor.on);
		Assert.Equal(0f, floorSprite.color.a);
		floor.SwitchOn();
		Engine.Run(0.5f);
		Assert.True(floor.on && floor.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(1f, floorSprite.color.a);
		// A retry while the tile is off restores it: on, collider enabled, alpha 1.
		floor.SwitchOff();
		Step(KeyCode.R);
		Step();
		Assert.True(floor.on && floor.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(1f, floorSprite.color.a);

		SpriteRenderer door = Find<SpriteRenderer>("Door");
		Color[] colours = ColourPalette.Instance.colours;
		Assert.Equal(colours[1], door.color);
		// The switch sets the colour map to {1, 0, 2}. A second later the door shows colours[0]
		// and the floor colours[2], entries 1 and 2 of that map.
		door.GetComponent<Triggerable>().SwitchOn();
		Assert.Equal(new[] { 1, 0, 2 }, PalettePicker.Instance.colourMap);
		Engine.Run(1f);
		Assert.Equal(colours[0], door.color);
		Assert.Equal(colours[2], floorSprite.color);

		Transform trails = GameObject.Find("TrailHolder").transform;
		// All active trails sit where teal spawned, (-3, 0). The one with the largest scale is
		// taken as the newest, and it shrinks and fades within 0.1 s.
		var active = Enumerable.Range(0, trails.childCount).Select(i => trails.GetChild(i)).Where(t => t.gameObject.activeSelf).ToList();
		Assert.NotEmpty(active);
		Assert.All(active, t => Assert.Equal(new Vector3(-3, 0, 0), t.position));
		Transform newest = active.OrderBy(t => t.localScale.x).Last();
		Vector3 scale = newest.localScale;
		float alpha = newest.GetComponent<SpriteRenderer>().color.a;
		Engine.Run(0.1f);
		Assert.True(newest.localScale.x < scale.x && newest.GetComponent<SpriteRenderer>().color.a < alpha);
		// Resetting each player's TrailManager deactivates every trail child.
		PlayerManager.Instance.Players.ForEach(p => p.GetComponent<TrailManager>().Reset());
		Assert.All(Enumerable.Range(0, trails.childCount), i => Assert.False(trails.GetChild(i).gameObject.activeSelf));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LogoShowsTheTitleLaysOutCirclesAndSavesNumberedScreenshots() {
		Start(Scenes.LOGO);
		Assert.False(Shown("TEAL AND ORANGE"));
		// After Space and five seconds, the title and its prompt are shown.
		Step(KeyCode.Space);
		Engine.Run(5);
		Assert.True(Shown("TEAL AND ORANGE") && Shown("Press Space"));
		var circles = Engine.SceneObjects.Select(go => go.GetComponent<FrontEndCircle>()).Where(c => c).ToList();
		// There is one circle per map level, 100 in all, and 2x1 sits at (-8704, -3544) in its
		// parent's space.
		Assert.Equal(100, circles.Count);
		FrontEndCircle first = circles.Single(c => c.levelStage == 2 && c.levelNumber == 1);
		Assert.Equal(new Vector3(-8704, -3544, 0), first.transform.localPosition);

		// T and Y each save a screenshot, numbered from 0, the second at twice the width (3840
		// against 1920). The save's screenshot counter ends at 2.
		Step(KeyCode.T);
		Step(KeyCode.Y);
		Assert.Equal(1920, PngWidth(Directory.GetFiles("Screenshots", "Screenshot_*_0.png").Single()));
		Assert.Equal(3840, PngWidth(Directory.GetFiles("Screenshots", "Screenshot_*_1.png").Single()));
		Assert.Equal(2, Save.GetScreenShot());
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>
	/// A PNG starts with an 8-byte signature, then the IHDR chunk's 4-byte length and 4-byte type,
	/// so bytes 16 to 19 hold the width, big-endian.
	/// </summary>
	static int PngWidth(string file) {
		byte[] bytes = File.ReadAllBytes(file);
		return bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
	}

	[Fact]
	public void KeyCardToolShootsACardPerKeyAndStopsAtTheEnd() {
		Start(Scenes.KEY_CARD);
		// The tool opens on KEY01 with no screenshots yet.
		Assert.Equal("KEY01-XXXXX-XXXXX", ScreenText());
		Assert.False(Directory.Exists("Screenshots"));
		// Space makes it write cards up to KEY16, 15 files. Four more seconds run it to the end:
		// 50 CardBack files numbered up to 49 and an empty screen.
		Step(KeyCode.Space);
		Assert.Equal("KEY16-XXXXX-XXXXX", ScreenText());
		Assert.Equal(15, Directory.GetFiles("Screenshots", "CardBack*").Length);
		Engine.Run(4);
		Assert.Equal("", ScreenText());
		Assert.Single(Directory.GetFiles("Screenshots", "CardBack*_49.png"));
		Assert.Equal(50, Directory.GetFiles("Screenshots", "CardBack*").Length);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void LevelSceneStartedAloneGoesToTheLoaderAndOnToTheTitle() {
		// A level scene started on its own switches to the loader after one frame. The loader then
		// reaches the title and GameGlobals exists.
		Engine.Start("tutorial_1");
		Engine.Frame(1 / 30f);
		Assert.Equal(Scenes.LOADER, SceneManager.GetActiveScene().name);
		Engine.Run(1);
		Step();
		Assert.Equal(GameGlobals.TITLE_SCREEN, SceneManager.GetActiveScene().name);
		Assert.True(GameGlobals.Instance);
	}

	[Theory]
	[InlineData(0, 12, "Intensity1")]
	[InlineData(5, 12, "Intensity4")]
	[InlineData(3, 1, "Intensity4")]
	[InlineData(4, 0, "Intensity3")]
	public void IntensityChangeGoesUpFromZeroDownFromTheMaxAndOtherwiseFollowsTheCounter(int from, int counter, string expected) {
		EnterLevel();
		AudioHandler audio = AudioHandler.Instance;
		// Sets the private currentIntensity and intensityCounter by reflection, so renaming either
		// field breaks this test.
		audio.GetType().GetField("currentIntensity", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(audio, (AudioHandler.Intensity)from);
		audio.GetType().GetField("intensityCounter", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(audio, counter);
		// After 20 s the clip shows the next step. From 0 it goes up whatever the counter, and
		// from 5 it goes down. In between, the counter picks the direction: 1 takes 3 up to 4, and
		// 0 takes 4 down to 3.
		Engine.Run(20);
		Assert.Equal(expected, MasterAudio.CurrentClip);
		Assert.Empty(Engine.Exceptions);
	}
}
