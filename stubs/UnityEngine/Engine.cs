// Stand-in for the Unity engine's player loop and services (scenes, input, time, Debug, PlayerPrefs, Application, Screen):
// not the engine. Engine is the stand-in's own host interface: the host registers scene builders, presses keys and runs frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		private static bool building;
		private static string sceneToLoad;
		internal static string currentScene = "";
		internal static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

		public static Func<string, bool> SceneBuilder;
		public static bool QuitRequested;
		public static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "Program");
		public static event Action OnReset;
		public static readonly List<Exception> Exceptions = new List<Exception>(); // thrown by scripts: logged, and the frame goes on, as in Unity

		public static IEnumerable<GameObject> SceneObjects { get { return objects.Where(go => !go.IsPrefab).ToList(); } }

		public static GameObject CreatePrefab(string name, params Type[] components) {
			GameObject prefab = new GameObject(name) { prefab = true };
			foreach (Type type in components) prefab.AddComponent(type);
			return prefab;
		}

		public static void Start(string sceneName) { BuildScene(sceneName); }

		public static void Press(params KeyCode[] keys) { keysPressed.UnionWith(keys); }

		public static void Run(float seconds) {
			// In this stub, time runs in fixed thirtieths of a second. One second gives
			// Mathf.RoundToInt(30) = 30 frames, and 0.5 seconds gives 15.
			for (int i = 0; i < Mathf.RoundToInt(seconds * 30); i++) Frame(1f / 30f);
		}

		public static void Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			keysDown = keysPressed;
			keysPressed = new HashSet<KeyCode>();
			List<MonoBehaviour> running = behaviours.Where(b => b).ToList();
			foreach (MonoBehaviour b in running)
				if (b && b.awoken && !b.started && b.isActiveAndEnabled && !b.gameObject.IsPrefab) { b.started = true; b.Call("Start"); }
			ForEachStarted(running, "FixedUpdate");
			foreach (GameObject go in SceneObjects)
				if (go && go.activeInHierarchy) {
					Rigidbody2D body = go.GetComponent<Rigidbody2D>();
					// In this stub, a body that is not kinematic only moves by its velocity. There
					// is no gravity and no collision, unlike Unity's 2D physics.
					if (body && !body.isKinematic) go.transform.position += (Vector3)(body.velocity * deltaTime);
				}
			ForEachStarted(running, "Update");
			foreach (Object obj in destroyQueue.ToList()) Object.DestroyImmediate(obj);
			destroyQueue.Clear();
			behaviours.RemoveAll(b => !b);
			keysDown = new HashSet<KeyCode>();
			if (sceneToLoad != null) {
				string name = sceneToLoad;
				sceneToLoad = null;
				foreach (GameObject go in SceneObjects.Where(go => go && go.transform.parent == null && !go.keptOnLoad))
					Object.DestroyImmediate(go);
				BuildScene(name);
			}
		}

		private static void ForEachStarted(List<MonoBehaviour> running, string method) {
			foreach (MonoBehaviour b in running)
				if (b && b.started && b.isActiveAndEnabled) b.Call(method);
		}

		public static void Reset() {
			foreach (GameObject go in objects.ToList()) Object.DestroyImmediate(go);
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			pendingAwake.Clear();
			Exceptions.Clear();
			keysPressed.Clear();
			keysDown.Clear();
			sceneToLoad = null;
			currentScene = "";
			QuitRequested = false;
			Time.time = 0;
			Time.deltaTime = 0;
			Random.generator = new System.Random(0);
			Screen.currentResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
			Screen.fullScreen = true;
			PlayerPrefs.loadedFrom = null;
			if (OnReset != null) OnReset();
		}

		internal static void LoadScene(string name) { sceneToLoad = name; }

		private static void BuildScene(string name) {
			currentScene = name;
			building = true;
			bool known = SceneBuilder != null && SceneBuilder(name);
			building = false;
			if (!known) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			List<MonoBehaviour> toAwake = pendingAwake.ToList();
			pendingAwake.Clear();
			foreach (MonoBehaviour b in toAwake) AwakeOrDefer(b);
		}

		internal static void AwakeOrDefer(MonoBehaviour b) {
			if (!b || b.awoken || b.gameObject.IsPrefab || !b.gameObject.activeInHierarchy) return;
			if (building) { if (!pendingAwake.Contains(b)) pendingAwake.Add(b); return; }
			b.awoken = true;
			b.Call("Awake");
		}

		internal static void AwakeTree(GameObject go) {
			if (!go || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour b) AwakeOrDefer(b);
			foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
		}

		internal static MethodInfo FindMethod(Type type, string name) {
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return methods[(type, name)] = found;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	public static class Input {
		public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
		/// <summary>
		/// In this stub, no joystick is ever reported.
		/// </summary>
		public static string[] GetJoystickNames() { return new string[0]; }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug {
		/// <summary>
		/// In this stub, all three log calls write to standard error, with a prefix on warnings and
		/// errors.
		/// </summary>
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public enum SystemLanguage { English, French, Spanish, Italian, German }

	public static class Application {
		public static string persistentDataPath {
			get { Directory.CreateDirectory(Engine.PersistentDataPath); return Engine.PersistentDataPath; }
		}
		/// <summary>
		/// In this stub, the system language is always English, unlike Unity, which reports the
		/// operating system's language.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static void Quit() { Engine.QuitRequested = true; }

		// The stand-in has no renderer: the screenshot is a blank PNG of the screen's size (missing art).
		public static void CaptureScreenshot(string filename, int superSize = 0) {
			int scale = Math.Max(1, superSize), width = Screen.width * scale, height = Screen.height * scale;
			string folder = Path.GetDirectoryName(Path.GetFullPath(filename));
			Directory.CreateDirectory(folder);
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true)) {
				byte[] row = new byte[1 + width * 3];
				for (int y = 0; y < height; y++) zlib.Write(row, 0, row.Length);
			}
			using (var file = new BinaryWriter(File.Create(filename))) {
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
				byte[] header = new byte[13];
				WriteBigEndian(header, 0, (uint)width);
				WriteBigEndian(header, 4, (uint)height);
				header[8] = 8;
				header[9] = 2;
				WriteChunk(file, "IHDR", header);
				WriteChunk(file, "IDAT", pixels.ToArray());
				WriteChunk(file, "IEND", new byte[0]);
			}
		}

		private static void WriteChunk(BinaryWriter file, string type, byte[] data) {
			byte[] chunk = new byte[data.Length + 4];
			for (int i = 0; i < 4; i++) chunk[i] = (byte)type[i];
			data.CopyTo(chunk, 4);
			byte[] number = new byte[4];
			WriteBigEndian(number, 0, (uint)data.Length);
			file.Write(number);
			file.Write(chunk);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in chunk) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteBigEndian(number, 0, ~crc);
			file.Write(number);
		}

		private static void WriteBigEndian(byte[] buffer, int offset, uint value) {
			for (int i = 0; i < 4; i++) buffer[offset + i] = (byte)(value >> (24 - 8 * i));
		}
	}

	public struct Resolution {
		public int width, height, refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	// The stand-in display: three modes, the largest in use, fullscreen.
	public static class Screen {
		public static Resolution[] resolutions {
			// In this stub, the list of resolutions is always the same three.
			get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1600, height = 900, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; }
		}
		public static Resolution currentResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
		public static bool fullScreen = true;
		public static int width { get { return currentResolution.width; } }
		public static int height { get { return currentResolution.height; } }
		public static void SetResolution(int width, int height, bool fullscreen) {
			currentResolution.width = width;
			currentResolution.height = height;
			fullScreen = fullscreen;
		}
	}

	public class Display {
		/// <summary>
		/// In this stub, there is always exactly one display.
		/// </summary>
		public static Display[] displays = { new Display() };
	}

	// Kept in a file, PlayerPrefs.txt, in Application.persistentDataPath: a line a key, "type key value" separated by tabs.
	public static class PlayerPrefs {
		internal static string loadedFrom;
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private static Dictionary<string, object> Values {
			get {
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (loadedFrom != file) {
					loadedFrom = file;
					values.Clear();
					if (File.Exists(file))
						foreach (string[] cells in File.ReadAllLines(file).Select(l => l.Split('\t')).Where(c => c.Length == 3))
							values[cells[1]] = cells[0] == "i" ? int.Parse(cells[2]) : (object)float.Parse(cells[2], System.Globalization.CultureInfo.InvariantCulture);
				}
				return values;
			}
		}

		private static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		private static void Set(string key, object value) { Values[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void Save() {
			// In this stub, every set call saves the whole file immediately, and values are only
			// ever ints or floats; there are no strings.
			File.WriteAllLines(loadedFrom, Values.Select(p => (p.Value is int ? "i" : "f") + "\t" + p.Key + "\t" + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
		}
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		/// <summary>
		/// In this stub, one scene is always loaded, the current one, and GetSceneAt ignores its
		/// index.
		/// </summary>
		public static int sceneCount { get { return 1; } }
		public static Scene GetSceneAt(int index) { return new Scene { name = Engine.currentScene }; }
		public static Scene GetActiveScene() { return GetSceneAt(0); }
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();
}

namespace UnityEngine.EventSystems {
	public interface ICancelHandler {}
}
