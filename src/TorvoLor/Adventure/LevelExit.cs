using UnityEngine;

using TorvoLor.Framework;

namespace TorvoLor.Adventure {

	//make sure we add the Sensor2D script when we add LevelExit
	[RequireComponent(typeof(Sensor2D))]
	public class LevelExit : MonoBehaviour {
		public LevelConnection outgoingConnection;

		Sensor2D _sensor;
		
		void Awake() {
			_sensor = GetComponent<Sensor2D>();
		}

		/// <summary>
		/// Subscribing in OnEnable and unsubscribing in OnDisable means a disabled exit never loads
		/// a level.
		/// </summary>
		void OnEnable() {
			_sensor.sensorEvent += Sensor_SensorEvent;
		}
		
		void OnDisable() {
			_sensor.sensorEvent -= Sensor_SensorEvent;
		}
		
		public void Teleport () {
			AdventureGame.Instance.Load( outgoingConnection );
		}
		
		/// <summary>
		/// Only ActorDetected triggers the load; any actor entering the sensor counts, not only the
		/// player.
		/// </summary>
		void Sensor_SensorEvent (SensorEvent type, IActor actor) {
			if (type == SensorEvent.ActorDetected)
			{
				Teleport();
			}
		}		
	}
}
