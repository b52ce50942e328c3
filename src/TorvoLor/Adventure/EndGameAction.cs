/*
 * Cutscene action that ends the game through AdventureGame.Instance.EndGame as soon as its node
 * runs.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Cutscene")]
	public class EndGameAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		
		public void Execute (StoryPlayer player, StoryItem storyItem) {
			AdventureGame.Instance.EndGame();
		}
	}
}
