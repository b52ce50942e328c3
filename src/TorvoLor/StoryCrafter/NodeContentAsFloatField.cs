using System;
namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// Names the number the content field of the action's node holds (read as contentAsFloat).
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class NodeContentAsFloatField : Attribute {
		public NodeContentAsFloatField(string label) {
			this.label = label;
		}

		public string label {
			get;
			private set;
		}
	}
}
