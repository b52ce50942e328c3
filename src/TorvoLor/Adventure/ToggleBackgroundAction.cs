/*
 * Flips the shared SequencePlayer.drawBackground flag. SequenceDisplay reads it the next time it
 * shows text, so a box already on screen keeps its current background.
 */
using UnityEngine;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	[NodeCategory("Cutscene")]
	public class ToggleBackgroundAction : IStoryCrafterAction, IStoryCrafterInstantAction {

		public void Execute (StoryPlayer player, StoryItem storyItem) {
			SequencePlayer.drawBackground = !SequencePlayer.drawBackground;
		}
	}
}
