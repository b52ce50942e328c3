using UnityEngine;

namespace TorvoLor.Framework
{
	/// <summary>
	/// Methods take no arguments, so each call is one discrete input without an amount.
	/// </summary>
	public interface INavigationInput
	{
		//implement this interface in UI elements that you want to use as input for navigation.
		void InputUp();
		void InputDown();
		void InputLeft();
		void InputRight();
		
		void InputEnter();
		void InputBack();
	}
}
