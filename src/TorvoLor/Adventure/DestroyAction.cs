/*
 * Story action that removes the scene object named by the node's key. A DestroyPermanently
 * component gets to handle it first; otherwise an AdventureAnimationController fades it out before
 * a delayed destroy.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Scene")]
	[NodeKeyField("Object")]
	public class DestroyAction : IStoryCrafterAction, IStoryCrafterInstantAction {
		
		public void Execute (StoryPlayer player, StoryItem storyItem) {
			var go = GameObject.Find(storyItem.key);
			if (go != null)
			{
				var animationController = go.GetComponentInChildren<AdventureAnimationController>();
				var permanent = go.GetComponent<DestroyPermanently>();
				// DestroyPermanently takes priority even when an animation controller exists; a
				// name that finds no object does nothing.
				if(permanent != null)
				{
					permanent.Execute();
				}
				else if (animationController != null)
				{
					animationController.FadeOut();
					// The 2-second delay leaves the fade-out time to play before the object is
					// removed.
					UnityEngine.Object.Destroy(go, 2);
				}
				else {
					UnityEngine.Object.Destroy(go);
				}
			}
		}
	}
}
