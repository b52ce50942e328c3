using UnityEngine;

namespace TorvoLor.Core {
	public static class Utilities2D {
		/// <summary>
		/// The transform of a collider on one of the layers under the pointer (the main camera's
		/// view of Input.mousePosition), or null.
		/// </summary>
		public static Transform GetHitFromPointerOnLayers(string[] layers) {
			Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Collider2D hit = Physics2D.OverlapPoint(point, LayerMask.GetMask(layers));

			return hit != null ? hit.transform : null;
		}
	}
}
