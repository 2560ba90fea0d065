using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadAGameScene : MonoBehaviour {

	public string scene_name;

	void Awake () { 
		// With neither singleton present, the scene named by scene_name is loaded. The object is
		// destroyed either way.
		if(!GameGlobals.Instance && !Loader.Instance)
		{
			// If the GameGlobals hasn't been instanced, then we can only have been called from an invididual scene. We should now load the scene from here
			Debug.LogWarning ("+++ No Gameglobals or loader! Let's load a level!");
			SceneManager.LoadScene (this.scene_name);
		}
		// Destroy the game object itself
		DestroyImmediate(this.gameObject);
	}
}
