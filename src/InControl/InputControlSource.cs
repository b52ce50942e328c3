/*
 * Control source contract: reads a float value and boolean state per device.
 */
namespace InControl
{
	public interface InputControlSource
	{
		float GetValue( InputDevice inputDevice );
		bool  GetState( InputDevice inputDevice );
	}
}
