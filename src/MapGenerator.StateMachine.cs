/*
 * Runs the map screen as a state machine, one step per frame, through Update. Intro starts the
 * fades and parks in Static; the fade's completion callback moves it to StaticToInteractive, which
 * selects the last played level, checks for unlocks and returns to Static. Static waits for
 * unlockingFinished, then fades the HUD in and enters Interactive, where input moves the
 * selection, launches a level or opens the options. The options open panels through OpenPanel and
 * OpenConfirm, and ClosePanel brings them back. ClosePanel reads optionsBackground's alpha to
 * decide whether to return to the options or to the map. Reset hides everything and turns the
 * machine Off.
 */
using UnityEngine;
using DG.Tweening;
using Rewired;

public partial class MapGenerator {

    /// <summary>
    /// Nothing runs while Off. The Rewired player 0 is looked up on the first frame that needs it
    /// and reused after that.
    /// </summary>
    private void Update() {
        if (State == MapState.Off)
            return;
        if (player == null)
            player = ReInput.players.GetPlayer(0);
        GameGlobals.CheckScreenshot();

        switch (State) {
            case MapState.Intro:
                unlockingFinished = false;
                // The callback fires after the one-second fade. In the meantime State is set to
                // Static below, so the Intro case runs only once. Static does nothing yet, because
                // unlockingFinished was just cleared.
                wholeScene.DOFade(1f, 1f).OnComplete(() => State = MapState.StaticToInteractive);
                gradients.DOFade(1f, 1f);
                ParticlesFadeIn();
                State = MapState.Static;
                break;
            case MapState.StaticToInteractive:
                UpdateLevelSelection(Save.LastPlayedLevelNumber, Save.LastPlayedLevelStage, false);
                UpdateSaveForFirstInteraction();
                // CheckUnlocking returning true means there is an unlock to show, so
                // unlockingFinished stays false and Static keeps waiting. When it returns false,
                // the next frame's Static fades in the HUD.
                unlockingFinished = !CheckUnlocking();
                State = MapState.Static;
                break;
            case MapState.Static:
                // This branch runs once per entry into Static, because it leaves Static before the
                // next frame.
                if (unlockingFinished) {
                    FadeInInfo();
                    currentAlert = AlertMessages.None;
                    CheckAlert();
                    StatManager.Instance.SwitchOnTicker();
                    TurnOnAbilityToSelect();
                    selectionImage.DOFade(1f, 0.5f);
                    // Null entries are skipped, so a map built without one of these groups still
                    // reaches Interactive.
                    foreach (CanvasGroup hud in allMapHUD) {
                        if (hud != null)
                            hud.DOFade(1f, 0.5f);
                    }
                    State = MapState.Interactive;
                }
                break;
            case MapState.Interactive:
                // Because this is an else-if chain, at most one button acts per frame, and earlier
                // ones win: Left pressed together with Select only moves the selection.
                if (player.GetButtonDown("Left"))
                    MoveSelection(selectionNumber - 1, selectionStage);
                else if (player.GetButtonDown("Right"))
                    MoveSelection(selectionNumber + 1, selectionStage);
                else if (player.GetButtonDown("Up"))
                    MoveSelectionVertical(1);
                else if (player.GetButtonDown("Down"))
                    MoveSelectionVertical(-1);
                else if (player.GetButtonDown("Select") && selectActive && !selectionLocked) {
                    // The level is recorded before loading, so the next StaticToInteractive
                    // reselects it. Select does nothing while selectActive is false or the level
                    // is locked.
                    Save.LastPlayedLevelNumber = selectionNumber;
                    Save.LastPlayedLevelStage = selectionStage;
                    AudioHandler.Instance.UILaunchLevel();
                    LoadLevel();
                } else if (player.GetButtonDown("Pause")) {
                    // optionsBackground is set visible along with the panel. ClosePanel later
                    // checks its alpha to know the options were open beneath a sub-panel.
                    optionsBackground.alpha = 1f;
                    optionsPanel.alpha = 1f;
                    // The cursor always starts on the first option, Statistics.
                    optionSelected = 0;
                    UpdateOptionText();
                    UpdateOptionButtonLegend();
                    PlaceOptionSelector();
                    AudioHandler.Instance.UISelect();
                    State = MapState.Options;
                } else if (player.GetButtonDown("Quit"))
                    OpenConfirm(MapState.QuitConfirm, "UI_CONFIRM_QUIT", "UI_CONFIRM_QUIT_WARNING");
                break;
            case MapState.Options:
                if (player.GetButtonDown("Up"))
                    MoveOptionSelector(true);
                else if (player.GetButtonDown("Down"))
                    MoveOptionSelector(false);
                else if (player.GetButtonDown("Left"))
                    AlterOptionValue(false);
                else if (player.GetButtonDown("Right"))
                    AlterOptionValue(true);
                else if (player.GetButtonDown("Select"))
                    SelectOption(true);
                else if (player.GetButtonDown("Quit")) {
                    // Both groups go to zero here, so a later ClosePanel from the map falls back
                    // to Interactive.
                    optionsBackground.alpha = 0f;
                    optionsPanel.alpha = 0f;
                    AudioHandler.Instance.UIBack();
                    State = MapState.Interactive;
                }
                break;
            case MapState.Statistics:
                if (player.GetButtonDown("Up"))
                    MoveStatList(true);
                else if (player.GetButtonDown("Down"))
                    MoveStatList(false);
                else if (player.GetButtonDown("Select") || player.GetButtonDown("Quit"))
                    ClosePanel();
                // Scrolling is stepped every frame in this state, whether or not a button was
                // pressed, so it can ease toward the selected row.
                UpdateStatsScroll();
                break;
            case MapState.ScreenResolution:
                if (player.GetButtonDown("Up"))
                    MoveResolutionSelector(true);
                else if (player.GetButtonDown("Down"))
                    MoveResolutionSelector(false);
                else if (player.GetButtonDown("Select")) {
                    // A row without a MapResolutionItem cycles monitors instead. Scenes builds one
                    // such row, Switch monitor, first in resolutionOptions.
                    MapResolutionItem item = resolutionOptions[resolutionOptionSelected].GetComponent<MapResolutionItem>();
                    if (item)
                        item.Select();
                    else
                        CycleMonitors();
                    AudioHandler.Instance.UISelect();
                } else if (player.GetButtonDown("Quit"))
                    ClosePanel();
                UpdateResolutionScroll();
                break;
            case MapState.Credits:
                if (player.GetButtonDown("Up"))
                    MoveCredits(true, false);
                else if (player.GetButtonDown("Down"))
                    MoveCredits(false, false);
                else if (player.GetButtonDown("Select") || player.GetButtonDown("Quit"))
                    ClosePanel();
                UpdateCreditScroll();
                break;
            // Both confirms share one panel. Index 0 is the No row, so Select on it behaves like
            // Quit and closes the panel. Only Select on another row acts.
            case MapState.DeleteSaveConfirm:
            case MapState.QuitConfirm:
                if (player.GetButtonDown("Up"))
                    MoveConfirmSelector(true);
                else if (player.GetButtonDown("Down"))
                    MoveConfirmSelector(false);
                else if (player.GetButtonDown("Quit") || (player.GetButtonDown("Select") && confirmOptionSelected == 0))
                    ClosePanel();
                else if (player.GetButtonDown("Select")) {
                    // State is the only thing that tells the two confirms apart.
                    if (State == MapState.DeleteSaveConfirm)
                        DoDeleteSave();
                    else
                        DoGameQuit();
                }
                break;
            case MapState.Reset:
                // The alpha is set at once rather than faded, and selectActive is cleared so a
                // stray Select cannot launch a level after a reset.
                wholeScene.alpha = 0f;
                ParticlesFadeOut();
                selectActive = false;
                State = MapState.Off;
                break;
        }
    }

