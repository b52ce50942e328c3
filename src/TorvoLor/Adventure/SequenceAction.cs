/*
 * Logic action that jumps the story player to the Sequence given as the node's asset; with no
 * asset it does nothing.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Logic")]
	public class SequenceAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		public void Execute(StoryPlayer player, StoryItem storyItem) {
			if (storyItem.asset != null) player.Continue( storyItem.asset as Sequence );
		}
	}
}
