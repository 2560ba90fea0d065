/*
 * Spins the object about z at speed degrees per second, and its shadow too if one was given. It
 * spins only while the level is Idle.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
	public float speed = 90;
	private GameObject shadow;

	public void SetShadow(GameObject shadowObject) {
		shadow = shadowObject;
	}

	void Update() {
		if (LevelManager.Instance.State != LevelManager.LevelState.Idle) {
			return;
		}
		transform.Rotate(0, 0, speed * Time.deltaTime);
		if (shadow) {
			shadow.transform.Rotate(0, 0, speed * Time.deltaTime);
		}
	}
}
