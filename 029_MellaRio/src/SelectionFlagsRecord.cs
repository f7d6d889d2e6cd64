/*
 * Reads and writes a two-byte UseSelFS BIFF record whose only content is a ushort flags word,
 * exposed as a single boolean in bit 0.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.UseSelFS)]
[CLSCompliant(false)]
internal class SelectionFlagsRecord : BiffRecordRaw
{
    private const int RecordSize = 2;

    [FieldLayout(0, 2)]
    private ushort flags;

    public bool IsFlagSet
    {
        get
        {
            return (flags & 0x01) == 1;
        }
        set
        {
            // Writes the whole word, so any other bits read from the stream are cleared: flags
            // 0x0003 set to true becomes 0x0001.
            flags = value ? (ushort)1 : (ushort)0;
        }
    }

    public override int MinimumRecordSize => GetSize;
    public int GetSize
    {
        get
        {
            return RecordSize;
        }
    }

    public override int MaximumRecordSize => DataSize;
    public int DataSize
    {
        get
        {
            return 0x2;
        }
    }

    /// <summary>
    /// Reads exactly two bytes at offset; length and version are not consulted.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        flags = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // Fixes the record length at two before writing the flags word back at offset.
        m_iLength = 0x2;
        provider.WriteUInt16(offset, flags);
    }

    #region Constructor & Destructor

    public SelectionFlagsRecord()
    {
    }

    public SelectionFlagsRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public SelectionFlagsRecord(int reserve)
        : base(reserve)
    {
    }

    #endregion
}
