using System.Collections.Generic;

namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// One entry of a choice menu: the content item it leads to and the items on the way there,
	/// which run only when this entry is picked.
	/// </summary>
	public class StoryChoice {
		public StoryItem storyItem;
		public List<StoryItem> executionList = new List<StoryItem>();
	}
}
