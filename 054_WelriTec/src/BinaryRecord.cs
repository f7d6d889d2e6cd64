using System.IO;

/// <summary>
/// Represents a binary data structure with preceded length
/// </summary>
internal class BinaryRecord : SerializedBlob
{
    #region Constructors

    internal BinaryRecord(byte[] data)
        : base(data)
    { }

    internal BinaryRecord(BinaryReader reader)
    {
        int length = reader.ReadInt16();
        Data = reader.ReadBytes(length);
    }

    #endregion

    #region Methods
    /// <summary>
    /// Serialize the length and contents
    /// </summary>
    internal void Write(BinaryWriter writer)
    {
        __n5feceb66ffc86f38d952786c(writer, false);
    }
    #endregion
}
