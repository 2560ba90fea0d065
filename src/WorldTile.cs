/*
 * Builds a palette-coloured tile at Start. It can add an offset drop-shadow sprite, registers the
 * sprite with the camera's outliner, and adds a thin 3D box collider when a 2D one exists. Update
 * does nothing while the level is not idle. A game-over timer flags a Reset for the next idle
 * frame. When idle, Update tweens to new palette colours and, if staggered fade-in is set, raises
 * alpha after a delay that grows with horizontal distance from x = 0. The inspector's on flag is
 * saved before Start calls Reset.
 */
using UnityEngine;
using DG.Tweening;

public partial class WorldTile : MonoBehaviour {
    public bool hasShadow = true;
    public bool outlineMe = true;
    public GameGlobals.ColourType eColourType = GameGlobals.ColourType.All;
    /// <summary>
    /// A ghost loses its shadow, moves to the world layer for its colour type and takes the
    /// palette's Ghost colour.
    /// </summary>
    public bool ghost = false;
    public UnityEngine.Sprite glowSprite;
    public bool useCustomColour = false;
    public Color customColour = Color.white;
    public bool on = true;

    private SpriteRenderer spriteRenderer;
    private SpriteRenderer shadowSprite;
    /// <summary>
    /// Alpha reached so far by the staggered fade-in, from 0 up to 1.
    /// </summary>
    private float lastAlpha = 0f;
    /// <summary>
    /// Seconds left before the fade-in begins.
    /// </summary>
    private float offsetTimer = 0;
    /// <summary>
    /// When true, Start makes the tile and its shadow transparent, and Update fades them in.
    /// </summary>
    private bool doStaggeredFadeIn = false;
    /// <summary>
    /// Set during the game-over timer; the next idle Update calls Reset.
    /// </summary>
    private bool reset = false;
    private bool startOnOffState;
    GameObject shadow;
    void Start() {
        // Forces z scale to 1 so the child collider's z scale of 50 is not multiplied by this
        // tile's own z scale.
        Vector3 ls = transform.localScale;
        ls = new Vector3(ls.x, ls.y, 1);
        transform.localScale = ls;

        // An as-cast, so a renderer that is not a SpriteRenderer gives null.
        spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
        if (ghost) { hasShadow = false; gameObject.layer = GameGlobals.GetLayer(eColourType, GameGlobals.LayerItem.World);  }
        spriteRenderer.color = GetBaseColour();
        if (doStaggeredFadeIn) {
            spriteRenderer.color = new Color(spriteRenderer.color.r,
                                            spriteRenderer.color.g,
                                            spriteRenderer.color.b,
                                            0);
        }

        if (hasShadow) {
            shadow = new GameObject();
            shadow.transform.parent = this.transform;
            shadow.name = this.name + " shadow";
            shadowSprite = shadow.AddComponent<SpriteRenderer>();
            shadowSprite.sprite = spriteRenderer.sprite;
            shadowSprite.color = ColourPalette.Instance.GetColour(eColourType, ColourPalette.ColourItem.Shadow);
            if (doStaggeredFadeIn) {
                shadowSprite.color = new Color(shadowSprite.color.r,
                                            shadowSprite.color.g,
                                            shadowSprite.color.b,
                                            0);
            }

            shadowSprite.sortingLayerName = "Shadows";
            shadow.transform.rotation = this.transform.rotation;
            shadow.transform.localScale = new Vector3(1, 1, 1);
            // Shadow sits a quarter unit right of and below the tile and is drawn on the Shadows
            // sorting layer.
            shadow.transform.position = this.transform.position + new Vector3(0.25f, -0.25f, 0);

            // With a Rotator, tile and shadow move under a new holder at the tile's position,
            // keeping their world positions, and the Rotator is given the shadow.
            Rotator r = GetComponent<Rotator>();
            if (r) {
                GameObject rotHolder = new GameObject();
                rotHolder.transform.position = transform.position;
                if (transform.parent) {
                    rotHolder.transform.SetParent(transform.parent, true);
                }
                transform.SetParent(rotHolder.transform, true);
                shadow.transform.SetParent(rotHolder.transform, true);
                r.SetShadow(shadow);
            }
        }

        // A tile at x = -40 waits |-40| / 20 = 2 seconds before fading in.
        offsetTimer = Mathf.Abs(this.transform.position.x / 20);

        startOnOffState = on;
        Reset();

        // Searches from this transform up to the root; a MovingPlatform or Rotator anywhere on
        // that path puts the sprite on the outliner's mover list, otherwise on the static outline
        // list.
        if (outlineMe) {
            NewOutliner outliner = GameObject.Find("Main Camera").GetComponent<NewOutliner>();
            if (outliner) {
                Transform parent = transform;
                bool isMover = false;
                while (parent != null && !isMover) {
                    if (parent.GetComponent<MovingPlatform>() || parent.GetComponent<Rotator>()) {
                        isMover = true;
                    } else { 
                        parent = parent.parent;
                    }
                }

                if (isMover) {
                    outliner.moverRenderers.Add(spriteRenderer);
                } else {
                    outliner.outlineRenderers.Add(spriteRenderer);
                }
            }
        }

        // The 3D collider is a child at the tile's position with z scale 50.
        if (GetComponent<BoxCollider2D>()) {
            // add 3d collider that is no thicker than level itself (50);
            GameObject boxCol = new GameObject();
            boxCol.name = this.name + " 3d collider";
            boxCol.transform.position = this.transform.position;
            boxCol.transform.parent = this.transform;
            boxCol.transform.localScale = new Vector3(1, 1, 50);
            boxCol.AddComponent<BoxCollider>();
        }
	}

