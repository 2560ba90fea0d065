/*
 * Gives an Image its own copy of its material and, each frame, passes that copy the Image color
 * and a CanvasGroup's alpha. Start makes the Image opaque, takes a CanvasGroup from the parent if
 * none is assigned, creates the copy and sets bounds once. OnDestroy destroys the copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBlurController : MonoBehaviour
{

    private Image myImage;
    private Material blurMaterial;
    public CanvasGroup sourceCanvas;

    // Use this for initialization
    void Start()
    {


        myImage = GetComponent<Image>();
        // Remove the alpha from the image, let the shader decide the result
        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, 1.0f);

        // Get the canvas underneath us
        if (sourceCanvas == null)
            if (transform.parent.GetComponent<CanvasGroup>())
                sourceCanvas = transform.parent.GetComponent<CanvasGroup>();

        CreateMaterial();

				// If the main camera has no CameraRatio, the bounds default to (0, 1).
				CameraRatio ratio = Camera.main.GetComponent<CameraRatio> ();
				if (ratio != null) {
						blurMaterial.SetVector ("_Bounds", ratio.Bounds);
				} else {
						blurMaterial.SetVector ("_Bounds", new Vector2 (0.0f, 1.0f));
				}
		}

    // Update is called once per frame
    void Update()
    {
        if (blurMaterial != null && myImage != null)
            blurMaterial.SetColor("_Color", myImage.color);
        if (blurMaterial && sourceCanvas)
            blurMaterial.SetFloat("_Alpha", sourceCanvas.alpha);
    }

    private string GetMaterialName()
    {
        // CreateMaterial assigns the copy before naming it, so this branch runs and appends the
        // parent's name to the copy's name.
        if (blurMaterial)
            return blurMaterial.name + "_" + transform.parent.gameObject.name;
        else
            return gameObject.name;
    }

    private void CreateMaterial()
    {
        if (blurMaterial == null)
        {
            myImage = GetComponent<Image>();
            blurMaterial = new Material(myImage.material);

            if (blurMaterial)
            {
                blurMaterial.name = GetMaterialName();
                // HideAndDontSave keeps the copy out of the hierarchy and out of saved scenes, so
                // it must be destroyed explicitly.
                blurMaterial.hideFlags = HideFlags.HideAndDontSave;
                myImage.material = blurMaterial;
            }
        }
    }

    void OnDestroy()
    {
        Destroy(blurMaterial);
    }

}
