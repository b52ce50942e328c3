// Stand-in for the InControl input library (no registry serves it): one button of a device.
namespace InControl
{
	/// <summary>
	/// The host sets the state with SetPressed; it is held until changed and becomes visible at the
	/// next frame (the first read of InputManager.ActiveDevice in a frame), so WasPressed is true for exactly one frame.
	/// </summary>
	public class InputControl
	{
		private bool _nextState;

		public bool IsPressed { get; private set; }
		public bool WasPressed { get; private set; }
		public float Value { get { return IsPressed ? 1f : 0f; } }

		public void SetPressed(bool pressed)
		{
			_nextState = pressed;
		}

		internal void Commit()
		{
			WasPressed = _nextState && !IsPressed;
			IsPressed = _nextState;
		}
	}
}
