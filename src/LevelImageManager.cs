/*
 * Shows one level's picture in a UI Image and hides it again. The level's position in
 * GameGlobals.Levels picks the sprite, so levelImages must follow that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelImageManager : MonoBehaviour {
    public Sprite[] levelImages;    // one a level, in the order of GameGlobals.Levels

    private Image image;

    void Awake() {
        image = GetComponent<Image>();
    }

    public void UpdateImage(int stage, int number) {
        image.sprite = levelImages[GameGlobals.Instance.Levels.IndexOf(GameGlobals.Instance.GetLevel(stage, number))];
        image.enabled = true;
    }

    public void SwitchOff() {
        image.enabled = false;
    }
}
