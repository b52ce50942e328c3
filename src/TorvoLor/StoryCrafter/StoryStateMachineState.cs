namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// Wrapper class for a state in a state machine in the story crafter
	/// </summary>
	[System.Serializable]
	public class StoryStateMachineState {
		/// <summary>
		/// StoryPlayer stores this id as the machine's current state, so ids must differ within one
		/// machine.
		/// </summary>
		public int id;
		public string name;
	}
}
