/*
 * Wraps a single 16-bit error code as a fixed 2-byte record payload, read and written at the start
 * of the payload and exposed both through the accessors and through IValueHolder2.Value.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.PivotError)]
internal class PivotErrorRecord : BiffRecordRaw, IValueHolder2, IRecordStorage
{
    private const int RecordSize = 2;

    [FieldLayoutAttribute(0, 2)]
    private ushort m_errorCode;

    public ushort GetErrorCode()
    {
        return m_errorCode;
    }

    public void SetErrorCode(ushort value)
    {
        m_errorCode = value;
    }

    /// <summary>
    /// Minimum and maximum sizes are both 2, so no other payload length fits this record.
    /// </summary>
    public override int MinimumRecordSize => RecordDataLength();
    public int RecordDataLength()
    {
        return 2;
    }

    public override int MaximumRecordSize => FixedDataLength();
    public int FixedDataLength()
    {
        return 2;
    }

    public PivotErrorRecord()
    {
    }

    public PivotErrorRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PivotErrorRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // The code is taken as stored; no set of valid codes is checked here or in SetErrorCode.
        m_errorCode = provider.ReadUInt16(offset);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, m_errorCode);
        m_iLength = 2;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 2;
    }

    object IValueHolder2.Value
    {
        get { return GetErrorCode(); }
        // Unboxing requires the object to be exactly a boxed ushort; a boxed int such as 7 throws
        // InvalidCastException rather than being converted.
        set { SetErrorCode((ushort)value); }
    }
}
