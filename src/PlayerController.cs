/*
 * A player of one colour type. On Start it takes its colour and tag from that type, becomes
 * controllable and reports to PlayerManager that it has spawned and is ready. KillPlayer hides the
 * sprite and tells LevelManager. The controllable check ignores later kills until ResetPlayer
 * moves the player back and makes it controllable again.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	public GameGlobals.ColourType eColourType;

	private SpriteRenderer spriteRenderer;
	private int playerIndex;
	private bool controllable;
	public bool PlayerControllable {
		get { return controllable; }
	}

	void Start() {
		spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
		spriteRenderer.color = ColourPalette.Instance.GetColour(eColourType, ColourPalette.ColourItem.Player);
		gameObject.tag = GameGlobals.GetTag(eColourType, GameGlobals.TagItem.Player);
		controllable = true;
		PlayerManager.Instance.PlayerSpawned();
		PlayerManager.Instance.PlayerReady();
	}

	public void SetIndex(int index) {
		playerIndex = index;
	}

	public void ResetPlayer(Vector3 position) {
		transform.position = position;
		spriteRenderer.enabled = true;
		controllable = true;
	}

	public void KillPlayer() {
		if (!controllable) {
			return;
		}
		Debug.Log("Player " + playerIndex + " (" + eColourType + ") died");
		controllable = false;
		spriteRenderer.enabled = false;
		LevelManager.Instance.PlayerDied(this);
	}
}
