using UnityEngine;

public class ColourPalette : MonoBehaviour {
	public enum ColourItem {
		Base,
		Player,
		Glow,
		Shadow,
		Ghost
	}

	public static ColourPalette Instance;
	public static float colourTransitionTime = 0.5f;

	// The palette: PalettePicker.colourMap picks a slot for each colour type
	public Color[] colours = {
		new Color(0.18f, 0.78f, 0.74f, 1),
		new Color(1.0f, 0.55f, 0.2f, 1),
		new Color(0.93f, 0.93f, 0.93f, 1)
	};
	public bool updateColours = false;
	private bool updateSeen = false;

	void Awake() {
		if (ColourPalette.Instance) {
			Debug.LogWarning("TWO COLOUR PALETTES SITTING IN A TREE");
			DestroyImmediate(this.gameObject);
			return;
		}
		ColourPalette.Instance = this;
	}

	void Update() {
		// updateColours stays up for one whole frame after it was first seen, so every reader's Update meets it
		if (updateSeen) {
			updateColours = false;
		}
		updateSeen = updateColours;
	}

	public Color GetColour(GameGlobals.ColourType colourType, ColourItem item) {
		Color colour = colours[PalettePicker.Instance.colourMap[(int)colourType]];
		switch (item) {
		case ColourItem.Player:
			return Color.Lerp(colour, Color.white, 0.3f);
		case ColourItem.Glow:
			return new Color(colour.r, colour.g, colour.b, 0.4f);
		case ColourItem.Shadow:
			return Color.Lerp(colour, Color.black, 0.6f);
		case ColourItem.Ghost:
			return new Color(colour.r, colour.g, colour.b, 0.3f);
		}
		return colour;
	}
}
