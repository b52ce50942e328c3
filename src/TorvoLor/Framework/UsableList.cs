using System.Collections.Generic;
using TorvoLor.Adventure;

namespace TorvoLor.Framework
{
	/// <summary>
	/// The usables in the actor's reach; sorted by SortByNearest, the nearest is the last one.
	/// </summary>
	public class UsableList : FocusList<UsableBase>
	{
		/// <summary>
		/// The nearest active usable, or null.
		/// </summary>
		public Usable GetUsable()
		{
			for(int i = _focusList.Count - 1; i >= 0; i--)
			{
				Usable usable = _focusList[i] as Usable;
				if(usable != null && usable.isActive)
				{
					return usable;
				}
			}

			return null;
		}

		/// <summary>
		/// The nearest active usable that takes the item, or null.
		/// </summary>
		public IUsableWithItem GetUsableWithItem(AdventureItem item)
		{
			for(int i = _focusList.Count - 1; i >= 0; i--)
			{
				IUsableWithItem usable = _focusList[i] as IUsableWithItem;
				if(usable != null && usable.isActive && usable.CanBeUsedWithItem(item))
				{
					return usable;
				}
			}

			return null;
		}
	}

	public static class UsableListExtensions
	{
		/// <summary>
		/// The first active usable in the list, or null.
		/// </summary>
		public static Usable GetUsable(this List<UsableBase> usables)
		{
			for(int i = 0; i < usables.Count; i++)
			{
				Usable usable = usables[i] as Usable;
				if(usable != null && usable.isActive)
				{
					return usable;
				}
			}

			return null;
		}

		/// <summary>
		/// The first active usable in the list that takes the item, or null.
		/// </summary>
		public static IUsableWithItem GetUsableWithItem(this List<UsableBase> usables, AdventureItem item)
		{
			for(int i = 0; i < usables.Count; i++)
			{
				IUsableWithItem usable = usables[i] as IUsableWithItem;
				if(usable != null && usable.isActive && usable.CanBeUsedWithItem(item))
				{
					return usable;
				}
			}

			return null;
		}
	}
}
