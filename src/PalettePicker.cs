using UnityEngine;

public class PalettePicker : MonoBehaviour {
	public static PalettePicker Instance;

	// For each colour type (Teal, Orange, All), the slot of its colour in ColourPalette.colours
	public int[] colourMap = { 0, 1, 2 };

	void Awake() {
		if (PalettePicker.Instance) {
			Debug.LogWarning("TWO PALETTE PICKERS SITTING IN A TREE");
			DestroyImmediate(this.gameObject);
			return;
		}
		PalettePicker.Instance = this;
	}
}
