namespace Spire.Windows.Styles
{
    /// <summary>
    /// Defines the constants that specifies how a property should be xml serialized.
    /// </summary>    
    public enum SerializeXmlBehavior
    {
        /// <summary>
        /// Serialize using the IXmlSerializable if implemented else using XmlSerializer.
        /// </summary>
        Default,

        /// <summary>
        /// Property should be skipped while serializing or deserializing.
        /// </summary>
        Skip,

        /// <summary>
        /// Serialize the object as a string.
        /// </summary>
        SerializeAsString,

        /// <summary>
        /// Serialize the object using XmlSerializer.
        /// </summary>
        SerializeWithXmlSerializer
    }
}
