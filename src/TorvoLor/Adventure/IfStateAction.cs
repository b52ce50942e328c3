/*
 * Story check that asks whether a character's StoryStateMachine, given as the node's asset, is
 * currently in the state named by the node's value; OnStateAction reuses the same test.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Actors")]
	public class IfStateAction : IStoryCrafterAction, IStoryCrafterCheck {
		
		public bool Check (StoryPlayer player, StoryItem storyItem) {
			return IsInState(player,  storyItem);
		}

		/// <summary>
		/// An asset that is not a state machine, or an unknown state name, logs a warning and
		/// yields false rather than throwing.
		/// </summary>
		public static bool IsInState (StoryPlayer player, StoryItem storyItem) {
			var sm = storyItem.asset as StoryStateMachine;
			if (sm == null)
			{
				Debug.LogWarning("Character not found");
				return false;
			}
			if (sm.HasState(storyItem.value))
			{
				var state = sm.GetState(storyItem.value);
				return player.StateMachineIsInState(sm, state);
			}
			else {
				Debug.LogWarning("State "+storyItem.value+" for Character not found");
			}
			return false;
		}
	}
}
