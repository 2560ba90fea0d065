/*
 * Sets up a colour-tagged pickup. Start tags and tints it from the palette, registers it with the
 * level manager, optionally spawns a larger glow sprite beside it, and then calls Reset. Reset
 * resumes paused DOTween tweens before killing them, then restores the default sprite, colour and
 * scale. CollectedAnimationFinished hides the sprite once a collect animation ends.
 */
using DG.Tweening;
using UnityEngine;

public class Collectible : MonoBehaviour
{
	private bool reset = false;
	public GameGlobals.ColourType eColourType;

	public Sprite collectedSprite;
	private Sprite defaultSprite;
	private SpriteRenderer spriteRenderer;
	private int shineDoneCount;

    public bool hasGlow = true;
    public Sprite backgroundSprite;
    private SpriteRenderer backgroundSR;
    private int myIndex;
	private bool collected;
    private bool tweenPaused = false;
	// Use this for initialization
	void Start ()
    {
		spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
	    defaultSprite = spriteRenderer.sprite;

        gameObject.tag = GameGlobals.GetTag(eColourType, GameGlobals.TagItem.Collectible);
	    spriteRenderer.color = ColourPalette.Instance.GetColour (eColourType, ColourPalette.ColourItem.Player);

	    // AddPickup returns the index this pickup is stored under, which is kept in myIndex.
	    myIndex = LevelManager.Instance.AddPickup(eColourType);
		collected = false;
		if (collected)
		{
			spriteRenderer.enabled = false;
		}
        if (hasGlow)
        {
            GameObject background = new GameObject();
            background.name = name + " background";
            // The glow is a sibling under the same parent rather than a child, so it is not hidden
            // or scaled with the pickup. With worldPositionStays false, copying localPosition puts
            // it on the same spot.
            background.transform.SetParent(transform.parent, false);
            background.transform.localPosition = transform.localPosition;
            background.transform.localScale = transform.localScale * 1.5f;

            backgroundSR = background.AddComponent<SpriteRenderer>();
            backgroundSR.sprite = backgroundSprite;
            backgroundSR.color = ColourPalette.Instance.GetColour(eColourType, ColourPalette.ColourItem.Glow);
            backgroundSR.sortingLayerName = "GlowLayer";
        }
        Reset();
	}

	public void CollectedAnimationFinished()
	{
		spriteRenderer.enabled = false;
	}

    private void EnableTween()
    {
        if(tweenPaused)
        {
            tweenPaused = false;
            transform.DOPlay();
            spriteRenderer.DOPlay();
            if(backgroundSR)
            {
                backgroundSR.DOPlay();
            }
        }
    }

	public GameGlobals.ColourType GetColourType()
	{
		return eColourType;
	}

	private void Reset()
	{
        EnableTween();
        // DOKill(false) stops tweens without jumping them to their end values, so the explicit
        // assignments that follow set the final state.
        transform.DOKill(false);
        spriteRenderer.DOKill(false);
        collected = false;
		spriteRenderer.enabled = true;
		spriteRenderer.sprite = defaultSprite;
		spriteRenderer.color = ColourPalette.Instance.GetColour (eColourType, ColourPalette.ColourItem.Player);
		transform.localScale = Vector2.one;
	    if(backgroundSR)
	    {
            backgroundSR.DOKill(false);
	        backgroundSR.color = ColourPalette.Instance.GetColour(eColourType, ColourPalette.ColourItem.Glow);
        }
        reset = false;
	}
}
