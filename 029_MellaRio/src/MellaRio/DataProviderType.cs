namespace MellaRio
{
    /// <summary>
    /// Specifies the type of the data provider which is used to transfer to the external object.
    /// </summary>
    public enum DataProviderType
    {
        /// <summary>
        /// Value will be passed through the call.
        /// </summary>
        Native,
        /// <summary>
        /// The data is passed by passing a pointer to the value in unmanaged memory.
        /// </summary>
        Unsafe,
        /// <summary>
        /// Objects are passed by passing an array of bytes.
        /// </summary>
        ByteArray
    }
}
