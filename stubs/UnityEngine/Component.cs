// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>A part of a game object.</summary>
	public class Component : Object {
		internal GameObject gameObjectRef;

		public GameObject gameObject {
			get { return gameObjectRef; }
		}

		public Transform transform {
			get { return gameObjectRef?.transform; }
		}

		public override string name {
			get { return gameObjectRef is null ? base.name : gameObjectRef.name; }
			set {
				if (gameObjectRef is null) {
					base.name = value;
				} else {
					gameObjectRef.name = value;
				}
			}
		}

		public T GetComponent<T>() {
			return gameObjectRef.GetComponent<T>();
		}

		public T[] GetComponents<T>() {
			return gameObjectRef.GetComponents<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObjectRef.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObjectRef.GetComponentsInChildren<T>();
		}

		public T GetComponentInParent<T>() {
			return gameObjectRef.GetComponentInParent<T>();
		}
	}

	/// <summary>A component that can be switched on and off.</summary>
	public class Behaviour : Component {
		[SerializeField]
		bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) {
					return;
				}
				_enabled = value;
				if (this is MonoBehaviour script) {
					Engine.Refresh(script);
				}
			}
		}

		public bool isActiveAndEnabled {
			get { return _enabled && !(gameObjectRef is null) && gameObjectRef.activeInHierarchy; }
		}
	}

	/// <summary>Base of the game's scripts: the engine sends it messages and runs its coroutines.</summary>
	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;
		internal bool enableSent;
		internal bool pendingAwake;

		/// <summary>Runs the routine at once up to its first yield, then each frame after Update as it asks.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!(gameObjectRef is null) && !gameObjectRef.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			Engine.coroutines.Add(coroutine);
			Engine.Step(coroutine);
			return coroutine;
		}

		public void StopAllCoroutines() {
			foreach (Coroutine c in Engine.coroutines) {
				if (ReferenceEquals(c.owner, this)) {
					c.done = true;
				}
			}
		}
	}

	/// <summary>Position and scale of a game object and its place in the hierarchy (no rotation here).</summary>
	public class Transform : Component {
		[SerializeField]
		internal Vector3 localPositionValue;
		[SerializeField]
		internal Vector3 localScaleValue = Vector3.one;
		internal Transform parentRef;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() {
		}

		public Vector3 localPosition {
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Vector3 localScale {
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 position {
			get {
				if (parentRef is null) {
					return localPositionValue;
				}
				return parentRef.position + Vector3.Scale(parentRef.lossyScale, localPositionValue);
			}
			set {
				if (parentRef is null) {
					localPositionValue = value;
				} else {
					localPositionValue = Vector3.Divide(value - parentRef.position, parentRef.lossyScale);
				}
			}
		}

		public Vector3 lossyScale {
			get { return parentRef is null ? localScaleValue : Vector3.Scale(parentRef.lossyScale, localScaleValue); }
		}

		public Transform parent {
			get { return parentRef; }
		}

		public Transform root {
			get {
				Transform t = this;
				while (!(t.parentRef is null)) {
					t = t.parentRef;
				}
				return t;
			}
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		/// <summary>Moves this transform under another; worldPositionStays keeps its world position and scale.</summary>
		public void SetParent(Transform parent, bool worldPositionStays) {
			if (IsNull(parent)) {
				parent = null;
			}
			if (ReferenceEquals(parent, parentRef)) {
				return;
			}
			Vector3 worldPosition = position;
			Vector3 worldScale = lossyScale;
			Link(parent);
			if (worldPositionStays) {
				position = worldPosition;
				localScaleValue = parent is null ? worldScale : Vector3.Divide(worldScale, parent.lossyScale);
			}
			Engine.RefreshTree(gameObjectRef);
		}

		/// <summary>Changes the parent without moving anything or sending messages.</summary>
		internal void Link(Transform parent) {
			if (!(parentRef is null)) {
				parentRef.children.RemoveAll(c => ReferenceEquals(c, this));
			}
			parentRef = parent;
			if (!(parent is null)) {
				parent.children.Add(this);
			}
		}

		/// <summary>The child with that name; "a/b" walks down through child a.</summary>
		public Transform FindChild(string name) {
			Transform current = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next is null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		public void SetAsLastSibling() {
			if (!(parentRef is null)) {
				parentRef.children.RemoveAll(c => ReferenceEquals(c, this));
				parentRef.children.Add(this);
			}
		}
	}

	/// <summary>The transform of UI objects; anchoredPosition is the local x/y here.</summary>
	public class RectTransform : Transform {
		internal RectTransform() {
		}

		public Vector2 anchoredPosition {
			get { return new Vector2(localPositionValue.x, localPositionValue.y); }
			set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
		}
	}
}
