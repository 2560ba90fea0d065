using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Rewired;

public class GameGlobals : MonoBehaviour {
	public const string NO_LEVEL = "NO_LEVEL";
	public const string DEMO_LEVEL = "DEMO_LEVEL";
	public const string TITLE_SCREEN = "title_screen";
	public const int GAME_MAJOR_VERSION = 1;
	public const int GAME_MINOR_VERSION_1 = 1;
	public const int GAME_MINOR_VERSION_2 = 0;
	public const int END_OF_GAME_SCENE = 0;
	public const int LEVELS_PER_SET = 18;
	public const int TOTAL_SETS = 9;
	public const int DEMO_LIMIT = 8;
	public const float BONUS_TIME = 5;

	public enum HazardType {
		Solid,
		Destructible
	}

	public static GameGlobals Instance;

	private LevelData _currentLevel;

	private bool _cheats = true;

	public enum ColourType {
		Teal,
		Orange,
		All
	}

	public int NumberOfLevels { 
		get {
			return _levels.Count;
		}
	}

	private void Awake() {
		if (Instance) {
			Debug.LogWarning("TWO GAME GLOBALS SITTING IN A TREE");
			DestroyImmediate(this.gameObject);	//if there is already a gameglobals, destroy this one immediately
			return;
		} else {
			Debug.Log("Setting up gameglobals");
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
		}

		//Some levels have been reordered, add new levels at the end or readjust the code locally
		_levels.Add(new LevelData("tutorial_1", 2, 1, 3.5f)); //tutorial_1
		_levels.Add(new LevelData("tutorial_2", 1, 2, 4.5f)); //tutorial_2
		_levels.Add(new LevelData("tutorial_3", 1, 3, 5.9f)); //tutorial_3
		_levels.Add(new LevelData("vert_split", 1, 4, 6.5f)); //Vert Split
		_levels.Add(new LevelData("level_48", 1, 7, 33.25f)); //Schema
		_levels.Add(new LevelData("level_39", 1, 9, 13.2f)); //Glitch_0
		_levels.Add(new LevelData("2towers", 1, 12, 9.5f)); //Battleground
		_levels.Add(new LevelData("level_24", 1, 14, 15f)); //Conquest
		_levels.Add(new LevelData("level_70", 1, 15, 17.3f)); //More Green?_0
		_levels.Add(new LevelData("thomas", 1, 16, 21f)); //Thomas_0
		_levels.Add(new LevelData("spikes", 2, 3, 4f)); //Spikes
		_levels.Add(new LevelData("first_challenge", 2, 4, 12.3f)); //Challenge
		_levels.Add(new LevelData("level_44", 2, 7, 28f)); //Heights
		_levels.Add(new LevelData("level_test", 2, 8, 20f)); //ICY But Not Ice_0
		_levels.Add(new LevelData("level_46", 2, 10, 31f)); //Pax_0
		_levels.Add(new LevelData("level_20", 2, 12, 27.5f)); //Metal Music
		_levels.Add(new LevelData("level_37", 2, 13, 6f)); //Tessellate_0
		_levels.Add(new LevelData("level_23", 2, 14, 11.75f)); //Loop_0
		_levels.Add(new LevelData("level_51", 2, 17, 20f)); //Mitosis_0
		_levels.Add(new LevelData("crossover_1", 3, 4, 13.3f)); //Crossover
		_levels.Add(new LevelData("arrows_alt", 3, 7, 9f)); //Directional
		_levels.Add(new LevelData("level_8", 3, 8, 14.25f)); //Soko Bounce
		_levels.Add(new LevelData("level_12", 3, 9, 24.75f)); //Shuffle_0
		_levels.Add(new LevelData("level_21", 3, 10, 12.25f)); //Still Ahead_0
		_levels.Add(new LevelData("level_16", 3, 11, 23f)); //Hesitation_0
		_levels.Add(new LevelData("level_19", 3, 12, 20.75f)); //Leaping From Object to Object
		_levels.Add(new LevelData("spikes_movers", 3, 13, 9.5f)); //More Spikes
		_levels.Add(new LevelData("level_47", 3, 15, 13f)); //Sanctuary_0
		_levels.Add(new LevelData("level_68", 3, 17, 24.5f)); //Four Crates To Go_0
		_levels.Add(new LevelData("level_64", 3, LEVELS_PER_SET, 11f)); //Steering Mud
		_levels.Add(new LevelData("level_66", 3, 19, 14.6f)); //Queue_0
		_levels.Add(new LevelData("level_57", 4, 2, 18.2f)); //Revive_0
		_levels.Add(new LevelData("crossover", 4, 3, 13.8f)); //Happy Hopping_0
		_levels.Add(new LevelData("level_3", 4, 4, 8.5f)); //Can't Touch This_0
		_levels.Add(new LevelData("level_33", 4, 6, 31f)); //Times_0
		_levels.Add(new LevelData("level_9", 4, 8, 5.25f)); //Soko Crate
		_levels.Add(new LevelData("level_32", 4, 9, 18.5f)); //One Way
		_levels.Add(new LevelData("level_14", 4, 10, 18.5f)); //More Spikes_0
		_levels.Add(new LevelData("rotators", 4, 11, 16.5f)); //Rotators_0
		_levels.Add(new LevelData("level_50", 4, 12, 29f)); //Mitosis
		_levels.Add(new LevelData("level_55", 4, 13, 3.7f)); //Trigger Line_0
		_levels.Add(new LevelData("multiples", 4, 17, 25f)); //Duplicates_0
		_levels.Add(new LevelData("level_18", 4, LEVELS_PER_SET, 32f)); //Hot to the Touch_0
		_levels.Add(new LevelData("level_35", 5, 1, 14.9f)); //Pitched Battle_0
		_levels.Add(new LevelData("level_10", 5, 2, 7.75f)); //Pursued
		_levels.Add(new LevelData("level_56", 5, 3, 12.5f)); //Chase_0
		_levels.Add(new LevelData("level_17", 5, 4, 9.9f)); //Don't Look_0
		_levels.Add(new LevelData("collectibles", 5, 5, 9.95f)); //Collectibles_0
		_levels.Add(new LevelData("guns", 5, 6, 11f)); //Gun Run
		_levels.Add(new LevelData("level_58", 5, 7, 6.66f)); //Two-Step
		_levels.Add(new LevelData("arrows", 5, 9, 9.75f)); //Directional_0
		_levels.Add(new LevelData("level_40", 5, 12, 10f)); //Crowded Bloodbath
		_levels.Add(new LevelData("level_73", 5, 13, 22f)); //Hues_0
		_levels.Add(new LevelData("level_60", 5, 16, 45f)); //Critical Mass_0
		_levels.Add(new LevelData("level_59", 5, 17, 29f)); //Vigour_0
		_levels.Add(new LevelData("level_69", 5, LEVELS_PER_SET, 12f)); //Bridge_0
		_levels.Add(new LevelData("level_5", 6, 1, 8.5f)); //Don't Do That
		_levels.Add(new LevelData("level_41", 6, 2, 15.3f)); //Still Here_0
		_levels.Add(new LevelData("level_4", 6, 5, 3f)); //Get To Red_0
		_levels.Add(new LevelData("level_27", 6, 6, 10.75f)); //Party_0
		_levels.Add(new LevelData("level_1", 6, 7, 11.75f)); //Mind the Gap_0
		_levels.Add(new LevelData("crossover_2", 6, 8, 19.15f)); //Cross-ed_0
		_levels.Add(new LevelData("2towers_0", 6, 9, 11.25f)); //Brutalist
		_levels.Add(new LevelData("invaders", 6, 11, 13.5f)); //Skirmish_0
		_levels.Add(new LevelData("level_65", 6, 12, 5.1f)); //Soko Combo_0
		_levels.Add(new LevelData("teleporter", 6, 13, 4.5f)); //Teleporter
		_levels.Add(new LevelData("level_25", 6, 14, 14.5f)); //Techno
		_levels.Add(new LevelData("multiples_0", 6, 15, 11.25f)); //Duplicates
		_levels.Add(new LevelData("level_28", 6, 16, 15f)); //Leap of Faith_0
		_levels.Add(new LevelData("level_52", 6, LEVELS_PER_SET, 6.4f)); //Between a Rock and a Hard Place
		_levels.Add(new LevelData("collectibles_alt", 7, 3, 13.4f)); //Collectibles
		_levels.Add(new LevelData("towers", 7, 4, 8.5f)); //Towers
		_levels.Add(new LevelData("level_7", 7, 5, 4f)); //One Way_0
		_levels.Add(new LevelData("level_22", 7, 7, 39f)); //Melee
		_levels.Add(new LevelData("level_15", 7, 8, 27.5f)); //Shoved From Behind
		_levels.Add(new LevelData("level_71", 7, 9, 14.5f)); //More Green?
		_levels.Add(new LevelData("level_26", 7, 14, 16.9f)); //Spikes_0
		_levels.Add(new LevelData("level_42", 7, 15, 1f)); //Exploding Barrels_0
		_levels.Add(new LevelData("level_34", 7, 17, 25.75f)); //Busy Traffic
		_levels.Add(new LevelData("level_30", 7, LEVELS_PER_SET, 17f)); //Elevated
		_levels.Add(new LevelData("level_72", 7, 19, 13.2f)); //If All Else Fails
		_levels.Add(new LevelData("garden_maze", 8, 2, 16.75f)); //Garden Maze
		_levels.Add(new LevelData("level_43", 8, 3, 2.5f)); //Soko Squish_0
		_levels.Add(new LevelData("level_2", 8, 4, 7.25f)); //Horrendous_0
		_levels.Add(new LevelData("level_29", 8, 6, 28.75f)); //Over the Pits_0
		_levels.Add(new LevelData("level_11", 8, 8, 8f)); //Soko Jump
		_levels.Add(new LevelData("level_38", 8, 9, 26f)); //Believe in Yourself_0
		_levels.Add(new LevelData("level_62", 8, 12, 15.75f)); //Lava Blocks
		_levels.Add(new LevelData("level_53", 8, 13, 29.5f)); //Green
		_levels.Add(new LevelData("level_54", 8, 14, 19.25f)); //Tight Spot
		_levels.Add(new LevelData("level_36", 8, 16, 13.9f)); //Shoveled from Behind
		_levels.Add(new LevelData("level_61", 8, 17, 19f)); //Last to Arrive_0
		_levels.Add(new LevelData("level_6", 9, 4, 4.25f)); //Stop Spinning
		_levels.Add(new LevelData("oldschool", 9, 5, 9f)); //Old School
		_levels.Add(new LevelData("level_49", 9, 8, 16.75f)); //Momentum
		_levels.Add(new LevelData("level_45", 9, 9, 18.75f)); //Crates To Go
		_levels.Add(new LevelData("level_31", 9, 10, 14f)); //Balance
		_levels.Add(new LevelData("eyes_2", 9, 13, 16.75f)); //Eyes 2
		_levels.Add(new LevelData("level_63", 9, 14, 26f)); //20 Points are a Lot
		_levels.Add(new LevelData("level_13", 10, 9, 5.9f)); //Colourprogrammer
		_levels.Add(new LevelData("eyes_1", 10, 12, 11f)); //Eyes 1

		if (AnalyticsHelper.Init()) {
			AnalyticsHelper.SetVersionNumber ();
		}

		if (Loader.Instance) {
			Loader.Instance.GameGlobalsReady = true;
		}
	}

