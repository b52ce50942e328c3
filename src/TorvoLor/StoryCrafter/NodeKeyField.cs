using System;
namespace TorvoLor.StoryCrafter {
	/// <summary>
	/// Names what the key field of the action's node holds.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class)]
	public class NodeKeyField : Attribute {
		public NodeKeyField(string label) {
			this.label = label;
		}

		public string label {
			get;
			private set;
		}
	}
}
