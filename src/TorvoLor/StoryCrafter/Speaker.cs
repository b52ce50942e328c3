using UnityEngine;

namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// Name and portrait shown beside a text.
	/// </summary>
	public class Speaker : ScriptableObject {
		public string displayName;
		public Sprite image;
	}
}
