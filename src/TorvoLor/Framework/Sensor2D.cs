using UnityEngine;

namespace TorvoLor.Framework
{
	/// <summary>
	/// Reports actors entering and leaving the trigger collider on its object.
	/// </summary>
	public class Sensor2D : MonoBehaviour
	{
		public event System.Action<SensorEvent, IActor> sensorEvent;

		void OnTriggerEnter2D(Collider2D other)
		{
			Report(SensorEvent.ActorDetected, other);
		}

		void OnTriggerExit2D(Collider2D other)
		{
			Report(SensorEvent.ActorLeft, other);
		}

		/// <summary>
		/// Only colliders of an actor, on its object or a child of it, are reported.
		/// </summary>
		void Report(SensorEvent type, Collider2D other)
		{
			IActor actor = other.GetComponentInParent<IActor>();
			if(actor != null && sensorEvent != null)
			{
				sensorEvent(type, actor);
			}
		}
	}
}
