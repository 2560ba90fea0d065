/*
 * Marks a spawn point of one colour type and gives its position.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour {
	public GameGlobals.ColourType eColourType;

	public Vector3 GetPosition() {
		return transform.position;
	}
}
