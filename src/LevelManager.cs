/*
 * Runs one level as a state machine. It stays in Starting until every player has spawned, then
 * Idle, and branches to Paused and GameOverTimer. While Idle, it counts play time and reads Pause
 * and Retry. A death starts a one-second timer; when it runs out, the players and every registered
 * bullet are reset and progress is saved. Quit while paused saves and loads the title screen. Once
 * the level leaves Starting, FadeAlpha rises from 0 to 1 over one second. Other level scripts read
 * State and freeze outside Idle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Rewired;

public class LevelManager : MonoBehaviour {
	private const float FADE_IN_TIME = 1;
	private const float GAME_OVER_TIME = 1;

	public enum LevelState {
		Starting,
		Idle,
		Paused,
		GameOverTimer
	}

	public static LevelManager Instance;

	public int currentDeaths;

	LevelState state = LevelState.Starting;
	public LevelState State {
		get { return state; }
	}

	float fadeAlpha;
	public float FadeAlpha {
		get { return fadeAlpha; }
	}

	float totalTimer;
	public float TotalTimer {
		get { return totalTimer; }
	}

	List<Bullet> listeners = new List<Bullet>();
	int pickupCount;
	float gameOverTimer;
	float lastSaveTime;
	Player player;

	void Awake() {
		if (LevelManager.Instance) {
			Debug.LogWarning("TWO LEVEL MANAGERS SITTING IN A TREE");
			DestroyImmediate(this.gameObject);
			return;
		}
		LevelManager.Instance = this;
	}

	void Start() {
		GameGlobals.Instance.CurrentLevel.AddPlay();
		lastSaveTime = Time.time;
		UIManager.Instance.Reset(true);
		AudioHandler.Instance.StartLevel();
		AudioHandler.Instance.CueMusicStart();
		player = ReInput.players.GetPlayer(0);
	}

	void Update() {
		GameGlobals.CheckScreenshot();

		if (state != LevelState.Starting) {
			// Each frame the alpha moves by deltaTime over FADE_IN_TIME. It therefore reaches 1
			// one second after Starting ends, whatever the frame rate.
			fadeAlpha = Mathf.MoveTowards(fadeAlpha, 1, Time.deltaTime / FADE_IN_TIME);
		}

		switch (state) {
		case LevelState.Idle:
			totalTimer += Time.deltaTime;
			if (player.GetButtonDown("Pause")) {
				state = LevelState.Paused;
				AudioHandler.Instance.PauseGame();
			} else if (player.GetButtonDown("Retry")) {
				PlayerManager.Instance.KillPlayers();
			}
			break;
		case LevelState.Paused:
			if (player.GetButtonDown("Pause")) {
				state = LevelState.Idle;
				AudioHandler.Instance.UnpauseGame();
			} else if (player.GetButtonDown("Quit")) {
				QuitLevel();
			}
			break;
		case LevelState.GameOverTimer:
			gameOverTimer -= Time.deltaTime;
			if (gameOverTimer <= 0) {
				ResetLevel();
			}
			break;
		}
	}

	public void AddListener(Bullet bullet) {
		listeners.Add(bullet);
	}

	public int AddPickup(GameGlobals.ColourType colourType) {
		// Indices go 0, 1, 2 in call order. The UI is given the same index as the caller.
		int index = pickupCount;
		pickupCount++;
		UIManager.Instance.AddCollectible(colourType, index);
		return index;
	}

	public void AllPlayersSpawned() {
		Debug.Log("All players spawned, level starting");
		state = LevelState.Idle;
		UIManager.Instance.FadeInUI();
	}

	public void PlayerDied(PlayerController playerController) {
		currentDeaths++;
		GameGlobals.Instance.CurrentLevel.AddDeath(playerController.eColourType);
		AudioHandler.Instance.PlayerDie();
		AudioHandler.Instance.DynamicMusicEvent(AudioHandler.MusicEvents.Player_died);
		// The state is set after the death is recorded. The Idle branch stops counting totalTimer
		// and reading input until ResetLevel puts the state back to Idle.
		state = LevelState.GameOverTimer;
		gameOverTimer = GAME_OVER_TIME;
	}

	void ResetLevel() {
		PlayerManager.Instance.Reset();
		foreach (Bullet bullet in listeners) {
			bullet.Reset();
		}
		totalTimer = 0;
		SaveProgress();
		state = LevelState.Idle;
	}

	void QuitLevel() {
		Debug.Log("Quitting level to the title screen");
		AudioHandler.Instance.QuitGame();
		AudioHandler.Instance.DynamicMusicEvent(AudioHandler.MusicEvents.Level_quit);
		SaveProgress();
		SceneManager.LoadScene(GameGlobals.TITLE_SCREEN);
	}

	void SaveProgress() {
		// Only the time since the last save is added, and then the mark moves forward. As a
		// result, resets and quitting each add their share of time once.
		GameGlobals.Instance.CurrentLevel.AddPlayTime(Time.time - lastSaveTime);
		lastSaveTime = Time.time;
		Prefs.SaveNow();
	}
}