	int _currentlyCreatingSet = 1;
	int _currentlyCreatingLevel = 1;

	private void AddLevel(string fileName, int collectibles, float targetTimeS, float targetTimeA = 0, float targetTimeB = 0) {
		_levels.Add(new LevelData(fileName, _currentlyCreatingSet, _currentlyCreatingLevel, targetTimeS, targetTimeA, targetTimeB));

		_currentlyCreatingLevel++;

		if (_currentlyCreatingLevel > LEVELS_PER_SET) {
			AddSetBreak();
		}
	}

	private void AddSetBreak() {
		_currentlyCreatingSet++;
		_currentlyCreatingLevel = 1;
	}

	public void ResetProgress(bool total) {
		for (int i = 0; i < Levels.Count; i++) {
			Levels[i].ResetProgress(total);
		}

		//unlock the first level
		Levels[0].PlayerUnlocked = true;

		Save.LevelsCompleted = 0;

		Save.GooglyEyes = false;
		Save.SetMessageShown(MapGenerator.AlertMessages.GooglyEyes, false);
		Save.SetMessageShown(MapGenerator.AlertMessages.AllCompleted, false);
	}

	private List<LevelData> _levels = new List<LevelData>();
	public List<LevelData> Levels {
		get {
			return _levels;
		}
	}

