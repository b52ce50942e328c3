// Stand-in for the InControl input library (no registry serves it): a stick of a device.
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// The host sets the stick with SetValue; it is held until changed and becomes visible at the
	/// next frame (the first read of InputManager.ActiveDevice in a frame).
	/// </summary>
	public class TwoAxisInputControl
	{
		private Vector2 _nextValue;

		public Vector2 Value { get; private set; }

		public void SetValue(Vector2 value)
		{
			_nextValue = value;
		}

		internal void Commit()
		{
			Value = _nextValue;
		}
	}
}
