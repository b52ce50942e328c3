// Stand-in for the game engine (Unity): a plain replacement that lets the game's scripts run here.
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Draws nothing here; keeps enabled and its material.</summary>
	public class Renderer : Component {
		[SerializeField]
		bool _enabled = true;
		[SerializeField]
		Material _material;
		bool _ownMaterial;

		public bool enabled {
			get { return _enabled; }
			set { _enabled = value; }
		}

		/// <summary>This renderer's own material (a copy of the shared one on first use, as the engine does).</summary>
		public Material material {
			get {
				if (!_ownMaterial) {
					_material = IsNull(_material) ? new Material() : Instantiate(_material);
					_ownMaterial = true;
				}
				return _material;
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class Material : Object {
		public Color color = Color.white;

		internal Material() {
		}
	}

	/// <summary>An image asset; the host makes one with Sprite.Create(name).</summary>
	public class Sprite : Object {
		Sprite() {
		}

		public static Sprite Create(string name) {
			return new Sprite { name = name };
		}
	}

	/// <summary>A sound asset; the host makes one with AudioClip.Create(name).</summary>
	public class AudioClip : Object {
		AudioClip() {
		}

		public static AudioClip Create(string name) {
			return new AudioClip { name = name };
		}
	}

	public class TextAsset : Object {
		[SerializeField]
		string _text;

		TextAsset() {
		}

		public TextAsset(string text) {
			_text = text;
		}

		public string text {
			get { return _text; }
		}
	}

	public class GUIText : Behaviour {
		public string text;
	}

	public class CanvasGroup : Behaviour {
		public float alpha = 1f;
	}

	/// <summary>Plays nothing; records what was played.</summary>
	public class AudioSource : Behaviour {
		/// <summary>Every clip played, in order.</summary>
		public List<AudioClip> played { get; } = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip, float volumeScale) {
			if (!IsNull(clip)) {
				played.Add(clip);
			}
		}
	}

	/// <summary>
	/// An animator without clips: it rests in idleState; SetTrigger(t) puts it in state t for StateSeconds of
	/// scaled time, then it goes back to idleState.
	/// </summary>
	public class Animator : Behaviour {
		public string idleState = "Idle";
		const float StateSeconds = 0.5f;
		string _state;
		double _stateUntil;
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

		public string lastTrigger { get; private set; }

		public void SetTrigger(string name) {
			lastTrigger = name;
			_state = name;
			_stateUntil = Time.timeValue + StateSeconds;
		}

		public void SetBool(string name, bool value) {
			_bools[name] = value;
		}

		public bool GetBool(string name) {
			return _bools.TryGetValue(name, out bool value) && value;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			bool triggered = _state != null && Time.timeValue < _stateUntil;
			return new AnimatorStateInfo(triggered ? _state : idleState);
		}
	}

	public struct AnimatorStateInfo {
		readonly string _name;

		internal AnimatorStateInfo(string name) {
			_name = name;
		}

		public bool IsName(string name) {
			return name == _name || name == "Base Layer." + _name;
		}
	}

	/// <summary>An orthographic camera centred on its transform position.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.objects) {
					if (go.tag == "MainCamera" && go.activeInHierarchy && !go.isAsset) {
						Camera camera = go.GetComponent<Camera>();
						if (!(camera is null) && camera.enabled) {
							return camera;
						}
					}
				}
				return null;
			}
		}

		float WorldHeight {
			get { return orthographicSize * 2f; }
		}

		float WorldWidth {
			get { return WorldHeight * Screen.width / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 eye = transform.position;
			return new Vector3(eye.x + (position.x / Screen.width - 0.5f) * WorldWidth, eye.y + (position.y / Screen.height - 0.5f) * WorldHeight, eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 eye = transform.position;
			return new Vector3(((position.x - eye.x) / WorldWidth + 0.5f) * Screen.width, ((position.y - eye.y) / WorldHeight + 0.5f) * Screen.height, position.z - eye.z);
		}
	}

	/// <summary>Editor drawing: does nothing here.</summary>
	public static class Gizmos {
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) {
		}
	}
}
