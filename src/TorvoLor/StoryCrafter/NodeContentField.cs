using System;
namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// Names what the content field of the action's node holds.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class NodeContentField : Attribute {
		public NodeContentField(string label) {
			this.label = label;
		}

		public string label {
			get;
			private set;
		}
	}
}