	public LevelData CurrentLevel {
		get {
				int level = 0;

				if (_currentLevel != null) {
					for (int i = 0; i < SceneManager.sceneCount; i++) {
						if (SceneManager.GetSceneAt(i).name == _currentLevel.FileName) {
							return _currentLevel;
						}
					}
				}

				level = 0;

				_currentLevel = null;
				while (_currentLevel == null && level < SceneManager.sceneCount) {
					_currentLevel = GetLevel(SceneManager.GetSceneAt(level).name);
					level++;
				}

			return _currentLevel;
		}
	}

	public LevelData NextLevel {
		get {
			return NextLevelIterate(CurrentLevel.Stage, CurrentLevel.Number);
		}
	}

	private LevelData NextLevelIterate(int stage, int number) {
		number++;
		if (number > LEVELS_PER_SET + 1) {	//the unshifted rows of the map hold a 19th level
			stage++;
			number = 1;
		}
		if (stage > _levels[_levels.Count - 1].Stage) {
			return null;	//past the last level
		}
		LevelData next_level = GetLevel(stage, number);
		if (next_level == null) {
			//could be the transition between fake "world"s
			next_level = NextLevelIterate(stage, number);
		} else if (next_level.FileName == NO_LEVEL) {
			//could not be implemented yet
			next_level = NextLevelIterate(stage, number);
		}
		return next_level;
	}

