/*
 * Waits in the loading scene until the game globals, the audio and the map generator have each set
 * their ready flag. It then keeps the map generator's parent object across scene loads, loads the
 * title screen and destroys itself. The flags are checked every Update, so they may be set in any
 * order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loader : MonoBehaviour {
    public static Loader Instance;

    public bool GameGlobalsReady;
    public bool AudioReady;
    public bool MapGeneratorReady;

    void Awake() {
        if (Instance) {
            Debug.LogWarning("TWO Loader SITTING IN A TREE");
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
        AudioReady = AudioHandler.Instance != null;    // kept from before a reload, it has started already
    }

    void Update() {
        if (GameGlobalsReady && AudioReady && MapGeneratorReady) {
            Debug.Log("Loader finished, loading " + GameGlobals.TITLE_SCREEN);
            DontDestroyOnLoad(MapGenerator.Instance.transform.parent.gameObject);
            SceneManager.LoadScene(GameGlobals.TITLE_SCREEN);
            Destroy(gameObject);
        }
    }
}
