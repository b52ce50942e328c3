using System;

namespace rds {
    /// <summary>
    /// The base interface for all RDS components,
    /// provides the base Probability Attribute,
    /// and Result Event Handlers
    /// </summary>
    public interface IRDSObject {

        /// <summary>
        /// Called prior to the evaluation of the object, before
        /// any other results are determined.  Enables special custom modification of the
        /// object, and table from the object being passed in.
        /// </summary>
        event EventHandler rdsPreResultEvaluation;

        /// <summary>
        /// Called after the object has been determined to have been
        /// hit, but before any inner results are determined.
        /// Enables special custom modification of the object before
        /// the inner contents are processed ( via OnRDSPreResultEvaluation )
        /// </summary>
        event EventHandler rdsHit;

        /// <summary>
        /// Called after the object and all inner content objects have been evaluated.
        /// Returns the result of the evaluation in the ResultEventArgs paramter.
        /// </summary>
        event ResultEventHandler rdsPostResultEvaluation;

        /// <summary>
        /// A double, so probability weights are not limited to whole numbers.
        /// </summary>
        double rdsProbability { get; set; }
        bool rdsUnique { get; set; }
        bool rdsAlways { get; set; }
        bool rdsEnabled { get; set; }
        /// <summary>
        /// Read-write and typed as the concrete RDSTable, not IRDSTable.
        /// </summary>
        RDSTable rdsTable { get; set; }

        /// <summary>
        /// These public methods pair with the three events above, in the same order.
        /// </summary>
        void OnRDSPreResultEvaluation(EventArgs e);
        void OnRDSHit(EventArgs e);
        void OnRDSPostResultEvaluation(ResultEventArgs e);

        /// <summary>
        /// Prints out the RDS data with the supplied indentation level, to
        /// provide easier visualization of the data structure on the console.
        /// </summary>
        /// <param name="indentationlevel">How much to indent the data.</param>
        /// <returns>RDS data as a string.</returns>
        string ToString( int indentationlevel );
    }

	/// <summary>
	/// Follows the sender-plus-arguments event pattern, with ResultEventArgs in place of EventArgs.
	/// </summary>
	public delegate void ResultEventHandler( object sender, ResultEventArgs e );

}
