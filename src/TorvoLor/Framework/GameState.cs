/*
 * Game states, from Running and Paused to Loading, Sequence and None.
 */
namespace TorvoLor.Framework
{
	public enum GameState { Running, Paused, Menu, Ended, Loading, Sequence, None }
}
