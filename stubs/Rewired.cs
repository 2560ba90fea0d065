// Stand-in for Rewired (input): player 0 read from the keyboard through its fixed key map, while an InputManager object exists;
// no joystick is connected.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired.Data {
}

namespace Rewired {

public enum ControllerType {
    Keyboard,
    Mouse,
    Joystick
}

public class InputManager : MonoBehaviour {
    internal static InputManager Instance;

    void Awake() {
        if (Instance) {
            Debug.LogWarning("TWO INPUT MANAGERS SITTING IN A TREE");
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}

public static class ReInput {
    public class PlayerHelper {
        private readonly Player player = new Player();

        /// <summary>
        /// In this stub, playerId is ignored, so every id gets the same keyboard player, unlike
        /// Rewired, which keeps one player per id.
        /// </summary>
        public Player GetPlayer(int playerId) {
            return player;
        }
    }

    private static readonly PlayerHelper playerHelper = new PlayerHelper();

    public static PlayerHelper players {
        get { return InputManager.Instance ? playerHelper : null; }
    }
}

public class Player {
    private static readonly Dictionary<string, KeyCode> keyboardMap = new Dictionary<string, KeyCode> {
        { "Select", KeyCode.Return },
        { "Pause", KeyCode.Escape },
        { "Quit", KeyCode.Backspace },
        { "Retry", KeyCode.R },
        { "Jump", KeyCode.Space },
        { "Left", KeyCode.LeftArrow },
        { "Right", KeyCode.RightArrow },
        { "Up", KeyCode.UpArrow },
        { "Down", KeyCode.DownArrow }
    };

    public readonly ControllerHelper controllers = new ControllerHelper();

    /// <summary>
    /// In this stub, only the fixed keyboard map above is read, and any action missing from it is
    /// never down. Rewired reads its configured maps for all controllers.
    /// </summary>
    public bool GetButtonDown(string actionName) {
        KeyCode key;
        return keyboardMap.TryGetValue(actionName, out key) && Input.GetKeyDown(key);
    }

    public class ControllerHelper {
        public readonly MapHelper maps = new MapHelper();
        public readonly List<Joystick> Joysticks = new List<Joystick>();

        public int joystickCount {
            get { return Joysticks.Count; }
        }
    }

    public class MapHelper {
        /// <summary>
        /// In this stub, skipDisabledMaps is ignored, and the map's name is the KeyCode's name.
        /// </summary>
        public ActionElementMap GetFirstButtonMapWithAction(string actionName, bool skipDisabledMaps) {
            KeyCode key;
            if (!keyboardMap.TryGetValue(actionName, out key))
                return null;
            return new ActionElementMap { elementIdentifierName = key.ToString() };
        }

        public ActionElementMap GetFirstButtonMapWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps) {
            if (controllerType != ControllerType.Keyboard)
                return null;
            return GetFirstButtonMapWithAction(actionName, skipDisabledMaps);
        }
    }
}

public class Joystick {
    public string name;
}

public class ActionElementMap {
    public string elementIdentifierName;
}

}
