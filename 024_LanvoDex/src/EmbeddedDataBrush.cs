/// <summary>
/// Holds raw data that is supplied as a single stream source.
/// </summary>
internal class EmbeddedDataBrush : CollectorBase
{
    #region Fields

    /// <summary>
    /// Stored by reference, so changes the caller makes to the array after construction affect what
    /// is written.
    /// </summary>
    private readonly byte[] data;

    #endregion

    #region Constructors

    public EmbeddedDataBrush(byte[] value)
    {
        data = value;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the raw data.
    /// </summary>
    public byte[] GetData()
    {
        return data;
    }

    internal override SerializerBase[] CreateParts()
    {
        // A new stream source is created on each call; every one wraps the same array without
        // copying it.
        return new SerializerBase[] { new ByteArrayStreamSource(data) };
    }

    #endregion
}
