// Replacement for the RDS (random distribution system) library (no registry serves it): the result of an evaluation.
using System;
using System.Collections.Generic;

namespace rds {
	public class ResultEventArgs : EventArgs {
		public IEnumerable<IRDSObject> Result { get; private set; }

		public ResultEventArgs(IEnumerable<IRDSObject> result) {
			Result = result;
		}
	}
}
