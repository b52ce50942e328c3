/*
 * Keeps an ordered, serialized list of story states as a Unity asset and gives each new state an
 * id from a saved counter. States are found by id with a linear scan. The list order changes one
 * step at a time by swapping a state with its neighbour. The counter only counts upward, so
 * AddState never hands out the id of a removed state again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorvoLor.StoryCrafter {
	public class StoryStateMachine : ScriptableObject 
	{
		[UniqueIdentifier]
		public string uniqueId;

		/// <summary>
		/// Starts at -1 so the first id GetNewId returns is 0, then 1, 2 and so on.
		/// </summary>
		[SerializeField]
		private int _idCounter = -1;

		[SerializeField]
		private List<StoryStateMachineState> _states = new List<StoryStateMachineState>();


		public bool hasStates {
			get { return _states.Count > 0; }
		}

		public List<StoryStateMachineState> states {
			get { return _states; }
		}


		public StoryStateMachineState first {
			get { 
				if (_states.Count > 0) return _states[0];
				else return null;
			}
		}

		public StoryStateMachineState last {
			get { 
				if (_states.Count > 0) return _states[_states.Count-1];
				else return null;
			}
		}


		public bool HasState(int id) {
			for (int i=0; i<_states.Count; i++) {
				if (_states[i].id == id)
					return true;
			}
			return false;
		}

		public StoryStateMachineState GetState(int id) {
			for (int i=0; i<_states.Count; i++) {
				if (_states[i].id == id)
					return _states[i];
			}
			return null;
		}

		/// <summary>
		/// New states are appended, so each one becomes last.
		/// </summary>
		public void AddState() {
			_states.Add (new StoryStateMachineState () {
				id = GetNewId(),
				name = "New State",
			});
		}

		public void RemoveState(StoryStateMachineState state) {
			_states.Remove (state);
		}

		public void MoveStateToBefore(StoryStateMachineState state) {
			// The first-state guard keeps index-1 from dropping below zero.
			if (state == null || state == first)
				return;

			int index = IndexForState (state);
			SwitchStates (index, index-1);
		}

		public void MoveStateToLater(StoryStateMachineState state) {
			// The last-state guard keeps index+1 within the list.
			if (state == null || state == last)
				return;

			int index = IndexForState (state);
			SwitchStates (index, index+1);
		}


		private void SwitchStates(int indexFirst, int indexSecond) {
			var firstState = _states[indexFirst];
			_states [indexFirst] = _states [indexSecond];
			_states [indexSecond] = firstState;
		}

		private int IndexForState(StoryStateMachineState state) {
			for (int i=0; i<_states.Count; i++) {
				if (_states[i] == state)
					return i;
			}
			return -1;
		}

		private int GetNewId() {
			_idCounter++;
			return _idCounter;
		}
	}
}
