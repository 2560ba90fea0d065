/*
 * Forwards on, off and toggle commands to whichever of five components sit on the same GameObject.
 * Start looks them up once, so a call made before Start runs, or for a component added later,
 * reaches nothing. Each check uses Unity's object truth test, so absent or destroyed components
 * are skipped.
 */
using UnityEngine;


public class Triggerable : MonoBehaviour {
    private LevelText levelText;
    private Hazard hazard;
    private ColourChanger colourChanger;
    private MovingPlatform movingPlatform;
    private WorldTile worldTile;
	// Use this for initialization
	void Start () {
        levelText = GetComponent<LevelText>();
        hazard = GetComponent<Hazard>();
        colourChanger = GetComponent<ColourChanger>();
        movingPlatform = GetComponent<MovingPlatform>();
        worldTile = GetComponent<WorldTile>();
    }

    /// <summary>
    /// Forwards in a fixed order: level text, hazard, colour changer, moving platform, then world
    /// tile.
    /// </summary>
    public void SwitchOn() {
        if (levelText) {
            levelText.SwitchOn();
        }
        if (hazard) {
            hazard.SwitchOn();
        }
        if (colourChanger) {
            colourChanger.SwitchOn();
        }
        if (movingPlatform) {
            movingPlatform.SwitchOn();
        }
        if (worldTile) {
            worldTile.SwitchOn();
        }
    }

    public void SwitchOff() {
        if (levelText) {
            levelText.SwitchOff();
        }
        if (hazard) {
            hazard.SwitchOff();
        }
        if (colourChanger) {
            colourChanger.SwitchOff();
        }
        if (movingPlatform) {
            movingPlatform.SwitchOff();
        }
        if (worldTile) {
            worldTile.SwitchOff();
        }
    }

    /// <summary>
    /// Each component flips its own state, so components that were out of step stay out of step
    /// after a toggle.
    /// </summary>
    public void Toggle() {
        if (levelText) {
            levelText.Toggle();
        }
        if (hazard) {
            hazard.Toggle();
        }
        if (colourChanger) {
            colourChanger.Toggle();
        }
        if (movingPlatform) {
            movingPlatform.Toggle();
        }
        if (worldTile) {
            worldTile.Toggle();
        }
    }
}
