using System.Collections.Generic;
using Boomlagoon.JSON;

namespace TorvoLor.Framework {
	/// <summary>
	/// The state of the game beside the story: the hashes of the objects that were used up.
	/// </summary>
	public class GameStateData {
		private List<string> _hashes = new List<string>();

		public void Reset() {
			_hashes.Clear();
		}

		public bool HasHash(string hash) {
			return _hashes.Contains(hash);
		}

		public void AddHash(string hash) {
			if (!HasHash(hash)) {
				_hashes.Add(hash);
			}
		}

		public JSONObject GetJSON() {
			JSONArray hashes = new JSONArray();
			for (int i = 0; i < _hashes.Count; i++) {
				hashes.Add(new JSONValue(_hashes[i]));
			}

			JSONObject data = new JSONObject();
			data.Add("hashes", hashes);
			return data;
		}

		/// <summary>
		/// Replaces the hashes with the ones in the data.
		/// </summary>
		public void FromJSON(JSONObject data) {
			Reset();

			JSONArray hashes = data.GetArray("hashes");
			for (int i = 0; i < hashes.Length; i++) {
				_hashes.Add(hashes[i].Str);
			}
		}
	}
}
