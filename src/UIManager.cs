/*
 * Runs the in-level HUD and pause panel. It registers a single instance, hides its elements on
 * Awake and fades the HUD in once. On each Reset it refills the goal time, level number,
 * pause-screen details and rank icon from the current level in GameGlobals. Reset also makes sure
 * a Rewired input manager exists, and GoAway tears down the vignette, the pause panel and this
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public partial class UIManager : MonoBehaviour
{
	private const float DEATH_COUNT_TIME = 5;
	private const float DEATH_COUNT_FADE_TIME = 1;

	public static UIManager Instance;
	public GameObject rewiredInputManagerPrefab;
	private GameObject rewiredInputManager;
	public CanvasGroup vignette;
	
	public static Color hudAlpha = new Color(0, 0, 0, 0);
	public static Color hudWhite = new Color(0.93333334f, 0.93333334f, 0.93333334f, 1);
	public static Color hudRed = new Color(1.0000000f, 0.33333334f, 0.33333334f, 1.0000000f);
	
	public Text levelTimeText;
	public Text levelParTimeText;
	public Text levelNumberText;
	public Text levelDeathText;

	public Text bonusText;
	public CanvasGroup pausePanel;

	public Image standardUIPanel;
	private float standardUIPanelAlpha;
	public Sprite[] rankIcons;
	public Text pauseTimeGoals;
	public Text pausePlayerBest;
	public Text pauseDeaths;
	public Image pausePBIcon;
						
	LevelManager mLevelManager;
	float levelTime;
	float parTime;
	float playerBestTime;
	bool switchToRed;

	// ANIM
	private CanvasGroup canvasGroup;		// To fade in elements, etc
	float deathCountTimer;
	
	bool reset = false;
	bool fadedIn = false;
	
	void Awake(){
		// Without GameGlobals a scene load is requested. Awake still continues, since
		// SceneManager.LoadScene takes effect later.
		if(!GameGlobals.Instance){
			Debug.LogWarning("+++ UI MANAGER No Gameglobals! Let's load a level!");
			SceneManager.LoadScene("spikes");
		}


		if(UIManager.Instance){
			Debug.LogWarning("TWO UI MANAGERS SITTING IN A TREE");
			// A duplicate destroys its own object immediately and returns before touching any UI.
			DestroyImmediate (this.gameObject); 
			return;
		}
		else {
			UIManager.Instance = this; 
		}

		// Requires a CanvasGroup on this object. The whole HUD starts at alpha 0 until FadeInUI.
		canvasGroup = GetComponent<CanvasGroup>();
		pausePanel.alpha = 0;
		pausePanel.blocksRaycasts = false;
		pausePanel.interactable = false;
		fadedIn = false;
		
		bonusText.color = hudAlpha;
		
		levelDeathText.color = hudWhite;
		levelDeathText.DOFade(0, 0);
		
		canvasGroup.alpha = 0;
		
		// Remembers the panel's starting alpha.
		standardUIPanelAlpha = standardUIPanel.color.a;
		
		mLevelManager = LevelManager.Instance;
	}
	
	public void FadeInUI() {
		// Once fadedIn is set, further calls do nothing.
		if (!fadedIn) {
			canvasGroup.alpha = 0;
			canvasGroup.DOFade (1, 1);
			fadedIn = true;
		}
	}
	public void AddCollectible(GameGlobals.ColourType colourType, int index, bool collected = false){

	}
	public void CollectCollectible(int index){
		bonusText.color = Color.white;
		bonusText.DOFade(0, 2);
	}
	public void Reset(bool resetCollectibles){

		// Looks the input manager up by its instantiated clone name, so a copy created here is
		// found again on later resets rather than duplicated.
		rewiredInputManager = GameObject.Find("Rewired Input Manager(Clone)");
		if (rewiredInputManager == null) {
		
			Debug.Log ("********************* Created Input manager from prefab");
			rewiredInputManager = Instantiate (rewiredInputManagerPrefab);
		}

		if (GameGlobals.Instance.CurrentLevel != null) // SOMETIMES STARTUP WILL HAPPEN HERE WHEN IT SHOULDN'T. BETTER TO DO IT HERE THEN INSIDE THE LEVELMANAGER
		{
		
			// The goal is the next target time the player has not yet beaten. With S 20, A 30 and
			// B 40, a best of 25 gives 20, 35 gives 30 and 45 gives 40. A best of 15, already
			// under S, shows 15 itself.
			if (GameGlobals.Instance.CurrentLevel.PlayerTime < GameGlobals.Instance.CurrentLevel
				.TargetTimeS)
			{
				parTime = GameGlobals.Instance.CurrentLevel.PlayerTime;
			}
			else if (GameGlobals.Instance.CurrentLevel.PlayerTime < GameGlobals.Instance.CurrentLevel
				.TargetTimeA)
			{
				parTime = GameGlobals.Instance.CurrentLevel.TargetTimeS;
			}
			else if (GameGlobals.Instance.CurrentLevel.PlayerTime < GameGlobals.Instance.CurrentLevel
				.TargetTimeB)
			{
				parTime = GameGlobals.Instance.CurrentLevel.TargetTimeA;
			}
			else
			{
				parTime = GameGlobals.Instance.CurrentLevel.TargetTimeB;
			}
			playerBestTime = GameGlobals.Instance.CurrentLevel.PlayerTime;
			
			
			if (playerBestTime < parTime)
			{
				parTime = GameGlobals.Instance.CurrentLevel.PlayerTime;
			}
			
			levelParTimeText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_GOAL") + " " + GameGlobals.FormatTimes(parTime);
			levelNumberText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_LEVEL") + " " + GameGlobals.Instance.CurrentLevel.FormattedLevelString;
			pauseTimeGoals.text = GameGlobals.Instance.CurrentLevel.TargetTimesString;
			pausePlayerBest.text = GameGlobals.Instance.CurrentLevel.PlayerTimeRankString;

			int deaths = 0;
			// Deaths fall back to 0 when no LevelManager exists.
			if (LevelManager.Instance)
				deaths = LevelManager.Instance.currentDeaths;
			pauseDeaths.text = deaths.ToString ("000");

			// rankIcons is read at indices 0 to 3 for S, A, B and U, so it needs at least four
			// sprites. Rank None hides the icon.
			switch (GameGlobals.Instance.CurrentLevel.Rank)
			{
			case LevelData.PlayerRank.S:
				pausePBIcon.sprite = rankIcons[0];      
				pausePBIcon.enabled = true;     
				break;
			case LevelData.PlayerRank.A:
				pausePBIcon.sprite = rankIcons[1];      
				pausePBIcon.enabled = true;     
				break;
			case LevelData.PlayerRank.B:
				pausePBIcon.sprite = rankIcons[2];      
				pausePBIcon.enabled = true;     
				break;
			case LevelData.PlayerRank.U:
				pausePBIcon.sprite = rankIcons[3];      
				pausePBIcon.enabled = true;     
				break;
			case LevelData.PlayerRank.None:
				pausePBIcon.enabled = false;    
				break;
			}
		}
		// Running tweens are killed without completing, so they cannot overwrite the colours set
		// next.
		bonusText.DOKill(false);
		bonusText.color = hudAlpha;
		
		levelTimeText.DOKill(false);
		levelTimeText.color = hudWhite;
		
		switchToRed = false;
		
		mLevelManager = LevelManager.Instance;
		
		UpdateTime();
		
		reset = false;
	}
	public void GoAway(){
		if(vignette != null)
			Destroy(vignette.gameObject);

		if(pausePanel != null)
			Destroy(pausePanel.gameObject);

		// Destroy takes effect at the end of the frame, so this object and its children stay
		// usable for the rest of the current frame.
		if(this.gameObject != null)
			Destroy(this.gameObject);
	}
}
