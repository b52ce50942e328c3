// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		Escape = 27,
		F11 = 292, F12
	}

	/// <summary>
	/// Input as the host sets it for the next frame: pressed keys and buttons last one frame, axes and mouse
	/// buttons are held until changed (their down state follows from the changes).
	/// </summary>
	public static class Input {
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
		static readonly HashSet<string> _buttons = new HashSet<string>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		static readonly bool[] _mouse = new bool[3];
		static readonly bool[] _mouseBefore = new bool[3];

		public static Vector3 mousePosition { get; set; }
		public static int touchCount { get; set; }

		public static bool anyKeyDown {
			get { return _keys.Count > 0 || _buttons.Count > 0 || GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2); }
		}

		#region Host
		/// <summary>The key is down (and held) during the next frame.</summary>
		public static void PressKey(KeyCode key) {
			_keys.Add(key);
		}

		/// <summary>The virtual button (e.g. "Use") is down during the next frame.</summary>
		public static void PressButton(string buttonName) {
			_buttons.Add(buttonName);
		}

		/// <summary>The axis keeps this value until changed.</summary>
		public static void SetAxis(string axisName, float value) {
			_axes[axisName] = value;
		}

		public static void SetMouseButton(int button, bool held) {
			_mouse[button] = held;
		}
		#endregion

		public static bool GetKeyDown(KeyCode key) {
			return _keys.Contains(key);
		}

		public static bool GetButtonDown(string buttonName) {
			return _buttons.Contains(buttonName);
		}

		public static float GetAxis(string axisName) {
			return _axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		public static bool GetMouseButton(int button) {
			return _mouse[button];
		}

		public static bool GetMouseButtonDown(int button) {
			return _mouse[button] && !_mouseBefore[button];
		}

		internal static void EndFrame() {
			_keys.Clear();
			_buttons.Clear();
			_mouse.CopyTo(_mouseBefore, 0);
		}

		internal static void Reset() {
			EndFrame();
			_axes.Clear();
			for (int i = 0; i < _mouse.Length; i++) {
				_mouse[i] = false;
				_mouseBefore[i] = false;
			}
			mousePosition = Vector3.zero;
			touchCount = 0;
		}
	}
}
