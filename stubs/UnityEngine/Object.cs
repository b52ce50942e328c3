// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Base of everything the engine owns. A destroyed object compares equal to null and converts to false.
	/// </summary>
	public class Object {
		static int _nextId;

		readonly int _id;
		string _name = "";
		internal bool destroyed;
		internal bool destroying;

		public Object() {
			_id = ++_nextId;
		}

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public int GetInstanceID() {
			return _id;
		}

		internal static bool IsNull(Object o) {
			return o is null || o.destroyed;
		}

		public static implicit operator bool(Object exists) {
			return !IsNull(exists);
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			if (other is Object o) {
				return this == o;
			}
			return other is null && destroyed;
		}

		public override int GetHashCode() {
			return _id;
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>Destroys the object at the end of the current frame.</summary>
		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		/// <summary>Destroys the object once <paramref name="t"/> seconds of scaled time have passed (at the end of that frame).</summary>
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) {
				return;
			}
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) {
				return;
			}
			Engine.DestroyNow(obj);
		}

		public static GameObject Instantiate(GameObject original) {
			return (GameObject)Engine.Clone(original);
		}

		/// <summary>Copies the object; for a component the whole game object is copied and the copy's component returned.</summary>
		public static T Instantiate<T>(T original) where T : Object {
			return (T)Engine.Clone(original);
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>Live objects of the scene (active game objects and their components) and created scriptable objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			var result = new List<T>();
			foreach (GameObject go in Engine.objects.ToArray()) {
				if (go.destroyed || go.isAsset || !go.activeInHierarchy) {
					continue;
				}
				if (go is T g) {
					result.Add(g);
				}
				foreach (Component c in go.components) {
					if (c is T t) {
						result.Add(t);
					}
				}
			}
			foreach (ScriptableObject so in Engine.scriptableObjects) {
				if (!so.destroyed && so is T t) {
					result.Add(t);
				}
			}
			return result.ToArray();
		}

		/// <summary>Keeps the object's root (and all under it) across level loads.</summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (target is Component c) {
				go = c.gameObject;
			}
			if (!IsNull(go)) {
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}
	}

	/// <summary>An asset object holding data; CreateInstance sends it Awake and OnEnable.</summary>
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			var so = (T)Activator.CreateInstance(typeof(T), true);
			Engine.RegisterScriptableObject(so);
			return so;
		}
	}
}
