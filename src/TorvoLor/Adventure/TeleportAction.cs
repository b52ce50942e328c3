/*
 * Scene action that loads the LevelConnection given as the node's asset, the same call a LevelExit
 * makes when its sensor detects an actor.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Scene")]
	public class TeleportAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		public void Execute (StoryPlayer player, StoryItem storyItem) {
			var con = storyItem.asset as LevelConnection;
			AdventureGame.Instance.Load(con);			
		}
	}
}
