/*
 * Single-method command contract: an action run by calling Execute.
 */
namespace TorvoLor.Framework
{
	public interface IAction
	{
		void Execute();
	}
}
