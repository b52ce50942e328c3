// Stand-in for the InControl input library (no registry serves it): the attached devices.
using System.Collections.Generic;

namespace InControl
{
	public static class InputManager
	{
		private static readonly List<InputDevice> _devices = new List<InputDevice>();

		/// <summary>
		/// The device attached last; null when none is attached.
		/// </summary>
		public static InputDevice ActiveDevice
		{
			get { return _devices.Count > 0 ? _devices[_devices.Count - 1] : null; }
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
		/// Called once a frame: the states the host set become the devices' current states.
		/// </summary>
		public static void Update()
		{
			foreach (InputDevice device in _devices) {
				device.Commit();
			}
		}
	}
}
