using UnityEngine;

namespace TorvoLor.Framework {
	/// <summary>
	/// A way into a level: the level to load and, through the LevelEntry that names it, where the
	/// player appears.
	/// </summary>
	public class LevelConnection : ScriptableObject {
		public string levelName;

		public override string ToString() {
			return name + " (" + levelName + ")";
		}
	}
}
