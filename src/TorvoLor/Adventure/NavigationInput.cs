/*
 * Each frame, keyboard axes or gamepad presses are turned into the base class's navigation calls:
 * left, right, up, down, enter and back. The device choice is sticky: gamepad direction, bumper or
 * trigger presses switch to gamepad, nonzero key axes switch to keyboard, and with neither the
 * last choice stays. Keyboard axes are passed on as held directions, while gamepad presses fire
 * single steps.
 */
namespace TorvoLor.Adventure
{
	using UnityEngine;
	using TorvoLor.Core;
	using TorvoLor.Framework;
	
	public class NavigationInput : BaseNavigationInput
	{
		/// <summary>
		/// Starts as keyboard and changes only in Update, so it carries over between frames.
		/// </summary>
		private InputScheme inputScheme = InputScheme.Keyboard;
		
		public override void Update ()
		{
			if (BaseGameController.Instance == null)
			{
				return;
			}
			
			// The flag is cleared here, and the whole frame is skipped, including Submit and
			// Cancel.
			if (_skipFrame)
			{
				_skipFrame = false;
				return;
			}
			
			float hInput = Input.GetAxis("HorizontalKeys");
			float vInput = Input.GetAxis("VerticalKeys");
			
			if (BaseGameController.Instance.gamepadInput != null && (BaseGameController.Instance.gamepadInput.directionChanged || BaseGameController.Instance.gamepadInput.rightBumperWasPressed || BaseGameController.Instance.gamepadInput.leftBumperWasPressed || BaseGameController.Instance.gamepadInput.rightTriggerWasPressed || BaseGameController.Instance.gamepadInput.leftTriggerWasPressed))
			{
				inputScheme = InputScheme.Gamepad;
			}
			else if (hInput != 0 || vInput != 0)
			{
				inputScheme = InputScheme.Keyboard;
			}
			
			// Direction handling runs first; enter and back below are checked whichever device is
			// active.
			if (inputScheme == InputScheme.Gamepad)
			{
				UpdateFromDevice();
			}
			else
			{
				UpdateFromKeyboardInput(hInput, vInput);
			}
			
			if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Use") || (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.action1WasPressed))
			{
				InputEnter();
			}
			
			// Escape, Cancel, the second action button and the menu button all lead to the same
			// back step.
			if (Input.GetButtonDown("Cancel") || Input.GetKeyDown(KeyCode.Escape) || (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.action2WasPressed) || (BaseGameController.Instance.gamepadInput != null && BaseGameController.Instance.gamepadInput.menuButton))
			{
				InputBack();
			}
		}
		
		private void UpdateFromDevice()
		{
			if (BaseGameController.Instance.gamepadInput == null) { return; }
			
			// Bumpers and triggers also step left or right, besides the stick or d-pad presses.
			if (BaseGameController.Instance.gamepadInput.rightWasPressed || BaseGameController.Instance.gamepadInput.rightBumperWasPressed || BaseGameController.Instance.gamepadInput.rightTriggerWasPressed)
			{
				InputRight();
			}
			
			if (BaseGameController.Instance.gamepadInput.leftWasPressed || BaseGameController.Instance.gamepadInput.leftBumperWasPressed || BaseGameController.Instance.gamepadInput.leftTriggerWasPressed)
			{
				InputLeft();
			}
			
			if (BaseGameController.Instance.gamepadInput.upWasPressed)
			{
				InputUp();
			}
			
			if (BaseGameController.Instance.gamepadInput.downWasPressed)
			{
				InputDown();
			}
		}
		
		/// <summary>
		/// Axis values within errorMargin of zero count as Center; if errorMargin were 0.2, an
		/// hInput of 0.1 gives Center and 0.5 gives Right.
		/// </summary>
		private void UpdateFromKeyboardInput(float hInput, float vInput)
		{
			// Update horizontal movement
			if (hInput > errorMargin)
			{
				SetHorizontalInput(HorizontalDirection.Right);
			}
			else if (hInput < -errorMargin)
			{
				SetHorizontalInput(HorizontalDirection.Left);
			}
			else
			{
				SetHorizontalInput(HorizontalDirection.Center);
			}
			
			// Update vertical movement
			if (vInput > errorMargin)
			{
				SetVerticalInput(VerticalDirection.Up);
			}
			else if (vInput < -errorMargin)
			{
				SetVerticalInput(VerticalDirection.Down);
			}
			else
			{
				SetVerticalInput(VerticalDirection.Center);
			}
		}
	}
}
