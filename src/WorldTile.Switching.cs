/*
 * Switches a tile on or off. The collider changes at once, while the sprite and any shadow fade
 * over SWITCH_TIME, and AmOn or AmOff runs when the main fade ends. Reset kills running fades and
 * snaps the tile to its starting state.
 */
using UnityEngine;
using DG.Tweening;

public partial class WorldTile {
    private const float SWITCH_TIME = 0.25f;

    public void SwitchOn() {
        SetCollider(true);
        spriteRenderer.DOFade(GetBaseColour().a, SWITCH_TIME).OnComplete(AmOn);
        if (shadowSprite) {
            shadowSprite.DOFade(GetShadowColour().a, SWITCH_TIME);
        }
    }

    public void SwitchOff() {
        SetCollider(false);
        spriteRenderer.DOFade(0, SWITCH_TIME).OnComplete(AmOff);
        if (shadowSprite) {
            shadowSprite.DOFade(0, SWITCH_TIME);
        }
    }

    public void Reset() {
        reset = false;
        on = startOnOffState;
        SetCollider(on);

        spriteRenderer.DOKill(false);
        Color colour = GetBaseColour();
        // An off tile keeps its palette colour with zero alpha, so SwitchOn only has to fade the
        // alpha back to the palette's value.
        if (!on) { colour.a = 0; }
        spriteRenderer.color = colour;

        if (shadowSprite) {
            shadowSprite.DOKill(false);
            Color shadowColour = GetShadowColour();
            if (!on) { shadowColour.a = 0; }
            shadowSprite.color = shadowColour;
        }
    }

    private Color GetShadowColour() {
        return ColourPalette.Instance.GetColour(eColourType, ColourPalette.ColourItem.Shadow);
    }

    private void SetCollider(bool value) {
        BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
        if (boxCollider) { boxCollider.enabled = value; }
    }
}
