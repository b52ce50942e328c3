using UnityEngine.UI;
using UnityEngine;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	/// <summary>
	/// Shows a short message on its text objects, fading in and out.
	/// </summary>
	public class Messenger : MonoBehaviour {
		
		/// <summary>
		/// Text targets come from the inspector, else from children, else from an object named
		/// "MessengerText"; all start hidden.
		/// </summary>
		public void Awake () {
			// Disable everything at start.
			_timer.Stop();

			if (_text == null || _text.Length == 0) {
				_text = GetComponentsInChildren<Text>();
			}

			// If nothing is found _text stays null or empty, and Update and Message then index
			// into it, so a target must exist.
			if (_text == null || _text.Length == 0) {
				GameObject messengerText = GameObject.Find("MessengerText");

				if (messengerText != null) { 
					_text = messengerText.GetComponentsInChildren<Text>();
				}
			}

			if (_text != null) {
				for (int i=0;i<_text.Length;i++) {
					_text[i].enabled = false;
				}
			}
		}

		public void Update() {
			// Update timer when timer was started.
			if (!_timer.hasEnded) {
				_timer.Update();
				UpdateColor();
			}

			// Timer has ended so all text objects will be disabled.
			if (_timer.hasEnded) {
				for (int i=0;i<_text.Length;i++) {
					_text[i].enabled = false;
				}
			}
		}

		/// <summary>
		/// New message which will be written to the array of text objects.
		/// </summary>
		/// <param name="newMessage">String which les written down to the text objects.</param>
		public void Message (string newMessage) {
			// write down new string to every text object.
			for (int i=0;i<_text.Length;i++) {
				_text[i].text = newMessage;
				_text[i].enabled = true;
			}

			// start and update timer
			_timer.Reset();
			UpdateColor();
		}

		private void UpdateColor() {
			// The timer's progress is used directly as alpha, giving the fade curve of the three
			// timer phases.
			float alpha = _timer.progress;
			if (_timer.hasEnded) {
				alpha = 0.0f;
			}

			// Add color to the array of text objects.
			for (int i=0;i<_text.Length;i++) {
				// Read out current color, overwrite the alpha value and set the text object color back.
				Color c = _text[i].color;
				c.a = alpha;
				_text[i].color = c;
			}
		}
		
		// Fields
		private Text[] _text = null;
		/// <summary>
		/// Fades in for 0.4 s, holds 2 s, fades out for 0.4 s: about 2.8 s per message.
		/// </summary>
		private FadingTimer _timer = new FadingTimer(1.0f/2.5f, 2.0f, 1.0f/2.5f);
	}
}
