/*
 * UI state contract: navigation input, Enter and Exit, and a game state of type T.
 */
namespace TorvoLor.Framework
{
	public interface IUiState<T> : INavigationInput
	{
		void Enter();
		void Exit();

		T gameState { get; }
	}
}
