/*
 * Item asset holding the display name used for lookups and saving, a picture that also serves as
 * its icon, a sequence, and a flag that keeps a second copy out of the inventory.
 */
namespace TorvoLor.Adventure
{
	using UnityEngine;

	using TorvoLor.StoryCrafter;

	public class AdventureItem : ScriptableObject, IHasIcon
	{		
		public string displayName;
		public Sprite picture;
		public Sequence sequence;
		public bool unique = true;

		public override string ToString()
		{
			return displayName;
		}

		#region IHasIcon implementation

		public Sprite icon 
		{ 
			get 
			{ 
				return picture; 
			} 
		}

		#endregion
	}
}
