/*
 * Runs the title screen. It cues the music on Start. On the first Select press, it moves the map
 * into its Intro state and plays the transition sound. mapCalled makes every later press do
 * nothing.
 */
using UnityEngine;
using Rewired;

public class FrontEndMenuHandler : MonoBehaviour {
    public static FrontEndMenuHandler Instance;

    private Player player;
    private bool mapCalled = false;

    void Awake() {
        if (Instance) {
            Debug.LogWarning("TWO FrontEndMenuHandler SITTING IN A TREE");
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
    }

    void Start() {
        AudioHandler.Instance.CueMusicStart();
    }

    void Update() {
        if (player == null)
            player = ReInput.players.GetPlayer(0);
        if (!mapCalled && player.GetButtonDown("Select")) {
            mapCalled = true;
            MapGenerator.Instance.State = MapGenerator.MapState.Intro;
            AudioHandler.Instance.UITitleMapTransition();
        }
    }
}
