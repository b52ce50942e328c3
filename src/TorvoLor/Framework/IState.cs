/*
 * State contract: Enter and Exit hooks plus Update and OnGUI calls.
 */
namespace TorvoLor.Framework
{
	public interface IState
	{
		void Enter();
		void Exit();
		
		void OnGUI();
		void Update();
	}
}
