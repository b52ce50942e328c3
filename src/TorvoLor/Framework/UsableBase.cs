using UnityEngine;
using TorvoLor.Adventure;

namespace TorvoLor.Framework
{
	/// <summary>
	/// Something the player can focus and use. Its point of action is where the player walks to
	/// before using it: its ActionPivot, else the usable itself.
	/// </summary>
	public abstract class UsableBase : MonoBehaviour, IFocus
	{
		/// <summary>
		/// Set by the input controller; an ActionPivot calls them when the actor enters or leaves it.
		/// </summary>
		public static System.Action<UsableBase> AddToStandardFocusList;
		public static System.Action<UsableBase> RemoveFromStandardFocusList;

		/// <summary>
		/// The marker shown while focused; ActionTouchable creates one when it is not set.
		/// </summary>
		public FadeInFadeOutSprites displayFocus;

		public Vector2 position2D { get { return transform.position; } }

		public void Focus()
		{
			if(displayFocus != null)
			{
				displayFocus.Show();
			}
		}

		public void DeFocus()
		{
			if(displayFocus != null)
			{
				displayFocus.Hide();
			}
		}

		public abstract void Use();

		public Vector2 GetPointOfAction()
		{
			ActionPivot pivot = FindActionPivot();
			return pivot != null ? (Vector2)pivot.transform.position : position2D;
		}

		/// <summary>
		/// The ActionPivot on this object or its children.
		/// </summary>
		protected ActionPivot FindActionPivot()
		{
			return GetComponentInChildren<ActionPivot>();
		}
	}
}
