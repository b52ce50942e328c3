/*
 * Sets a UI element's anchored position to the mouse position every frame, so it travels with the
 * pointer; UpdatePos can also be called directly to place it at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorvoLor.Adventure {

	public class DraggableDisplay : MonoBehaviour {
		
		RectTransform _rectTransform;

		void Awake () {
			_rectTransform = GetComponent<RectTransform>();
		}

		void Update () {
			UpdatePos();
		}
		
		public void UpdatePos () {
			_rectTransform.anchoredPosition = Input.mousePosition;
		}
	}
}
