namespace Boomlagoon.JSON
{
    /// <summary>
    /// Provides information about the type of a JSONValue instance.  
    /// For a list of primitive JSON types, see http://www.json.org/
    /// </summary>
    public enum JSONValueType
    {
        /// <summary>
        /// String is first, so a default-initialized JSONValueType reads as String.
        /// </summary>
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }
}
