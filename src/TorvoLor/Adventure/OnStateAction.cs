/*
 * Start-capable check that reuses IfStateAction.IsInState, so it matches, warns and fails exactly
 * as IfStateAction does.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Actors")]
	public class OnStateAction : IStoryCrafterAction, IStoryCrafterCheck, IStoryCrafterStart {
		public bool Check (StoryPlayer player, StoryItem storyItem) {
			return IfStateAction.IsInState(player, storyItem);
		}
	}
}
