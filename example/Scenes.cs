// The scenes of the game, built in code: only the objects and serialized references that each scene's components read.
// Art is missing: sprites are blank placeholders. Labels that a scene holds as text (not written by the code) are plain English.
using System;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code. Program installs Build as Engine.SceneBuilder, and the
/// engine calls it with the scene name.
/// </summary>
public static class Scenes {
	public const string LOADER = "loader";
	public const string LOGO = "logo";
	public const string KEY_CARD = "key_card";

	/// <summary>
	/// Returns true after building. The four fixed names are matched first, and any other name is
	/// treated as a level. For example, Build("logo") runs Logo(), while an unknown name runs
	/// Level() unless the globals exist and know no such level.
	/// </summary>
	public static bool Build(string name) {
		switch (name) {
			case LOADER: Loader(); return true;
			case GameGlobals.TITLE_SCREEN: Title(); return true;
			case LOGO: Logo(); return true;
			case KEY_CARD: KeyCard(); return true;
		}
		// Unity's implicit bool makes this false when there is no GameGlobals yet. Then any
		// unknown name is built as a level, and false is returned only when the globals exist and
		// GetLevel finds nothing.
		if (GameGlobals.Instance && GameGlobals.Instance.GetLevel(name) == null)
			return false;
		Level();
		return true;
	}

	/// <summary>
	/// With no parent the object stays at the scene root. worldPositionStays false keeps its
	/// default local position, rotation and scale relative to the new parent.
	/// </summary>
	static GameObject Make(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name, components);
		if (parent)
			go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Every UI object gets its RectTransform before T and the extras. For example,
	/// Add&lt;CanvasGroup&gt;("Map", null) gives an object with a RectTransform and a CanvasGroup
	/// and returns the CanvasGroup.
	/// </summary>
	static T Add<T>(string name, Transform parent, params Type[] more) where T : Component {
		return Make(name, parent, new[] { typeof(RectTransform), typeof(T) }.Concat(more).ToArray()).GetComponent<T>();
	}

