/*
 * On Awake, removes its own GameObject unless the build matches: ShowBuild objects stay only in
 * debug builds, and Demo objects stay only in demo builds.
 */
using UnityEngine;

public class RemoveIfNotDemo : MonoBehaviour
{
			public enum BuildTypes{
				ShowBuild,
				Demo
			}

			public BuildTypes removeType = BuildTypes.ShowBuild;
				
    // Use this for initialization
    void Awake()
    {
				switch(removeType){
				case BuildTypes.ShowBuild:
						if(!GameGlobals.DebugBuild)
							DestroyImmediate(gameObject);
						break;
				case BuildTypes.Demo:
						if(!GameGlobals.IsDemo)
							DestroyImmediate(gameObject);
						break;
				}
    }

}
