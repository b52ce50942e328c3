/*
 * Base for components that present StoryCrafter sequences. Each one owns a private StoryPlayer and
 * turns its events into calls to the abstract display hooks. It also tracks whether a sequence is
 * running and what kind of item is on screen. Play starts a sequence, and subclasses advance it
 * with Next, with Continue plus a choice, or with Stop. Custom items that carry an action handler
 * run as coroutines on this component and continue the player once they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using TorvoLor.Framework;
using TorvoLor.StoryCrafter;

namespace TorvoLor.Adventure {
	public abstract class BaseSequencePlayer : MonoBehaviour {
		protected bool isActive {
			get {
				return _isActive;
			}
		}

		/// <summary>
		/// Created in Awake and destroyed in OnDestroy; every call below assumes Awake has already
		/// run.
		/// </summary>
		StoryPlayer _player;
		bool _isActive;
		
		DialogueState _dialogueState;
		public DialogueState dialogueState {
			get {
				return _dialogueState;
			}
		}
		
		public virtual void Awake() {
			// The StoryPlayer is a ScriptableObject created at runtime, so OnDestroy both removes
			// the handler and destroys the instance explicitly.
			_player = ScriptableObject.CreateInstance<StoryPlayer>();
			_player.playerEvent += PlayerEventHandler;
		}

		public virtual void OnDestroy() {
			_player.playerEvent -= PlayerEventHandler;
			Destroy(_player);
		}

		public void Play (Sequence sequence) {
			_player.Play(sequence);
		}

		protected void Next() {
			_player.Continue();
		}

		protected void Continue(StoryChoice choice) {
			_player.Continue(choice);
		}
		protected void Stop() {
			_player.Stop();
		}

		protected abstract void ShowText (Speaker speaker, string content);
		protected abstract void ShowMultipleChoice (List<StoryChoice> choices);
		protected abstract void ShowEmpty();
		
		protected virtual void StartsNow() {
			
		}
		
		protected virtual void EndsNow() {
			
		}
		
		void PlayerEventHandler (StoryPlayer.StoryPlayerEvent type, StoryItem item) {
			switch (type)
			{
				case StoryPlayer.StoryPlayerEvent.StartedNewSequence:
					// StartsNow runs before _isActive is set, so an override still sees the
					// previous isActive value, which is false when starting from idle.
					StartsNow();
					_isActive = true;
					break;
				case StoryPlayer.StoryPlayerEvent.StoryItem:
					ExecuteStoryItem(item);
					break;
				case StoryPlayer.StoryPlayerEvent.EndedSequence:
					// Activity and dialogue state are reset before EndsNow, so overrides already
					// see the finished state.
					_isActive = false;
					_dialogueState = DialogueState.None;
					EndsNow();
					break;
			}
		}
		
		void ExecuteStoryItem (StoryItem item) {
			switch (item.type)
			{
				case StoryItem.StoryItemType.Text:
					_dialogueState = DialogueState.Text;
					ShowText( item.asset as Speaker, item.content );
					break;
				
				case StoryItem.StoryItemType.Multi:
					_dialogueState = DialogueState.Choice;
					var choices = _player.GetChoices();
					ShowMultipleChoice( choices );
					break;
				
				case StoryItem.StoryItemType.Custom:
					// A Custom item with no handler changes no state and starts nothing here.
					if (item.actionHandler != null)
					{
						_dialogueState = DialogueState.Action;
						StartCoroutine( StartCustomAction( item ) );
					}
					break;
			}
		}
		
		IEnumerator StartCustomAction (StoryItem item) {
			// The handler runs as a nested coroutine on this component, and the player is
			// continued only after it completes, for example after WaitAction's delay has passed.
			yield return StartCoroutine( (item.actionHandler as IStoryCrafterTimedAction).Execute( _player, item ));
			//continue
			_player.Continue();
		}
		
		
	}
}
