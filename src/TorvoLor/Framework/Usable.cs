using UnityEngine;
using TorvoLor.Adventure;

namespace TorvoLor.Framework
{
	/// <summary>
	/// The base of the scene's usables (AdventureObject, StoryActor): it joins its ActionPivot, so
	/// the actor reaching the pivot brings it into focus, and leaves the focus list when destroyed.
	/// </summary>
	public abstract class Usable : UsableBase, IUsable
	{
		[SerializeField]
		bool _isActive = true;

		/// <summary>
		/// An inactive usable stays in the focus list but is not picked for use.
		/// </summary>
		public bool isActive { get { return _isActive; } }

		public void Enable()
		{
			_isActive = true;
		}

		public void Disable()
		{
			_isActive = false;
		}

		public virtual void Awake()
		{
			ActionPivot pivot = FindActionPivot();
			if(pivot != null)
			{
				pivot.Add(this);
			}
		}

		public virtual void OnDestroy()
		{
			if(RemoveFromStandardFocusList != null)
			{
				RemoveFromStandardFocusList(this);
			}
		}
	}
}
