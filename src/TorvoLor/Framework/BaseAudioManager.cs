using UnityEngine;

namespace TorvoLor.Framework {
	/// <summary>
	/// Plays sounds through the AudioSource on its object (added when there is none).
	/// </summary>
	public class BaseAudioManager : MonoBehaviour {
		private AudioSource _audioSource;

		public void Play(AudioClip clip) {
			Play(clip, 1f);
		}

		/// <summary>
		/// A null clip plays nothing.
		/// </summary>
		public void Play(AudioClip clip, float volume) {
			if (clip == null) {
				return;
			}

			if (_audioSource == null) {
				_audioSource = GetComponent<AudioSource>();
				if (_audioSource == null) {
					_audioSource = gameObject.AddComponent<AudioSource>();
				}
			}

			_audioSource.PlayOneShot(clip, volume);
		}
	}
}
