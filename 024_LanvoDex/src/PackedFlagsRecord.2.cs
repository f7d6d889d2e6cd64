using System.IO;

/// <summary>
/// Record holding a 12-bit index, an enabled flag, an offset and a mode.
/// </summary>
internal partial class PackedFlagsRecord : RecordBase
{
    #region Accessors
    /// <summary>
    /// Gets the index.
    /// </summary>
    /// <returns>The index.</returns>
    public short GetIndex()
    {
        return uoa;
    }

    /// <summary>
    /// Sets the index.
    /// </summary>
    /// <param name="value">The index.</param>
    public void SetIndex(short value)
    {
        uoa = value;
    }

    /// <summary>
    /// Gets a value indicating whether the record is enabled.
    /// </summary>
    /// <returns><c>true</c> if enabled; otherwise, <c>false</c>.</returns>
    public bool GetIsEnabled()
    {
        return uob;
    }

    /// <summary>
    /// Sets a value indicating whether the record is enabled.
    /// </summary>
    /// <param name="value"><c>true</c> if enabled; otherwise, <c>false</c>.</param>
    public void SetIsEnabled(bool value)
    {
        uob = value;
    }

    /// <summary>
    /// Gets the offset.
    /// </summary>
    /// <returns>The offset.</returns>
    public uint GetOffset()
    {
        return uoc;
    }

    /// <summary>
    /// Sets the offset.
    /// </summary>
    /// <param name="value">The offset.</param>
    public void SetOffset(uint value)
    {
        uoc = value;
    }

    /// <summary>
    /// Gets the mode.
    /// </summary>
    /// <returns>The mode.</returns>
    public short GetMode()
    {
        return uod;
    }

    /// <summary>
    /// Sets the mode.
    /// </summary>
    /// <param name="value">The mode.</param>
    public void SetMode(short value)
    {
        uod = value;
    }

    #endregion Accessors

    #region Methods

    /// <summary>
    /// Reads the record.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void Read(BinaryReader reader)
    {
        ushort blockFact = reader.ReadUInt16();
        this.uoa = (short)(blockFact & 0x0fff);
        this.uob = (blockFact >> 12 & 0x1) == 1;
        this.uoc = reader.ReadUInt32();
        blockFact = reader.ReadUInt16();
        this.uod = (short)(blockFact >> 4);
    }

    /// <summary>
    /// Writes the record.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void Write(BinaryWriter writer)
    {
        ushort blockFact = ((ushort)(uoa));
        ushort i;
        if (uob)
        {
            i = 0x1000;
        }
        else
        {
            i = 0x0000;
        }

        blockFact = (ushort)(blockFact | i);
        writer.Write(blockFact);
        writer.Write(uoc);
        writer.Write((ushort)(uod << 4));
    }

    #endregion Methods
}
