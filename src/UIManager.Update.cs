/*
 * Mirrors the LevelManager's state into the HUD each frame. At game over the death count shows in
 * white and then fades after DEATH_COUNT_TIME, and Reset runs once play returns to Idle. The pause
 * panel is visible and clickable only while paused, and the timer turns red once, when it passes
 * par.
 */
using UnityEngine;
using DG.Tweening;

public partial class UIManager
{
	void Update() {
		if (mLevelManager.State == LevelManager.LevelState.GameOverTimer) {
			// reset makes the recolour and timer restart happen only on the first game-over frame.
			// The count text is still rewritten every frame.
			if (!reset) {
				levelDeathText.DOKill(false);
				levelDeathText.color = hudWhite;
				deathCountTimer = DEATH_COUNT_TIME;
			}
			levelDeathText.text = mLevelManager.currentDeaths.ToString("000");
			reset = true;
		} else if (reset && mLevelManager.State == LevelManager.LevelState.Idle) {
			Reset(false);
		}

		if (deathCountTimer > 0) {
			deathCountTimer -= Time.deltaTime;
			if (deathCountTimer <= 0) {
				levelDeathText.DOFade(0, DEATH_COUNT_FADE_TIME);
			}
		}

		bool paused = mLevelManager.State == LevelManager.LevelState.Paused;
		pausePanel.alpha = paused ? 1 : 0;
		pausePanel.blocksRaycasts = paused;
		pausePanel.interactable = paused;

		UpdateTime();
	}

	void UpdateTime() {
		levelTime = mLevelManager.TotalTimer;
		levelTimeText.text = GameGlobals.FormatTimes(levelTime);
		if (!switchToRed && levelTime > parTime) {
			switchToRed = true;
			levelTimeText.color = hudRed;
		}
	}
}
