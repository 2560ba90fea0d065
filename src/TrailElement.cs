/*
 * Shrinks a trail sprite toward minScale while the level is Idle. Each frame closes shrinkSpeed
 * times deltaTime of the remaining gap, so speed 5 at 0.02 seconds closes 10 percent.
 */
using UnityEngine;

public class TrailElement : MonoBehaviour {
    public float shrinkSpeed;
    public Vector3 minScale = Vector3.zero;

	// Use this for initialization
	void Start () {
        GetComponent<SpriteRenderer>().sortingLayerName = "Trail";
    }
	
	// Update is called once per frame
	void Update () {
        if (LevelManager.Instance.State != LevelManager.LevelState.Idle)
        {
            return;
        }
        if (shrinkSpeed > 0)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, minScale, Time.deltaTime * shrinkSpeed);
        }
    }
}
