/*
 * Drives the level catalogue, saved progress, ranks, settings and statistics through the game's
 * own objects and checks what they report. Started tests build progress with the Played helper and
 * read it back through GameGlobals, the save classes or StatManager, then assert that no exception
 * was recorded; the formatting theories call static helpers without starting anything.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Colour = GameGlobals.ColourType;

#pragma warning disable SYSLIB0011

public class ProgressTests : TestGame {
	static GameGlobals Globals { get { return GameGlobals.Instance; } }

	/// <summary>
	/// Marks a level as played: it is unlocked, its best time is set only for a positive time (so
	/// zero leaves it untimed), completes are assigned rather than added, and each death counts as
	/// Teal.
	/// </summary>
	static LevelData Played(string name, float time, int completes, int deaths) {
		LevelData level = Globals.GetLevel(name);
		level.PlayerUnlocked = true;
		if (time > 0)
			level.PlayerTime = time;
		level.PlayerCompletes = completes;
		for (int i = 0; i < deaths; i++)
			level.AddDeath(Colour.Teal);
		return level;
	}

	[Fact]
	public void CatalogueFindsLevelsByNameAndPlaceAndTheLoadedSceneIsTheCurrentLevel() {
		Start();
		LevelData thomas = Globals.GetLevel("thomas");
		Assert.Equal("01x16", thomas.FormattedLevelString);
		Assert.Same(thomas, Globals.GetLevel(1, 16));
		// Stage 1 has no level 1 in the catalogue, so the place lookup returns null just as an
		// unknown name does.
		Assert.Null(Globals.GetLevel(1, 1));
		Assert.Null(Globals.GetLevel("no_such_level"));

		SceneManager.LoadScene("thomas");
		Engine.Frame(1 / 30f);
		Assert.Same(thomas, Globals.CurrentLevel);
		// The next level is the lowest stage, then number, after 01x16 in the catalogue.
		LevelData following = Globals.Levels.Where(l => l.Stage > 1 || l.Number > 16).OrderBy(l => l.Stage).ThenBy(l => l.Number).First();
		Assert.Equal("02x01", following.FormattedLevelString);
		Assert.Same(following, Globals.NextLevel);

		SceneManager.LoadScene(following.FileName);
		Engine.Frame(1 / 30f);
		Assert.Same(following, Globals.CurrentLevel);
		// The level after 02x01 is 02x03, so NextLevel follows the catalogue order rather than
		// counting up.
		Assert.Equal("02x03", Globals.NextLevel.FormattedLevelString);

		SceneManager.LoadScene("eyes_1");
		Engine.Frame(1 / 30f);
		Assert.Null(Globals.NextLevel);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ProgressIsReadBackFromPrefsDatAndAnEntryEditedOutsideIsDropped() {
		Start();
		LevelData spikes = Played("spikes", 3.5f, 1, 0);
		spikes.AddDeath(Colour.Orange);
		// SaveNow writes prefs.dat and DeleteObject drops the prefs held in memory, so the
		// following asserts read the values back from the file.
		Prefs.SaveNow();
		Prefs.DeleteObject();
		Assert.Equal(3.5f, spikes.PlayerTime);
		Assert.Equal(1, spikes.PlayerCompletes);
		Assert.Equal(1, spikes.PlayerOrangeDeaths);
		Assert.True(spikes.PlayerUnlocked);

		// The file is read with BinaryFormatter and a single COMP_spikes entry is rewritten to 50
		// without going through the save code.
		string file = Path.Combine(dataPath, "prefs.dat");
		BinaryFormatter formatter = new BinaryFormatter();
		Prefs.SaveData data;
		using (FileStream stream = File.OpenRead(file))
			data = (Prefs.SaveData)formatter.Deserialize(stream);
		data.Entries.Single(e => e.Key == "COMP_spikes").Value = 50;
		using (FileStream stream = File.Create(file))
			formatter.Serialize(stream, data);
		Prefs.DeleteObject();

		// The edited completes entry reads back as 0, while time, deaths and unlock keep their
		// saved values.
		Assert.Equal(0, spikes.PlayerCompletes);
		Assert.Equal(3.5f, spikes.PlayerTime);
		Assert.Equal(1, spikes.PlayerOrangeDeaths);
		Assert.True(spikes.PlayerUnlocked);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BestTimeOnlyImprovesDeathsCountPerColourAndResetsClearWhatTheySay() {
		Start();
		LevelData level = Played("spikes", 10f, 1, 0);
		// The best time only moves down: 12 after 10 is ignored, 8 replaces it.
		level.PlayerTime = 12f;
		Assert.Equal(10f, level.PlayerTime);
		level.PlayerTime = 8f;
		Assert.Equal(8f, level.PlayerTime);

		level.AddDeath(Colour.Teal);
		level.AddDeath(Colour.Orange);
		level.AddDeath(Colour.Orange);
		level.AddPlay();
		Assert.Equal(1, level.PlayerTealDeaths);
		Assert.Equal(2, level.PlayerOrangeDeaths);
		Assert.Equal(3, level.PlayerDeaths);

		// ResetProgress(false) clears best time, rank and unlock but keeps the play, death and
		// complete counters; passing true also zeroes the counters.
		level.ResetProgress(false);
		Assert.Equal(LevelData.MAX_TIME, level.PlayerTime);
		Assert.Equal(LevelData.PlayerRank.None, level.Rank);
		Assert.False(level.PlayerUnlocked);
		Assert.Equal(3, level.PlayerDeaths);
		Assert.Equal(1, level.PlayerPlays);
		Assert.Equal(1, level.PlayerCompletes);

		level.ResetProgress(true);
		Assert.Equal(0, level.PlayerDeaths);
		Assert.Equal(0, level.PlayerPlays);
		Assert.Equal(0, level.PlayerCompletes);

		Globals.UnlockAllLevels();
		Globals.ResetProgress(false);
		Assert.Equal(1, Globals.NumberOfLevelsUnlocked());
		Assert.True(Globals.Levels[0].PlayerUnlocked);
		Assert.Empty(Engine.Exceptions);
	}

	// spikes: S 4, A 9, B 29
	[Theory]
	[InlineData(4f, LevelData.PlayerRank.S)]
	[InlineData(9f, LevelData.PlayerRank.A)]
	[InlineData(29f, LevelData.PlayerRank.B)]
	[InlineData(29.01f, LevelData.PlayerRank.U)]
	public void RankComesFromTheTargetTimes(float time, LevelData.PlayerRank rank) {
		Start();
		// Example: 29.01 is past the B target of 29, so it ranks U, while exactly 29 still ranks
		// B.
		Assert.Equal(rank, Played("spikes", time, 1, 0).Rank);
	}

	[Fact]
	public void SettingsOutliveTheEngineAndDeleteSaveResetsProgressOnly() {
		Start();
		Assert.Equal(Globals.Levels[0].Stage, Save.LastPlayedLevelStage);
		Assert.Equal(Globals.Levels[0].Number, Save.LastPlayedLevelNumber);
		Save.SFXVolume = 3;
		Save.MusicVolume = 6;
		Save.RenderMode = RenderEffects.RenderEffect.RE_invert;
		Globals.CycleLanguage(true);
		LevelData spikes = Played("spikes", 3f, 1, 2);

		// DeleteSave clears completes, deaths and rank and relocks all but the first level; the
		// settings above are checked after a restart.
		Save.DeleteSave();
		Assert.Equal(1, Globals.NumberOfLevelsUnlocked());
		Assert.True(Globals.Levels[0].PlayerUnlocked);
		Assert.Equal(0, spikes.PlayerCompletes);
		Assert.Equal(0, spikes.PlayerDeaths);
		Assert.Equal(LevelData.PlayerRank.None, spikes.Rank);

		// The engine is reset and pointed at the same data folder, so the next start reads the
		// settings the first run wrote.
		Engine.Reset();
		Engine.PersistentDataPath = dataPath;
		Start();
		Assert.Equal(3f, Save.SFXVolume);
		Assert.Equal(6f, Save.MusicVolume);
		Assert.Equal(RenderEffects.RenderEffect.RE_invert, Save.RenderMode);
		Assert.Equal("French", I2.Loc.LocalizationManager.CurrentLanguage);
		// Stored volumes are divided by ten for the audio library: 3 reaches the SFX bus as 0.3
		// and 6 the playlist as 0.6.
		Assert.Equal(0.3f, MasterAudio.BusVolumes["SFX"]);
		Assert.Equal(0.6f, MasterAudio.PlaylistMasterVolume);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StatisticsCountRanksCompletionAndMostDeaths() {
		Start();
		Played("spikes", 4f, 1, 2);
		Played("first_challenge", 12f, 1, 7);
		Played("level_44", 30f, 1, 0);
		Played("level_20", 60f, 1, 0);
		StatManager stats = StatManager.Instance;
		stats.UpdateStats();

		Assert.Equal("03.0%", stats.StatValue(StatManager.Stats.PercentageComplete));
		Assert.Equal("002/101", stats.StatValue(StatManager.Stats.SRanked));
		Assert.Equal("003/101", stats.StatValue(StatManager.Stats.ARanked));
		Assert.Equal("003/101", stats.StatValue(StatManager.Stats.BRanked));
		Assert.Equal("004/101", stats.StatValue(StatManager.Stats.Completed));
		// first_challenge (02x04) has 7 deaths, more than the 2 on spikes, so it is named here
		// with its count as the second value.
		Assert.Equal("02x04", stats.StatValue(StatManager.Stats.MostDeaths));
		Assert.Equal("(7 deaths)", stats.StatSecondValue(StatManager.Stats.MostDeaths));
		Assert.Equal("Completion", stats.StatLabel(StatManager.Stats.PercentageComplete));
		Assert.Equal("S ranks", stats.StatLabel(StatManager.Stats.SRanked));
		Assert.Equal("Most deaths", stats.StatLabel(StatManager.Stats.MostDeaths));
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(61.25f, "01:01:25")]
	[InlineData(0f, "00:00:00")]
	[InlineData(600.5f, "10:00:50")]
	public void TimesShowMinutesSecondsAndHundredths(float seconds, string shown) {
		// Example: 61.25 seconds is 1 minute, 1 second and 25 hundredths, shown as 01:01:25.
		Assert.Equal(shown, GameGlobals.FormatTimes(seconds));
	}

	[Theory]
	[InlineData(Colour.Teal, "TealPlayer")]
	[InlineData(Colour.Orange, "OrangePlayer")]
	[InlineData(Colour.All, "Default")]
	public void LayerAndTagNamesFollowTheColour(Colour colour, string playerTag) {
		Assert.Equal(colour + "World", GameGlobals.GetLayerName(colour, GameGlobals.LayerItem.World));
		Assert.Equal(colour + "Hazard", GameGlobals.GetLayerName(colour, GameGlobals.LayerItem.Hazard));
		foreach (GameGlobals.TagItem item in new[] { GameGlobals.TagItem.Hazard, GameGlobals.TagItem.Exit, GameGlobals.TagItem.Collectible, GameGlobals.TagItem.Teleporter, GameGlobals.TagItem.Pusher })
			Assert.Equal(colour.ToString() + item, GameGlobals.GetTag(colour, item));
		// The Player tag differs: Teal and Orange get a Player suffix, and All gives Default.
		Assert.Equal(playerTag, GameGlobals.GetTag(colour, GameGlobals.TagItem.Player));
	}

	// spikes (02x03) is completed twice with 6 deaths: a ratio of 3
	[Theory]
	[InlineData(5, "02x04")]
	[InlineData(2, "02x03")]
	public void HardestLevelWeighsDeathsWithoutCompletionAgainstTheDeathRatio(int deathsWithoutCompletion, string hardest) {
		Start();
		Played("spikes", 4f, 2, 6);
		// first_challenge is never completed, so its deaths are weighed as deaths without
		// completion: 5 outranks spikes' ratio of 3, 2 does not.
		Played("first_challenge", 0, 0, deathsWithoutCompletion);
		StatManager.Instance.UpdateStats();
		Assert.Equal(hardest, StatManager.Instance.StatValue(StatManager.Stats.HardestLevel));
	}
}
