/*
 * Builds and runs the front-end level map. Start lays out one circle per level on a staggered grid
 * centred on the origin, picks the first level as the selection and hides every panel and HUD. The
 * selection (selectionNumber/selectionStage) and the circles list are shared by the selection,
 * unlocking and info methods: CheckUnlocking opens neighbours of a ranked level,
 * LevelUnlockFinished moves the selection once the last one finishes, and UpdateLevelSelection
 * pans the map and refreshes the UI. Options, confirm, statistics, credits and resolution panels
 * each keep their own selected index, selector image and, for the lists, an eased scroll offset.
 * Start must run first, because it caches the components and computes the grid offsets the other
 * methods use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Rewired;

public partial class MapGenerator : MonoBehaviour {

    /// <summary>
    /// Distance in local units between neighbouring columns (X_STEP) and rows (Y_STEP). Rows for
    /// even stages are also shifted right by half of X_STEP, so each row sits between the cells of
    /// the rows above and below it.
    /// </summary>
    public const float X_STEP = 1024; public const float Y_STEP = 886; // Spacing for levels
    /// <summary>
    /// Smoothing time, in seconds, passed to Mathf.SmoothDamp for the stats, credits and resolution
    /// list scrolling.
    /// </summary>
    private const float SCROLL_SMOOTH_TIME = 0.25f;
    /// <summary>
    /// Amount the scroll target changes per call to MoveStatList or MoveCredits; the automatic
    /// credit scroll uses a tenth of it.
    /// </summary>
    private const float SMOOTH_SCROLL_SPEED = 6f;

    /// <summary>
    /// Set in Start by the first instance. A later instance logs an error and destroys its own
    /// wholeScene object instead.
    /// </summary>
    public static MapGenerator Instance;

    public Color[] circleColours;
    public bool reloadColours;

    public CanvasGroup wholeScene;
    public GameObject mapElementPrefab;
    public Canvas glowCanvas;
    public GameObject selectionObject;
    public GameObject levelLoadObject;
    public CanvasGroup gradients;

    private Image selectionImage;
    private Image levelLoadImage;

    public ParticleSystem[] particles;
    public ParticleSystemRenderer[] particleRenderers;
    public Transform particleParent;

    public CanvasGroup[] allMapHUD;
    public CanvasGroup infoPanelHUD;
    public Text levelName;
    public Text timeGoals;
    public Text playerBest;
    public Image playerBestIcon;
    public Sprite[] rankIcons;
    public GameObject lockedPanel;
    public GameObject timesPanel;
    public CanvasGroup selectHUD;
    public LevelImageManager levelImage;

    private Text lockedPanelText;

    public float noiseMin = -0.1f, noiseMax = 0.1f;

    /// <summary>
    /// -99 means no level chosen yet. Start replaces selectionNumber and selectionStage with the
    /// first level in GameGlobals.Instance.Levels.
    /// </summary>
    private int selectionNumber = -99;
    private int selectionStage = -99;
    private int optionSelected = -99;
    /// <summary>
    /// Copied from the selected level's PlayerCompletes in FadeInInfo.
    /// </summary>
    private int selectionCompletes;
    /// <summary>
    /// True when the selected level is blocked, either by the demo limit or because the player has
    /// not unlocked it; set in FadeInInfo.
    /// </summary>
    private bool selectionLocked = false;
    /// <summary>
    /// Set by LevelUnlockFinished once the last circle opened by CheckUnlocking reports it has
    /// finished.
    /// </summary>
    private bool unlockingFinished = false;
    /// <summary>
    /// Coordinates of the last neighbour unlocked in the most recent CheckUnlocking pass;
    /// LevelUnlockFinished compares against them.
    /// </summary>
    private int lastUnlockNumber;
    private int lastUnlockStage;
    /// <summary>
    /// Neighbour the selection jumps to after unlocking. The first unlocked neighbour is always
    /// chosen, and each later one replaces it with 50% probability.
    /// </summary>
    private int nextSelectNumber;
    private int nextSelectStage;
    /// <summary>
    /// One FrontEndCircle per level, in the order of GameGlobals.Instance.Levels; GetCircle
    /// searches it by coordinates.
    /// </summary>
    private List<FrontEndCircle> circles = new List<FrontEndCircle>();

    public CanvasGroup alertPanelHUD;
    public Text alertPanelText;
    public enum AlertMessages { None, GooglyEyes, AllCompleted }
    /// <summary>
    /// Alert held until it is shown; CheckAlert asks GameGlobals for a new one only while this is
    /// None.
    /// </summary>
    private AlertMessages currentAlert;

    public Text optionButtonLegend;

    public CanvasGroup optionsBackground;
    public CanvasGroup optionsPanel;
    public GameObject[] options;
    /// <summary>
    /// The values must follow the order of the options array, because AlterOptionValue casts
    /// optionSelected straight to this enum.
    /// </summary>
    private enum OptionSelection { Statistics, RenderMode, GooglyEyes, SFXVolume, MusicVolume, ScreenResolution, Language, Credits, DeleteSave, Quit }
    public GameObject optionSelector;
    public Text renderModeText;
    public Text googlyEyesText;
    public Text sfxVolumeText;
    public Text musicVolumeText;
    public Text languageText;
    private Image optionSelectorImage;
    /// <summary>
    /// Flipped on every successful move, so the options and resolution selectors alternate between
    /// blue and orange. The two selectors share this flag.
    /// </summary>
    private bool optionSelectorBlue;

    public CanvasGroup confirmPanel;
    public GameObject[] confirmOptions;
    public GameObject confirmSelector;
    public Text confirmHeaderText;
    public Text confirmWarningText;
    private Image confirmOptionSelectorImage;
    /// <summary>
    /// Index into confirmOptions; index 0 is drawn blue and any other index orange.
    /// </summary>
    private int confirmOptionSelected;

    public CanvasGroup statsPanel;
    public GameObject[] statsOptions;
    public GameObject statsSelector;
    public GameObject statItemPrefab, statItemContainer;
    public RectTransform statItemContainerMask;
    private Image statOptionSelectorImage;
    /// <summary>
    /// statScrollOffset eases toward statScrollOffsetTarget, and statScrollVelocity holds the
    /// SmoothDamp velocity between calls.
    /// </summary>
    private float statScrollOffsetTarget, statScrollOffset, statScrollVelocity;
    private int statOptionSelected;
    private RectTransform statContainerRectTransform;

    public CanvasGroup creditsPanel;
    public GameObject[] creditsOptions;
    public GameObject creditsSelector;
    public GameObject creditContainer;
    public RectTransform creditContainerMask;
    private Image creditOptionSelectorImage;
    private float creditScrollOffsetTarget, creditScrollOffset, creditScrollVelocity;
    /// <summary>
    /// Seconds since the credits were last placed or scrolled by hand; past 2 seconds
    /// UpdateCreditScroll starts scrolling them automatically.
    /// </summary>
    private float creditInteractTimer;
    private int creditOptionSelected;
    private RectTransform creditContainerRectTransform;

    public CanvasGroup resolutionPanel;
    public GameObject[] resolutionOptions;
    public GameObject resolutionSelector;
    public GameObject resolutionItemPrefab, resolutionItemContainer;
    public RectTransform resolutionContainerMask;
    private Image resolutionOptionSelectorImage;
    private float resolutionScrollOffset;
    private float resolutionScrollOffsetTarget;
    private float resolutionScrollOffsetVelocity;
    /// <summary>
    /// Selected resolution item's y in mask space, without scroll; UpdateResolutionScroll adds the
    /// current scroll offset to it.
    /// </summary>
    private float resolutionSelectorOffset;
    private int resolutionOptionSelected;

    private bool selectorFrameDelay;

    private Color colourOrange = new Color(1f, 138f / 255f, 35f / 255f, 1f);
    private Color colourBlue = new Color(35f / 255f, 194f / 255f, 1f, 1f);
    private Color colourWhite = new Color(238f / 255f, 238f / 255f, 238f / 255f, 1f);

    /// <summary>
    /// Screens and transitions of the map. The State setter has no side effects, so assigning a
    /// value only records it.
    /// </summary>
    public enum MapState { Off, Intro, Static, StaticToInteractive, Interactive, Options, Statistics, ScreenResolution, Credits, DeleteSaveConfirm, QuitConfirm, Reset }

    private MapState _mapState;

    /// <summary>
    /// Half the grid's width and height, subtracted in GetLocationForLevel so the grid is centred
    /// on the origin. UpdateLevelSelection also divides by them to scale the camera-like pan.
    /// </summary>
    private float xOffset; private float yOffset;

    private Player player;

    private RectTransform rectTransform;

    /// <summary>
    /// Set only through TurnOnAbilityToSelect.
    /// </summary>
    private bool selectActive = false;

    private void Start() {
        // Singleton guard: a second copy removes its whole scene object and stops before touching
        // any shared state.
        if (Instance) {
            Debug.LogError("TWO MapGenerator SITTING IN A TREE");
            MapGenerator.DestroyImmediate(wholeScene.gameObject);
            return;
        } else
            Instance = this;

        // Work around - if MapGenerator is run on its own, redirect to title_screen
        if (!EndOfLevelUIManager.Instance && !FrontEndMenuHandler.Instance && !Loader.Instance) {
            // A scene load takes effect on a later frame, so the map's parent object is destroyed
            // immediately to keep it from running in the meantime.
            SceneManager.LoadScene("title_screen");
            DestroyImmediate(transform.parent.gameObject);
            return;
        }

        // Turn everything on and off manually so no prefab re-load needed
        optionsBackground.gameObject.SetActive(true);
        optionsPanel.gameObject.SetActive(true);
        confirmPanel.gameObject.SetActive(true);
        statsPanel.gameObject.SetActive(true);
        creditsPanel.gameObject.SetActive(true);
        resolutionPanel.gameObject.SetActive(true);
        // The panels stay active but invisible, so fading them only needs their alpha changed.
        optionsBackground.alpha = 0;
        optionsPanel.alpha = 0;
        confirmPanel.alpha = 0;
        statsPanel.alpha = 0;
        creditsPanel.alpha = 0;
        resolutionPanel.alpha = 0;

        // Component references cached here are used by the selector, fade and offset methods, none
        // of which check for null.
        selectionImage = selectionObject.GetComponent<Image>();
        levelLoadImage = levelLoadObject.GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();

        optionSelectorImage = optionSelector.GetComponent<Image>();
        confirmOptionSelectorImage = confirmSelector.GetComponent<Image>();
        statOptionSelectorImage = statsSelector.GetComponent<Image>();
        creditOptionSelectorImage = creditsSelector.GetComponent<Image>();
        resolutionOptionSelectorImage = resolutionSelector.GetComponent<Image>();
        statContainerRectTransform = statItemContainer.GetComponent<RectTransform>();
        creditContainerRectTransform = creditContainer.GetComponent<RectTransform>();

        lockedPanelText = lockedPanel.GetComponent<Text>();

        // Particles stay paused until ParticlesFadeIn plays them.
        ParticlesOff();

        // Finds the largest stage and number. For example, numbers up to 5 and stages up to 4 give
        // xOffset = 4 * 1024 * 0.5 = 2048 and yOffset = 3 * 886 * 0.5 = 1329. These must be set
        // before the placement loop, which calls GetLocationForLevel.
        int maxNumber = 0; int maxStage = 0;
        foreach (LevelData level in GameGlobals.Instance.Levels) {
            maxStage = Mathf.Max(maxStage, level.Stage);
            maxNumber = Mathf.Max(maxNumber, level.Number);
        }
        xOffset = ((maxNumber - 1) * X_STEP) * 0.5f;
        yOffset = ((maxStage - 1) * Y_STEP) * 0.5f;
        foreach (LevelData level in GameGlobals.Instance.Levels) {
            GameObject circle = Instantiate(mapElementPrefab);
            // worldPositionStays false keeps the localPosition set next in the map's own space.
            circle.transform.SetParent(transform, false);
            circle.transform.localPosition = GetLocationForLevel(level.Stage, level.Number);
            FrontEndCircle script = circle.GetComponent<FrontEndCircle>();
            script.parentcanvas = glowCanvas;

            // The integer Random.Range excludes its upper bound, so colorType is 0 or 1.
            script.colorType = UnityEngine.Random.Range(0, 2);
            
            script.levelStage = level.Stage;
            script.levelNumber = level.Number;
            script.Setup();
            circles.Add(script);
            // Only the first level in the list passes the -99 check, so it becomes the initial
            // selection.
            if (selectionNumber == -99) {
                selectionNumber = level.Number;
                selectionStage = level.Stage;
            }
        }
        selectionObject.GetComponent<Canvas>().sortingOrder = 11;
        // Make everything clear
        foreach (CanvasGroup hud in allMapHUD) {
            if (hud != null)
                hud.alpha = 0f;
        }
        gradients.alpha = 0f;
        // A zero-length DOFade sets the alpha at once.
        selectionImage.DOFade(0f, 0f);
        levelLoadImage.DOFade(0f, 0f);

        // UI Prefabs
        alertPanelHUD.alpha = 0f;
        currentAlert = AlertMessages.None;

        // If loaded directly through FrontEndMenu scene, DO INTRO
        if (GameObject.Find("FrontEndMenu") != null)
            State = MapState.Intro;
        // Lets Loader know Start has finished its setup.
        if (Loader.Instance)
            Loader.Instance.MapGeneratorReady = true;
    }

    public MapState State { get { return _mapState; } set { _mapState = value; } }



    /// <summary>
    /// Returns -1 when no circle exists at those coordinates, 0 when the level is locked, 2 when it
    /// is unlocked but has no rank, and 1 when it is unlocked and ranked. The level is looked up
    /// only after a circle is found.
    /// </summary>
    private int GetWeight(int number, int stage) {
        if (GetCircle(number, stage) != null) {
            if (GameGlobals.Instance.GetLevel(stage, number).PlayerUnlocked) {
                if (GameGlobals.Instance.GetLevel(stage, number).Rank == LevelData.PlayerRank.None)
                    return 2; else
                    return 1;
            } else
                return 0;
        } else
            return -1;
    }

    /// <summary>
    /// Unlocks the up to six grid neighbours of the selected level, but only if that level has a
    /// rank. Returns true when at least one neighbour was newly unlocked.
    /// </summary>
    private bool CheckUnlocking() {
        // Counts the unlocks made so far. It is passed to each circle's Unlock, so every newly
        // opened circle gets the next index (0, 1, 2, ...).
        int timer = 0;
        int newLevelNumber = selectionNumber; int newLevelStage = selectionStage;
        if (GameGlobals.Instance.GetLevel(newLevelStage, newLevelNumber).Rank == LevelData.PlayerRank.None)
            return false;       // Don't unlock anything until preferred path is followed

        FrontEndCircle circle = GetCircle(newLevelNumber, newLevelStage);
        if (circle)
            circle.UpdateColour();
        // Neighbour offsets depend on row parity, because even stages are shifted by half a
        // column. For stage 3, number 2 the six cases give (3,1), (4,1), (4,2), (3,3), (2,2) and
        // (2,1). For stage 2, number 2 they give (2,1), (3,2), (3,3), (2,3), (1,3) and (1,2).
        for (int i = 0; i < 6; i++) {
            newLevelNumber = selectionNumber; newLevelStage = selectionStage;
            switch (i) {
                case 0:
                    newLevelNumber--;
                    break;
                case 1:
                    newLevelNumber = newLevelStage % 2 == 0 ? newLevelNumber : newLevelNumber - 1;
                    newLevelStage++;
                    break;
                case 2:
                    newLevelNumber = newLevelStage % 2 == 0 ? newLevelNumber + 1 : newLevelNumber;
                    newLevelStage++;
                    break;
                case 3:
                    newLevelNumber++;
                    break;
                case 4:
                    newLevelNumber = newLevelStage % 2 == 0 ? newLevelNumber + 1 : newLevelNumber;
                    newLevelStage--;
                    break;
                case 5:
                    newLevelNumber = newLevelStage % 2 == 0 ? newLevelNumber : newLevelNumber - 1;
                    newLevelStage--;
                    break;
            }

            circle = GetCircle(newLevelNumber, newLevelStage);
            // GetCircle returns null outside the grid, so off-map neighbours are skipped and
            // GetLevel is never asked about them. Neighbours that are already unlocked are not
            // counted.
            if (circle && !GameGlobals.Instance.GetLevel(newLevelStage, newLevelNumber).PlayerUnlocked) {
                GameGlobals.Instance.GetLevel(newLevelStage, newLevelNumber).PlayerUnlocked = true;
                circle.Unlock(timer);
                lastUnlockNumber = newLevelNumber;
                lastUnlockStage = newLevelStage;
                if (timer == 0) {
                    nextSelectNumber = newLevelNumber;
                    nextSelectStage = newLevelStage;
                } else {
                    if (UnityEngine.Random.Range(0, 2) == 0) {
                        nextSelectNumber = newLevelNumber;
                        nextSelectStage = newLevelStage;
                    }
                }
                timer++;
            }
        }
        if (timer > 0)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Acts only for the coordinates CheckUnlocking recorded last, so the selection moves once,
    /// after the final unlock.
    /// </summary>
    public void LevelUnlockFinished(int stage, int number) {        
        if (lastUnlockNumber == number && lastUnlockStage == stage) {
            UpdateLevelSelection(nextSelectNumber, nextSelectStage);
            unlockingFinished = true;
        }
    }

    public void LoadLevel() {
        // A FileName containing NO_LEVEL marks a level with no scene. Instead of loading it, the
        // level gets its target time as the player's time and the map goes back to
        // StaticToInteractive.
        string levelName = GameGlobals.Instance.GetLevel(selectionStage, selectionNumber).FileName;
        Debug.Log("starting load of level " + selectionStage + "x" + selectionNumber + " " + levelName);
        if (!levelName.Contains("NO_LEVEL")) {
            AudioHandler.Instance.UIStopPlayListControllerForFirstLevelTransition();
            SceneManager.LoadScene(levelName);
            State = MapState.Reset;
        } else {
            State = MapState.Reset;
            GameGlobals.Instance.GetLevel(selectionStage, selectionNumber).PlayerTime = GameGlobals.Instance.GetLevel(selectionStage, selectionNumber).TargetTimeS;
            State = MapState.StaticToInteractive;
        }
    }

    public void UpdateSaveForFirstInteraction() {
        foreach (FrontEndCircle circle in circles) {
            circle.UpdateForFirstInteraction();
        }
    }

    private void TurnOnAbilityToSelect() {
        selectActive = true;
    }

    private void UpdateLevelSelection(int levelNumber, int levelStage, bool audio = true) {
        selectionNumber = levelNumber;
        selectionStage = levelStage;
        selectionObject.transform.localPosition = GetLocationForLevel(selectionStage, selectionNumber);

        // Pans the map against the selection, scaled so a cell at the grid's edge (x equal to
        // xOffset) gives -150 and the top row gives -100. The particle parent follows at 1/40 of
        // that plus a fixed base: moveX -150 becomes -150 / 40 - 0.5 = -4.25.
        float moveX = ((selectionObject.transform.localPosition.x) / xOffset) * -150f;
        float moveY = ((selectionObject.transform.localPosition.y) / yOffset) * -100f;
        transform.DOLocalMove(new Vector3(moveX, moveY, transform.localPosition.z), 1f).SetEase(Ease.OutCubic);
        moveX = (moveX / 40f) + -0.5f;
        moveY = (moveY / 40f) + 14.5f;
        particleParent.DOLocalMove(new Vector3(moveX, moveY, particleParent.localPosition.z), 1f).SetEase(Ease.OutCubic);
        UpdateUI();
        // The audio flag lets a caller move the selection without the move sound.
        if (audio) AudioHandler.Instance.UIMove();

    }

    private void FadeInInfo() {
        // If the selection points at no level, it falls back to the first level in the list and
        // rewrites the selection to match.
        LevelData thisLevel = GameGlobals.Instance.GetLevel(selectionStage, selectionNumber);
        if (thisLevel == null) {
            thisLevel = GameGlobals.Instance.Levels[0];
            selectionStage = thisLevel.Stage;
            selectionNumber = thisLevel.Number;
        }

        selectionCompletes = thisLevel.PlayerCompletes;

        // The demo limit locks any level never completed, whatever its unlock flag. This branch
        // leaves the level image and texts as they were.
        if (GameGlobals.Instance.DemoLimit() && selectionCompletes == 0) {
            lockedPanel.SetActive(true);
            timesPanel.SetActive(false);
            selectionLocked = true;
            lockedPanelText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_DEMO_HEADER") + "\n\n" + I2.Loc.LocalizationManager.GetTermTranslation("UI_DEMO1");
            lockedPanelText.text += "\n\n" + I2.Loc.LocalizationManager.GetTermTranslation("UI_DEMO3");
        } else {
            if (thisLevel.PlayerUnlocked) {
                selectionLocked = false;
                lockedPanel.SetActive(false);
                timesPanel.SetActive(true);
            } else {
                selectionLocked = true;
                lockedPanel.SetActive(true);
                timesPanel.SetActive(false);
                lockedPanelText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_LOCKED");
            }

            // The level preview is shown only once the level has been completed at least once.
            if (thisLevel.PlayerCompletes > 0)
                levelImage.UpdateImage(selectionStage, selectionNumber);
            else
                levelImage.SwitchOff();
            if (thisLevel.FileName.Contains("NO_LEVEL")) {
                levelName.text = "NO LEVEL";
                timeGoals.text = "Dev build\ndoesn't\ncontain";
                playerBest.text = "this level";
            } else {
                levelName.text = thisLevel.FormattedLevelString;
                timeGoals.text = thisLevel.TargetTimesString;
                playerBest.text = thisLevel.PlayerTimeRankString;
                // Ranks S, A, B and U use rankIcons 0 to 3, so the array needs at least four
                // sprites; no rank hides the icon.
                switch (thisLevel.Rank) {
                    case LevelData.PlayerRank.S:
                        playerBestIcon.sprite = rankIcons[0];
                        playerBestIcon.enabled = true;
                        break;
                    case LevelData.PlayerRank.A:
                        playerBestIcon.sprite = rankIcons[1];
                        playerBestIcon.enabled = true;
                        break;
                    case LevelData.PlayerRank.B:
                        playerBestIcon.sprite = rankIcons[2];
                        playerBestIcon.enabled = true;
                        break;
                    case LevelData.PlayerRank.U:
                        playerBestIcon.sprite = rankIcons[3];
                        playerBestIcon.enabled = true;
                        break;
                    case LevelData.PlayerRank.None:
                        playerBestIcon.enabled = false;
                        break;
                }
            }
        }
        
        infoPanelHUD.DOFade(1f, 0.25f);        
    }

    /// <summary>
    /// Linear search through circles; returns null when no circle has both coordinates.
    /// </summary>
    private FrontEndCircle GetCircle(int levelNumber, int levelStage) {
        foreach (FrontEndCircle thisCircle in circles) {
            if (thisCircle.levelNumber == levelNumber && thisCircle.levelStage == levelStage)
                return thisCircle;
        }
        return null;
    }

    private Vector3 GetLocationForLevel(int stage, int number) {        
        // Worked example with xOffset 2048 and yOffset 1329: stage 2, number 1 gives x = 0 + 512 -
        // 2048 = -1536 and y = 886 - 1329 = -443. Stage 1 cells get no half-step shift.
        return new Vector3(((number - 1) * X_STEP) + (((stage - 1) % 2) == 0 ? 0 : X_STEP * 0.5f) - xOffset, ((stage - 1) * Y_STEP) - yOffset, 0f);
    }

    private void PlaceOptionSelector() {
        RectTransform optionSelectorParentRect = options[optionSelected].GetComponent<RectTransform>();
        float localY = optionSelectorParentRect.localPosition.y;
        float optionHeight = optionSelectorParentRect.sizeDelta.y;
        float heightOffset = (optionHeight) * 0.5f;
        // Puts the selector at the option's local y, moved down by half the option's height.
        optionSelector.transform.localPosition = new Vector3(optionSelector.transform.localPosition.x, localY - heightOffset, 0f);
        // Kills any tween still running on the selector image, so it cannot overwrite the colour
        // set below.
        optionSelectorImage.DOKill();
        if (optionSelectorBlue) {
            optionSelectorImage.color = colourBlue;
        } else {
            optionSelectorImage.color = colourOrange;
        }

        Debug.Log("optionSelected: " + optionSelected);
    }

    private void MoveOptionSelector(bool up) {
        int move = 1;
        if (up)
            move = -1;
        int oldOption = optionSelected;
        // Clamped, so at either end the index stays put and no sound plays. Inactive options, such
        // as hidden googly eyes, are skipped by recursing in the same direction.
        optionSelected = Mathf.Clamp(optionSelected + move, 0, options.Length - 1);
        if (!options[optionSelected].activeSelf)
            MoveOptionSelector(up);
        else if (optionSelected != oldOption) {
            optionSelectorBlue = !optionSelectorBlue;
            PlaceOptionSelector();
            AudioHandler.Instance.UIMove();
        }
    }

    /// <summary>
    /// Changes the highlighted option left (up false) or right (up true). Only RenderMode,
    /// GooglyEyes, the two volumes and Language respond; every other option returns false without
    /// any change.
    /// </summary>
    private bool AlterOptionValue (bool up) {
        bool success = false;
        int move = -1;
        if (up)
            move = 1;
        switch ((OptionSelection)optionSelected) {
            case OptionSelection.RenderMode:
                // Render modes wrap around over five values: 4 + 1 becomes 0 and 0 - 1 becomes 4.
                int renderMode = (int)Save.RenderMode + move;
                if (renderMode < 0)
                    renderMode = 4;
                else if (renderMode >= 5)
                    renderMode = 0;
                Save.RenderMode = (RenderEffects.RenderEffect)renderMode;
                success = true;
                break;
            case OptionSelection.GooglyEyes:
                if (up)
                    Save.GooglyEyes = true;
                else
                    Save.GooglyEyes = false;
                AudioHandler.Instance.UISelect();
                success = true;
                break;
            case OptionSelection.SFXVolume:
                // Volumes move one step at a time within 0 to 10, and the new value is applied to
                // the audio straight away.
                Save.SFXVolume = Mathf.Clamp(Save.SFXVolume + move, 0f, 10f);
                AudioHandler.Instance.SetSFXVolume();
                AudioHandler.Instance.UIMove();
                success = true;
                break;
            case OptionSelection.MusicVolume:
                Save.MusicVolume = Mathf.Clamp(Save.MusicVolume + move, 0f, 10f);
                AudioHandler.Instance.SetMusicVolume();
                AudioHandler.Instance.UIMove();
                success = true;
                break;
            case OptionSelection.Language:
                // After a language change the button legend and the stat ticker are refreshed as
                // well as the option labels.
                GameGlobals.Instance.CycleLanguage(up);
                AudioHandler.Instance.UIMove();
                UpdateOptionButtonLegend();
                StatManager.Instance.SwitchOnTicker();
                success = true;
                break;
        }
        // On any change the option is re-selected and every label rebuilt, so the shown values
        // match the saved ones.
        if (success) {
            SelectOption(false);
            UpdateOptionText();
        }
        return success;
    }

    private void UpdateOptionText() {
        renderModeText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_RENDER") + " : ";
        switch (Save.RenderMode) {
            case RenderEffects.RenderEffect.RE_none:
                renderModeText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_RENDER_NONE");
                break;
            case RenderEffects.RenderEffect.RE_greyscale:
                renderModeText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_RENDER_GREY");
                break;
            case RenderEffects.RenderEffect.RE_invert:
                renderModeText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_RENDER_INVERT");
                break;
            case RenderEffects.RenderEffect.RE_chromatic:
                renderModeText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_RENDER_CHROMATIC");
                break;
            case RenderEffects.RenderEffect.RE_pixel:
                renderModeText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_RENDER_PIXEL");
                break;
        }

        // The googly eyes line is hidden until unlocked, which makes MoveOptionSelector skip it;
        // its text is still rebuilt.
        if (Save.GooglyEyesUnlocked)
            googlyEyesText.gameObject.SetActive(true);
        else
            googlyEyesText.gameObject.SetActive(false);

        googlyEyesText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_EYES") + " : ";
        if (Save.GooglyEyes)
            googlyEyesText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_ON");
        else
            googlyEyesText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_OFF");

        sfxVolumeText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_SFX") + " : ";
        // A non-zero volume shows as its number, for example "7"; zero shows the localized "off"
        // term.
        if (Save.SFXVolume != 0f)
            sfxVolumeText.text += Save.SFXVolume;
        else
            sfxVolumeText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_OFF");

        musicVolumeText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_MUSIC") + " : ";
        if (Save.MusicVolume != 0f)
            musicVolumeText.text += Save.MusicVolume;
        else
            musicVolumeText.text += I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_OFF");

        languageText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_OPT_LANGUAGE") + " : " + I2.Loc.LocalizationManager.GetTermTranslation("UI_CURRENTLANGUAGE");
    }

    private void PlaceConfirmSelector() {
        RectTransform optionSelectorParentRect = confirmOptions[confirmOptionSelected].GetComponent<RectTransform>();
        float localY = optionSelectorParentRect.localPosition.y;
        float optionHeight = optionSelectorParentRect.sizeDelta.y;
        float heightOffset = (optionHeight) * 0.5f;
        confirmSelector.transform.localPosition = new Vector3(confirmSelector.transform.localPosition.x, localY - heightOffset, 0f);
        confirmOptionSelectorImage.DOKill();
        if (confirmOptionSelected == 0) {
            confirmOptionSelectorImage.color = colourBlue;
        } else {
            confirmOptionSelectorImage.color = colourOrange;
        }
        Debug.Log("confirmOptionSelected: " + confirmOptionSelected);
    }

    private void MoveConfirmSelector(bool up) {
        int move = 1;
        if (up)
            move = -1;
        int oldOption = confirmOptionSelected;
        confirmOptionSelected = Mathf.Clamp(confirmOptionSelected + move, 0, confirmOptions.Length - 1);
        // Always re-placed, but the move sound plays only if the clamped index actually changed.
        PlaceConfirmSelector();
        if (confirmOptionSelected != oldOption)
            AudioHandler.Instance.UIMove();
    }

    private void DoGameQuit() {
        Debug.Log("DoGameQuit");
        // State becomes Off at once, while the application quits only when the 1-second fade
        // completes.
        wholeScene.DOFade(0f, 1f).OnComplete(ActuallyQuit);
        ParticlesFadeOut();
        AudioHandler.Instance.CueMusicStop();
        State = MapState.Off;
    }

    private void ActuallyQuit() {
        Application.Quit();
    }

    private void DoDeleteSave() {
        // The first level's coordinates are written as the last played level after the save is
        // deleted, and Prefs.SaveNow flushes them before the fade begins.
        Save.DeleteSave();
        selectionNumber = GameGlobals.Instance.Levels[0].Number;
        selectionStage = GameGlobals.Instance.Levels[0].Stage;
        Save.LastPlayedLevelNumber = selectionNumber;
        Save.LastPlayedLevelStage = selectionStage;
        Prefs.SaveNow();
        State = MapState.Off;
        // ReloadGame runs only when the 1-second fade finishes.
        wholeScene.DOFade(0f, 1f).OnComplete(ReloadGame);
        ParticlesFadeOut();
        AudioHandler.Instance.CueMusicStop();
    }

    private void ReloadGame() {
        // Clears the global data and the prefs object, destroys this map's parent and starts over
        // from the loader scene.
        GameGlobals.Instance.Delete();
        Prefs.DeleteObject();
        DestroyImmediate(transform.parent.gameObject);
        SceneManager.LoadScene("loader");
    }

    private void BuildStatList() {
        // DestroyImmediate makes childCount drop on every pass. Destroy only takes effect at the
        // end of the frame, so this loop would never end with it.
        while (statItemContainer.transform.childCount > 0)
            DestroyImmediate(statItemContainer.transform.GetChild(0).gameObject);
        // Adds a row for each Stats value below MAX that StatManager says should be shown, then
        // scrolls back to the top.
        for (int i = 0; i < (int)StatManager.Stats.MAX; i++) {
            StatManager.Stats statEnum = (StatManager.Stats)i;
            if (StatManager.Instance.StatShouldBeShown(statEnum)) {
                GameObject statClone = Instantiate(statItemPrefab);
                statClone.transform.SetParent(statItemContainer.transform, false);
                statClone.GetComponent<MapStatItem>().SetValues(statEnum);
            }
        }
        statScrollOffsetTarget = 0f;
        statScrollOffset = 0f;
    }

    private void PlaceStatSelector() {
        RectTransform optionSelectorParentRect = statsOptions[statOptionSelected].GetComponent<RectTransform>();
        float localY = optionSelectorParentRect.localPosition.y;
        float optionHeight = optionSelectorParentRect.sizeDelta.y;
        float heightOffset = (optionHeight) * 0.5f;
        statsSelector.transform.localPosition = new Vector3(statsSelector.transform.localPosition.x, localY - heightOffset, 0f);
        statOptionSelectorImage.DOKill();
        if (statOptionSelected == 0) {
            statOptionSelectorImage.color = colourBlue;
        } else {
            statOptionSelectorImage.color = colourOrange;
        }
        Debug.Log("statOptionSelected: " + statOptionSelected);
    }

    private void UpdateStatsScroll() {
        // Must be called every frame for the list to ease toward its target.
        statScrollOffset = Mathf.SmoothDamp(statScrollOffset, statScrollOffsetTarget, ref statScrollVelocity, SCROLL_SMOOTH_TIME);
        statItemContainer.transform.localPosition = new Vector3(statItemContainer.transform.localPosition.x, statScrollOffset, 0f);
    }

    private void MoveStatList (bool up) {
        float move = -SMOOTH_SCROLL_SPEED;
        if (up)
            move = SMOOTH_SCROLL_SPEED;
        // Up lowers the target and down raises it by 6 per call. The range runs from 0 to the
        // content height minus the mask height: content 900 high in a 600 mask gives 0 to 300.
        statScrollOffsetTarget = Mathf.Clamp(statScrollOffsetTarget - move, 0, statContainerRectTransform.rect.height - statItemContainerMask.rect.height);
    }

    private void BuildResolutionList() {
        // Builds the list only while the array holds just the one item set up in the scene; after
        // that it has 2n + 1 entries and later calls only reset the scroll.
        if (resolutionOptions.Length == 1) {
            GameObject fullscreenObj = resolutionOptions[0];
            Resolution[] resolutions = Screen.resolutions;
            resolutionOptions = new GameObject[resolutions.Length * 2 + 1];
            int count = 0;
            // Walks Screen.resolutions from the last entry down and adds two items per resolution,
            // one set up with true and one with false. The scene item goes last: 3 resolutions
            // give clones at indexes 0 to 5 and the scene item at 6.
            for (int i = resolutions.Length - 1; i >= 0; i--) {
                Resolution resolution = resolutions[i];
                GameObject clone = Instantiate(resolutionItemPrefab);
                clone.transform.SetParent(resolutionItemContainer.transform, false);
                clone.GetComponent<MapResolutionItem>().SetValues(resolution, true);
                resolutionOptions[count++] = clone;

                clone = Instantiate(resolutionItemPrefab);
                clone.transform.SetParent(resolutionItemContainer.transform, false);
                clone.GetComponent<MapResolutionItem>().SetValues(resolution, false);
                resolutionOptions[count++] = clone;
            }
            fullscreenObj.transform.SetParent(resolutionItemContainer.transform, false);
            resolutionOptions[count] = fullscreenObj;
        }
        resolutionScrollOffsetTarget = 0f;
        resolutionSelectorOffset = 0f;
        resolutionScrollOffset = 0f;
    }

    private void PlaceResolutionSelector() {
        RectTransform resItemRect = resolutionOptions[resolutionOptionSelected].GetComponent<RectTransform>();
        float optionHeight = resItemRect.sizeDelta.y;
        float heightOffset = (resItemRect.sizeDelta.y) * 0.5f;
        float localY = resItemRect.localPosition.y - heightOffset;
        float containerLocalY = resolutionContainerMask.localPosition.y;
        // Scrolls one item height per call to keep the selection inside the mask. With items 40
        // high in a 400 mask, an item at localY -430 and target 0 gives -430 < -400, so the target
        // becomes 40. That is enough for moves of one item at a time.
        if (localY + resolutionScrollOffsetTarget > -heightOffset) {
            resolutionScrollOffsetTarget -= optionHeight;
        } else if (localY + resolutionScrollOffsetTarget < -resolutionContainerMask.rect.height) {
            resolutionScrollOffsetTarget += optionHeight;
        }
        // Stored without the scroll; UpdateResolutionScroll adds the eased offset, so the selector
        // moves with the list.
        resolutionSelectorOffset = localY + containerLocalY;
        resolutionOptionSelectorImage.DOKill();
        if (optionSelectorBlue) {
            resolutionOptionSelectorImage.color = colourBlue;
        } else {
            resolutionOptionSelectorImage.color = colourOrange;
        }
        Debug.Log("resolutionOptionSelected: " + resolutionOptionSelected);
    }

    private void UpdateResolutionScroll() {
        resolutionScrollOffset = Mathf.SmoothDamp(resolutionScrollOffset, resolutionScrollOffsetTarget, ref resolutionScrollOffsetVelocity, SCROLL_SMOOTH_TIME);
        // The selector and the container share one eased offset, so they scroll together.
        resolutionSelector.transform.localPosition = new Vector3(resolutionSelector.transform.localPosition.x, resolutionSelectorOffset + resolutionScrollOffset, 0f);
        resolutionItemContainer.transform.localPosition = new Vector3(resolutionItemContainer.transform.localPosition.x, resolutionScrollOffset, 0f);
    }

    private void MoveResolutionSelector(bool up) {
        int move = 1;
        if (up)
            move = -1;
        int oldOption = resolutionOptionSelected;
        resolutionOptionSelected = Mathf.Clamp(resolutionOptionSelected + move, 0, resolutionOptions.Length - 1);
        // Inactive items are skipped by recursing in the same direction. Like the options
        // selector, this flips the shared colour flag on each real move.
        if (!resolutionOptions[resolutionOptionSelected].activeSelf)
            MoveResolutionSelector(up);
        else if (resolutionOptionSelected != oldOption) {
            optionSelectorBlue = !optionSelectorBlue;
            PlaceResolutionSelector();
            AudioHandler.Instance.UIMove();
        }
    }

    private void CycleMonitors() {
        // The stored index starts at 0 when the key is missing. It wraps once it reaches the
        // display count: with 2 displays, 1 becomes 0.
        int monitorNumber = PlayerPrefs.GetInt("UnitySelectMonitor");
        monitorNumber++;
        if (monitorNumber >= Display.displays.Length)
            monitorNumber = 0;
        PlayerPrefs.SetInt("UnitySelectMonitor", monitorNumber);
        // Re-applies the current resolution and fullscreen mode after the monitor choice changes.
        Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen);
    }

    private void PlaceCreditsSelector() {
        RectTransform optionSelectorParentRect = creditsOptions[creditOptionSelected].GetComponent<RectTransform>();
        float localY = optionSelectorParentRect.localPosition.y;
        float optionHeight = optionSelectorParentRect.sizeDelta.y;
        float heightOffset = (optionHeight) * 0.5f;
        creditsSelector.transform.localPosition = new Vector3(creditsSelector.transform.localPosition.x, localY - heightOffset, 0f);
        creditOptionSelectorImage.DOKill();
        if (creditOptionSelected == 0) {
            creditOptionSelectorImage.color = colourBlue;
        } else {
            creditOptionSelectorImage.color = colourOrange;
        }
        Debug.Log("creditOptionSelected: " + creditOptionSelected);
        // Placing the selector also returns the credits to the top and restarts the idle timer.
        creditScrollOffsetTarget = 0f;
        creditScrollOffset = 0f;
        creditInteractTimer = 0f;
    }

    private void UpdateCreditScroll() {
        creditInteractTimer += Time.deltaTime;
        // After 2 idle seconds, each call adds 0.6 to the target, so the automatic scroll speed
        // depends on frame rate. Automatic moves do not reset the timer, so the scroll continues
        // until a manual move.
        if (creditInteractTimer > 2f)
            MoveCredits(false, true);
        creditScrollOffset = Mathf.SmoothDamp(creditScrollOffset, creditScrollOffsetTarget, ref creditScrollVelocity, SCROLL_SMOOTH_TIME);
        creditContainer.transform.localPosition = new Vector3(creditContainer.transform.localPosition.x, creditScrollOffset, 0f);
    }

    private void MoveCredits(bool up, bool automated) {
        float move = -SMOOTH_SCROLL_SPEED;
        if (up)
            move = SMOOTH_SCROLL_SPEED;
        // Manual scrolling resets the idle timer; automatic scrolling uses a tenth of the step.
        if (automated)
            move *= 0.1f;
        else
            creditInteractTimer = 0f;
        creditScrollOffsetTarget = Mathf.Clamp(creditScrollOffsetTarget - move, 0, creditContainerRectTransform.rect.height - creditContainerMask.rect.height);
    }

    private void CheckAlert() {
        // A pending alert stays pending, so GameGlobals is asked for a new one only when none is
        // held.
        if (currentAlert == AlertMessages.None)
            currentAlert = GameGlobals.Instance.GetAlertMessages();
        if (currentAlert != AlertMessages.None) {
            switch (currentAlert) {
                case AlertMessages.GooglyEyes:
                    alertPanelText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_ALERT_EYES");
                    break;
                case AlertMessages.AllCompleted:
                    alertPanelText.text = I2.Loc.LocalizationManager.GetTermTranslation("UI_ALERT_COMPLETE");
                    break;
            }
            // Fades the panel in over 1 second after a 3-second delay; AlertActive then marks the
            // alert seen.
            alertPanelHUD.DOFade(1f, 1f).SetDelay(3f).OnComplete(AlertActive);
            AudioHandler.Instance.UIReward();
        } else {
            alertPanelText.text = string.Empty;
            alertPanelHUD.alpha = 0f;
        }
    }

    private void AlertActive() {
        GameGlobals.Instance.AlertSeen(currentAlert);

        // The panel stays visible for 14 seconds and then fades out over 1 second. currentAlert
        // keeps its value here, so CheckAlert shows the same alert again.
        alertPanelHUD.DOFade(0f, 1f).SetDelay(14f);
    }

    private void ParticlesFadeOut() {
        foreach (ParticleSystemRenderer obj in particleRenderers) {
            // Each renderer's fade calls ParticlesOff when it completes, so the systems are paused
            // once per renderer.
            obj.material.DOFade(0f, 1f).OnComplete(ParticlesOff);
        }
    }

    private void ParticlesOff() {
        foreach (ParticleSystem obj in particles) {
            obj.Pause();
        }
    }

    private void ParticlesFadeIn() {
        foreach (ParticleSystemRenderer obj in particleRenderers) {
            // Starts from fully transparent so the fade-in, delayed by 1 second, is seen from
            // zero.
            obj.material.SetColor("_Color", Color.clear);
            obj.material.DOFade(1f, 1f).SetDelay(1f);
        }
        foreach (ParticleSystem obj in particles) {
            // When FrontEndMenuHandler exists, 70 particles are emitted at once so the field looks
            // full immediately; Play then resumes the systems ParticlesOff paused.
            if (FrontEndMenuHandler.Instance)
                obj.Emit(70);
            obj.Play();
        }
    }

    /// <summary>
    /// Passes straight through to the RectTransform cached in Start, so it works only after Start
    /// has run.
    /// </summary>
    Vector2 offsetMin {
        get {
            return this.rectTransform.offsetMin;
        }
        set {
            this.rectTransform.offsetMin = value;
        }
    }

    Vector2 offsetMax {
        get {
            return this.rectTransform.offsetMax;
        }
        set {
            this.rectTransform.offsetMax = value;
        }
    }
}
