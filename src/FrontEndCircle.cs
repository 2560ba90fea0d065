/*
 * Colours a level's circle on the title map by that level's state: locked, unlocked or completed.
 * It also animates the change when the level unlocks. Setup must run before the other methods,
 * because it caches the Image and draws one random brightness offset. GetColour adds that offset
 * to red, green and blue, so circles in the same state differ slightly. Without a MapGenerator,
 * the circle gets a fixed teal or orange instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FrontEndCircle : MonoBehaviour {
    private const float UNLOCK_TIME = 0.5f;

    public Canvas parentcanvas;
    public int colorType;           // 0 teal, 1 orange
    public int levelStage, levelNumber;

    private Image image;
    private float noise;

    private Color defaultTeal = new Color(35f / 255f, 194f / 255f, 1f, 1f);
    private Color defaultOrange = new Color(1f, 138f / 255f, 35f / 255f, 1f);

    public void Setup() {
        image = GetComponent<Image>();
        if (MapGenerator.Instance)
            noise = Random.Range(MapGenerator.Instance.noiseMin, MapGenerator.Instance.noiseMax);
        UpdateColour();
    }

    // circleColours holds { teal, orange } for locked, then unlocked, then completed
    private Color GetColour() {
        if (!MapGenerator.Instance)
            return colorType == 0 ? defaultTeal : defaultOrange;
        LevelData level = GameGlobals.Instance.GetLevel(levelStage, levelNumber);
        int state = 0;
        if (level.Rank != LevelData.PlayerRank.None)
            state = 2;
        else if (level.PlayerUnlocked)
            state = 1;
        // The state picks a pair and colorType picks one colour in it. For example, a completed
        // orange circle has state 2 and colorType 1, which gives slot 2 * 2 + 1 = 5.
        Color colour = MapGenerator.Instance.circleColours[state * 2 + colorType];
        return new Color(colour.r + noise, colour.g + noise, colour.b + noise, colour.a);
    }

    public void UpdateColour() {
        image.color = GetColour();
    }

    public void Unlock(int order) {
        // Circles unlocked together are staggered by their order. Order 2 waits 1 second, then
        // fades for half a second. After each fade, the unlock sound plays and MapGenerator is
        // told.
        image.DOColor(GetColour(), UNLOCK_TIME).SetDelay(order * UNLOCK_TIME).SetEase(Ease.OutCubic).OnComplete(UnlockFinished);
    }

    private void UnlockFinished() {
        AudioHandler.Instance.UIUnlock();
        MapGenerator.Instance.LevelUnlockFinished(levelStage, levelNumber);
    }

    public void UpdateForFirstInteraction() {
        LevelData firstLevel = GameGlobals.Instance.Levels[0];
        // The first level is unlocked only when this circle is the first level's circle and no
        // level is unlocked yet, as on a new save.
        if (firstLevel.Stage == levelStage && firstLevel.Number == levelNumber && GameGlobals.Instance.NumberOfLevelsUnlocked() == 0) {
            Debug.Log("New save, unlocking " + firstLevel.FileName);
            firstLevel.PlayerUnlocked = true;
        }
        UpdateColour();
    }
}
