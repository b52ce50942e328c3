namespace rds {
    /// <summary>
    /// A custom defined IRDSObject that holds a RDS data value.
    ///
    /// Minor difference: these objects also store a reference to the RDS object
    /// that created them, as these objects are most commonly returned from
    /// custom result generators.
    /// </summary>
    public interface IRDSValue<T> : IRDSObject {
        /// <summary>
        /// Read-write, so a creator can fill the value after constructing the object.
        /// </summary>
        T rdsValue { get; set; }
    }
}
