/*
 * Makes a background sprite pulse slowly between fully transparent and a faint tint of its colour
 * type's base palette colour. Start builds both end colours and picks a random phase and speed.
 * Update, while animate is set, moves the blend factor back and forth between 0 and 1.
 */
using UnityEngine;

public class BackgroundDetail : MonoBehaviour {

	public GameGlobals.ColourType eColourType;
	private SpriteRenderer spriteRenderer;

	private Color baseColour;
	private Color highlightColour;

    public bool animate = true;
	private float lerp;
	private float lerpDelta;
	private float lerpAlpha = 0.3f; 

	private float baseAlpha = 0f;
	
	// Use this for initialization
	void Start () {
		spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
		baseColour = ColourPalette.Instance.GetColour( eColourType , ColourPalette.ColourItem.Base );
		baseColour = new Color (baseColour.r, baseColour.g, baseColour.b, baseAlpha);
		spriteRenderer.color = baseColour;
		highlightColour = new Color (baseColour.r, baseColour.g, baseColour.b, lerpAlpha);

		lerpDelta = Random.Range (-1f, 1f);
		lerp = Random.Range (0f, 1f);
		UpdateColour ();
	}
	
	// Update is called once per frame
	void Update () {
        if(animate)
        {
		    UpdateColour ();
		    // lerpDelta is in blend units per second, so 0.5 takes 2 seconds per sweep. A negative
		    // start value makes the first sweep run downward, and reaching either end clamps the
		    // factor and reverses the direction.
		    lerp += Time.deltaTime * lerpDelta;
		    if (lerp <= 0f) {
			    lerp = 0f;
			    lerpDelta = -lerpDelta;
		    }
		    else if (lerp >= 1f) {
			    lerp = 1f;
			    lerpDelta = -lerpDelta;
		    }
        }
	}

	void UpdateColour () {
		spriteRenderer.color = Color.Lerp( baseColour , highlightColour , lerp );
	}
}
