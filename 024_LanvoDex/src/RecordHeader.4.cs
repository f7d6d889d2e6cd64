using System;
using System.IO;
using LanvoDex.Actions;

/// <summary>
/// Record header with fixed marker values
/// </summary>
internal partial class RecordHeader : RecordBase
{
    /// <summary>
    /// Gets the flags.
    /// </summary>
    /// <returns></returns>
    internal int GetFlags()
    {
        return flags;
    }
    /// <summary>
    /// Sets the flags.
    /// </summary>
    /// <param name="value">The value.</param>
    internal void SetFlags(int value)
    {
        flags = value;
    }
    /// <summary>
    /// Reads the specified reader.
    /// </summary>
    /// <param name="reader">The reader.</param>
    protected override void ReadFields(BinaryReader reader)
    {
        int first = BinaryHelper.ReadInt32(reader);
        if (first != 0)
        {
            throw new Exception(PdfNamedAction.DecryptString("", 5));
        }
        flags = BinaryHelper.ReadInt32(reader);
        int marker = BinaryHelper.ReadInt32(reader);
        if (marker != 64)
        {
            throw new Exception(PdfNamedAction.DecryptString("", 5));
        }
        int reserved = BinaryHelper.ReadInt32(reader);
        if (reserved != 0)
        {
            throw new Exception(PdfNamedAction.DecryptString("", 5));
        }
        int last = BinaryHelper.ReadInt32(reader);
        if (last != 10)
        {
            throw new Exception(PdfNamedAction.DecryptString("", 5));
        }
    }
    /// <summary>
    /// Writes the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    protected override void WriteFields(BinaryWriter writer)
    {
        BinaryHelper.WriteInt32(writer, 0);
        BinaryHelper.WriteInt32(writer, flags);
        BinaryHelper.WriteInt32(writer, 64);
        BinaryHelper.WriteInt32(writer, 0);
        BinaryHelper.WriteInt32(writer, 10);
    }
}
