using System.IO;

/// <summary>
/// Metrics Record
/// </summary>
internal partial class MetricsRecord : RecordBase
{
    /// <summary>
    /// Gets the version.
    /// </summary>
    /// <returns></returns>
    internal ushort GetVersion()
    {
        return version;
    }
    /// <summary>
    /// Sets the version.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetVersion(ushort value)
    {
        version = value;
    }
    /// <summary>
    /// Gets the table count.
    /// </summary>
    /// <returns></returns>
    internal ushort GetTableCount()
    {
        return tableCount;
    }
    /// <summary>
    /// Gets the item size.
    /// </summary>
    /// <returns></returns>
    internal ushort GetItemSize()
    {
        return itemSize;
    }
    /// <summary>
    /// Sets the item size.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetItemSize(ushort value)
    {
        itemSize = value;
    }
    /// <summary>
    /// Gets the padding.
    /// </summary>
    /// <returns></returns>
    internal short GetPadding()
    {
        return padding;
    }
    /// <summary>
    /// Sets the padding.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetPadding(short value)
    {
        padding = value;
    }
    /// <summary>
    /// Gets the offset.
    /// </summary>
    /// <returns></returns>
    internal short GetOffset()
    {
        return offset;
    }
    /// <summary>
    /// Sets the offset.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetOffset(short value)
    {
        offset = value;
    }
    /// <summary>
    /// Gets the length.
    /// </summary>
    /// <returns></returns>
    internal short GetLength()
    {
        return length;
    }
    /// <summary>
    /// Sets the length.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetLength(short value)
    {
        length = value;
    }
    /// <summary>
    /// Reads the specified input.
    /// </summary>
    /// <param name="input">The input.</param>
    protected override void ReadFields(BinaryReader input)
    {
        SetVersion(input.ReadUInt16());
        tableCount = input.ReadUInt16();
        input.ReadUInt16();
        SetItemSize(input.ReadUInt16());
        input.ReadUInt16();
        input.ReadUInt16();
        SetOffset(input.ReadInt16());
        SetLength(input.ReadInt16());
        SetPadding(input.ReadInt16());
    }
    /// <summary>
    /// Writes the specified output.
    /// </summary>
    /// <param name="output">The output.</param>
    protected override void WriteFields(BinaryWriter output)
    {
        output.Write(GetVersion());
        output.Write(GetTableCount());
        output.Write((short)1);
        output.Write(GetItemSize());
        output.Write((ushort)15);
        output.Write((ushort)0);
        output.Write(GetOffset());
        output.Write(GetLength());
        output.Write(GetPadding());
    }
}
