namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// A StoryObject that speaks: texts with the "Custom" speaker show this speaker.
	/// </summary>
	public class StoryCharacter : StoryObject {
		public Speaker speaker;
	}
}
