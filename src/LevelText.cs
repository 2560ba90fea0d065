/*
 * Shows, hides or flips the Text component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelText : MonoBehaviour {
	public void SwitchOn() {
		GetComponent<Text>().enabled = true;
	}

	public void SwitchOff() {
		GetComponent<Text>().enabled = false;
	}

	public void Toggle() {
		Text text = GetComponent<Text>();
		text.enabled = !text.enabled;
	}
}
