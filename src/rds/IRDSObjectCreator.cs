namespace rds {
    /// <summary>
    /// This interface extends IRDSObject to provide the creation of dynamic objects
    /// at evaluation time.  Provides a method to return a new instance of the object
    /// on which the interface is attached.
    /// An object like this has special usage needs, you must ensure the object
    /// returned from the method implements the IRDSValue<T> interface and then set
    /// the rdsValue attribute on the returned object for the creation to be successful.
    /// The Evaluation system does not treat the results the same as a normal object
    /// </summary>
    public interface IRDSObjectCreator : IRDSObject {
        /// <summary>
        /// The return type is IRDSObject, so setting rdsValue needs a cast to IRDSValue&lt;T&gt;.
        /// </summary>
        IRDSObject rdsCreateInstance();
    }
}
