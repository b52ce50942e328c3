using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace TorvoLor.Framework {
	/// <summary>
	/// The UI of the game: the first manager wins and lives across level loads, like the controller
	/// it is placed beside in the first level.
	/// </summary>
	public class BaseUIManager : MonoBehaviour {
		public static BaseUIManager Instance = null;
		public static bool useBigFont = false;

		/// <summary>
		/// The size of the game UI's texts, and the one they take while useBigFont is set.
		/// </summary>
		public int fontSize = 14;
		public int bigFontSize = 24;

		public SceneFader sceneFader;
		/// <summary>
		/// Shows the full-screen images of ShowImage.
		/// </summary>
		public Image imageDisplay;

		protected InputScheme _inputScheme;

		public bool pointerIsOverUI {
			get { return EventSystem.current.IsPointerOverGameObject(); }
		}

		protected bool Init() {
			if (Instance != null && Instance != this) {
				return false;
			}

			Instance = this;
			DontDestroyOnLoad(gameObject);
			return true;
		}

		/// <summary>
		/// Every shown text below the manager follows the font setting, those shown later too.
		/// </summary>
		private void LateUpdate() {
			foreach (Text text in GetComponentsInChildren<Text>()) {
				text.fontSize = useBigFont ? bigFontSize : fontSize;
			}
		}

		public virtual void SetInputScheme(InputScheme inputScheme) {
			_inputScheme = inputScheme;
		}

		public void ShowImage(Sprite sprite) {
			imageDisplay.sprite = sprite;
			imageDisplay.enabled = true;
		}

		public void HideImage() {
			imageDisplay.enabled = false;
		}
	}
}
