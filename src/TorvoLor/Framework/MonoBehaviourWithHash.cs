using UnityEngine;

namespace TorvoLor.Framework {
	/// <summary>
	/// Gives the object a hash (its level, its path in the hierarchy and the script's type), so
	/// that the game state data can remember it once it was used up, across reloads and saves.
	/// </summary>
	public class MonoBehaviourWithHash : MonoBehaviour {
		private string _hash;

		/// <summary>
		/// Taken at first use, while the object is still in its level and place.
		/// </summary>
		protected string hash {
			get {
				if (_hash == null) {
					string path = name;
					for (Transform parent = transform.parent; parent != null; parent = parent.parent) {
						path = parent.name + "/" + path;
					}
					_hash = Application.loadedLevelName + ":" + path + ":" + GetType().Name;
				}
				return _hash;
			}
		}

		protected bool hashWasEntered {
			get { return BaseGameController.Instance.gameStateData.HasHash(hash); }
		}

		protected void EnterHash() {
			BaseGameController.Instance.gameStateData.AddHash(hash);
		}
	}
}
