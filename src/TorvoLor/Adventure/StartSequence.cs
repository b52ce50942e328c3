/*
 * Action that plays its sequence through the game's sequence player and does nothing without one;
 * ToString labels it with the sequence name or "<empty>".
 */
using UnityEngine;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure
{
	public class StartSequence : MonoBehaviour, IAction
	{
        public Sequence sequence;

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