    /// <summary>
    /// Moves to a spot where GetCircle finds nothing are ignored, so the selection stays put at the
    /// map's edges.
    /// </summary>
    private void MoveSelection(int number, int stage) {
        if (GetCircle(number, stage))
            UpdateLevelSelection(number, stage);
    }

    // The two hex neighbours above or below, as CheckUnlocking finds them; the heavier one wins
    private void MoveSelectionVertical(int direction) {
        // Odd stages sit half a step right. From stage 2, number 3, pressing Up compares numbers 3
        // and 4 on stage 3; from stage 3, number 3, it compares 2 and 3 on stage 4. On a tie the
        // lower number is kept.
        int stage = selectionStage + direction;
        int number = selectionStage % 2 == 0 ? selectionNumber : selectionNumber - 1;
        if (GetWeight(number + 1, stage) > GetWeight(number, stage))
            number++;
        MoveSelection(number, stage);
    }

    /// <summary>
    /// The selector starts on No, so pressing Select straight away only closes the panel.
    /// </summary>
    private void OpenConfirm(MapState confirmState, string headerTerm, string warningTerm) {
        confirmHeaderText.text = I2.Loc.LocalizationManager.GetTermTranslation(headerTerm);
        confirmWarningText.text = I2.Loc.LocalizationManager.GetTermTranslation(warningTerm);
        confirmOptionSelected = 0;
        PlaceConfirmSelector();
        OpenPanel(confirmPanel, confirmState);
    }

