using UnityEngine;

namespace TorvoLor.Adventure {
	/// <summary>
	/// Simple component for showing a version string; so this class looks
	/// for an <c>GUIText</c> on the game object it is attached to and sets
	/// the value of the version file as the text.
	/// </summary>
	public class DrawVersionString : MonoBehaviour {
		/// <summary>
		/// Needs a GUIText on this object; Instance must exist by Start, which holds when the
		/// controller's Awake ran first.
		/// </summary>
		void Start () {
			if (AdventureGame.Instance != null && AdventureGame.Instance.versionFile != null) {
				GetComponent<GUIText>().text = AdventureGame.Instance.versionFile.text;
			}
			else {
				Debug.LogWarning("Version File not found");
			}
		}
	}
}
