using UnityEngine;
using UnityEngine.UI;

namespace TorvoLor.Framework {
	/// <summary>
	/// Fades the scene in: the full-screen Image on this object goes from opaque to transparent,
	/// then it and this component are disabled.
	/// </summary>
	public class SceneFader : MonoBehaviour {
		/// <summary>
		/// Seconds of FadeIn().
		/// </summary>
		public float duration = 1f;

		private Image _image;
		private float _seconds;
		private float _time;

		void Awake() {
			_image = GetComponent<Image>();
			enabled = false;
		}

		public void FadeIn() {
			FadeIn(duration);
		}

		public void FadeIn(float seconds) {
			_seconds = seconds;
			_time = 0f;
			_image.enabled = true;
			SetAlpha(1f);
			enabled = true;
		}

		void Update() {
			_time += Time.deltaTime;

			if (_time >= _seconds) {
				SetAlpha(0f);
				_image.enabled = false;
				enabled = false;
			} else {
				SetAlpha(1f - _time / _seconds);
			}
		}

		private void SetAlpha(float alpha) {
			Color color = _image.color;
			color.a = alpha;
			_image.color = color;
		}
	}
}
