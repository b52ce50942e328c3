using UnityEngine;

namespace TorvoLor.Framework {
	/// <summary>
	/// Where the player appears when coming in by the incoming connection.
	/// </summary>
	public class LevelEntry : MonoBehaviour {
		public LevelConnection incomingConnection;
		public bool lookToTheRight;
	}
}