	public LevelData GetLevel(string levelName) {
		foreach (LevelData level in _levels) {
			if (level.FileName == levelName) {
				return level;
			}
		}
		return null;
	}

	public LevelData GetLevel(int stage, int number) {
		foreach (LevelData level in _levels) {
			if (level.Stage == stage && level.Number == number) {
				return level;
			}
		}
		return null;
	}

	public void UnlockAllLevels() {
		foreach (LevelData level in _levels) {
			level.PlayerUnlocked = true;
		}
	}

	public void CompleteAllLevels() {
		foreach (LevelData level in _levels) {
			level.PlayerUnlocked = true;
			level.PlayerCompletes = 1;
			level.PlayerTime = level.TargetTimeB + 2;
		}
	}

	public bool AreAllLevelsCompleted() {
		foreach (LevelData level in _levels) {
			if (level.PlayerCompletes == 0) {
				return false;
			}
		}
		return true;
	}

	public int NumberOfLevelsUnlocked() {
		int unlocks = 0;
		for (int i = 0; i < _levels.Count; i++) {
			if (_levels[i].PlayerUnlocked) {
				unlocks++;
			}
		}
		return unlocks;
	}

	public int NumberOfLevelsCompleted() {
		int completes = 0;
		for (int i = 0; i < _levels.Count; i++) {
			if (_levels[i].PlayerCompletes != 0) {
				completes++;
			}
		}
		return completes;
	}

	public int NumberOfLevelsCompletedWithRank(LevelData.PlayerRank rank, bool include_higher_ranks) {
		int count = 0;
		for (int i = 0; i < _levels.Count; i++) {
			if (include_higher_ranks) {
				if (_levels[i].Rank >= rank) {
					count++;
				}
			} else {
				if (_levels[i].Rank == rank) {
					count++;
				}
			}
		}
		return count;
	}

	public int TotalDeaths() {
		int deaths = 0;
		for (int i = 0; i < _levels.Count; i++) {
			deaths += _levels[i].PlayerDeaths;
		}
		return deaths;
	}

	public float TotalTime() {
		float time = 0;
		for (int i = 0; i < _levels.Count; i++) {
			time += _levels[i].PlayTime;
		}
		return time;
	}

	public bool AnyLevelCompletedInLessTime(float t) {
		bool less = false;
		for (int i = 0; i < _levels.Count; i++) {
			if (_levels[i].PlayerTime < t) {
				less = true;
				break;
			}
		}
		return less;
	}

	public bool AllLevelsCompletedInLessTime(float t) {
		float time = 0;
		for (int i = 0; i < _levels.Count; i++) {
			time += _levels[i].PlayerTime;
		}
		return time < t;
	}

	public bool AnyLevelsPlayed(string[] levels) {
		bool any_played = false;
		for (int i = 0; i < _levels.Count && !any_played; i++) {
			for (int j = 0; j < levels.Length; j++) {
				if (_levels[i].FileName == levels[j]) {
					if (_levels[i].PlayerPlays > 0) {
						any_played = true;
						break;
					}
				}
			}
		}
		return any_played;
	}

