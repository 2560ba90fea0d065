/*
 * Drives the title screen. Start fills _levels with level entries and makes every assigned canvas
 * group fully transparent. Update calls ShowMain on the first Space press and saves a screenshot
 * when T or Y is pressed. GetLocationForLevel turns a stage and number into a position on a grid
 * in which every second stage is shifted half a step.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public partial class logo : MonoBehaviour {
    /// <summary>
    /// Name given to list entries that carry no level name; every such entry in Start uses 30 as
    /// its float value.
    /// </summary>
    public const string NO_LEVEL = "NO_LEVEL";

    public bool doFadeOut;

    public CanvasGroup logos;
    CanvasGroup me;

    public CanvasGroup title;
    public CanvasGroup press;

    public CanvasGroup otherLogos;

    public CanvasGroup teal;
    public CanvasGroup orange;

    public CanvasGroup tealglow;
    public CanvasGroup orangeglow;

    public GameObject mapGenerator;

    public Color[] circleColours;
    public bool reloadColours = false;
    public float noiseMin = -0.05f;
    public float noiseMax = 0.05f;

    public CanvasGroup wholeScene;

    public GameObject mapElementPrefab;
    public Canvas glowCanvas;

    public CanvasGroup gradients;

    public CanvasGroup[] allMapHUD;

    /// <summary>
    /// Subtracted from every position GetLocationForLevel returns; both start at 0, so stage 1,
    /// number 1 maps to the origin.
    /// </summary>
    float xOffset = 0f;
    float yOffset = 0f;

    /// <summary>
    /// Set on the first Space press so ShowMain runs once, however often Space is pressed later.
    /// </summary>
    bool triggeredLogo;

    List<LevelData> _levels = new List<LevelData>();

    /// <summary>
    /// Horizontal and vertical spacing between grid cells in GetLocationForLevel.
    /// </summary>
    public const float X_STEP = 1024f;
    public const float Y_STEP = 886f;

	// Use this for initialization
	void Start () {
        me = GetComponent<CanvasGroup>();
       
        // Each entry gets a name or NO_LEVEL, two integers and a float. Entries are added grouped
        // by the first integer, but this first one has 2 while the rest of its group have 1, so
        // code that walks _levels in order meets it before the other entries with 2.
        _levels.Add(new LevelData("tutorial_1", 2, 1, 3.5f, 0f, 0f));
        _levels.Add(new LevelData("tutorial_2", 1, 2, 4.5f, 0f, 0f));
        _levels.Add(new LevelData("tutorial_3", 1, 3, 10f, 0f, 0f));
        _levels.Add(new LevelData("vert_split", 1, 4, 6.5f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 1, 7, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 1, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 1, 13, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 1, 14, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 1, 15, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 1, 18, 30f, 0f, 0f));

        _levels.Add(new LevelData("spikes", 2, 3, 5f, 0f, 0f));
        _levels.Add(new LevelData("first_challenge", 2, 4, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 2, 7, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_test", 2, 8, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_16", 2, 9, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 2, 11, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 2, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 2, 13, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 2, 17, 30f, 0f, 0f));

        _levels.Add(new LevelData("crossover_1", 3, 4, 25f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 3, 7, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_8", 3, 8, 15f, 0f, 0f));
        _levels.Add(new LevelData("level_12", 3, 9, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 3, 10, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 3, 11, 30f, 0f, 0f));
        _levels.Add(new LevelData("spikes_movers", 3, 12, 15f, 0f, 0f));
        _levels.Add(new LevelData("2towers", 3, 13, 11f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 3, 16, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 3, 17, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 3, 18, 30f, 0f, 0f));

        _levels.Add(new LevelData(NO_LEVEL, 4, 2, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 4, 3, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_3", 4, 4, 10f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 4, 6, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_9", 4, 8, 15f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 4, 9, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_14", 4, 10, 30f, 0f, 0f));
        _levels.Add(new LevelData("rotators", 4, 11, 20f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 4, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 4, 15, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 4, 16, 30f, 0f, 0f));
        _levels.Add(new LevelData("multiples", 4, 17, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 4, 18, 30f, 0f, 0f));

        _levels.Add(new LevelData("level_10", 5, 1, 17f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 2, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 3, 30f, 0f, 0f));
        _levels.Add(new LevelData("crossover", 5, 4, 15f, 0f, 0f));
        _levels.Add(new LevelData("collectibles", 5, 5, 12f, 0f, 0f));
        _levels.Add(new LevelData("guns", 5, 6, 11f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 7, 30f, 0f, 0f));
        _levels.Add(new LevelData("arrows", 5, 9, 15f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 13, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 15, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 18, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 5, 19, 30f, 0f, 0f));

        _levels.Add(new LevelData("oldschool", 6, 1, 10f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 2, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_4", 6, 5, 6f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 6, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 7, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 8, 30f, 0f, 0f));
        _levels.Add(new LevelData("2towers_0", 6, 9, 20f, 0f, 0f));
        _levels.Add(new LevelData("teleporter", 6, 12, 6f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 13, 30f, 0f, 0f));
        _levels.Add(new LevelData("multiples_0", 6, 14, 12f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 15, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 16, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 17, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 6, 18, 30f, 0f, 0f));

        _levels.Add(new LevelData("collectibles_alt", 7, 3, 15f, 0f, 0f));
        _levels.Add(new LevelData("towers", 7, 4, 15f, 0f, 0f));
        _levels.Add(new LevelData("level_6", 7, 5, 10f, 0f, 0f));
        _levels.Add(new LevelData("crossover_2", 7, 7, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_1", 7, 8, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_13", 7, 9, 20f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 7, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 7, 13, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 7, 14, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 7, 16, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 7, 17, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 7, 18, 30f, 0f, 0f));

        _levels.Add(new LevelData("garden_maze", 8, 2, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 8, 3, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_7", 8, 4, 9f, 0f, 0f));
        _levels.Add(new LevelData("level_15", 8, 7, 30f, 0f, 0f));
        _levels.Add(new LevelData("level_11", 8, 8, 20f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 8, 10, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 8, 11, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 8, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 8, 13, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 8, 15, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 8, 16, 30f, 0f, 0f));

        _levels.Add(new LevelData("level_5", 9, 4, 10f, 0f, 0f));
        _levels.Add(new LevelData("level_2", 9, 5, 20f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 9, 11, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 9, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 10, 11, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 10, 12, 30f, 0f, 0f));
        _levels.Add(new LevelData(NO_LEVEL, 11, 12, 30f, 0f, 0f));
       
        // Only otherLogos is checked before use; the other groups are used directly, so each must
        // be assigned, or Start throws at that line and the assignments after it do not run.
        logos.alpha = 0f;
        title.alpha = 0f;
        press.alpha = 0f;
        teal.alpha = 0f;
        orange.alpha = 0f;
        tealglow.alpha = 0f;
        orangeglow.alpha = 0f;
        if(otherLogos) {
            otherLogos.alpha = 0f;
        }
        gradients.alpha = 0f;
        wholeScene.alpha = 0f;

    }

    /// <summary>
    /// Plays the title sound through the shared AudioHandler instance.
    /// </summary>
    void TitleNoise() {
        AudioHandler.Instance.UITitle();
    }

    /// <summary>
    /// Plays the title wub sound through the same AudioHandler instance.
    /// </summary>
    void BallWub() {
        AudioHandler.Instance.UITitleWub();
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.Space)) {
            if(triggeredLogo == false) {
                triggeredLogo = true;
                ShowMain();
            }
        }
        // 0 means no capture this frame, T asks for scale 1 and Y for scale 2. Y is checked
        // second, so pressing both keys in the same frame captures at scale 2.
        int screenshotScale = 0;
        if(Input.GetKeyDown(KeyCode.T)) {
            screenshotScale = 1;
        }
        if(Input.GetKeyDown(KeyCode.Y)) {
            screenshotScale = 2;
        }

        if(screenshotScale > 0) {
            // The number comes from Save and is written back incremented after the capture
            // request, so successive screenshots get increasing numbers even when taken within the
            // same second.
            int screenshotNum = Save.GetScreenShot();
            string screenshotFile = "Screenshots/Screenshot_" + System.DateTime.Now.ToString("yyyy-M-dd--HH-mm-ss") + "_" + screenshotNum + ".png";
            // The second argument multiplies the capture resolution, so scale 2 gives an image
            // twice the screen width and height.
            Application.CaptureScreenshot(screenshotFile, screenshotScale);
            Debug.Log("Saved screenshot: " + screenshotFile + " (x" + screenshotScale + ")");

            Save.SetScreenShot(screenshotNum + 1);
        }
	}

    /// <summary>
    /// Number sets the column at X_STEP apart and stage sets the row at Y_STEP apart. Stages where
    /// (stage - 1) is odd (2, 4, ...) shift right by 512. Example with zero offsets: stage 2,
    /// number 3 gives x = 2 * 1024 + 512 = 2560 and y = 1 * 886 = 886, while stage 1, number 1
    /// gives the origin. For stage 0, (stage - 1) % 2 is -1 in C#, so it also gets the shift.
    /// </summary>
    Vector3 GetLocationForLevel(int stage, int number) {
        return new Vector3((number - 1) * X_STEP + ((stage - 1) % 2 == 0 ? 0f : 512f) - xOffset, 
                           (stage - 1) * Y_STEP - yOffset, 
                           0f);
    }
}
