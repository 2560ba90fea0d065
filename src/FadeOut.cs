/*
 * Fades this object's sprite to transparent at fadeSpeed alpha per second, but only while the
 * level is Idle. When alpha reaches zero, it clamps alpha to zero and deactivates the object.
 */
using UnityEngine;

public class FadeOut : MonoBehaviour {
	public float fadeSpeed = 1;
	private SpriteRenderer spriteRenderer;

	void Start() {
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update() {
		if (LevelManager.Instance.State != LevelManager.LevelState.Idle) {
			return;
		}
		Color colour = spriteRenderer.color;
		colour.a -= fadeSpeed * Time.deltaTime;
		if (colour.a <= 0) {
			colour.a = 0;
			gameObject.SetActive(false);
		}
		spriteRenderer.color = colour;
	}
}
