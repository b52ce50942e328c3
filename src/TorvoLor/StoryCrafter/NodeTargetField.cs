/*
 * Class-only attribute that records a Type, readable and settable afterward through a property.
 */
using System;
namespace TorvoLor.StoryCrafter {
	[AttributeUsage (AttributeTargets.Class)]
	public class NodeTargetField : Attribute {
		public NodeTargetField(Type type) {
			this.type = type;
		}

		public Type type {
			get;
			set;
		}
	}
}
