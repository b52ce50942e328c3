/*
 * Queued element contract: start, update and exit hooks plus a hasEnded flag.
 */
namespace TorvoLor.Framework
{
	public interface IActionQueueElement
	{
		void OnStart();
		void Update();
		void OnExit();
		bool hasEnded { get; }
	}
}
