/*
 * Input controller contract exposing the current InputScheme and a change event.
 */
using System;
using UnityEngine;

namespace TorvoLor.Framework
{	
	public interface IInputController
	{
		event Action<InputScheme> inputSchemeChanged;
		InputScheme inputScheme { get; }
	}
}