	void Update () {
        // Any non-idle state skips the frame; only GameOverTimer also flags a reset.
        if (LevelManager.Instance.State != LevelManager.LevelState.Idle) {
            if (LevelManager.Instance.State == LevelManager.LevelState.GameOverTimer) {
                reset = true;
            }
            return;
        }
        if (reset) {
            Reset();
        }

        // Tweens the sprite and the shadow to the current palette colours over the palette's
        // transition time.
        if (ColourPalette.Instance.updateColours) {
            spriteRenderer.DOColor(GetBaseColour(), ColourPalette.colourTransitionTime);
            if (shadowSprite) {
                shadowSprite.DOColor(ColourPalette.Instance.GetColour(eColourType, ColourPalette.ColourItem.Shadow), ColourPalette.colourTransitionTime);
            }
        }
        

        if (doStaggeredFadeIn) {
            // Waits until the level fade alpha is exactly 1 and stops once this tile is opaque.
            // Alpha rises by deltaTime each frame, so the fade lasts about one second after the
            // delay.
            if (LevelManager.Instance.FadeAlpha != 1 || lastAlpha >= 1) { return; }

            if (offsetTimer <= 0) {
                lastAlpha += Time.deltaTime;
                if (lastAlpha > 1) {
                    lastAlpha = 1;
                }
                spriteRenderer.color = new Color(spriteRenderer.color.r,
                                            spriteRenderer.color.g,
                                            spriteRenderer.color.b,
                                            lastAlpha);
                if (shadowSprite != null) {
                    shadowSprite.color = new Color(shadowSprite.color.r,
                                            shadowSprite.color.g,
                                            shadowSprite.color.b,
                                            lastAlpha);
                }
            } else {
                offsetTimer -= Time.deltaTime;
            }

        }
	}

    

    public GameGlobals.ColourType GetColourType() { return eColourType;  }
    /// <summary>
    /// A custom colour overrides the palette; otherwise the palette's Ghost or Base colour for this
    /// colour type is used.
    /// </summary>
    public Color GetBaseColour() {
        if (useCustomColour) { return customColour; }

        ColourPalette.ColourItem item = ColourPalette.ColourItem.Base;
        if (ghost) {
            item = ColourPalette.ColourItem.Ghost;
        }
        return ColourPalette.Instance.GetColour(eColourType, item);
    }

    void AmOn() {
        on = true;
    }

    void AmOff() {
        on = false;
    }

    /// <summary>
    /// Chooses the switch from the current on flag, so calling it twice returns the tile to its
    /// first state.
    /// </summary>
    public void Toggle() {
        if (!on) {
            SwitchOn();
        } else {
            SwitchOff();
        }
    }
}
