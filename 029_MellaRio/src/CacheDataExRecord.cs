/*
 * Holds a fixed 12-byte record payload: an 8-byte floating-point value followed by a 32-bit flags
 * word. ParseStructure reads both from a DataProvider, and InfillInternalData writes them back at
 * the same offsets. The accessors store values as given, with no range checks.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.CacheDataEx)]
internal class CacheDataExRecord : BiffRecordRaw, IRecordStorage
{
    [FieldLayoutAttribute(0, 8, TFieldType.Float)]
	private double m_value;

	private const int RecordSize = 12;

    [FieldLayoutAttribute(8, 4)]
	private uint m_flags;

    public double GetValue()
    {
        return m_value;
    }

    public void SetValue(double value)
    {
        m_value = value;
    }

    public uint GetFlags()
    {
        return m_flags;
    }

    public void SetFlags(uint value)
    {
        m_flags = value;
    }

    public CacheDataExRecord()
    {
    }

    public CacheDataExRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public CacheDataExRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Offsets match the FieldLayout attributes: the double fills bytes 0 to 7, so the flags
        // start at byte 8.
        m_value = provider.ReadDouble(offset);
        m_flags = provider.ReadUInt32(offset + 8);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteDouble(offset, m_value);
        provider.WriteUInt32(offset + 8, m_flags);
        // Records the written length so it agrees with GetStoreSize: 8 bytes for the double plus 4
        // for the flags gives 12.
        m_iLength = 12;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 12;
    }
}
