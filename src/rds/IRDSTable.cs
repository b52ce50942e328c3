using System.Collections.Generic;

namespace rds {
    /// <summary>
    /// The core functionality of any RDS Based container object.  Requires all
    /// objects that inherit from it provide the following to RDS for proper
    /// processing:
    ///
    /// rdsResult - used to access the results of the container at evaluation time
    /// rdsContents - used to iterate through the contents of the container
    /// rdsCount - used to determine how many times to evaluate the container
    /// </summary>
    public interface IRDSTable : IRDSObject {

        /// <summary>
        /// Settable, so the number of evaluations can change at runtime.
        /// </summary>
        int rdsCount { get; set; }
        IEnumerable<IRDSObject> rdsContents { get; }
        /// <summary>
        /// Contents and results are IRDSObject sequences, and IRDSTable is an IRDSObject, so tables
        /// can nest.
        /// </summary>
        IEnumerable<IRDSObject> rdsResult { get; }
    }

}
