/*
 * Story action that moves a character's StoryStateMachine, given as the node's asset, into the
 * state named by the node's value through the story player. A missing machine or unknown state
 * logs a warning and changes nothing.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Actors")]
	public class SetStateAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		
		public void Execute (StoryPlayer player, StoryItem storyItem) {
			var sm = storyItem.asset as StoryStateMachine;
			if (sm == null)
			{
				Debug.LogWarning("Character not found");
				return;
			}
			if (sm.HasState(storyItem.value))
			{
				var state = sm.GetState(storyItem.value);
				player.StateMachineSetState(sm, state);				
			}
			else {
				Debug.LogWarning("State "+storyItem.value+" for Character not found");
			}
		}
	}
}
