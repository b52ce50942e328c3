/*
 * Timed cutscene action that shows the node's sprite through the adventure UI manager until any
 * key is pressed. It then hides the sprite and waits 0.15 s before the sequence continues.
 */
using System.Collections;

using UnityEngine;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	[NodeCategory("Cutscene")]
	public class ImageAction : IStoryCrafterAction, IStoryCrafterTimedAction {

		public IEnumerator Execute (StoryPlayer player, StoryItem storyItem) {
			yield return null;
			AdventureGame.Instance.uiManager.ShowImage(storyItem.asset as Sprite);
			// The key state is checked once per frame, starting on the same frame the image is
			// shown.
			while (!AdventureInputController.anyKeyDown)
			{
				yield return null;
			}
			AdventureGame.Instance.uiManager.HideImage();
			yield return new WaitForSeconds(0.15f);
		}
	}
}