	public bool AnyLevelsCompleted(string[] levels) {
		bool any_complete = false;
		for (int i = 0; i < _levels.Count && !any_complete; i++) {
			for (int j = 0; j < levels.Length; j++) {
				if (_levels[i].FileName == levels[j]) {
					if (_levels[i].PlayerCompletes > 0) {
						any_complete = true;
						break;
					}
				}
			}
		}
		return any_complete;
	}

#if UNITY_EDITOR || UNITY_DEVELOPMENT_BUILD
	public bool DebugMode = true;
#endif

	public static void CheckScreenshot() {
		if (Instance.Cheats) {
			int screenShotMultiplier = 0;
			if (Input.GetKeyDown(KeyCode.T)) {
				screenShotMultiplier = 1;
			}
			if (Input.GetKeyDown(KeyCode.Y)) {
				screenShotMultiplier = 2;
			}
			if (screenShotMultiplier > 0) {
				int number = Save.GetScreenShot();
				string fileName = "Screenshots/Screenshot_" + System.DateTime.Now.ToString("yyyy-M-dd--HH-mm-ss") + "_" + number + ".png";
				Application.CaptureScreenshot(fileName, screenShotMultiplier);
				Debug.Log("Saved screenshot: " + fileName + " (x" + screenShotMultiplier + ")");
				Save.SetScreenShot(number + 1);
			}
		}
	}

	public int TotalPickups {
		get { 
			return Prefs.GetInt (PICKUPS_STRING, 0);
		}

		set {
			Prefs.SetInt (PICKUPS_STRING, value);
		}
	}

	public MapGenerator.AlertMessages GetAlertMessages() {
		if (!Save.GetMessageShown(MapGenerator.AlertMessages.GooglyEyes) && Save.GooglyEyesUnlocked) {
			return MapGenerator.AlertMessages.GooglyEyes;
		}
		if (!Save.GetMessageShown(MapGenerator.AlertMessages.AllCompleted) && AreAllLevelsCompleted()) {
			return MapGenerator.AlertMessages.AllCompleted;
		}
		return MapGenerator.AlertMessages.None;
	}

	public void AlertSeen(MapGenerator.AlertMessages message) {
		Save.SetMessageShown(message, true);
	}

	private const string BUILD_NAME = "INSOMNIA";
	const string PICKUPS_STRING = "TotalPickups";

	public static bool DebugBuild {
		get {
			#if UNITY_EDITOR || UNITY_DEVELOPMENT_BUILD
			return true;
			#else
			return false;
			#endif
		}
	}

	public enum ControlType {
		Continue,
		Pause,
		Quit,
		Retry,
		Jump,
		Left,
		Right
	}
		
	public string GetJoystickString(ControlType control) {
		if (ReInput.players == null) {
			return null;	//spooks, but when transitioning scenes
		}
		var player = ReInput.players.GetPlayer(0);
		if (player == null) {
			return null;
		}
		if (player.controllers == null) {
			return null;	//annoying but sometimes when going back to title this gets null'd
		}
		if (player.controllers.maps == null) {
			return null;	//annoying but sometimes when going back to title this gets null'd
		}
		bool useExclusiveMode = true;

		if (player.controllers.joystickCount == 0) {
			return null;
		}

		Debug.Log("controller name: " + player.controllers.Joysticks[0].name);

		string joystickName = player.controllers.Joysticks[0].name.ToUpper();

		if (joystickName.Contains("XINPUT")) {
			string[] joystickNames = Input.GetJoystickNames();
			for (int i = 0; i < joystickNames.Length; i++) {
				if (joystickNames[i] != null) {
					Debug.Log ("joystick name: " + joystickNames[i]);
					joystickName = (joystickNames[i]).ToUpper();
				}
			}
		}

		if (!joystickName.Contains("360") && !joystickName.Contains("XBOX") && !joystickName.Contains("DUALSHOCK 4") && !joystickName.Contains("XINPUT")) {
			//This is for the Steam controller, for example
			return null;
		}

		switch (control) {
			case ControlType.Continue:
			return player.controllers.maps.GetFirstButtonMapWithAction (ControllerType.Joystick, "Select", useExclusiveMode).elementIdentifierName;
			case ControlType.Pause:
			return player.controllers.maps.GetFirstButtonMapWithAction (ControllerType.Joystick, "Pause", useExclusiveMode).elementIdentifierName;
			case ControlType.Quit:
			return player.controllers.maps.GetFirstButtonMapWithAction (ControllerType.Joystick, "Quit", useExclusiveMode).elementIdentifierName;
			case ControlType.Retry:
			return player.controllers.maps.GetFirstButtonMapWithAction (ControllerType.Joystick, "Retry", useExclusiveMode).elementIdentifierName;
			case ControlType.Jump:
			return player.controllers.maps.GetFirstButtonMapWithAction (ControllerType.Joystick, "Jump", useExclusiveMode).elementIdentifierName;
			case ControlType.Left:
			return player.controllers.maps.GetFirstButtonMapWithAction (ControllerType.Joystick, "Left", useExclusiveMode).elementIdentifierName;
			case ControlType.Right:
			return player.controllers.maps.GetFirstButtonMapWithAction (ControllerType.Joystick, "Right", useExclusiveMode).elementIdentifierName;
		}

		return null;
	}
		
