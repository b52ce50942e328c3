using System;
namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// The node menu groups the action is listed under.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class NodeCategory : Attribute {
		public NodeCategory(params string[] categories) {
			this.categories = categories;
		}

		public string[] categories {
			get;
			private set;
		}
	}
}
