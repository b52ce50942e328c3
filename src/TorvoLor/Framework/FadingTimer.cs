using UnityEngine;

namespace TorvoLor.Framework {
	/// <summary>
	/// Runs through fade-in, hold and fade-out in scaled time; progress goes 0 to 1, stays 1,
	/// then goes 1 to 0.
	/// </summary>
	public class FadingTimer {
		private float _fadeIn;
		private float _hold;
		private float _fadeOut;
		private float _time;

		public FadingTimer(float fadeIn, float hold, float fadeOut) {
			_fadeIn = fadeIn;
			_hold = hold;
			_fadeOut = fadeOut;
		}

		public FadingTimer(float fadeIn) : this(fadeIn, 0f, 0f) {
		}

		public bool hasEnded {
			get { return _time >= _fadeIn + _hold + _fadeOut; }
		}

		/// <summary>
		/// Without a fade-out it stays 1 after the fade-in.
		/// </summary>
		public float progress {
			get {
				if (_time < _fadeIn) {
					return _time / _fadeIn;
				}

				float fadeOutTime = _time - _fadeIn - _hold;
				if (fadeOutTime <= 0f || _fadeOut <= 0f) {
					return 1f;
				}
				return 1f - Mathf.Clamp01(fadeOutTime / _fadeOut);
			}
		}

		public void Update() {
			_time += Time.deltaTime;
		}

		public void Reset() {
			_time = 0f;
		}

		public void Stop() {
			_time = _fadeIn + _hold + _fadeOut;
		}
	}
}
