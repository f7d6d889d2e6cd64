using System;
using System.IO;

/// <summary>
/// Contains a record header followed by an offset and a length.
/// </summary>
internal partial class OffsetRecord : FlagRecordBase
{
    /// <summary>
    /// Gets the record header
    /// </summary>
    public RecordHeader Header()
    {
        return header;
    }

    /// <summary>
    /// Gets the offset
    /// </summary>
    public long Offset()
    {
        return offset;
    }

    /// <summary>
    /// Sets the offset
    /// </summary>
    public void SetOffset(long value)
    {
        offset = value;
    }

    /// <summary>
    /// Gets the length
    /// </summary>
    public long Length()
    {
        return length;
    }

    /// <summary>
    /// Sets the length
    /// </summary>
    public void SetLength(long value)
    {
        length = value;
    }

    #region Methods

    /// <summary>
    /// Checks validity of the record header
    /// </summary>
    protected virtual void Validate()
    {
        // Wrong size of meta shape record header
        if (Header().Version() != 0 || Header().Length() != 0x0008 || Header().Type() != 0xF014 || Header().Instance() != 0)
        {
            throw new Exception(WMFMessages.InvalidMetaStructure);
        }
    }
    #endregion

    #region Overriden methods
    /// <summary>
    /// Reads the data from the specified BinaryReader.
    /// </summary>
    /// <param name="reader">The BinaryReader to read the data from.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        Header().Read(reader);
        // Check the record header
        Validate();
        SetOffset(BinaryHelper.ReadUInt32(reader));
        SetLength(BinaryHelper.ReadUInt32(reader));
    }

    /// <summary>
    /// Writes the data to the specified BinaryWriter.
    /// </summary>
    /// <param name="writer">The BinaryWriter to write the data to.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        // Write record header
        Header().Write(writer);
        BinaryHelper.WriteUInt32(writer, Offset());
        BinaryHelper.WriteUInt32(writer, Length());
    }
    #endregion
}
