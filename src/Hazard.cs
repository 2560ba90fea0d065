/*
 * A coloured hazard that can be switched on and off. SetColourType sets the hazard's tag and base
 * colour from the colour type. KillFlash stops any running tweens on the sprite and restores the
 * base colour. SetOn enables or disables the renderer and the collider together, so an off hazard
 * is neither drawn nor touched.
 */
using UnityEngine;
using DG.Tweening;

public class Hazard : MonoBehaviour {
	private GameGlobals.ColourType colourType = GameGlobals.ColourType.All;
	private bool on = true;

	public void SetColourType(GameGlobals.ColourType colour) {
		colourType = colour;
		gameObject.tag = GameGlobals.GetTag(colour, GameGlobals.TagItem.Hazard);
		GetComponent<SpriteRenderer>().color = ColourPalette.Instance.GetColour(colour, ColourPalette.ColourItem.Base);
	}

	public void KillFlash() {
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.DOKill(false);
		spriteRenderer.color = ColourPalette.Instance.GetColour(colourType, ColourPalette.ColourItem.Base);
	}

	public void SwitchOn() {
		SetOn(true);
	}

	public void SwitchOff() {
		SetOn(false);
	}

	public void Toggle() {
		SetOn(!on);
	}

	private void SetOn(bool value) {
		on = value;
		GetComponent<Renderer>().enabled = on;
		GetComponent<Collider2D>().enabled = on;
	}
}
