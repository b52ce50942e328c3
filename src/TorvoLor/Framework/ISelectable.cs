/*
 * Selectable contract: select and deselect, a canGetSelected flag, a disable event.
 */
using System;

namespace TorvoLor.Framework
{
	public interface ISelectable
	{
		event Action isDisabled;

		bool canGetSelected { get; }
		void Select();
		void Deselect();
	}
}
