/*
 * Leaves a trail of faded copies of this object's sprite while the level is in its Idle state.
 * Update decides when to drop a copy: either every dropTime seconds, or each time the object has
 * moved one scaled sprite width. PlaceTrail reuses an inactive pooled copy or instantiates a new
 * one under the TrailHolder object. Reset deactivates every copy but keeps them in the pool for
 * reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailManager : MonoBehaviour {
	public GameObject trailPrefab;
	public float dropTime = 1;
	public float fadeSpeed = 1;
	public float shrinkSpeed;
	public Vector3 scale = Vector3.one;
	public Vector3 minScale = Vector3.zero;
	public bool timerBased;
	List<GameObject> trailElements = new List<GameObject>();
	LevelManager mLevelManager;
	float timer;
	Vector3 lastDropPos;
	SpriteRenderer mySprite;
	GameObject trailHolder;
	float mySpriteSize;

	// Use this for initialization
	void Start () {
		mySprite = gameObject.GetComponent<SpriteRenderer>();
		// Sets the distance between drops in distance mode. For example, a sprite 0.5 units wide
		// at scale.x 2 drops a copy every 1 unit.
		mySpriteSize = mySprite.bounds.size.x * scale.x;
		timer = 0.0f;
		trailHolder  = GameObject.Find("TrailHolder");
		mLevelManager = LevelManager.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		if (mLevelManager.State != LevelManager.LevelState.Idle)
		    return;

		if(timerBased){
			timer += Time.deltaTime;
			if(timer >= dropTime){
				timer = 0.0f;
				PlaceTrail();
			}
		}else{
			// lastDropPos starts at the origin, so the first drop happens once the object is at
			// least one width away from there.
			if(Vector3.Distance(transform.position, lastDropPos) >= mySpriteSize){
				PlaceTrail();
			}
		}
	}

	public GameObject PlaceTrail(){
		GameObject tempTrail = null;
		// Reuses the first inactive copy in the pool. A new object is instantiated only when every
		// pooled copy is active.
		for(int counter = 0; counter < trailElements.Count; counter++){
			GameObject obj = trailElements[counter];
			if(!obj.activeSelf){
				tempTrail = obj;
				break;
			}
		}
		if(tempTrail == null){
			tempTrail = Instantiate (trailPrefab, transform.position, transform.rotation);
			tempTrail.transform.parent = trailHolder.transform;
			trailElements.Add(tempTrail);
		}
		SpriteRenderer sr = tempTrail.GetComponent<SpriteRenderer>();
		sr.sprite = mySprite.sprite;
		// Each copy is 0.5 less opaque than the source, e.g. alpha 1 becomes 0.5.
		sr.color = new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, mySprite.color.a - 0.5f);
		tempTrail.GetComponent<FadeOut>().fadeSpeed = fadeSpeed;
		tempTrail.GetComponent<TrailElement>().shrinkSpeed = shrinkSpeed;
		tempTrail.GetComponent<TrailElement>().minScale = minScale;
		lastDropPos = transform.position;
		tempTrail.transform.position = lastDropPos;
		tempTrail.transform.localScale = scale;
		tempTrail.SetActive(true);
		return(tempTrail);
	}
	public void Reset(){
		for(int counter = 0; counter < trailElements.Count; counter++){
			GameObject obj = trailElements[counter];
			if(obj.activeSelf){
				obj.SetActive(false);
			}
		}
	}
}
