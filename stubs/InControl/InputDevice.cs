// Stand-in for the InControl input library (no registry serves it): a gamepad whose controls the host sets.
namespace InControl
{
	public class InputDevice
	{
		/// <summary>
		/// Only these controls exist here, set by the host; InControl's InputDevice also has
		/// others, such as RightStick, read from real hardware.
		/// </summary>
		public readonly TwoAxisInputControl LeftStick = new TwoAxisInputControl();
		public readonly InputControl DPadLeft = new InputControl();
		public readonly InputControl DPadRight = new InputControl();
		public readonly InputControl DPadUp = new InputControl();
		public readonly InputControl DPadDown = new InputControl();
		public readonly InputControl Action1 = new InputControl();
		public readonly InputControl Action2 = new InputControl();
		public readonly InputControl Action3 = new InputControl();
		public readonly InputControl Action4 = new InputControl();
		public readonly InputControl LeftBumper = new InputControl();
		public readonly InputControl RightBumper = new InputControl();
		public readonly InputControl LeftTrigger = new InputControl();
		public readonly InputControl RightTrigger = new InputControl();
		/// <summary>
		/// The menu (start) button.
		/// </summary>
		public readonly InputControl Command = new InputControl();

		public bool MenuWasPressed { get { return Command.WasPressed; } }

		internal void Commit()
		{
			LeftStick.Commit();
			foreach (InputControl control in new[] { DPadLeft, DPadRight, DPadUp, DPadDown, Action1, Action2, Action3, Action4, LeftBumper, RightBumper, LeftTrigger, RightTrigger, Command }) {
				control.Commit();
			}
		}
	}
}
