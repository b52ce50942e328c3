using UnityEngine;

namespace TorvoLor.Framework {
	/// <summary>
	/// Ends after the given seconds of scaled time.
	/// </summary>
	public class Timer {
		private float _seconds;
		private float _time;

		public Timer(float seconds) {
			_seconds = seconds;
		}

		public bool hasEnded {
			get { return _time >= _seconds; }
		}

		public void Update() {
			_time += Time.deltaTime;
		}
	}
}