	public string GetControlString(ControlType control) {
		if (ReInput.players == null) {
			return null;	//spooks, but when transitioning scenes
		}
		var player = ReInput.players.GetPlayer(0);

		if (player == null) {
			return null;
		}
		if (player.controllers == null) {
			return null;	//annoying but sometimes when going back to title this gets null'd
		}
		if (player.controllers.maps == null) {
			return null;	//annoying but sometimes when going back to title this gets null'd
		}
		bool useExclusiveMode = true;

		switch (control) {
		case ControlType.Continue:
			return player.controllers.maps.GetFirstButtonMapWithAction ("Select", useExclusiveMode).elementIdentifierName;
		case ControlType.Pause:
			return player.controllers.maps.GetFirstButtonMapWithAction ("Pause", useExclusiveMode).elementIdentifierName;
		case ControlType.Quit:
			return player.controllers.maps.GetFirstButtonMapWithAction ("Quit", useExclusiveMode).elementIdentifierName;
		case ControlType.Retry:
			return player.controllers.maps.GetFirstButtonMapWithAction ("Retry", useExclusiveMode).elementIdentifierName;
		case ControlType.Jump:
			return player.controllers.maps.GetFirstButtonMapWithAction ("Jump", useExclusiveMode).elementIdentifierName;
		case ControlType.Left:
			return player.controllers.maps.GetFirstButtonMapWithAction ("Left", useExclusiveMode).elementIdentifierName;
		case ControlType.Right:
			return player.controllers.maps.GetFirstButtonMapWithAction ("Right", useExclusiveMode).elementIdentifierName;
		}

		return null;
	}

	public void Delete() {
		Debug.Log("Deleting gameglobals");
		DestroyImmediate(this.gameObject);
	}

	public enum LayerItem {
		World,
		Hazard
	}

	public enum TagItem {
		Hazard,
		Exit,
		Collectible,
		Teleporter,
		Pusher,
		Player
	}

	public static string GetLayerName(ColourType color, LayerItem item) {
		switch (color) {
			case ColourType.Teal:
			switch (item) {
				case LayerItem.World:
				return "TealWorld";
				case LayerItem.Hazard:
				return "TealHazard";
				default:
				break;
			}
			break;

			case ColourType.Orange:
			switch (item) {
				case LayerItem.World:
				return "OrangeWorld";
				case LayerItem.Hazard:
				return "OrangeHazard";
				default:
				break;
			}
			break;

			case ColourType.All:
			switch (item) {
				case LayerItem.World:
				return "AllWorld";
				case LayerItem.Hazard:
				return "AllHazard";
				default:
				break;
			}
			break;

			default:
			break;
		}
		Debug.LogWarning("Asking for a layer combo that doesn't exist - " + color.ToString() + " - " + item.ToString());
		return "Default";
	}

