/*
 * Asset naming two items that combine into a third; AdventureInventory matches the pair in either
 * order.
 */
namespace TorvoLor.Adventure
{
	using UnityEngine;

	[System.Serializable]
	public class ItemCombination : ScriptableObject
	{
		public AdventureItem firstItem;
		public AdventureItem secondItem;
		public AdventureItem resultItem;
	}
}
