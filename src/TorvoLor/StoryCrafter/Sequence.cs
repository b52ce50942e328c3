using System.Collections.Generic;
using UnityEngine;

namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// A story graph: its items point at each other by id.
	/// </summary>
	public class Sequence : ScriptableObject {
		public List<StoryItem> items = new List<StoryItem>();

		/// <summary>
		/// Returns null when no item has the id, so a next of -1 ends the chain.
		/// </summary>
		public StoryItem GetItem(int id) {
			for (int i = 0; i < items.Count; i++) {
				if (items[i].id == id) {
					return items[i];
				}
			}
			return null;
		}

		public List<StoryItem> GetAllItems() {
			return items;
		}

		/// <summary>
		/// A value key for the item in this sequence, e.g. "Intro_4"; the id after the last "_" keeps
		/// keys of different sequences and items apart.
		/// </summary>
		public string GetUniqueId(int id) {
			return name + "_" + id;
		}
	}
}
