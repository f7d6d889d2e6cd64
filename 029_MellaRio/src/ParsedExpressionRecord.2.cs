/*
 * Holds a BIFF record made of a 16-bit byte count and 16-bit flags, followed by a raw payload.
 * ParseStructure fills the fields from a DataProvider. InfillInternalData writes them back in the
 * same layout. GetStoreSize reports the payload plus the 4-byte header so callers can size the
 * write. The Data setter keeps the count in step with the payload.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordType(TBIFFRecord.ParsedExpression)]
[CLSCompliant(false)]
internal class ParsedExpressionRecord : BiffRecordRaw, IRecordStorage
{
    private const int HeaderSize = 4;
    [FieldLayout(0, 2)]
    private ushort length;
    [FieldLayout(2, 2)]
    private ushort flags;
    private byte[] data;

    public ParsedExpressionRecord()
    {
    }

    public ParsedExpressionRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public ParsedExpressionRecord(int iReserve) : base(iReserve)
    {
    }

    public ushort Length
    {
        get { return length; }
    }

    public ushort Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    public byte[] Data
    {
        get { return data; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("ম\u0992ৗ", 13));
            data = value;
            // The count keeps only the low 16 bits of the array length, so a 70000-byte array
            // stores 4464.
            length = (ushort)data.Length;
        }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.length = provider.ReadUInt16(offset);
        flags = provider.ReadUInt16(offset + 2);
        // The payload size comes from the record's own count field, not from the length argument.
        data = new byte[this.length];
        provider.ReadArray(offset + HeaderSize, data);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, length);
        provider.WriteUInt16(offset + 2, flags);
        provider.WriteBytes(offset + HeaderSize, data);
        m_iLength += data.Length + HeaderSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // Data must be set or parsed first; 10 payload bytes give 14.
        return data.Length + HeaderSize;
    }
}
