/*
 * Plays a story graph: from a start item it runs each item that has no external event, applying
 * its effect, and pauses at the first item that has one, announcing it through playerEvent. The
 * caller shows that item and resumes with Continue, or with Continue(StoryChoice) for an entry
 * from GetChoices. While playing, Continue(Sequence) pushes the current sequence and item onto a
 * stack; when a chain runs out the saved state is popped, and Stop runs once the stack is empty.
 * Story variables live in values, with booleans stored as ints 1 and 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;
using TorvoLor.StoryCrafter;
using TorvoLor.Core;

namespace TorvoLor.StoryCrafter
{
	/// <summary>
	/// A ScriptableObject that plays StoryCrafter sequences
	/// </summary>
	public class StoryPlayer : ScriptableObject
	{
		/// <summary>
		/// Handlers get the event kind plus the item to show for StoryItem events;
		/// StartedNewSequence and EndedSequence pass null.
		/// </summary>
		public delegate void StoryPlayerEventDelegate(StoryPlayerEvent type, StoryItem item);

		public enum StoryPlayerEvent { StartedNewSequence, StoryItem, EndedSequence }

		/// <summary>
		/// Snapshot pushed by Continue(Sequence) so the outer sequence resumes at the saved item
		/// after a subsequence ends.
		/// </summary>
		private class SequenceState
		{
			public Sequence sequence;
			public StoryItem current;
		}

		public event StoryPlayerEventDelegate playerEvent;

		private Sequence _sequence;
		/// <summary>
		/// The item the loop paused at while waiting for the caller, or the next item to run; null
		/// ends the current chain.
		/// </summary>
		private StoryItem _currentItem;
		/// <summary>
		/// Saved outer sequences, innermost on top; Stop clears it so none resumes after a stop.
		/// </summary>
		private Stack<SequenceState> _states = new Stack<SequenceState>();
		public StoryValues values = new StoryValues();
		private bool _isPlaying;

		//Add delegate for values
		public event System.Action valuesChanged;

		#region PROPERTIES
		public bool isPlaying
		{
			get { return _isPlaying; }
		}
		#endregion

		#region PUBLIC METHODS
		/// <summary>
		/// Returns if the give sequence is the one being read
		/// </summary>
		public bool IsPlayingSequence(Sequence sequence)
		{
			// Compares with the last assigned sequence and ignores isPlaying, so it can still
			// return true after Stop.
			if (sequence == null) {
				return false;
			}
			return (sequence == _sequence);
		}

		/// <summary>
		/// Returns the current sequence the player is using
		/// </summary>
		public Sequence GetSequence()
		{
			return _sequence;
		}

		/// <summary>
		/// Returns a list of current story choices, used for the player
		/// to make a decision
		/// </summary>
		public List<StoryChoice> GetChoices()
		{
			return GetChoices(_currentItem);
		}

		/// <summary>
		/// Play the specified sequence.
		/// </summary>
		public void Play(Sequence sequence)
		{
			if (_isPlaying) {
				Stop();
			}
			_sequence = sequence;
			if (_sequence != null) {
				StartPlaying();
			} else {
				Debug.LogWarning("StoryPlayer: No sequence found");
			}
		}

		/// <summary>
		/// Make the current sequence continue 
		/// </summary>
		public void Continue()
		{
			// Moves straight to the paused item's next id without evaluating any condition, then
			// plays on; a current item must exist while playing.
			if (isPlaying) {
				_currentItem = _sequence.GetItem(_currentItem.next);
				PlayFromCurrent();
			}
		}

		/// <summary>
		/// Make the current sequence continue depending on the specified choice
		/// </summary>
		public void Continue(StoryChoice choiceItem)
		{
			if (choiceItem == null || choiceItem.storyItem == null) {
				return;
			}

			ExecuteItems(choiceItem.executionList);

			//Special case when using multi choice
			if (choiceItem.storyItem.type == StoryItem.StoryItemType.Multi) {
				// A Multi target is a nested menu: play starts at it, so it is announced as the
				// next item to show.
				Continue(choiceItem.storyItem);
			} else {
				// The chosen content item counts as already shown, so Continue() resumes at its
				// next id.
				_currentItem = choiceItem.storyItem;
				Continue();
			}
		}

		/// <summary>
		/// Start a subsequence 
		/// </summary>
		public void Continue(Sequence sequence)
		{
			// While playing, the current sequence and item are saved first so play returns to them
			// once the subsequence's chain ends; when stopped this is just Play.
			if (isPlaying) {
				SaveCurrentState();
				_sequence = sequence;
				StartPlayingInSubsequence();
			} else {
				Play(sequence);
			}
		}

		/// <summary>
		/// Stop playing the current sequence
		/// </summary>
		public void Stop()
		{
			_states.Clear();
			_isPlaying = false;
			_currentItem = null;
			if (playerEvent != null) {
				playerEvent(StoryPlayerEvent.EndedSequence, null);
			}
		}

		/// <summary>
		/// Returns the story item content, with proper variables inserted,
		/// used to show dialog and menu options text
		/// </summary>
		public string GetContentFromItem(StoryItem storyItem)
		{
			// Replaces ##key## placeholders, string values before ints: with name=Ann and gold=5,
			// "##name## has ##gold##" becomes "Ann has 5". Unknown keys stay as written, and a key
			// in both dictionaries gets its string value.
			if (!storyItem.content.Contains("##")) {
				return storyItem.content;
			}

			string content = storyItem.content;
			foreach (KeyValuePair<string, string> pair in values.stringValues) {
				content = content.Replace("##" + pair.Key + "##", pair.Value);
			}
			foreach (KeyValuePair<string, int > pair in values.intValues) {
				content = content.Replace("##" + pair.Key + "##", pair.Value.ToString());
			}
			return content;
		}

		/// <summary>
		/// Continues the current sequence at the node with the given id
		/// </summary>
		public void DebugContinueAtNode(int id)
		{
			StoryItem item = _sequence.GetItem(id);
			if (item != null) {
				Continue(item);
			}
		}

		/// <summary>
		/// Plays the given sequence, optionally starting at the given node
		/// </summary>
		public void DebugPlay(Sequence sequence, int nodeId = -1)
		{
			if (_isPlaying) {
				Stop();
			}
			_sequence = sequence;
			StartPlaying(nodeId);
		}
		#endregion

		#region PRIVATE METHODS
		private void RestoreOldState()
		{
			if (_states.Count > 0) {
				SequenceState savedState = _states.Pop();
				_sequence = savedState.sequence;
				_currentItem = savedState.current;
			} else {
				Stop();
			}
		}

		private void SaveCurrentState()
		{
			SequenceState savedState = new SequenceState();
			savedState.sequence = _sequence;
			savedState.current = _currentItem;
			_states.Push(savedState);
		}

		/// <summary>
		/// Continues at the current item
		/// </summary>
		private void Continue(StoryItem item)
		{
			_currentItem = item;
			PlayFromCurrent();
		}

		/// <summary>
		/// Looks ahead along each connection of a Multi or Random item to its first content item;
		/// branches that reach none are dropped, so list indices need not match connection indices.
		/// Conditions are evaluated now, while building the list, and a Random item met on the way
		/// already picks and runs its branch here.
		/// </summary>
		private List<StoryChoice> GetChoices(StoryItem item)
		{
			List<StoryChoice> returnList = new List<StoryChoice>();
			if (item != null && (item.type == StoryItem.StoryItemType.Multi || item.type == StoryItem.StoryItemType.Random)) {
				for (int i = 0; i < item.connections.Length; i++) {
					StoryItem nextItem = _sequence.GetItem(item.connections[i]);
					StoryChoice choice = SearchForNextContentItem(nextItem);
					if (choice.storyItem != null) {
						returnList.Add(choice);
					}
				}
			}
			return returnList;
		}

		private void StartPlayingInSubsequence()
		{
			// The running PlayFromCurrent loop plays on into the subsequence.
			_currentItem = GetStartItem();
		}

		/// <summary>
		/// Check the stories for a start or custom starts to begin with
		/// </summary>
		private void StartPlaying()
		{
			StartPlaying(GetStartItem());
		}

		/// <summary>
		/// Scans in GetAllItems order: the first custom-start item whose conditions pass wins at
		/// once; otherwise the last Start item seen is used, or null when there is none.
		/// </summary>
		private StoryItem GetStartItem()
		{
			StoryItem current = null;
			List<StoryItem> items = _sequence.GetAllItems();

			foreach (StoryItem item in items) {
				if (item.type == StoryItem.StoryItemType.Start) {
					current = item;
				}

				if (item.type == StoryItem.StoryItemType.Custom && item.actionHandler is IStoryCrafterStart && CheckStoryItemConditions(item)) {
					return item;
				}
			}
			return current;
		}

		private void StartPlaying(int nodeId)
		{
			if (nodeId >= 0) {
				StartPlaying(_sequence.GetItem(nodeId));
			} else {
				StartPlaying();
			}
		}

		/// <summary>
		/// A null item is still marked as playing and raises StartedNewSequence; PlayFromCurrent
		/// then finds no item and, with nothing saved, calls Stop, so EndedSequence follows at
		/// once.
		/// </summary>
		private void StartPlaying(StoryItem item)
		{
			_currentItem = item;
			if (_currentItem == null) {
				Debug.Log("Error: Node " + item + " not found in " + _sequence.name);
			}
			_isPlaying = true;
			if (playerEvent != null) {
				playerEvent(StoryPlayerEvent.StartedNewSequence, null);
			}
			PlayFromCurrent();
		}

		/// <summary>
		/// Runs items until one needs the caller: an external-event item is announced and kept as
		/// _currentItem, and the loop returns until Continue is called. A null item resumes the
		/// innermost saved sequence, or stops when none is saved.
		/// </summary>
		private void PlayFromCurrent()
		{
			while (true) {
				if (_currentItem != null) {
					if (_currentItem.hasExternalEvent) {
						if (playerEvent != null) {
							playerEvent(StoryPlayerEvent.StoryItem, _currentItem);
						}
						break;
					} else {
						// The next item is chosen before this one runs, so GetNextItem's
						// conditions see values without this item's effects: a toggled Check is
						// not yet visited, and a branching Counter compares its count before
						// adding one (value 2 passes at 0 and 1, fails at 2). A subsequence
						// started by a custom action also saves the item after it, so the action
						// is not repeated on resume.
						StoryItem item = _currentItem;
						_currentItem = GetNextItem(_currentItem);
						ExecuteItem(item);
					}
				} else if (_states.Count == 0) {
					Stop();
					break;
				} else {
					RestoreOldState();
				}
			}
		}

		/// <summary>
		/// Follows the graph from fromItem to the first item with an external event, collecting the
		/// must-execute items passed, fromItem and the found item included, for
		/// Continue(StoryChoice) to run. E.g. a must-execute Set A leading to Check B whose branch
		/// reaches content C gives storyItem C and executionList [A]. A chain that ends gives a
		/// null storyItem.
		/// </summary>
		private StoryChoice SearchForNextContentItem(StoryItem fromItem)
		{
			StoryChoice returnValue = new StoryChoice();

			//If this is already a content item then don't search
			if (fromItem != null && fromItem.hasExternalEvent) {
				returnValue.storyItem = fromItem;
				return returnValue;
			}

			//Add the current
			if (fromItem != null && fromItem.mustBeExecuted) {
				returnValue.executionList.Add(fromItem);
			}

			returnValue.storyItem = GetNextItem(fromItem);
			//Add the seached item if needed
			if (returnValue.storyItem != null && returnValue.storyItem.mustBeExecuted) {
				returnValue.executionList.Add(returnValue.storyItem);
			}

			while (returnValue.storyItem != null && !returnValue.storyItem.hasExternalEvent) {
				returnValue.storyItem = GetNextItem(returnValue.storyItem);
				if (returnValue.storyItem != null && returnValue.storyItem.mustBeExecuted) {
					returnValue.executionList.Add(returnValue.storyItem);
				}
			}

			return returnValue;
		}

		/// <summary>
		/// Precedence: true/false branching, then Random, then Multi, then the plain next id. With
		/// connections [5, 7], a passing check goes to 5 and a failing one to 7; with only [5], a
		/// failing check ends the chain.
		/// </summary>
		private StoryItem GetNextItem(StoryItem item)
		{
			if (item == null) {
				return null;
			}

			if (item.hasTrueAndFalseDirection) {
				if (CheckStoryItemConditions(item) && item.connections.Length > 0) {
					return _sequence.GetItem(item.connections[0]);
				} else if (item.connections.Length > 1) {
					return _sequence.GetItem(item.connections[1]);
				} else {
					return null;
				}
			}

			if (item.type == StoryItem.StoryItemType.Random) {
				List<StoryChoice> choices = GetChoices(item);
				// Without a branch that reaches a content item the chain ends.
				if (choices.Count == 0) {
					return null;
				}
				// Runs the chosen branch's must-execute items now and jumps straight to its
				// content item, so PlayFromCurrent never visits the items between.
				StoryChoice choice = choices.PickRandom();
				ExecuteItems(choice.executionList);
				return choice.storyItem;
			}

			if (item.type == StoryItem.StoryItemType.Multi) {
				// Null here because we have a choices menu and this is handled elsewhere
				return null;
			}

			if (item.next >= 0) {
				return _sequence.GetItem(item.next);
			} else {
				return null;
			}
		}

		/// <summary>
		/// Order: a toggled item already visited is false; a custom item with an IStoryCrafterCheck
		/// asks it; a Counter is true while its count is below item.value; anything else compares
		/// the value under item.key with item.content by checkConditionType.
		/// </summary>
		private bool CheckStoryItemConditions(StoryItem item)
		{
			//This story item has already been executed
			if (item.toggle && values.HasSpokenDialogue(_sequence.name, item.id)) {
				return false;
			}

			if (item.type == StoryItem.StoryItemType.Custom && item.actionHandler is IStoryCrafterCheck) {
				return ((IStoryCrafterCheck)item.actionHandler).Check(this, item);
			}

			if (item.type == StoryItem.StoryItemType.Counter) {
				return GetIntValue(_sequence.GetUniqueId(item.id)) < item.value;
			}

			// Both lookups run for every condition type, so item.key must not be null here; a
			// missing key reads as an empty string or 0.
			string value = GetStringValue(item.key);
			int intValue = GetIntValue(item.key);
			int number;
			// Non-numeric content compares as 0: with gold=5, content "3" makes GreaterThanNumber
			// test 5 > 3, and "abc" tests 5 > 0.
			if (!int.TryParse(item.content, out number)) {
				number = 0;
			}

			switch (item.checkConditionType) {
				case StoryItem.CheckConditionType.AlwaysTrue:
					return true;
				case StoryItem.CheckConditionType.AlwaysFalse:
					return false;
				// Only a stored 1 is true; a stored 2 or a missing key makes IsTrue fail and
				// IsFalse pass.
				case StoryItem.CheckConditionType.IsTrue:
					return IsTrue(item.key);
				case StoryItem.CheckConditionType.IsFalse:
					return !IsTrue(item.key);
				case StoryItem.CheckConditionType.GreaterThanNumber:
					if (intValue > number) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.GreaterThanOrEqualToNumber:
					if (intValue >= number) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.EqualToNumber:
					if (intValue == number) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.DoesNotEqualToNumber:
					if (intValue != number) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.LesserThanNumber:
					if (intValue < number) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.LesserOrEqualThanNumber:
					if (intValue <= number) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.EqualToString:
					if (value == item.content) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.NotEqualToString:
					if (value != item.content) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.ContainsString:
					if (value.Contains(item.content)) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.DoesNotContainString:
					if (!value.Contains(item.content)) {
					return true;
				}
				break;
				case StoryItem.CheckConditionType.CurrentLevel:
					if (Application.loadedLevelName == item.content) {
					return true;
				}
				break;
				default:
					break;
			}
			return false;
		}

		private void ExecuteItems(List<StoryItem> items)
		{
			for (int i = 0; i < items.Count; i++) {
				ExecuteItem(items[i]);
			}
		}

		private void ExecuteItem(StoryItem item)
		{
			switch (item.type) {
				case StoryItem.StoryItemType.Set:
					ExecuteSetCondition(item);
					break;
				case StoryItem.StoryItemType.Check:
					//Mark this itme as done if it only toggled once
					if (item.toggle && CheckStoryItemConditions(item)) {
						// Once marked, CheckStoryItemConditions returns false for this item, so a
						// toggled check passes only once.
						MarkItemAsVisited(item.id);
					}
					break;
				case StoryItem.StoryItemType.Counter:
					IncrementValue(_sequence.GetUniqueId(item.id));
					break;
				case StoryItem.StoryItemType.Custom:
					if (item.actionHandler is IStoryCrafterInstantAction) {
						((IStoryCrafterInstantAction)item.actionHandler).Execute(this, item);
					}
					// Checked after the action ran, so the check sees any values the action
					// changed.
					if (item.actionHandler is IStoryCrafterCheck && item.toggle && CheckStoryItemConditions(item)) {
						MarkItemAsVisited(item.id);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Non-numeric content counts as 0. The arithmetic cases treat a missing key as 0: on an
		/// empty store SubtractNumber 3 gives -3, and AddNumber 5 then gives 2.
		/// </summary>
		private void ExecuteSetCondition(StoryItem item)
		{
			int number;
			if (!int.TryParse(item.content, out number)) {
				number = 0;
			}

			switch (item.setConditionType) {
				case StoryItem.SetConditionType.SetTrue:
					SetBoolValue(item.key, true);
					break;
				case StoryItem.SetConditionType.SetFalse:
					SetBoolValue(item.key, false);
					break;
				case StoryItem.SetConditionType.SetNumber:
					SetIntValue(item.key, number);
					break;
				case StoryItem.SetConditionType.IncrementNumber:
					// These four cases write intValues directly, so unlike SetIntValue they raise
					// no valuesChanged; an absent empty key is skipped.
					if (values.intValues.ContainsKey(item.key)) {
						values.intValues[item.key]++;
					} else if (!string.IsNullOrEmpty(item.key)) {
						values.intValues[item.key] = 1;
					}
					break;
				case StoryItem.SetConditionType.DecrementNumber:
					if (values.intValues.ContainsKey(item.key)) {
						values.intValues[item.key]--;
					} else if (!string.IsNullOrEmpty(item.key)) {
						values.intValues[item.key] = -1;
					}
					break;
				case StoryItem.SetConditionType.AddNumber:
					if (values.intValues.ContainsKey(item.key)) {
						values.intValues[item.key] += number;
					} else if (!string.IsNullOrEmpty(item.key)) {
						values.intValues[item.key] = number;
					}
					break;
				case StoryItem.SetConditionType.SubtractNumber:
					if (values.intValues.ContainsKey(item.key)) {
						values.intValues[item.key] -= number;
					} else if (!string.IsNullOrEmpty(item.key)) {
						values.intValues[item.key] = -number;
					}
					break;
				case StoryItem.SetConditionType.SetString:
					SetStringValue(item.key, item.content);
					break;
				default:
					break;
			}
		}
		#endregion

		protected void OnValuesChanged()
		{
			if (valuesChanged != null) {
				valuesChanged();
			}
		}

		#region VALUES
		public void MarkItemAsVisited(int id)
		{
			values.MarkSpokenDialogue(_sequence.name, id);
		}

		public bool IsTrue(string key)
		{
			return GetIntValue(key) == 1;
		}

		public void SetBoolValue(string key, bool value)
		{
			// Booleans share intValues with numbers, so SetNumber 1 on the same key also reads as
			// true.
			if (value) {
				values.intValues[key] = 1;
			} else {
				values.intValues[key] = 0;
			}
			OnValuesChanged();
		}

		public bool HasStringValue(string key)
		{
			if (string.IsNullOrEmpty(key)) {
				return false;
			}
			return values.stringValues.ContainsKey(key);
		}

		public string GetStringValue(string key)
		{
			if (values.stringValues.ContainsKey(key)) {
				return values.stringValues[key];
			}
			return string.Empty;
		}

		public void SetStringValue(string key, string value)
		{
			if (string.IsNullOrEmpty(key)) {
				return;
			}
			values.stringValues[key] = value;
			OnValuesChanged();
		}

		public void RemoveStringValue(string key)
		{
			if (values.stringValues.ContainsKey(key)) {
				values.stringValues.Remove(key);
			}
			OnValuesChanged();
		}

		public bool HasIntValue(string key)
		{
			if (string.IsNullOrEmpty(key)) {
				return false;
			}
			return values.intValues.ContainsKey(key);
		}

		public int GetIntValue(string key)
		{
			// A missing key reads as 0, like a stored 0 or false; HasIntValue tells them apart.
			if (values.intValues.ContainsKey(key)) {
				return values.intValues[key];
			}
			return 0;
		}

		public void IncrementValue(string key)
		{
			SetIntValue(key, GetIntValue(key) + 1);
		}

		public void SetIntValue(string key, int value)
		{
			if (string.IsNullOrEmpty(key)) {
				return;
			}
			values.intValues[key] = value;
			OnValuesChanged();
		}

		public void RemoveIntValue(string key)
		{
			if (values.intValues.ContainsKey(key)) {
				values.intValues.Remove(key);
			}
			OnValuesChanged();
		}
		#endregion

		#region STATE MACHINES
		public bool StateMachineIsInitialized(StoryStateMachine stateMachine)
		{
			return HasIntValue(stateMachine.uniqueId);
		}

		public void StateMachineInitialize(StoryStateMachine stateMachine)
		{
			if (stateMachine.hasStates) {
				StateMachineSetState(stateMachine, stateMachine.first);
			}
		}

		public bool StateMachineIsInState(StoryStateMachine stateMachine, StoryStateMachineState state)
		{
			// Initializes on first query, moving the machine to its first state; with no states
			// the missing key reads as 0, so only a state with id 0 matches.
			if (!StateMachineIsInitialized(stateMachine)) {
				StateMachineInitialize(stateMachine);
			}
			int currentState = GetIntValue(stateMachine.uniqueId);
			return currentState == state.id;
		}

		public void StateMachineSetState(StoryStateMachine stateMachine, StoryStateMachineState state)
		{
			SetIntValue(stateMachine.uniqueId, state.id);
		}
		#endregion
	}
}
