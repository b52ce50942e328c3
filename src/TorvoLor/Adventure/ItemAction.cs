/*
 * Story action that either adds the node's AdventureItem asset to the inventory or removes it,
 * depending on the node's key.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Items")]
	public class ItemAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		public enum ItemActionType {
			Get,
			Remove
		}

		/// <summary>
		/// Case-insensitive parse defaulting to Get: "REMOVE" gives Remove, while an empty or
		/// unknown key throws inside Enum.Parse and is caught, so an unlabelled node adds the item.
		/// </summary>
		public static ItemActionType TypeFromString (string typeName) {
			try {
				return (ItemActionType) System.Enum.Parse(typeof(ItemActionType), typeName, true);
			}
			catch {
				return ItemActionType.Get;
			}
		}

		public void Execute (StoryPlayer player, StoryItem storyItem) {
			var type = TypeFromString(storyItem.key);
			var item = storyItem.asset as AdventureItem;
			switch (type)
			{
				case ItemActionType.Get:
					AdventureGame.Instance.inventory.Add(item);
					break;
				case ItemActionType.Remove:
					AdventureGame.Instance.inventory.Remove(item);
					break;
			}
		}
	}
}
