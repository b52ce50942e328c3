/*
 * Story check that is true when the inventory holds the node's asset, read as an AdventureItem.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Items")]
	public class HasItemAction : IStoryCrafterAction, IStoryCrafterCheck {
		public bool Check (StoryPlayer player, StoryItem item) {
			return AdventureGame.Instance.inventory.HasItem(item.asset as AdventureItem);
		}
	}
}
