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
