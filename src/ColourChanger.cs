/*
 * Swaps the active palette mapping when triggered on. SwitchOn installs this object's colourMap in
 * PalettePicker and flags ColourPalette to refresh, while SwitchOff and Toggle only log errors.
 */
using UnityEngine;

public class ColourChanger : MonoBehaviour {

    public int[] colourMap;

	// Use this for initialization
	void Start ()
    {
	    // Start only warns about a length mismatch; SwitchOn still installs the map.
	    if (colourMap.Length != PalettePicker.Instance.colourMap.Length)
	    {
	        Debug.LogError("Colour changer's map.Length != PalettePicker's map.Length");
	    }
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    public void SwitchOn()
    {
        Debug.Log("Colour change happening");
        PalettePicker.Instance.colourMap = colourMap;
        ColourPalette.Instance.updateColours = true;
    }

    public void SwitchOff()
    {
        Debug.LogError("Colour changer can only be triggered ON");
    }

    public void Toggle()
    {
        Debug.LogError("Colour changer can only be triggered ON");
    }
}
