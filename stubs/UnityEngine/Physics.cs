// Stand-in for the Unity engine's 2D physics (Rigidbody2D, box colliders, Physics2D.CircleCast, layers): not a physics engine.
// Bodies move by their velocity each frame (Engine.Frame); CircleCast tests a circle against the active box colliders.
using System.Collections.Generic;

namespace UnityEngine {
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class Collider2D : Behaviour {}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;
	}

	public class BoxCollider : Component {}

	public class Collision2D {
		public GameObject gameObject;
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D {
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
			Vector2 end = origin + direction.normalized * distance;
			foreach (GameObject go in Engine.SceneObjects) {
				BoxCollider2D box = go.GetComponent<BoxCollider2D>();
				if (box == null || !box.isActiveAndEnabled || (layerMask & (1 << go.layer)) == 0) continue;
				if (Touches(box, origin, radius) || Touches(box, end, radius)) return new RaycastHit2D { collider = box };
			}
			return new RaycastHit2D();
		}

		private static bool Touches(BoxCollider2D box, Vector2 centre, float radius) {
			Vector3 scale = box.transform.lossyScale, position = box.transform.position;
			float halfWidth = Mathf.Abs(box.size.x * scale.x) * 0.5f, halfHeight = Mathf.Abs(box.size.y * scale.y) * 0.5f;
			float dx = Mathf.Max(Mathf.Abs(centre.x - position.x) - halfWidth, 0), dy = Mathf.Max(Mathf.Abs(centre.y - position.y) - halfHeight, 0);
			return dx * dx + dy * dy <= radius * radius;
		}
	}

	// "Default" is layer 0; any other name gets the next free layer from 8 on, the first time it is asked for.
	public struct LayerMask {
		private static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string layerName) {
			if (!layers.TryGetValue(layerName, out int layer)) layers[layerName] = layer = 7 + layers.Count;
			return layer;
		}
	}
}
