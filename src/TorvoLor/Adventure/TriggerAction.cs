/*
 * Scene action that finds the object named by the node's key and sends it a message whose method
 * name is the node's content. A missing object logs a warning; under Unity's default options, a
 * found object that lacks the method logs an error instead.
 */
using UnityEngine;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;

namespace TorvoLor.Adventure {
	[NodeCategory("Scene")]
	[NodeKeyField("Object")]
	[NodeContentField("Method")]
	public class TriggerAction : IStoryCrafterAction, IStoryCrafterInstantAction {

		public void Execute (StoryPlayer player, StoryItem storyItem) {
			var go = GameObject.Find (storyItem.key);
			if(go != null)
			{
				go.SendMessage( storyItem.content );
			}
			else {
				Debug.LogWarning("TriggerAction: "+storyItem.key+" not found");
			}
		}
	}
}
