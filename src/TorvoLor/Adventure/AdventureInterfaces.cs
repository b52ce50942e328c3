/*
 * Adventure contracts: focusable objects with a 2D position, usable objects with an action point
 * and item checks, and dialogue states.
 */
using UnityEngine;

namespace TorvoLor.Adventure {
	public interface IFocus {
		void Focus();
		void DeFocus();
		
		Vector2 position2D { get; }
	}

	public enum DialogueState {
		None,
		Text,
		Choice,
		Action
	}

	public interface IUsable
	{
		bool isActive { get; }
		void Enable();
		void Disable();
		void Use();
		Vector2 GetPointOfAction();
	}

	public interface IUsableWithItem : IUsable
	{
		bool CanBeUsedWithItem(AdventureItem item);
		void UseWithItem(AdventureItem item);
	}
}
