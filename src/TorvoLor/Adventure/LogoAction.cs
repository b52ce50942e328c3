/*
 * Timed cutscene action that shows the node's sprite through BaseUIManager for the number of
 * seconds in the node's content. For example, content 3 keeps it up for three seconds after a
 * one-frame delay, then hides it and adds a 0.15 s pause.
 */
using System.Collections;
using UnityEngine;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	[NodeCategory("Cutscene")]
	public class LogoAction : IStoryCrafterAction, IStoryCrafterTimedAction {

		public IEnumerator Execute (StoryPlayer player, StoryItem storyItem) {
			yield return null;
			BaseUIManager.Instance.ShowImage(storyItem.asset as Sprite);
			yield return new WaitForSeconds(storyItem.contentAsFloat);
			BaseUIManager.Instance.HideImage();
			yield return new WaitForSeconds(0.15f);
		}
	}
}
