/*
 * Timed cutscene action that holds the sequence for the node's content read as seconds; for
 * example, 1.5 waits one and a half seconds of scaled game time.
 */
using System.Collections;

using UnityEngine;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	[NodeCategory("Cutscene")]
	[NodeContentAsFloatField("Seconds")]
	public class WaitAction : IStoryCrafterAction, IStoryCrafterTimedAction {
		public IEnumerator Execute (StoryPlayer player, StoryItem storyItem) {
			yield return new WaitForSeconds(storyItem.contentAsFloat);		
		}
	}
}
