// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine {
	/// <summary>
	/// The host side of the stand-in: levels, prefabs, the frame loop and UI pointing. Only the host (example,
	/// tests) calls the public members; the rest is the engine's bookkeeping.
	/// </summary>
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object target, double due)> _destroyQueue = new List<(Object, double)>();
		static readonly List<MonoBehaviour> _pendingAwake = new List<MonoBehaviour>();
		static readonly List<(string name, Action build)> _levels = new List<(string, Action)>();
		static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
		static int _buildDepth;
		static string _queuedLevel;
		static GameObject _pointed;

		/// <summary>How many exceptions scripts threw (logged as LogType.Exception) since the last Reset.</summary>
		public static int exceptionCount { get; internal set; }

		#region Host API
		/// <summary>Says what a level holds: the builder creates its objects, as a scene would.</summary>
		public static void RegisterLevel(string name, Action build) {
			_levels.RemoveAll(l => l.name == name);
			_levels.Add((name, build));
		}

		/// <summary>Loads a level at once (the host's start).</summary>
		public static void LoadLevel(string name) {
			int index = _levels.FindIndex(l => l.name == name);
			if (index < 0) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray()) {
				if (!go.destroyed && go.transform.parentRef is null && !go.keepOnLoad && !go.isAsset) {
					DestroyGameObject(go);
				}
			}
			Application.loadedLevelName = name;
			Build(_levels[index].build);
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.destroyed && b.awoken && b.gameObjectRef.activeInHierarchy) {
					Send(b, "OnLevelWasLoaded", out _, index);
				}
			}
		}

		/// <summary>Runs the code with Awake/OnEnable of added components held back until it returns.</summary>
		public static void Build(Action build) {
			_buildDepth++;
			try {
				build();
			} finally {
				_buildDepth--;
			}
			if (_buildDepth == 0) {
				while (_pendingAwake.Count > 0) {
					MonoBehaviour b = _pendingAwake[0];
					_pendingAwake.RemoveAt(0);
					b.pendingAwake = false;
					Refresh(b);
				}
			}
		}

		/// <summary>A game object that is an asset: it and its children get no messages and are not found; Instantiate copies it.</summary>
		public static GameObject Prefab(string name) {
			var go = new GameObject(name);
			go.isPrefabRoot = true;
			return go;
		}

		/// <summary>Runs one frame of the given length.</summary>
		public static void Frame(float seconds) {
			Time.frameCount++;
			Time.deltaTime = seconds * Time.timeScale;
			Time.timeValue += Time.deltaTime;

			RunStarts();
			Physics2D.UpdateTriggers();
			MonoBehaviour[] scripts = behaviours.ToArray();
			foreach (MonoBehaviour b in scripts) {
				if (!b.destroyed && b.started && b.isActiveAndEnabled) {
					Send(b, "Update", out _);
				}
			}
			RunCoroutines();
			foreach (MonoBehaviour b in scripts) {
				if (!b.destroyed && b.started && b.isActiveAndEnabled) {
					Send(b, "LateUpdate", out _);
				}
			}

			RunDestroyQueue();
			if (_queuedLevel != null) {
				string level = _queuedLevel;
				_queuedLevel = null;
				LoadLevel(level);
			}
			Input.EndFrame();
		}

		/// <summary>Runs frames of <paramref name="step"/> seconds (the last one shorter) for that long.</summary>
		public static void Run(float seconds, float step = 1 / 30f) {
			double left = seconds;
			while (left > 1e-6) {
				float dt = (float)Math.Min(step, left);
				Frame(dt);
				left -= dt;
			}
		}

		/// <summary>Destroys everything and forgets all state, for the next test.</summary>
		public static void Reset() {
			_buildDepth = 0;
			for (int round = 0; round < 10 && objects.Count > 0; round++) {
				foreach (GameObject go in objects.ToArray()) {
					if (!go.destroyed && go.transform.parentRef is null) {
						DestroyGameObject(go);
					}
				}
				objects.RemoveAll(go => go.destroyed);
			}
			objects.Clear();
			foreach (ScriptableObject so in scriptableObjects.ToArray()) {
				DestroyNow(so);
			}
			scriptableObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			_destroyQueue.Clear();
			_pendingAwake.Clear();
			_levels.Clear();
			_queuedLevel = null;
			_pointed = null;
			exceptionCount = 0;
			EventSystem.currentValue = null;
			Physics2D.Reset();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Cursor.lockState = CursorLockMode.None;
			Cursor.visible = true;
			PlayerPrefs.Forget();
			Resources.Clear();
		}

		/// <summary>Points at a UI element (null leaves the UI): PointerExit on the old one, PointerEnter on the new one.</summary>
		public static void PointAtUI(GameObject target) {
			if (ReferenceEquals(target, _pointed)) {
				return;
			}
			GameObject old = _pointed;
			_pointed = target;
			FireTrigger(old, EventTriggerType.PointerExit);
			FireTrigger(target, EventTriggerType.PointerEnter);
		}

		/// <summary>Points at a UI element and clicks it: PointerDown and PointerClick.</summary>
		public static void ClickUI(GameObject target) {
			PointAtUI(target);
			FireTrigger(target, EventTriggerType.PointerDown);
			FireTrigger(target, EventTriggerType.PointerClick);
		}
		#endregion

		#region UI pointer
		internal static bool IsPointerOverUI() {
			return !Object.IsNull(_pointed) && _pointed.activeInHierarchy;
		}

		static void FireTrigger(GameObject target, EventTriggerType type) {
			if (Object.IsNull(target) || !target.activeInHierarchy) {
				return;
			}
			EventTrigger trigger = target.GetComponent<EventTrigger>();
			if (trigger is null || !trigger.isActiveAndEnabled) {
				return;
			}
			var data = new BaseEventData(EventSystem.current);
			foreach (EventTrigger.Entry entry in trigger.delegates.ToArray()) {
				if (entry.eventID == type && entry.callback != null) {
					entry.callback.Invoke(data);
				}
			}
		}
		#endregion

		#region Levels
		internal static void QueueLevel(string name) {
			_queuedLevel = name;
		}
		#endregion

		#region Messages and life cycle
		/// <summary>Calls a message method (any visibility, most derived first). Exceptions are logged, as the engine does.</summary>
		internal static bool Send(Object target, string message, out object result, params object[] args) {
			result = null;
			MethodInfo method = FindMessage(target.GetType(), message);
			if (method == null) {
				return false;
			}
			int count = method.GetParameters().Length;
			try {
				result = method.Invoke(target, count == 0 ? null : args.Length == count ? args : new object[count]);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
			return true;
		}

		static MethodInfo FindMessage(Type type, string message) {
			if (_messages.TryGetValue((type, message), out MethodInfo found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name == message && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) {
						found = m;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			_messages[(type, message)] = found;
			return found;
		}

		internal static void Attach(GameObject go, Component component) {
			component.gameObjectRef = go;
			go.components.Add(component);
			if (component is MonoBehaviour script) {
				behaviours.Add(script);
			}
		}

		/// <summary>A component was added: awake it now, or after the level builder / Engine.Build returns.</summary>
		internal static void Added(Component component) {
			if (component is MonoBehaviour script) {
				// Unity sends Awake and OnEnable to a script added by AddComponent or Instantiate
				// before that call returns. Here, while a level builder or Engine.Build is running
				// (depth above zero), the script is only queued. The outermost Build then
				// refreshes the queue in the order the scripts were added, so code inside the
				// builder still sees them not yet awoken.
				if (_buildDepth > 0) {
					script.pendingAwake = true;
					_pendingAwake.Add(script);
				} else {
					Refresh(script);
				}
			}
		}

		/// <summary>Brings a script's messages in line with its state: Awake once active, then OnEnable / OnDisable.</summary>
		internal static void Refresh(MonoBehaviour b) {
			if (b.destroyed || b.pendingAwake || b.gameObjectRef is null || b.gameObjectRef.isAsset) {
				return;
			}
			GameObject go = b.gameObjectRef;
			if (!b.awoken) {
				if (!go.activeInHierarchy) {
					return;
				}
				b.awoken = true;
				Send(b, "Awake", out _);
				if (b.destroyed) {
					return;
				}
			}
			bool on = go.activeInHierarchy && b.enabled;
			if (on && !b.enableSent) {
				b.enableSent = true;
				Send(b, "OnEnable", out _);
			} else if (!on && b.enableSent) {
				b.enableSent = false;
				Send(b, "OnDisable", out _);
			}
			if (!go.activeInHierarchy) {
				b.StopAllCoroutines();
			}
		}

		internal static void RefreshTree(GameObject root) {
			foreach (GameObject go in Tree(root)) {
				foreach (Component c in go.components.ToArray()) {
					if (c is MonoBehaviour script) {
						Refresh(script);
					}
				}
			}
		}

		/// <summary>The object and all below it, parents first.</summary>
		internal static List<GameObject> Tree(GameObject root) {
			var result = new List<GameObject>();
			AddTree(root.transform, result);
			return result;
		}

		static void AddTree(Transform t, List<GameObject> result) {
			result.Add(t.gameObjectRef);
			foreach (Transform child in t.children) {
				AddTree(child, result);
			}
		}

		static void RunStarts() {
			bool any = true;
			while (any) {
				any = false;
				foreach (MonoBehaviour b in behaviours.ToArray()) {
					if (!b.destroyed && !b.started && b.awoken && b.isActiveAndEnabled) {
						b.started = true;
						any = true;
						Send(b, "Start", out object result);
						if (result is IEnumerator routine && !b.destroyed) {
							b.StartCoroutine(routine);
						}
					}
				}
			}
		}

		internal static void RegisterScriptableObject(ScriptableObject so) {
			scriptableObjects.Add(so);
			Send(so, "Awake", out _);
			Send(so, "OnEnable", out _);
		}
		#endregion

		#region Coroutines
		/// <summary>Advances a coroutine until it waits for something or ends.</summary>
		internal static void Step(Coroutine c) {
			while (!c.done) {
				bool more;
				try {
					more = c.routine.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
				}
				if (c.done) {
					return;
				}
				if (!more) {
					c.done = true;
					Coroutine waiter = c.waiter;
					if (!(waiter is null) && !waiter.done && ReferenceEquals(waiter.waitingOn, c)) {
						waiter.waitingOn = null;
						Step(waiter);
					}
					return;
				}
				object yielded = c.routine.Current;
				c.waitFrame = Time.frameCount;
				c.resumeAt = 0;
				c.waitingOn = null;
				if (yielded is WaitForSeconds wait) {
					c.resumeAt = Time.timeValue + wait.seconds;
					return;
				}
				Coroutine inner = yielded as Coroutine;
				if (yielded is IEnumerator nested) {
					inner = c.owner.StartCoroutine(nested);
				}
				if (!(inner is null)) {
					if (inner.done) {
						continue;
					}
					inner.waiter = c;
					c.waitingOn = inner;
					return;
				}
				return;
			}
		}

		static void RunCoroutines() {
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done || !(c.waitingOn is null)) {
					continue;
				}
				if (c.waitFrame < Time.frameCount && Time.timeValue >= c.resumeAt - 1e-6) {
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}
		#endregion

		#region Destroy
		internal static void QueueDestroy(Object target, float seconds) {
			_destroyQueue.Add((target, Time.timeValue + seconds));
		}

		static void RunDestroyQueue() {
			bool any = true;
			while (any) {
				any = false;
				foreach (var entry in _destroyQueue.ToArray()) {
					if (entry.due <= Time.timeValue + 1e-6) {
						_destroyQueue.Remove(entry);
						any = true;
						if (!Object.IsNull(entry.target)) {
							DestroyNow(entry.target);
						}
					}
				}
			}
		}

		internal static void DestroyNow(Object target) {
			if (target is GameObject go) {
				DestroyGameObject(go);
			} else if (target is Transform t) {
				DestroyGameObject(t.gameObjectRef);
			} else if (target is Component c) {
				DestroyComponent(c);
			} else if (!target.destroying) {
				target.destroying = true;
				if (target is ScriptableObject so) {
					Send(so, "OnDisable", out _);
					Send(so, "OnDestroy", out _);
					scriptableObjects.RemoveAll(s => ReferenceEquals(s, so));
				}
				target.destroyed = true;
			}
		}

		static void DestroyComponent(Component c) {
			if (c.destroying) {
				return;
			}
			c.destroying = true;
			if (c is MonoBehaviour b) {
				if (b.enableSent) {
					b.enableSent = false;
					Send(b, "OnDisable", out _);
				}
				if (b.awoken) {
					Send(b, "OnDestroy", out _);
				}
				b.StopAllCoroutines();
				behaviours.RemoveAll(x => ReferenceEquals(x, b));
			}
			c.destroyed = true;
			c.gameObjectRef.components.RemoveAll(x => ReferenceEquals(x, c));
		}

		static void DestroyGameObject(GameObject go) {
			if (go.destroying) {
				return;
			}
			List<GameObject> tree = Tree(go);
			foreach (GameObject g in tree) {
				g.destroying = true;
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) {
					if (c is MonoBehaviour b && b.enableSent) {
						b.enableSent = false;
						Send(b, "OnDisable", out _);
					}
				}
			}
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) {
					if (c is MonoBehaviour b && b.awoken) {
						Send(b, "OnDestroy", out _);
					}
				}
			}
			go.transform.Link(null);
			foreach (GameObject g in tree) {
				foreach (Component c in g.components) {
					c.destroyed = true;
					if (c is MonoBehaviour b) {
						b.StopAllCoroutines();
						behaviours.RemoveAll(x => ReferenceEquals(x, b));
					}
				}
				g.destroyed = true;
				objects.RemoveAll(x => ReferenceEquals(x, g));
			}
		}
		#endregion

		#region Instantiate
		/// <summary>Copies an object; a game object is copied with its children and components.</summary>
		internal static Object Clone(Object original) {
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			if (original is GameObject || original is Component) {
				GameObject source = original as GameObject ?? ((Component)original).gameObjectRef;
				var pairs = new List<(Object, Object)>();
				GameObject copy = CopyTree(source, null, map, pairs);
				foreach (var (from, to) in pairs) {
					CopyFields(from, to, map);
				}
				copy.name = source.name + "(Clone)";
				copy.transform.localPositionValue = source.transform.position;
				if (_buildDepth > 0) {
					foreach (GameObject g in Tree(copy)) {
						foreach (Component c in g.components) {
							Added(c);
						}
					}
				} else {
					RefreshTree(copy);
				}
				return map[original];
			}
			var asset = (Object)Activator.CreateInstance(original.GetType(), true);
			asset.name = original.name + "(Clone)";
			map[original] = asset;
			CopyFields(original, asset, map);
			if (asset is ScriptableObject so) {
				RegisterScriptableObject(so);
			}
			return asset;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Object, Object)> pairs) {
			var go = new GameObject(source.name);
			go.activeSelfValue = source.activeSelfValue;
			go.tag = source.tag;
			go.layer = source.layer;
			if (source.transform is RectTransform) {
				go.UseRectTransform();
			}
			go.transform.Link(parent);
			map[source] = go;
			map[source.transform] = go.transform;
			pairs.Add((source.transform, go.transform));
			foreach (Component c in source.components) {
				if (c is Transform) {
					continue;
				}
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObjectRef, go.transform, map, pairs);
			}
			return go;
		}

		/// <summary>Copies the serialized fields: public ones without [NonSerialized] and [SerializeField] ones.</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) {
						continue;
					}
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) {
						continue;
					}
					if (!IsSerializable(f.FieldType)) {
						continue;
					}
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool IsSerializable(Type type) {
			if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) {
				return true;
			}
			// Element types are checked one level at a time, so jagged arrays such as int[][] and
			// lists of arrays pass this test and get copied. Unity does not serialize nested
			// containers like these.
			if (type.IsArray) {
				return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
			}
			if (type.IsGenericType) {
				return type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0]);
			}
			return type.IsClass && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>Objects of the copied hierarchy map to their copies; arrays and lists get new containers.</summary>
		static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value is Object o) {
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array) {
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) {
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			// An instance of a [Serializable] class comes back as the same reference, so the
			// original and the copy share one object. In Unity, Instantiate gives the copy its own
			// separately deserialized instance.
			return value;
		}
		#endregion
	}
}
