/*
 * Plays its sequence automatically, one frame after Start, through the same Execute that lets it
 * serve as an action; nothing plays when no sequence is assigned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure
{
	public class StartSequenceOnLoad : MonoBehaviour, IAction
	{
        public Sequence sequence;

		public void Start()
		{
			StartCoroutine(DelayedExecute());
		}
		
		IEnumerator DelayedExecute() 
		{
			// Execute runs on the frame after Start, not within it.
			yield return null;
			
			Execute();
		}

		public void Execute()
		{
			if(sequence != null)
			{
				AdventureGame.Instance.sequencePlayer.Play(sequence);
			}
		}

		public override string ToString()
		{
			if(sequence != null)
			{
				return "Dialogue: " + sequence.name;
			}

			return "Dialogue: <empty>";
		}
	}
}
