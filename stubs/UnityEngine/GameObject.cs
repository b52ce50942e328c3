// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// An object of the scene: a transform (always the first component), more components and children.
	/// </summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		/// <summary>Set on the root of a prefab made by Engine.Prefab: it and its children are assets.</summary>
		internal bool isPrefabRoot;
		/// <summary>Set on a root by DontDestroyOnLoad.</summary>
		internal bool keepOnLoad;
		Transform _transform;
		string _tag = "Untagged";
		int _layer;

		public GameObject(string name) {
			this.name = name;
			_transform = new Transform();
			_transform.gameObjectRef = this;
			components.Add(_transform);
			Engine.objects.Add(this);
		}

		/// <summary>A new object with these components added (RectTransform replaces the transform).</summary>
		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type type in components) {
				AddComponent(type);
			}
		}

		public Transform transform {
			get { return _transform; }
		}

		public int layer {
			get { return _layer; }
			set { _layer = value; }
		}

		public string tag {
			get { return _tag; }
			set { _tag = value; }
		}

		public bool activeInHierarchy {
			get {
				if (destroyed || !activeSelfValue) {
					return false;
				}
				Transform parent = _transform.parentRef;
				return parent is null || parent.gameObjectRef.activeInHierarchy;
			}
		}

		/// <summary>True for prefabs and everything under them: no messages, not found by the Find methods.</summary>
		internal bool isAsset {
			get {
				Transform t = _transform;
				while (!(t.parentRef is null)) {
					t = t.parentRef;
				}
				return t.gameObjectRef.isPrefabRoot;
			}
		}

		public void SetActive(bool value) {
			if (activeSelfValue == value) {
				return;
			}
			activeSelfValue = value;
			Engine.RefreshTree(this);
		}

		/// <summary>Replaces the plain transform with a RectTransform (as UI objects have).</summary>
		internal RectTransform UseRectTransform() {
			if (_transform is RectTransform rect) {
				return rect;
			}
			Transform old = _transform;
			rect = new RectTransform();
			rect.gameObjectRef = this;
			rect.localPositionValue = old.localPositionValue;
			rect.localScaleValue = old.localScaleValue;
			rect.parentRef = old.parentRef;
			if (!(old.parentRef is null)) {
				List<Transform> siblings = old.parentRef.children;
				siblings[siblings.IndexOf(old)] = rect;
			}
			foreach (Transform child in old.children) {
				child.parentRef = rect;
				rect.children.Add(child);
			}
			old.children.Clear();
			old.destroyed = true;
			components[0] = rect;
			_transform = rect;
			return rect;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Adds a component (and first the components its RequireComponent attributes ask for).</summary>
		public Component AddComponent(Type componentType) {
			if (componentType == typeof(Transform)) {
				return _transform;
			}
			if (componentType == typeof(RectTransform)) {
				return UseRectTransform();
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true)) {
				Type needed = require.m_Type0;
				if (needed != null && !needed.IsAbstract && GetComponent(needed) is null) {
					AddComponent(needed);
				}
			}
			var component = (Component)Activator.CreateInstance(componentType, true);
			Engine.Attach(this, component);
			Engine.Added(component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) {
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() {
			var result = new List<T>();
			foreach (Component c in components) {
				if (c is T t) {
					result.Add(t);
				}
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>Components of this object and all below it that are active, depth first.</summary>
		public T[] GetComponentsInChildren<T>() {
			var result = new List<T>();
			foreach (GameObject go in Engine.Tree(this)) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.components) {
						if (c is T t) {
							result.Add(t);
						}
					}
				}
			}
			return result.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = _transform; !(t is null); t = t.parentRef) {
				if (t.gameObjectRef.activeInHierarchy) {
					T found = t.gameObjectRef.GetComponent<T>();
					if (found != null) {
						return found;
					}
				}
			}
			return default(T);
		}

		/// <summary>Calls the named method on every script of this object; logs an error when none has it.</summary>
		public void SendMessage(string methodName) {
			if (!activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour b && !b.destroyed && Engine.Send(b, methodName, out _)) {
					received = true;
				}
			}
			if (!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>The first active object of the scene with that name; "a/b" looks for child b of root a.</summary>
		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.objects) {
					if (go.transform.parentRef is null && go.name == rootName && go.activeInHierarchy && !go.isAsset) {
						if (slash < 0) {
							return go;
						}
						Transform child = go.transform.FindChild(path.Substring(slash + 1));
						if (!(child is null) && child.gameObject.activeInHierarchy) {
							return child.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.objects) {
				if (go.name == name && go.activeInHierarchy && !go.isAsset) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var result = new List<GameObject>();
			foreach (GameObject go in Engine.objects) {
				if (go.tag == tag && go.activeInHierarchy && !go.isAsset) {
					result.Add(go);
				}
			}
			return result.ToArray();
		}
	}
}
