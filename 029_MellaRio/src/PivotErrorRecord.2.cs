/*
 * Wraps a pivot error value stored as one unsigned 16-bit code. The code is read from and written
 * to a DataProvider as 2 bytes at the given offset, and is also exposed through IBoolErrValue as a
 * boxed object.
 */
using System;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.PivotError)]
[CLSCompliant(false)]
internal class PivotErrorRecord : BiffRecordRaw, IBoolErrValue, IRecordStorage
{
    private const int DataSize = 2;
    [FieldLayout(0, 2)]
    private ushort code;
    public PivotErrorRecord()
    {
    }
    public PivotErrorRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }
    public PivotErrorRecord(int itemSize)
        : base(itemSize)
    {
    }
    public ushort Code
    {
        get { return code; }
        set { code = value; }
    }
    public override int GetDataLength
    {
        get { return 2; }
    }
    /// <summary>
    /// The length and version arguments are ignored; only the 2 bytes at offset are read.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length,
        MellaRio.ExcelVersion version)
    {
        code = provider.ReadUInt16(offset);
    }
    public override int GetMinSize
    {
        get { return 2; }
    }
    public override void InfillInternalData(DataProvider provider, int offset,
        MellaRio.ExcelVersion version)
    {
        provider.WriteUInt16(offset, code);
        // m_iLength is set to the 2 bytes just written, whatever value it held before.
        m_iLength = 2;
    }
    public override int GetStoreSize(MellaRio.ExcelVersion version)
    {
        return 2;
    }
    object IBoolErrValue.Value
    {
        get { return Code; }
        // Unboxing needs a boxed ushort: a boxed int such as 7 throws InvalidCastException, and
        // null throws NullReferenceException.
        set { Code = (ushort)value; }
    }
}
