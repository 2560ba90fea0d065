// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, MonoBehaviour, Transform):
// not the engine, a plain stand-in that lets the game's scripts run. Engine.cs beside it runs the frames and scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}

	public class Object {
		internal bool destroyed;
		private string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags;

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool aAlive = a, bAlive = b;
			if (!aAlive || !bAlive) return aAlive == bAlive;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives only the name. Unity's Object.ToString adds the type in brackets, such as a name
		/// followed by (UnityEngine.GameObject).
		/// </summary>
		public override string ToString() { return name; }

		internal virtual void DestroyNow() { destroyed = true; }

		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			// Marks the root of the hierarchy, so calling this on a child keeps its whole tree.
			// Unity honours only root objects and ignores a child with a warning.
			if (go) go.transform.root.gameObject.keptOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)pair.Value, map);
			Engine.AwakeTree(copy);
			return (T)map[original];
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = Instantiate(original);
			Transform t = (copy as GameObject ?? (copy as Component).gameObject).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			copy.transform.CopyLocal(source.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform))
					map[c] = copy.AttachComponent(c.GetType(), false);
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		private static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map) {
			if (source is Behaviour behaviour) ((Behaviour)copy).enabled = behaviour.enabled;
			for (Type t = source.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType) {
				bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(copy, Remap(f.GetValue(source), map));
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		internal bool prefab;
		public int layer;
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag
		/// set is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name, params Type[] componentTypes) {
			this.name = name;
			transform = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type type in componentTypes)
				if (type != typeof(RectTransform) && type != typeof(Transform))
					AddComponent(type);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (activeSelf == value) return;
			activeSelf = value;
			if (value && activeInHierarchy) Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return AttachComponent(type, true); }

		internal Component AttachComponent(Type type, bool awake) {
			if (type == typeof(RectTransform)) {
				if (!(transform is RectTransform)) {
					var rect = new RectTransform { gameObject = this };
					rect.TakeOver(transform);
					components[0] = transform = rect;
				}
				return transform;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
			if (awake && c is MonoBehaviour) Engine.AwakeOrDefer((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in Engine.SceneObjects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal bool IsPrefab { get { return transform.root.gameObject.prefab; } }

		internal override void DestroyNow() {
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in components) c.destroyed = true;
			if (transform.parent) transform.parent.children.Remove(transform);
			Engine.objects.Remove(this);
			destroyed = true;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal override void DestroyNow() {
			// Destroying a Transform here destroys its whole GameObject. Unity refuses to destroy
			// a Transform component and logs an error instead.
			if (this is Transform) { gameObject.DestroyNow(); return; }
			gameObject.components.Remove(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal void Call(string method) {
			MethodInfo m = Engine.FindMethod(GetType(), method);
			try {
				if (m != null) m.Invoke(this, null);
			} catch (TargetInvocationException e) {
				Engine.Exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException);
			}
		}
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

		public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = Quaternion.Inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : p.x / s.x, s.y == 0 ? 0 : p.y / s.y, s.z == 0 ? 0 : p.z / s.z);
		}

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays) {
			Vector3 worldPosition = position, worldScale = lossyScale;
			Quaternion worldRotation = rotation;
			if (parentTransform) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent) newParent.children.Add(this);
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 ps = newParent ? newParent.lossyScale : Vector3.one;
				localScale = new Vector3(ps.x == 0 ? 0 : worldScale.x / ps.x, ps.y == 0 ? 0 : worldScale.y / ps.y, ps.z == 0 ? 0 : worldScale.z / ps.z);
			}
		}

		internal void CopyLocal(Transform source) {
			localPosition = source.localPosition;
			localRotation = source.localRotation;
			localScale = source.localScale;
			if (this is RectTransform r && source is RectTransform s) { r.sizeDelta = s.sizeDelta; r.offsetMin = s.offsetMin; r.offsetMax = s.offsetMax; }
		}

		internal void TakeOver(Transform old) {
			CopyLocal(old);
			parentTransform = old.parentTransform;
			if (parentTransform) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform child in children) child.parentTransform = this;
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 offsetMin, offsetMax;
		/// <summary>
		/// The rect is always centred and sized from sizeDelta alone, since pivot and anchors are
		/// not modelled. Unity's rect follows the pivot and the anchored size.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); } }
	}
}
