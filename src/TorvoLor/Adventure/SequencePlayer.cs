using UnityEngine;
using TorvoLor.StoryCrafter;
using TorvoLor.Framework;
using System.Collections.Generic;
using System.Collections;
using TorvoLor.Core;

namespace TorvoLor.Adventure {
	/// <summary>
	/// Shows the current story item, takes mouse and navigation input, and drives StoryPlayer
	/// forward; it is registered for navigation input only while a sequence runs.
	/// </summary>
	public class SequencePlayer : MonoBehaviour, INavigationInput {
		
		public static bool drawBackground = true;
		
		/// <summary>
		/// This stores the StoryCharacter of the last talked actor,
		/// which is used here to get the specific StoryCharacter speaker.
		/// </summary>
		public static StoryObject spokenToActor = null;

		private bool isActive = false;

		/// <summary>
		/// -1 means no choice selected; it only becomes 0 automatically under the keyboard scheme,
		/// so InputEnter ignores Multi items until something is selected.
		/// </summary>
		private int _selected = -1; 
		private StoryItem storyItem;
		private List<StoryChoice> choices;
		
		/// <summary>
		/// Seconds after a sequence starts in which text cannot be clicked away, so the click that
		/// started it does not also skip the first line.
		/// </summary>
		private const float MIN_TIME_UNTIL_FIRST_ACTION = 0.4f;
		
		private FadingTimer _fadeInTimer = null;
		private Timer _timerForFirstAction = null;
		
		private SequenceDisplay _display;

		void Awake() {
			// Needs AdventureGame.Instance and its uiManager set already, so the controller's
			// Awake must run before this one.
			_display = AdventureGame.Instance.uiManager.sequenceDisplay;
		}

		void Start () {
			AdventureGame.Instance.storyPlayer.playerEvent += PlayerEventHandler;
			TextManager.languageChanged += TextManager_languageChanged;
		}
		
		void Update () {
			// We are in a sequence
			if (AdventureGame.Instance.state == GameState.Sequence && isActive) {
				// Timer for something, active until you can click or press a key
				if (_timerForFirstAction != null) {
					_timerForFirstAction.Update();
					
					if (_timerForFirstAction.hasEnded) {
						_timerForFirstAction = null;					
					}
				}
			
				// Fading In
				if (_fadeInTimer != null) {
					_fadeInTimer.Update();
					
					if (_fadeInTimer.hasEnded) {
						_fadeInTimer = null;
					}
				}

				// Item is type Text
				// No fading -> is ready
				// Time for first action is over
				if (Input.GetMouseButtonDown(0) &&
					storyItem != null &&
					storyItem.type == StoryItem.StoryItemType.Text && 
					_fadeInTimer == null &&
					_timerForFirstAction == null) {
						Next();
				}
			}
		}
		
		void OnDestroy() {
			// The controller may be destroyed first during teardown, so the unsubscribe is
			// guarded.
			if (AdventureGame.Instance != null && AdventureGame.Instance.storyPlayer != null) {
				AdventureGame.Instance.storyPlayer.playerEvent -= PlayerEventHandler;
			}

			TextManager.languageChanged -= TextManager_languageChanged;
		}

		/// <summary>
		/// Play a new sequence.
		/// </summary>
		public void Play(Sequence sequence) {
			AdventureGame.Instance.storyPlayer.Play(sequence);
			DisableInputAtStart();
		}

		private void TextManager_languageChanged() {
			if (storyItem != null) {
				// The item is reloaded, which updates its content; the display is not redrawn
				// here.
				storyItem.ReloadContent();
			}
		}
		
		/// <summary>
		/// Prevents a immediate continue of the dialogue.
		/// </summary>
		private void DisableInputAtStart() {
			// Each new item blocks input for 0.2 s while it fades in; Next sets it before
			// continuing so the next item starts blocked.
			_fadeInTimer = new FadingTimer(0.2f);
		}

		// Makes the next step in the current StoryItem, until there are no more StoryItems in the Sequence.
		private void Next() {
			DisableInputAtStart();
			AdventureGame.Instance.storyPlayer.Continue();
		}
		
