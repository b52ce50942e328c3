using UnityEngine;
using System.Collections.Generic;

//
//	Focuslist for general use in Unity
//	This list has some constraints: it can handle objects where you can switch between
//	focus and no focus
//
namespace TorvoLor.Adventure
{
	/// <summary>
	/// The last element is the focused one, and only it receives Focus while showFocus is on.
	/// </summary>
	public class FocusList<T> where T : MonoBehaviour, IFocus
	{
		protected List<T> _focusList = new List<T>();
		bool _showFocus;

		public FocusList() {}		
		public bool hasObjects
		{
			get
			{
				return (_focusList.Count > 0);
			}
		}
		
		// Returns object in focus
		public T current
		{
			get
			{
				if(_focusList.Count > 0)
				{
					return _focusList[_focusList.Count-1];
				}
	
				return default(T);
			}
		}		

		// Is focus visible
		public bool showFocus
		{
			get
			{
				return _showFocus;
			}
			set
			{
				// Setting the same value twice is ignored, so Focus or DeFocus is never called
				// twice in a row.
				if(_showFocus == value)
				{
					return;
				}
				_showFocus = value;
				if(hasObjects)
				{
					if(_showFocus)
						current.Focus();
					else
						current.DeFocus();
				}
			}
		}	
		
		public int Count
		{
			get
			{
				return _focusList.Count;
			}
		}
		
		// Add a focus object 
		public void Add(T focusObject)
		{
			if(focusObject == null)
			{
				return;
			}
			// Duplicates are ignored; a new object takes the focus, and the previous current
			// object loses it.
			if(_focusList.Contains(focusObject))
			{
				return;
			}
			
			if(hasObjects)
			{
				current.DeFocus();	
			}
			// Appended at the end, so the newest entry becomes current.
			_focusList.Add(focusObject);
			
			if(showFocus)
			{
				focusObject.Focus();				
			}
		}
		
		// Remove a focus object
		public void Remove(T focusObject)
		{
			if(focusObject == null)
			{
				return;
			}
			if(!_focusList.Contains(focusObject))
			{
				return;
			}
			
			// Remove and deactivate focus if needed
			if(focusObject == current)
			{
				focusObject.DeFocus();
				_focusList.Remove(focusObject);
				if(hasObjects && showFocus)
				{
					current.Focus();	
				}
			}
			// If it isn't the last item in the focus list, then remove it without 
			// taking care of focus
			else
			{
				_focusList.Remove(focusObject);
			}
		}
		
		public void Clear()
		{
			// Deactivate current focus
			if(current != null)
			{
				current.DeFocus();
			}
			// Clear all others
			_focusList.Clear();
		}
		
		public bool Contains(T focusObject)
		{
			return _focusList.Contains(focusObject);
		}
		
		public void SortByNearest(Vector2 pos)
		{
			// No need for sorting, no other objects
			if(_focusList.Count <= 1)
			{
				return;
			}
			
			T oldObject = current;
			
			// Sorts by descending squared distance so that the nearest object ends up last and
			// becomes current; squaring keeps the same order without a square root.
			_focusList.Sort((T firstObject, T secondObject) =>
			{
				return Vector2.SqrMagnitude(secondObject.position2D - pos).CompareTo(Vector2.SqrMagnitude(firstObject.position2D - pos));
			});
			
			// Focus changes hands only when sorting changed which object is current.
			if(oldObject != current)
			{
				oldObject.DeFocus();
				if(showFocus)
				{
					current.Focus();				
				}
			}
		}
	}
}