    /// <summary>
    /// Only the options panel is hidden, and the options background stays visible. That lets
    /// ClosePanel return to the options afterwards.
    /// </summary>
    private void OpenPanel(CanvasGroup panel, MapState panelState) {
        optionsPanel.alpha = 0f;
        panel.alpha = 1f;
        AudioHandler.Instance.UISelect();
        State = panelState;
    }

    // Back from a panel to the options, or to the map when the options are not open
    private void ClosePanel() {
        // All four sub-panels are hidden whichever one is open, so a single close serves every
        // panel state.
        statsPanel.alpha = 0f;
        resolutionPanel.alpha = 0f;
        creditsPanel.alpha = 0f;
        confirmPanel.alpha = 0f;
        AudioHandler.Instance.UIBack();
        // A background alpha above zero means the panel was opened from the options. For example,
        // the Quit confirm opened from the map leaves it at 0 and returns to Interactive.
        if (optionsBackground.alpha > 0f) {
            optionsPanel.alpha = 1f;
            State = MapState.Options;
        } else
            State = MapState.Interactive;
    }

    /// <summary>
    /// The selector flashes white and tweens back to its blue or orange over half a second. DOKill
    /// stops a previous flash so the two don't fight. With execute false the method only flashes.
    /// </summary>
    private void SelectOption(bool execute) {
        optionSelectorImage.DOKill();
        optionSelectorImage.color = colourWhite;
        optionSelectorImage.DOColor(optionSelectorBlue ? colourBlue : colourOrange, 0.5f);
        if (!execute)
            return;
        // optionSelected is the row index, cast straight to OptionSelection, so the option rows
        // must be built in the enum's order.
        switch ((OptionSelection)optionSelected) {
            case OptionSelection.Statistics:
                BuildStatList();
                statOptionSelected = 0;
                PlaceStatSelector();
                OpenPanel(statsPanel, MapState.Statistics);
                break;
            case OptionSelection.ScreenResolution:
                BuildResolutionList();
                resolutionOptionSelected = 0;
                PlaceResolutionSelector();
                OpenPanel(resolutionPanel, MapState.ScreenResolution);
                break;
            case OptionSelection.Credits:
                creditOptionSelected = 0;
                PlaceCreditsSelector();
                OpenPanel(creditsPanel, MapState.Credits);
                break;
            case OptionSelection.DeleteSave:
                OpenConfirm(MapState.DeleteSaveConfirm, "UI_CONFIRM_DELETE", "UI_CONFIRM_DELETE_WARNING");
                break;
            case OptionSelection.Quit:
                OpenConfirm(MapState.QuitConfirm, "UI_CONFIRM_QUIT", "UI_CONFIRM_QUIT_WARNING");
                break;
        }
    }

    /// <summary>
    /// Refreshes the info panel only when the map is interactive. In other states the info stays as
    /// it is.
    /// </summary>
    private void UpdateUI() {
        if (State == MapState.Interactive)
            FadeInInfo();
    }

    /// <summary>
    /// The legend pairs each control's current binding string with its translated action, and shows
    /// the two pairs side by side.
    /// </summary>
    private void UpdateOptionButtonLegend() {
        optionButtonLegend.text = GameGlobals.Instance.GetControlString(GameGlobals.ControlType.Continue) + " : " + I2.Loc.LocalizationManager.GetTermTranslation("UI_LEGEND_SELECT")
            + "    " + GameGlobals.Instance.GetControlString(GameGlobals.ControlType.Quit) + " : " + I2.Loc.LocalizationManager.GetTermTranslation("UI_LEGEND_BACK");
    }
}
