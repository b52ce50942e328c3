/*
 * Timed scene action that walks the actor named by the node's key to the object named by its
 * content, finishing once the actor reports reaching it. Walk is static and runs its steps as
 * coroutines on the AdventureGame instance. A missing actor or target logs a warning and ends the
 * action at once.
 */
using UnityEngine;
using System.Collections;

using TorvoLor.StoryCrafter;
using TorvoLor.Framework;


namespace TorvoLor.Adventure {
	[NodeCategory("Scene")]
	[NodeKeyField("Character")]
	[NodeContentField("Target")]
	public class WalkAction : IStoryCrafterAction, IStoryCrafterTimedAction {

		public IEnumerator Execute (StoryPlayer player, StoryItem storyItem) {
			yield return AdventureGame.Instance.StartCoroutine( Walk(storyItem.key, storyItem.content) );
		}

		public static IEnumerator Walk (string actorName, string targetObjectName ) {
			var actorObject = GameObject.Find(actorName);
			if(actorObject == null)
			{
				Debug.LogWarning( "Actor "+ actorName +" not found" );
				yield break;
			}
			
			// The obstacle is disabled before the Actor lookup, so it stays disabled even when
			// that lookup fails.
			var obstacle = actorObject.GetComponentInChildren<DynamicObstacle>();
			if (obstacle!=null)
			{
				obstacle.DisableObstacle();
			}
			
			// The Actor is searched from the root down, so the named object may be any part of the
			// character's hierarchy.
			var actor = actorObject.transform.root.GetComponentInChildren<Actor>();
			
			
			if(actor == null)
			{
				Debug.LogWarning( "Actor "+ actorName +" not found" );
				yield break;
			}
			
			var targetObject = GameObject.Find(targetObjectName);
			if(targetObject == null)
			{
				Debug.LogWarning( "Target "+ targetObjectName +" not found" );
				yield break;
			}
			
			var target = targetObject.transform;
			yield return AdventureGame.Instance.StartCoroutine( StartWalking(actor, target) );
		}

		static IEnumerator StartWalking (Actor actor, Transform target) {
			actor.SetTarget(target);
			// Polling begins one frame after SetTarget and repeats once per frame until
			// actor.target.isReached is true.
			yield return null;
			
			while(!actor.target.isReached)
			{
				yield return null;
			}
		}
	}
}
