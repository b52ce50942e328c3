/*
 * Story check, also usable as a start node, that is true when the node's asset is the same object
 * as SequencePlayer.spokenToActor.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Actors")]
	public class OnActorAction : IStoryCrafterAction, IStoryCrafterCheck, IStoryCrafterStart {
		public bool Check (StoryPlayer player, StoryItem storyItem) {
			return storyItem.asset as StoryObject == SequencePlayer.spokenToActor;
		}
	}
}
