/*
 * Holds only an on/off flag, which the three methods set or flip.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {
	private bool on = true;

	public void SwitchOn() {
		on = true;
	}

	public void SwitchOff() {
		on = false;
	}

	public void Toggle() {
		on = !on;
	}
}
