/*
 * Lays out one circle per level, centred on the largest stage and number, then schedules the title
 * sequence's fades by delay: logos at once, title at 2 s, teal at 3, orange at 3.5, press at 4.5,
 * and an optional fade-out at 8.
 */
using UnityEngine;
using DG.Tweening;

public partial class logo {

    void ShowMain() {
        int maxNumber = 0; int maxStage = 0;
        foreach (LevelData level in _levels) {
            maxStage = Mathf.Max(maxStage, level.Stage);
            maxNumber = Mathf.Max(maxNumber, level.Number);
        }
        // Centres the grid. For example, with a largest number of 5, xOffset is 4 × X_STEP ÷ 2,
        // which is two steps.
        xOffset = ((maxNumber - 1) * X_STEP) * 0.5f;
        yOffset = ((maxStage - 1) * Y_STEP) * 0.5f;
        foreach (LevelData level in _levels) {
            GameObject circle = Instantiate(mapElementPrefab);
            circle.transform.SetParent(transform, false);
            circle.transform.localPosition = GetLocationForLevel(level.Stage, level.Number);
            FrontEndCircle script = circle.GetComponent<FrontEndCircle>();
            script.parentcanvas = glowCanvas;
            // The integer overload excludes the upper bound, so the result is 0 or 1.
            script.colorType = Random.Range(0, 2);
            script.levelStage = level.Stage;
            script.levelNumber = level.Number;
            script.Setup();
        }

        wholeScene.DOFade(1f, 1f);
        gradients.DOFade(1f, 1f);
        logos.DOFade(1f, 1f);
        if (otherLogos)
            otherLogos.DOFade(1f, 1f).SetDelay(1f);
        title.DOFade(1f, 0.5f).SetDelay(2f).OnComplete(TitleNoise);
        teal.DOFade(1f, 0.5f).SetDelay(3f).OnComplete(BallWub);
        tealglow.DOFade(1f, 1f).SetDelay(3f);
        orange.DOFade(1f, 0.5f).SetDelay(3.5f).OnComplete(BallWub);
        orangeglow.DOFade(1f, 1f).SetDelay(3.5f);
        press.DOFade(1f, 1f).SetDelay(4.5f);
        if (doFadeOut)
            me.DOFade(0f, 1f).SetDelay(8f);
    }
}
