/*
 * Sensor events: an actor was detected or an actor left.
 */
namespace TorvoLor.Framework {
    public enum SensorEvent { ActorDetected, ActorLeft };
}