		/// <summary>
		/// Handles all events from the Sequence Player.
		/// Each step needs to call the handler here, events are:
		/// - StartedNewSequence = Sequence starts and executing the first item
		/// - StoryItem = will be called before an StoryItem is executed
		/// - EndedSequence = The last item in the Sequence was executed.
		/// </summary>
		/// <param name="type">Event type, see StoryPlayer.</param>
		/// <param name="item">If it is a StoryItem</param>
		private void PlayerEventHandler(StoryPlayer.StoryPlayerEvent type, StoryItem item) {
			switch (type) {
				case StoryPlayer.StoryPlayerEvent.StartedNewSequence:
					// The controller is told before this player activates, so the state is
					// Sequence by the time Update checks it.
					AdventureGame.Instance.StartSequence();
					Reset();
					isActive = true;
					drawBackground = true;
					_timerForFirstAction = new Timer(MIN_TIME_UNTIL_FIRST_ACTION);

					BaseGameController.Instance.baseNavigationInput.Add(this);
					break;
				case StoryPlayer.StoryPlayerEvent.StoryItem:
					ExecuteStoryItem(item);
					break;
				case StoryPlayer.StoryPlayerEvent.EndedSequence:
					spokenToActor = null;
					isActive = false;
					Reset();
					_display.ShowEmpty();

					// Removal comes before EndSequence so this player no longer takes navigation
					// input when the game state changes back.
					BaseGameController.Instance.baseNavigationInput.Remove(this);
					AdventureGame.Instance.EndSequence();
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Resets data of the sequence player.
		/// Normally called when a Sequence ends.
		/// </summary>
		private void Reset() {
			storyItem = null;
			choices = null;
			_selected = -1;
		}
		
		/// <summary>
		/// This method is called to execute an item.
		/// </summary>
		/// <param name="item">Item which will be exectued.</param>
		private void ExecuteStoryItem(StoryItem item) {
			storyItem = item;
			
			UpdateDisplay(item);
			
			if (item.type == StoryItem.StoryItemType.Custom && item.actionHandler != null) {
				StartCoroutine(StartCustomAction(item));
			}
		}
		
		/// <summary>
		/// Updates the display, depending on the item parameter.
		/// If only a text is passed first the Speaker needs to be set.
		/// </summary>
		/// <param name="item">Item.</param>
		private void UpdateDisplay(StoryItem item) {
			if (item.type == StoryItem.StoryItemType.Text) {
				Speaker speaker = item.asset as Speaker;

				// The display name "Custom" marks a speaker taken from the last actor talked to;
				// without a StoryCharacter it becomes null, and ShowText gets no speaker.
				if (speaker.displayName == "Custom") {
					// Custom speaker
					if (SequencePlayer.spokenToActor is StoryCharacter) {
						speaker = (SequencePlayer.spokenToActor as StoryCharacter).speaker;
					}
					else {
						speaker = null;
					}
				}

				_display.ShowText(speaker, AdventureGame.Instance.storyPlayer.GetContentFromItem(item));
			}
			else if (item.type == StoryItem.StoryItemType.Multi) {
				// Show choice with the main speaker
				Speaker speaker = AdventureGame.Instance.mainSpeaker;
				choices = AdventureGame.Instance.storyPlayer.GetChoices();
				_selected = -1;
				if (BaseGameController.Instance.inputController != null && 
					BaseGameController.Instance.inputController.inputScheme == InputScheme.Keyboard) {
					// Keyboard users get the first choice preselected; with other schemes each menu
					// starts at -1 until a selection is made.
					_selected = 0;
				}
				_display.ShowMultipleChoice(speaker, choices);
			}
			else {
				_display.ShowEmpty();
			}
		}
		
		/// <summary>
		/// Runs the custom action of the item (sequence item type == Custom)
		/// and continues the sequence when it is done.
		/// </summary>
		/// <param name="item">Item.</param>
		private IEnumerator StartCustomAction(StoryItem item) {
			// The handler must implement IStoryCrafterTimedAction; the sequence only continues
			// after its coroutine finishes.
			yield return StartCoroutine((item.actionHandler as IStoryCrafterTimedAction).Execute(AdventureGame.Instance.storyPlayer, item));
			AdventureGame.Instance.storyPlayer.Continue();
		}
		
		/// <summary>
		/// INavigationInput method cursor up.
		/// Working, only when type is Multi.
		/// </summary>
		public void InputUp() {
			if (storyItem != null && storyItem.type == StoryItem.StoryItemType.Multi && _fadeInTimer == null) {
				_selected--;
				
				if (_selected < 0) {
					// Wraps to the last choice; e.g. with 3 choices, moving up from 0 gives 2, and
					// from -1 it also gives 2.
					_selected = choices.Count - 1;
				}
			}
		}
		
		/// <summary>
		/// INavigationInput method cursor down.
		/// Working, only when type is Multi.
		/// </summary>
		public void InputDown() {
			if (storyItem != null && storyItem.type == StoryItem.StoryItemType.Multi && _fadeInTimer == null) {
				_selected++;
				
				if (_selected >= choices.Count) {
					// Wraps to the first choice; e.g. with 3 choices, moving down from 2 gives 0.
					_selected = 0;
				}
			}
		}
		
		/// <summary>
		/// INavigationInput method cursor left.
		/// Does nothing.
		/// </summary>
		public void InputLeft() {
		}
		
		/// <summary>
		/// INavigationInput method cursor right.
		/// Does nothing.
		/// </summary>
		public void InputRight() {
		}
		
		/// <summary>
		/// INavigationInput method enter.
		/// To navigate to the next sequence item.
		/// </summary>
		public void InputEnter() {
			if (storyItem != null && storyItem.type == StoryItem.StoryItemType.Text && _fadeInTimer == null && _timerForFirstAction == null) {
				Next();
			}
			else if (storyItem != null && storyItem.type == StoryItem.StoryItemType.Multi && _fadeInTimer == null && _selected >= 0) {
				AdventureGame.Instance.storyPlayer.Continue(choices[_selected]);
			}
		}
		
		/// <summary>
		/// INavigationInput method back (escape).
		/// </summary>
		public void InputBack() {
		}
	}
}
