/*
 * Keeps its GameObject only when the story player's int stored under the object's name equals
 * state; otherwise Awake destroys it.
 */
using UnityEngine;
using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class OnlyActiveOnState : MonoBehaviour
	{
		public int state;

		int _currentState
		{
			get
			{
				return AdventureGame.Instance.storyPlayer.GetIntValue(gameObject.name);
			}
		}
				
		void Awake ()
		{
			if(state != _currentState)
			{
				Destroy(gameObject);
			}
		}
	}
}
