/*
 * Scene and cutscene action that plays the node's asset as an AudioClip through the adventure
 * audio manager, without waiting for the clip to finish.
 */
using UnityEngine;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	[NodeCategory("Scene", "Cutscene")]
	public class SoundAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		public void Execute(StoryPlayer player, StoryItem storyItem) {
			var clip = storyItem.asset as AudioClip;
			AdventureGame.Instance.adventureAudioManager.Play(clip);
		}
	}
}
