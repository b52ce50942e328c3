using UnityEngine;
using InControl;

namespace TorvoLor.Framework {
	/// <summary>
	/// Reads the active gamepad once a frame (Update); "WasPressed" members are true in the frame
	/// the press began.
	/// </summary>
	public class GamepadInput {
		/// <summary>
		/// How far the movement must go along an axis to count as a direction press.
		/// </summary>
		private const float directionThreshold = 0.5f;

		private InputDevice _device;
		private Vector2 _movement;
		private Vector2 _lastMovement;

		public void Update() {
			_device = InputManager.ActiveDevice;
			_lastMovement = _movement;

			// The stick leads; the d-pad moves while the stick rests.
			_movement = _device.LeftStick.Value;
			if (_movement == Vector2.zero) {
				_movement = new Vector2(_device.DPadRight.Value - _device.DPadLeft.Value, _device.DPadUp.Value - _device.DPadDown.Value);
			}
		}

		/// <summary>
		/// The stick's direction, else the d-pad's.
		/// </summary>
		public Vector2 movement { get { return _movement; } }
		public bool hasMovement { get { return _movement != Vector2.zero; } }
		/// <summary>
		/// True while a direction is held and in the frame it changes, so a held stick keeps moving.
		/// </summary>
		public bool directionChanged { get { return hasMovement || _movement != _lastMovement; } }

		public bool action1WasPressed { get { return _device.Action1.WasPressed; } }
		public bool action2WasPressed { get { return _device.Action2.WasPressed; } }
		public bool leftBumperWasPressed { get { return _device.LeftBumper.WasPressed; } }
		public bool rightBumperWasPressed { get { return _device.RightBumper.WasPressed; } }
		public bool leftTriggerWasPressed { get { return _device.LeftTrigger.WasPressed; } }
		public bool rightTriggerWasPressed { get { return _device.RightTrigger.WasPressed; } }
		public bool dpadLeftWasPressed { get { return _device.DPadLeft.WasPressed; } }
		public bool dpadRightWasPressed { get { return _device.DPadRight.WasPressed; } }
		public bool menuButton { get { return _device.MenuWasPressed; } }

		public bool anyButton {
			get {
				return _device.Action1.WasPressed || _device.Action2.WasPressed || _device.Action3.WasPressed || _device.Action4.WasPressed
					|| _device.LeftBumper.WasPressed || _device.RightBumper.WasPressed || _device.LeftTrigger.WasPressed || _device.RightTrigger.WasPressed
					|| _device.DPadLeft.WasPressed || _device.DPadRight.WasPressed || _device.DPadUp.WasPressed || _device.DPadDown.WasPressed
					|| _device.MenuWasPressed;
			}
		}

		public bool leftWasPressed { get { return _device.DPadLeft.WasPressed || Crossed(-_movement.x, -_lastMovement.x); } }
		public bool rightWasPressed { get { return _device.DPadRight.WasPressed || Crossed(_movement.x, _lastMovement.x); } }
		public bool upWasPressed { get { return _device.DPadUp.WasPressed || Crossed(_movement.y, _lastMovement.y); } }
		public bool downWasPressed { get { return _device.DPadDown.WasPressed || Crossed(-_movement.y, -_lastMovement.y); } }

		private bool Crossed(float value, float lastValue) {
			return value >= directionThreshold && lastValue < directionThreshold;
		}
	}
}
