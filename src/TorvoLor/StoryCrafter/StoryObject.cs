namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// A state machine with the dialogue played when it is talked to.
	/// </summary>
	public class StoryObject : StoryStateMachine {
		public Sequence dialogue;
	}
}
