/*
 * Action that loads levelConnection through AdventureGame.Load with false as the second argument;
 * ToString names the connection or reports it as empty.
 */
using UnityEngine;

using TorvoLor.Framework;

namespace TorvoLor.Adventure
{
	public class Teleport : MonoBehaviour, IAction
	{
		public LevelConnection levelConnection;

		public void Execute()
		{
			AdventureGame.Instance.Load(levelConnection, false);
		}

		public override string ToString()
		{
			if(levelConnection != null)
			{
				return "Teleport: " + levelConnection.ToString();
			}

			return "Teleport: <empty>";
		}
	}
}
