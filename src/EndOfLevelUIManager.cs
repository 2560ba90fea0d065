/*
 * Keeps a single instance reachable through Instance; a second copy destroys its own object at
 * once in Awake.
 */
using UnityEngine;

public class EndOfLevelUIManager : MonoBehaviour {
    public static EndOfLevelUIManager Instance;

    void Awake() {
        if (Instance) {
            Debug.LogWarning("TWO EndOfLevelUIManager SITTING IN A TREE");
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
    }
}
