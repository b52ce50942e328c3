/*
 * Interactive object whose behaviour follows a story state: an int held by the story player under
 * the object's name. Use runs the IAction that matches that state, and UseWithItem looks for an
 * item combination allowed in the state, falling back to a wrong-item dialogue. Start seeds the
 * state with 0 when absent, and OnDestroy drops it again if it is still 0.
 */
using UnityEngine;
using System.Collections.Generic;
using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure
{
	public class AdventureObject : Usable, IUsable, IUsableWithItem
	{
		/// <summary>
		/// Filled in Awake with the same indices as actionsForStates; a component that is not an
		/// IAction becomes a null entry.
		/// </summary>
		List<IAction> _actionHandler = new List<IAction>();
		
		public Sequence wrongItemDialogue;
		[HideInInspector]
			public List<MonoBehaviour> actionsForStates = new List<MonoBehaviour>();
		public List<ItemOnAdventureCharacter> itemCombinations = new List<ItemOnAdventureCharacter>();

		/// <summary>
		/// Read fresh on every access; objects with the same name share one state.
		/// </summary>
		int _currentState
		{
			get
			{
				return AdventureGame.Instance.storyPlayer.GetIntValue(gameObject.name);
			}
		}

		public override void Awake()
		{
			base.Awake();
			
			for(int i = 0; i < actionsForStates.Count; i++)
			{
				_actionHandler.Add(actionsForStates[i] as IAction);
			}
		}
		
		public void Start()
		{
			// Only seeds a missing value, so a state already stored is kept.
			if(!AdventureGame.Instance.storyPlayer.HasIntValue(gameObject.name))
			{
				AdventureGame.Instance.storyPlayer.SetIntValue(gameObject.name, 0);
			}
		}
		
		public override void OnDestroy()
		{
			base.OnDestroy();
			// A state still at 0 equals the seed value, so removing it loses nothing.
			if(AdventureGame.Instance.storyPlayer.HasIntValue(gameObject.name))
			{
				if(AdventureGame.Instance.storyPlayer.GetIntValue(gameObject.name) == 0)
				{
					AdventureGame.Instance.storyPlayer.RemoveIntValue(gameObject.name);
				}
			}
		}

		public override void Use()
		{
			if(_actionHandler.Count > 0)
			{
				
				// A state outside the list falls back to the first action; with two actions and
				// state 3, action 0 runs.
				if(_currentState >= 0 && _currentState < _actionHandler.Count)
				{
					_actionHandler[_currentState].Execute();
				}
				else
				{
					_actionHandler[0].Execute();
				}
			}
		}

		public void UseWithItem(AdventureItem otherItem)
		{
			for(int i = 0; i < itemCombinations.Count; i++)
			{
				ItemOnAdventureCharacter combination = itemCombinations[i];
				// The first combination matching both item and state wins; later ones are never
				// checked.
				if(combination.item == otherItem && combination.IsUsableOnState(_currentState))
				{
					if(combination.RemoveItem)
					{
						AdventureInventory.Instance.Remove(otherItem);
					}
					StartDialogue(combination.dialogue);
					return;
				}
			}
			
			// The object's own wrong-item dialogue takes precedence over the game-wide one.
			if(wrongItemDialogue != null)
			{
				StartDialogue(wrongItemDialogue);
			}
			else
			{
				StartDialogue(AdventureGame.Instance.wrongItemDialogue);
			}
		}

		public bool CanBeUsedWithItem(AdventureItem item)
		{
			return true;
		}
		
		void StartDialogue(Sequence sequence)
		{
			AdventureGame.Instance.sequencePlayer.Play(sequence);
		}
	}
}
