/*
 * Pickup action that adds every listed item to the inventory and removes the object for good. It
 * clears any child DynamicObstacle from the grid, enters the hash so Start destroys the object on
 * later loads, then plays the dialogue if one is set.
 */
using UnityEngine;
using System.Collections.Generic;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure
{
	public class PickupItemsAndDialogue : MonoBehaviourWithHash, IAction
	{
        public Sequence dialogue;
        public List<AdventureItem> items = new List<AdventureItem>();

        public virtual void Start()
		{
			if(hashWasEntered)
			{
				Destroy(gameObject);
			}
		}

		public void Execute()
		{
			for(int i = 0; i < items.Count; i++)
			{
				AdventureInventory.Instance.Add(items[i]);
			}

			Destroy();

			EnterHash();

			if(dialogue != null)
			{
				AdventureGame.Instance.sequencePlayer.Play(dialogue);
			}
		}

		/// <summary>
		/// Parameterless overload; the Destroy(gameObject) call inside binds to Unity's
		/// Object.Destroy, not back to this method.
		/// </summary>
		void Destroy()
		{
			DynamicObstacle obstacle = GetComponentInChildren<DynamicObstacle>();

			if(obstacle != null)
			{
				obstacle.DestroyObstaclePermanently();
			}

			Destroy(gameObject);
		}
	}
}
