// Stand-in for the InControl input library (no registry serves it): the attached devices.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public static class InputManager
	{
		private static readonly List<InputDevice> _devices = new List<InputDevice>();
		private static int _committedFrame = -1;

		/// <summary>
		/// The device attached last; null when none is attached. The first read in a frame updates the devices.
		/// </summary>
		public static InputDevice ActiveDevice
		{
			get {
				if (_committedFrame != Time.frameCount) {
					_committedFrame = Time.frameCount;
					Update();
				}
				return _devices.Count > 0 ? _devices[_devices.Count - 1] : null;
			}
		}

		/// <summary>
		/// Host API: plugs a device in (attaching it again makes it the active one).
		/// </summary>
		public static void AttachDevice(InputDevice device)
		{
			_devices.Remove(device);
			_devices.Add(device);
		}

		public static void DetachDevice(InputDevice device)
		{
			_devices.Remove(device);
		}

		/// <summary>
		/// The states the host set become the devices' current states.
		/// </summary>
		private static void Update()
		{
			foreach (InputDevice device in _devices) {
				device.Commit();
			}
		}
	}
}
