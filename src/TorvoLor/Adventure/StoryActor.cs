/*
 * Usable that starts dialogue for a StoryObject. Start initializes the object's state machine in
 * the story player once, Use plays its dialogue, and using an item plays the item's own sequence.
 * Every dialogue first records this actor as SequencePlayer.spokenToActor.
 */
using UnityEngine;
using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure
{
	public class StoryActor : Usable, IUsable, IUsableWithItem
	{
		public StoryObject actor;
		
		public void Start()
		{
			if(actor != null)
			{
				if(!AdventureGame.Instance.storyPlayer.StateMachineIsInitialized(actor))
				{
					AdventureGame.Instance.storyPlayer.StateMachineInitialize(actor);
				}
			}
		}
		
		public override void Use()
		{
			if(actor != null)
			{
				StartDialogue(actor.dialogue);
			}
		}
		
		void StartDialogue(Sequence sequence)
		{
			SequencePlayer.spokenToActor = actor;
			AdventureGame.Instance.sequencePlayer.Play(sequence);
		}
		
		public void UseWithItem(AdventureItem item)
		{
			// Plays the item's sequence even when actor is null, recording null as the spoken-to
			// actor.
			StartDialogue(item.sequence);
		}

		public bool CanBeUsedWithItem(AdventureItem item)
		{
			return true;
		}
	}
}