	/// <summary>
	/// Program.Screen skips empty text, so a label left at "" appears only once the game's code
	/// writes into it.
	/// </summary>
	static Text Label(string name, Transform parent, string text = "") {
		Text label = Add<Text>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Each row is a 400 by 40 label placed y units down its parent. The options use 40-unit steps,
	/// so row i sits at -40 × i.
	/// </summary>
	static GameObject Row(string name, Transform parent, float y, string text = "") {
		Text label = Label(name, parent, text);
		label.transform.localPosition = new Vector3(0, y, 0);
		((RectTransform)label.transform).sizeDelta = new Vector2(400, 40);
		return label.gameObject;
	}

	/// <summary>
	/// Sprites("Rank", 4) gives four blank sprites named Rank 0 to Rank 3, one per index the
	/// owner's array is given.
	/// </summary>
	static Sprite[] Sprites(string name, int count) {
		return Enumerable.Range(0, count).Select(i => new Sprite(name + " " + i)).ToArray();
	}

	/// <summary>
	/// Reaches a field directly, whether public or not. A misspelt name makes GetField return null,
	/// and SetValue then throws a NullReferenceException.
	/// </summary>
	static void SetField(object target, string field, object value) {
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	/// <summary>
	/// Each call makes a new prefab. Loader instantiates a copy of one, while Level hands another
	/// to the HUD unchanged.
	/// </summary>
	static GameObject InputManager() {
		return Engine.CreatePrefab("Rewired Input Manager", typeof(Rewired.InputManager));
	}

	// Kept across scenes by the game itself: the globals, the audio and the input.
	static void Loader() {
		Make("Loader", null, typeof(Loader));
		Make("GameGlobals", null, typeof(GameGlobals));
		AudioHandler audio = Make("AudioHandler", null, typeof(AudioHandler)).GetComponent<AudioHandler>();
		// Seven default IntensityValues entries fill intensityRanges. Logo builds the same seven
		// when it has to make its own AudioHandler.
		audio.intensityRanges = Enumerable.Range(0, 7).Select(i => new IntensityValues()).ToArray();
		Make("PlaylistController", null, typeof(PlaylistController));
		// A copy is instantiated, so the live input manager is a separate object from the prefab.
		UnityEngine.Object.Instantiate(InputManager());
		// The map lives in the loader scene, beside the globals.
		Map();
	}

	static void Map() {
		// Every map object sits under this group, which becomes map.wholeScene, so one alpha hides
		// or shows the whole map in Program.Screen.
		CanvasGroup whole = Add<CanvasGroup>("Map", null);
		MapGenerator map = Add<MapGenerator>("MapGenerator", whole.transform);
		map.wholeScene = whole;
		// Six colours are set in the circleColours array.
		map.circleColours = new[] { new Color(0.05f, 0.3f, 0.35f), new Color(0.35f, 0.2f, 0.05f), new Color(0.14f, 0.76f, 1f), new Color(1f, 0.54f, 0.14f), new Color(0.6f, 0.9f, 1f), new Color(1f, 0.8f, 0.6f) };
		map.mapElementPrefab = Engine.CreatePrefab("Circle", typeof(RectTransform), typeof(Image), typeof(FrontEndCircle));
		map.glowCanvas = Add<Canvas>("Glow", whole.transform);
		map.selectionObject = Make("Selection", whole.transform, typeof(RectTransform), typeof(Image), typeof(Canvas));
		map.levelLoadObject = Make("LevelLoad", whole.transform, typeof(RectTransform), typeof(Image));
		map.gradients = Add<CanvasGroup>("Gradients", whole.transform);
		map.particleParent = Make("Particles", whole.transform).transform;
		// A single particle system, with its renderer added explicitly, fills both arrays as their
		// only entry.
		map.particles = new[] { Make("Particle", map.particleParent, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
		map.particleRenderers = new[] { map.particles[0].gameObject.AddComponent<ParticleSystemRenderer>() };
		map.rankIcons = Sprites("Rank", 4);

		// info and the select HUD make up allMapHUD, the groups faded in together when the map
		// turns interactive.
		CanvasGroup info = map.infoPanelHUD = Add<CanvasGroup>("Info", whole.transform);
		map.allMapHUD = new[] { info, map.selectHUD = Add<CanvasGroup>("SelectHUD", whole.transform) };
		map.levelName = Label("LevelName", info.transform);
		map.timesPanel = Make("Times", info.transform, typeof(RectTransform));
		map.timeGoals = Label("TimeGoals", map.timesPanel.transform);
		map.playerBest = Label("PlayerBest", map.timesPanel.transform);
		map.playerBestIcon = Add<Image>("PlayerBestIcon", map.timesPanel.transform);
		map.lockedPanel = Label("Locked", info.transform).gameObject;
		map.levelImage = Add<LevelImageManager>("LevelImage", info.transform, typeof(Image));
		// The level preview array holds 101 blank sprites.
		map.levelImage.levelImages = Sprites("Level preview", 101);
		map.alertPanelHUD = Add<CanvasGroup>("Alert", whole.transform);
		map.alertPanelText = Label("AlertText", map.alertPanelHUD.transform);

		map.optionsBackground = Add<CanvasGroup>("OptionsBackground", whole.transform);
		CanvasGroup options = map.optionsPanel = Add<CanvasGroup>("Options", whole.transform);
		map.optionButtonLegend = Label("Legend", options.transform);
		// The row order follows OptionSelection, because the state machine casts the selected
		// index straight to it. Rows given no text here are filled in by the game's code.
		map.options = new[] {
			Row("Statistics", options.transform, 0, "Statistics"), Row("RenderMode", options.transform, -40), Row("GooglyEyes", options.transform, -80),
			Row("SFXVolume", options.transform, -120), Row("MusicVolume", options.transform, -160), Row("Resolution", options.transform, -200, "Resolution"),
			Row("Language", options.transform, -240), Row("Credits", options.transform, -280, "Credits"), Row("DeleteSave", options.transform, -320, "Delete save"),
			Row("Quit", options.transform, -360, "Quit")
		};
		// These indexes follow the row order above: 1 RenderMode, 2 GooglyEyes, 3 SFXVolume, 4
		// MusicVolume and 6 Language.
		map.renderModeText = map.options[1].GetComponent<Text>();
		map.googlyEyesText = map.options[2].GetComponent<Text>();
		map.sfxVolumeText = map.options[3].GetComponent<Text>();
		map.musicVolumeText = map.options[4].GetComponent<Text>();
		map.languageText = map.options[6].GetComponent<Text>();
		map.optionSelector = Add<Image>("OptionSelector", options.transform).gameObject;

		CanvasGroup confirm = map.confirmPanel = Add<CanvasGroup>("Confirm", whole.transform);
		map.confirmHeaderText = Label("Header", confirm.transform);
		map.confirmWarningText = Label("Warning", confirm.transform);
		// No must come first, since Select on index 0 closes the confirm panel and any other index
		// carries out the action.
		map.confirmOptions = new[] { Row("No", confirm.transform, -100, "No"), Row("Yes", confirm.transform, -140, "Yes") };
		map.confirmSelector = Add<Image>("ConfirmSelector", confirm.transform).gameObject;

		CanvasGroup stats = map.statsPanel = Add<CanvasGroup>("Stats", whole.transform);
		// The statistics panel has one option, Back. Its entries are built from the StatItem
		// prefab into StatList under the mask.
		map.statsOptions = new[] { Row("Back", stats.transform, -400, "Back") };
		map.statsSelector = Add<Image>("StatsSelector", stats.transform).gameObject;
		map.statItemContainerMask = Make("StatMask", stats.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		map.statItemContainer = Make("StatList", map.statItemContainerMask, typeof(RectTransform));
		// The prefab's three labels are wired into its MapStatItem, so every copy made from it
		// carries its own labels.
		GameObject statItem = map.statItemPrefab = Engine.CreatePrefab("StatItem", typeof(RectTransform), typeof(MapStatItem));
		MapStatItem item = statItem.GetComponent<MapStatItem>();
		item.statName = Label("Name", statItem.transform);
		item.value = Label("Value", statItem.transform);
		item.secondValue = Label("SecondValue", statItem.transform);

		CanvasGroup credits = map.creditsPanel = Add<CanvasGroup>("Credits", whole.transform);
		map.creditsOptions = new[] { Row("Back", credits.transform, -400, "Back") };
		map.creditsSelector = Add<Image>("CreditsSelector", credits.transform).gameObject;
		map.creditContainerMask = Make("CreditMask", credits.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		// The credits are one tall label, 400 by 600, inside the mask, with its text fixed here.
		map.creditContainer = Label("CreditList", map.creditContainerMask, "Credits\nThe makers of the game").gameObject;
		((RectTransform)map.creditContainer.transform).sizeDelta = new Vector2(400, 600);

		CanvasGroup resolutions = map.resolutionPanel = Add<CanvasGroup>("Resolutions", whole.transform);
		map.resolutionContainerMask = Make("ResolutionMask", resolutions.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		map.resolutionItemContainer = Make("ResolutionList", map.resolutionContainerMask, typeof(RectTransform));
		// The first resolution row has no MapResolutionItem, so selecting it cycles monitors.
		// Items built from the prefab below carry one.
		map.resolutionOptions = new[] { Row("Monitor", resolutions.transform, 0, "Switch monitor") };
		map.resolutionSelector = Add<Image>("ResolutionSelector", resolutions.transform).gameObject;
		GameObject resolution = map.resolutionItemPrefab = Engine.CreatePrefab("ResolutionItem", typeof(RectTransform), typeof(MapResolutionItem));
		((RectTransform)resolution.transform).sizeDelta = new Vector2(400, 40);
		// ItemName is set by reflection, through SetField.
		SetField(resolution.GetComponent<MapResolutionItem>(), "ItemName", Label("Name", resolution.transform));

		// StatManager shares its object with a Text, and its ticker and time labels sit beside it
		// under the map root.
		StatManager statManager = Add<StatManager>("StatHeader", whole.transform, typeof(Text));
		statManager.statTicker = Label("StatTicker", whole.transform);
		statManager.completeTime = Label("CompleteTime", whole.transform);
	}

	static void Title() {
		Make("FrontEndMenu", null, typeof(FrontEndMenuHandler));
		Add<VersionNumber>("Version", null, typeof(Text));
		// The two labels differ only in removeType, ShowBuild against Demo, and both sit at the
		// scene root.
		Label("Press", null, "Press Return").gameObject.AddComponent<RemoveIfNotDemo>().removeType = RemoveIfNotDemo.BuildTypes.ShowBuild;
		Label("Demo", null, "Demo").gameObject.AddComponent<RemoveIfNotDemo>().removeType = RemoveIfNotDemo.BuildTypes.Demo;
	}

	static void Logo() {
		// An AudioHandler is built only when none exists, so the logo scene also works when
		// started directly without the loader.
		if (!AudioHandler.Instance) {
			Make("AudioHandler", null, typeof(AudioHandler)).GetComponent<AudioHandler>().intensityRanges = Enumerable.Range(0, 7).Select(i => new IntensityValues()).ToArray();
			Make("PlaylistController", null, typeof(PlaylistController));
		}
		// The logo component's own CanvasGroup is its wholeScene. Each text sits under a group the
		// component fades, so Program.Screen lists it only once the group's alpha rises above
		// zero.
		logo scene = Add<logo>("Logo", null, typeof(CanvasGroup));
		Transform root = scene.transform;
		scene.wholeScene = scene.GetComponent<CanvasGroup>();
		scene.gradients = Add<CanvasGroup>("Gradients", root);
		scene.logos = Add<CanvasGroup>("Logos", root);
		Label("LogoText", scene.logos.transform, "Presented by the makers");
		scene.title = Add<CanvasGroup>("Title", root);
		Label("TitleText", scene.title.transform, "TEAL AND ORANGE");
		scene.press = Add<CanvasGroup>("Press", root);
		Label("PressText", scene.press.transform, "Press Space");
		scene.teal = Add<CanvasGroup>("Teal", root, typeof(Image));
		scene.orange = Add<CanvasGroup>("Orange", root, typeof(Image));
		scene.tealglow = Add<CanvasGroup>("TealGlow", root, typeof(Image));
		scene.orangeglow = Add<CanvasGroup>("OrangeGlow", root, typeof(Image));
		scene.glowCanvas = Add<Canvas>("Glow", root);
		// A Circle prefab is created here too.
		scene.mapElementPrefab = Engine.CreatePrefab("Circle", typeof(RectTransform), typeof(Image), typeof(FrontEndCircle));
	}

	static SpriteRenderer Tile(string name, Transform parent, Vector3 position, params Type[] more) {
		// A SpriteRenderer comes first, with a blank sprite named after the object. The position
		// is set in world space, not relative to the parent.
		SpriteRenderer sprite = Make(name, parent, new[] { typeof(SpriteRenderer) }.Concat(more).ToArray()).GetComponent<SpriteRenderer>();
		sprite.sprite = new Sprite(name);
		sprite.transform.position = position;
		return sprite;
	}

	static GameObject Player(GameGlobals.ColourType colour, bool timerBasedTrail) {
		// The prefab is named after the colour, for example "Teal Player".
		GameObject player = Engine.CreatePrefab(colour + " Player", typeof(SpriteRenderer), typeof(PlayerController), typeof(TrailManager));
		player.GetComponent<SpriteRenderer>().sprite = new Sprite("Player");
		player.GetComponent<PlayerController>().eColourType = colour;
		TrailManager trail = player.GetComponent<TrailManager>();
		trail.trailPrefab = Engine.CreatePrefab("Trail", typeof(SpriteRenderer), typeof(FadeOut), typeof(TrailElement));
		// Only the trail's timing mode differs between the two players: Level passes true for teal
		// and false for orange.
		trail.timerBased = timerBasedTrail;
		trail.dropTime = 0.25f;
		trail.shrinkSpeed = 1;
		return player;
	}

	// Every level's scene: the level's own layout is art that is not here, so all levels share one small layout.
	static void Level() {
		GameObject cameraObject = Make("Main Camera", null, typeof(Camera), typeof(NewOutliner), typeof(CameraRatio));
		// The tag lets Camera.main find this camera. It sits at z -10, in front of the tiles at z
		// 0.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Make("ColourPalette", null, typeof(ColourPalette), typeof(PalettePicker));
		Make("LevelManager", null, typeof(LevelManager));
		Make("TrailHolder", null);

		PlayerManager players = Make("PlayerManager", null, typeof(PlayerManager)).GetComponent<PlayerManager>();
		// The teal spawner keeps its default colour type, and only orange sets it. The two
		// spawners stand 3 units either side of the origin.
		PlayerSpawner teal = Make("TealSpawner", null, typeof(PlayerSpawner)).GetComponent<PlayerSpawner>();
		teal.transform.position = new Vector3(-3, 0, 0);
		PlayerSpawner orange = Make("OrangeSpawner", null, typeof(PlayerSpawner)).GetComponent<PlayerSpawner>();
		orange.eColourType = GameGlobals.ColourType.Orange;
		orange.transform.position = new Vector3(3, 0, 0);
		players.spawnPoints = new[] { teal, orange };
		players.tealPlayer = Player(GameGlobals.ColourType.Teal, true);
		players.orangePlayer = Player(GameGlobals.ColourType.Orange, false);

		UIManager hud = Add<UIManager>("HUD", null, typeof(CanvasGroup));
		// The HUD gets the prefab itself rather than an instance.
		hud.rewiredInputManagerPrefab = InputManager();
		hud.vignette = Add<CanvasGroup>("Vignette", hud.transform);
		hud.levelNumberText = Label("LevelNumber", hud.transform);
		hud.levelParTimeText = Label("ParTime", hud.transform);
		hud.levelTimeText = Label("Time", hud.transform);
		hud.levelDeathText = Label("Deaths", hud.transform);
		// The bonus label's text is built from GameGlobals.BONUS_TIME with a plus sign in front.
		hud.bonusText = Label("Bonus", hud.transform, "+" + GameGlobals.BONUS_TIME);
		hud.standardUIPanel = Add<Image>("Panel", hud.transform);
		hud.rankIcons = Sprites("Rank", 4);
		CanvasGroup pause = hud.pausePanel = Add<CanvasGroup>("Pause", hud.transform);
		Add<UIBlurController>("Blur", pause.transform, typeof(Image));
		hud.pauseTimeGoals = Label("TimeGoals", pause.transform);
		hud.pausePlayerBest = Label("PlayerBest", pause.transform);
		hud.pauseDeaths = Label("Deaths", pause.transform);
		hud.pausePBIcon = Add<Image>("RankIcon", pause.transform);

		Transform world = Make("World", null).transform;
		// The floor is scaled to 12 units wide at y -3 and put on the layer GameGlobals.GetLayer
		// returns.
		SpriteRenderer floor = Tile("Floor", world, new Vector3(0, -3, 0), typeof(BoxCollider2D), typeof(WorldTile));
		floor.transform.localScale = new Vector3(12, 1, 1);
		floor.gameObject.layer = GameGlobals.GetLayer();
		// The ghost tile has no collider; it is only flagged as a ghost.
		Tile("Ghost", world, new Vector3(0, 2, 0), typeof(WorldTile)).GetComponent<WorldTile>().ghost = true;
		GameObject door = Tile("Door", world, new Vector3(5, -1, 0), typeof(BoxCollider2D), typeof(WorldTile), typeof(Triggerable), typeof(ColourChanger)).gameObject;
		door.GetComponent<WorldTile>().eColourType = GameGlobals.ColourType.Orange;
		// The door's colourMap is set to { 1, 0, 2 }.
		door.GetComponent<ColourChanger>().colourMap = new[] { 1, 0, 2 };
		Tile("Spinner", world, new Vector3(-5, 1, 0), typeof(WorldTile), typeof(Rotator));
		Tile("Bullet", world, new Vector3(-1, 0, 0), typeof(BoxCollider2D), typeof(Hazard), typeof(Rigidbody2D), typeof(Bullet));
		Tile("Collectible", world, new Vector3(1, 1, 0), typeof(Collectible));
		// These two tiles sit at the root, outside World.
		Tile("BackgroundDetail", null, new Vector3(0, 0, 1), typeof(BackgroundDetail));
		Tile("SceneFade", null, Vector3.zero, typeof(SceneFade));
		// The scene's LoadAGameScene is pointed at the loader scene.
		Make("LoadAGameScene", null, typeof(LoadAGameScene)).GetComponent<LoadAGameScene>().scene_name = LOADER;
	}

	static void KeyCard() {
		// The key card scene is a single Text object carrying CardSteamKeyInserter.
		Add<CardSteamKeyInserter>("Key", null, typeof(Text));
	}
}
