/*
 * Drives a pooled projectile. SetUp fixes its colour, layers, mask, velocity and home parent. Fire
 * detaches it at a world position, and SwitchOff deactivates it and puts it back under that
 * parent. While the level is Idle, FixedUpdate moves and spins it and retires it on touching world
 * geometry; in other states the body is frozen as kinematic. Each frame it also reports its
 * distance to the nearest controllable player.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Bullet : MonoBehaviour {

	private Vector3 moveVec;
	private float moveSpeed;
    private List<PlayerController> mPlayers;

    private LayerMask myMask;
	private Rigidbody2D rigidBody;
	private Transform mParent;
    private Renderer mRenderer;
    private LevelManager mLevelManager;

    private static string mWorld = "World";
    private static string mOrangeHazard = GameGlobals.GetTag (GameGlobals.ColourType.Orange, GameGlobals.TagItem.Hazard);
    private static string mTealHazard = GameGlobals.GetTag (GameGlobals.ColourType.Teal, GameGlobals.TagItem.Hazard);
    private static string mAllHazard = GameGlobals.GetTag (GameGlobals.ColourType.All, GameGlobals.TagItem.Hazard);

    private Hazard myHazard;
	// Use this for initialization
	void Start () {
		rigidBody = GetComponent<Rigidbody2D> ();
        mRenderer = GetComponent<Renderer>();
        mLevelManager = LevelManager.Instance;
        mLevelManager.AddListener(this);
        mPlayers = PlayerManager.Instance.Players;
        myHazard = GetComponent<Hazard>();
    }

    // Update is called once per frame
    void Update () {
		// Leaving the camera view retires the bullet. SwitchOff then makes activeSelf false, which
		// skips the distance report below for this frame.
		if (!mRenderer.isVisible)
		{
			SwitchOff();
		}

        // The TotalTimer check skips the first 0.1 seconds of a level. The 999999 sentinel
        // survives only when no player is controllable, and then nothing is reported.
        if (gameObject.activeSelf && mLevelManager.State == LevelManager.LevelState.Idle && mLevelManager.TotalTimer > 0.1f)
        {
            // find nearest player
            float dist = 999999f;
            float test = dist;
            foreach (var p in mPlayers)
            {
                if (!p.PlayerControllable)
                {
                    continue;
                }
                test = Vector2.Distance(p.transform.position, transform.position);
                if (test < dist)
                {
                    dist = test;
                }
            }
            if (dist != 999999f)
            {
                AudioHandler.Instance.RegisterBulletDistance(dist);
            }
        }
    }

	void FixedUpdate () {
        // Outside Idle the body is made kinematic so physics stops moving it, and the return skips
        // steering and hit checks. It is released again on the next Idle step.
        if (mLevelManager.State != LevelManager.LevelState.Idle)
        {
            if (!rigidBody.isKinematic)
            {
                rigidBody.isKinematic = true;
            }
            return;
        }
        if (rigidBody.isKinematic)
        {
            rigidBody.isKinematic = false;
        }

        rigidBody.velocity = moveVec * moveSpeed;
		transform.Rotate(new Vector3(0, 0, -300f) * Time.deltaTime);
		// A zero direction turns the cast into an overlap test of a circle of radius 0.3 against
		// myMask. Walls on the All colour's World layer or the bullet's own colour's World layer
		// stop it; other colours' World layers do not.
		RaycastHit2D cast = Physics2D.CircleCast( transform.position , 0.3f , Vector2.zero , 0.1f , myMask);
		if (cast)
		{
			SwitchOff ();
		}
	}

	public void SetUp( Vector3 direction , float speed , GameGlobals.ColourType colourType)
	{
		gameObject.GetComponent<Hazard> ().SetColourType (colourType);
		myMask = ( 1 << GameGlobals.GetLayer( GameGlobals.ColourType.All, GameGlobals.LayerItem.World ) | 1 << GameGlobals.GetLayer( colourType, GameGlobals.LayerItem.World ) );
		gameObject.layer = GameGlobals.GetLayer (colourType, GameGlobals.LayerItem.Hazard);
		moveVec = direction;
		moveSpeed = speed;
		name = "Bullet " + colourType.ToString();
		mParent = transform.parent;
	}

	public void Fire( Vector3 position )
	{
		gameObject.SetActive (true);
		transform.position = position;
		transform.parent = null;
        // Fire can run before Start on a bullet that was never active, so the Hazard reference is
        // fetched here if it is still missing.
        if(!myHazard)
        {
            myHazard = GetComponent<Hazard>();
        }
        if (myHazard)
        {
            myHazard.KillFlash();
        }
	}

	private void SwitchOff()
	{
		gameObject.SetActive (false);
		transform.parent = mParent;
	}

	private void LevelComplete()
	{
		rigidBody.isKinematic = true;
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        string tag = coll.gameObject.tag;
        if (tag == mWorld || tag == mTealHazard || tag == mOrangeHazard || tag == mAllHazard)
        {
            SwitchOff();
        }
    }

    public void Reset()
    {
        SwitchOff();
    }
}