	public static string GetTag(ColourType color, TagItem item) {
		switch (color) {
		case ColourType.Teal:
			switch (item) {
			case TagItem.Hazard:
				return "TealHazard";
			case TagItem.Exit:
				return "TealExit";
			case TagItem.Collectible:
				return "TealCollectible";
			case TagItem.Teleporter:
				return "TealTeleporter";
			case TagItem.Pusher:
				return "TealPusher";
			case TagItem.Player:
				return "TealPlayer";
			default:
				break;
			}
			break;

		case ColourType.Orange:
			switch (item) {
			case TagItem.Hazard:
				return "OrangeHazard";
			case TagItem.Exit:
				return "OrangeExit";
			case TagItem.Collectible:
				return "OrangeCollectible";
			case TagItem.Teleporter:
				return "OrangeTeleporter";
			case TagItem.Pusher:
				return "OrangePusher";
			case TagItem.Player:
				return "OrangePlayer";
			default:
				break;
			}
			break;

		case ColourType.All:
			switch (item) {
			case TagItem.Hazard:
				return "AllHazard";
			case TagItem.Exit:
				return "AllExit";
			case TagItem.Collectible:
				return "AllCollectible";
			case TagItem.Teleporter:
				return "AllTeleporter";
			case TagItem.Pusher:
				return "AllPusher";
			default:
				break;
			}
			break;

		default:
			break;
		}
		Debug.LogWarning("Asking for a tag combo that doesn't exist - " + color.ToString() + " - " + item.ToString());
		return "Default";
	}

	public static int GetLayer(ColourType color = ColourType.All, LayerItem item = LayerItem.World) {
		return LayerMask.NameToLayer(GetLayerName(color, item));
	}

	public static string FormatTimes(float timeIn) {
		int wholeSeconds = (int) timeIn;
		int minutes = wholeSeconds / 60;
		int seconds = wholeSeconds % 60;
		int hundredths = (int) (timeIn * 100);
		hundredths = hundredths % 100;
		return string.Format ("{0:00}:{1:00}:{2:00}", minutes, seconds, hundredths);
	}

	public string VersionNumber {
		get {
			return I2.Loc.LocalizationManager.GetTermTranslation("UI_VERSION") + " " + GAME_MAJOR_VERSION + "." + GAME_MINOR_VERSION_1 + "." + GAME_MINOR_VERSION_2;
		}
	}

	public bool Cheats {
		get {
			return false;
		}
		set {
			_cheats = value;
		}
	}

	public static bool IsDemo { 
		get {
			#if STEAM
			return Steam.IsDemo;
			#else
			return false;
			#endif
		}
	}

	public void CheckLanguageCheat() {
		if (Cheats) {
			if (Input.GetKeyDown(KeyCode.Alpha1)) {
				SwitchLanguage(Languages.English);
			}
			if (Input.GetKeyDown(KeyCode.Alpha2)) {
				SwitchLanguage(Languages.French);
			}
			if (Input.GetKeyDown(KeyCode.Alpha3)) {
				SwitchLanguage(Languages.Spanish);
			}
			if (Input.GetKeyDown(KeyCode.Alpha4)) {
				SwitchLanguage(Languages.Italian);
			}
			if (Input.GetKeyDown(KeyCode.Alpha5)) {
				SwitchLanguage(Languages.German);
			}
		}
	}

	public enum Languages {
		English,
		French,
		Spanish,
		Italian,
		German,
		MAX
	}

	private void SwitchLanguage(Languages lang) {
		Debug.Log("Engine language: " + Application.systemLanguage);
		Debug.Log("Trying to switch to " + lang.ToString());
		if (I2.Loc.LocalizationManager.HasLanguage(lang.ToString(), true, true)) {
			Debug.Log("Switching to " + lang.ToString());
			I2.Loc.LocalizationManager.CurrentLanguage = lang.ToString();
		}
	}

	private Languages GetCurrentLanguage() {
		return (Languages) System.Enum.Parse(typeof(Languages), I2.Loc.LocalizationManager.CurrentLanguage);
	}

	public void CycleLanguage(bool up) {
		int direction = -1;
		if (up) {
			direction = 1;
		}
		Languages curr = GetCurrentLanguage();
		curr = curr + direction;

		if (curr < 0) {
			curr = Languages.German;
		}
		if (curr >= Languages.MAX) {
			curr = Languages.English;
		}

		SwitchLanguage(curr);
	}

	public bool DemoLimit() {
		if (IsDemo == false) {
			//if full game allow
			return false;
		}

		//if demo, check levels completed against DEMO_LIMIT configed above
		if (NumberOfLevelsCompleted() < DEMO_LIMIT) {
			return false;
		}

		return true;
	}
}
