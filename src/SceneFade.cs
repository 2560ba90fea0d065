/*
 * Stretches a sprite over the main camera's orthographic view and sets its alpha each frame from
 * the level manager's fade value, reversed when invert is set. Position and size are fixed once in
 * Start.
 */
using UnityEngine;

public class SceneFade : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
    private float lastAlpha = 1f;
    public bool invert = false;

	void Start()
	{
        spriteRenderer = GetComponent<Renderer>() as SpriteRenderer;
        transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);

		Resize();
	}

    void Update()
    {
        lastAlpha = LevelManager.Instance.FadeAlpha;
        if (invert)
        {
            lastAlpha = 1f - lastAlpha;
        }

        if (lastAlpha != spriteRenderer.color.a)
        {
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, lastAlpha);
        }
    }

    private void Resize()
    {
        float cameraHeight = Camera.main.orthographicSize * 2;
        Vector2 cameraSize = new Vector2(cameraHeight * Camera.main.aspect, cameraHeight);

        Vector2 spriteSize = new Vector2(spriteRenderer.sprite.bounds.size.x, spriteRenderer.sprite.bounds.size.y);

        // With orthographicSize 5, aspect 16:9 and a 1x1 unit sprite, the view is about 17.78 by
        // 10, so the scale becomes 17.78 by 10.
        Vector2 scale = new Vector2(cameraSize.x / spriteSize.x, cameraSize.y / spriteSize.y);

        transform.localScale = new Vector3(scale.x, scale.y, 1);
    }
}
