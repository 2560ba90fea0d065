// Stand-in for the Unity engine's rendering and UI components (renderers, sprites, materials, camera, canvas, particles,
// UnityEngine.UI's Image and Text): not a renderer; they keep the state the game sets so a host can read what would be drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public class Sprite : Object {
		public Sprite(string name) { this.name = name; }
		/// <summary>
		/// Every sprite has 1 x 1 unit bounds centred on the origin here, whereas Unity derives a
		/// sprite's bounds from its rect and pixels per unit.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(1, 1, 0)); } }
	}

	public class Material : Object {
		private readonly Dictionary<string, Color> colours = new Dictionary<string, Color>();
		private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(string name) { this.name = name; }
		public Material(Material source) {
			name = source.name;
			colours = new Dictionary<string, Color>(source.colours);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			floats = new Dictionary<string, float>(source.floats);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string property, Color value) { colours[property] = value; }
		public Color GetColor(string property) { return colours.TryGetValue(property, out Color c) ? c : Color.white; }
		public void SetVector(string property, Vector4 value) { vectors[property] = value; }
		public void SetFloat(string property, float value) { floats[property] = value; }
	}

	public class Renderer : Component {
		private Material ownMaterial;
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material("Default")); } set { ownMaterial = value; } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		// Inside the main camera's orthographic 16:9 view.
		public bool isVisible {
			get {
				Camera camera = Camera.main;
				if (!enabled || !gameObject.activeInHierarchy || camera == null) return false;
				Vector3 centre = camera.transform.position;
				float halfHeight = camera.orthographicSize, halfWidth = halfHeight * 16f / 9f;
				Bounds b = bounds;
				return Mathf.Abs(b.center.x - centre.x) <= halfWidth + Mathf.Abs(b.extents.x) && Mathf.Abs(b.center.y - centre.y) <= halfHeight + Mathf.Abs(b.extents.y);
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds {
			get { return new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale)); }
		}
	}

	public class ParticleSystemRenderer : Renderer {}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		/// <summary>
		/// Particles are only counted, never simulated, so particleCount only grows with Emit. In
		/// Unity, particles die when their lifetime ends.
		/// </summary>
		public void Emit(int count) { particleCount += count; }
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main {
			get {
				foreach (GameObject go in Engine.SceneObjects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
				return null;
			}
		}
	}

	public class Canvas : Behaviour {
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
		public bool blocksRaycasts = true;
		public bool interactable = true;
	}
}

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		private static readonly Material defaultMaterial = new Material("Default UI Material");
		private Material ownMaterial;
		public Color color = Color.white;
		public Material material { get { return ownMaterial ?? defaultMaterial; } set { ownMaterial = value; } }
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text = "";
	}
}
