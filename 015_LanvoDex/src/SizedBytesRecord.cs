using System.IO;

/// <summary>
/// A record holding a count followed by twice as many bytes.
/// </summary>
internal class SizedBytesRecord : SerializableBase
{
    private int pSize;
    private byte[] pData;

    #region Properties
    /// <summary>
    /// Gets or sets the size.
    /// </summary>
    internal int Size
    {
        get { return pSize; }
        set { pSize = value; }
    }

    /// <summary>
    /// Gets or sets the data.
    /// </summary>
    internal byte[] Data
    {
        get { return pData; }
        set { pData = value; }
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Reads the record.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void SerializeBody(BinaryReader reader)
    {
        Size = BinaryHelper.ReadUInt16Value(reader);
        Data = reader.ReadBytes(Size * 2);
    }

    /// <summary>
    /// Writes the record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void SerializeBody(BinaryWriter writer)
    {
        BinaryHelper.WriteInt16FromInt(writer, Size);
        writer.Write(Data);
    }
    #endregion
}
// class SizedBytesRecord
