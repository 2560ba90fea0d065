/*
 * A list entry that stores a resolution and a fullscreen flag, shows the resolution as its label,
 * and applies both to the screen when Select is called.
 */
using UnityEngine;

using UnityEngine.UI;
using I2.Loc;

public class MapResolutionItem : MonoBehaviour
{
	public Text TextItem { get { return ItemName; } }
	[SerializeField] private Text ItemName;

	private Resolution mResolution;
	private bool mFullScreen;

	public void SetValues(Resolution res, bool fullscreen)
	{
		mResolution = res;
		mFullScreen = fullscreen;
		if (fullscreen)
			ItemName.text = mResolution.ToString();
		else
		{
			// Windowed entries get the translated windowed term in parentheses after the
			// resolution.
			string fs = string.Format(" ({0})", LocalizationManager.GetTermTranslation("UI_WINDOWED"));
			ItemName.text = mResolution.ToString() + fs;
		}
	}
	
	public void Select()
	{
		Screen.SetResolution(mResolution.width, mResolution.height, mFullScreen);
	}
}
