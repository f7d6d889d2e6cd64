/*
 * Holds a fixed 4-byte BIFF record of two 16-bit values, the first at offset 0 and the second at
 * offset 2. ParseStructure and InfillInternalData read and write them in that order. GetStoreSize
 * always reports 4 bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotFormat)]
internal class PivotFormatRecord : BiffRecordRaw, IRecordStorage
{
    private const int DataSize = 4;
    [FieldLayout(0, 2)]
    private ushort primaryValue;
    [FieldLayout(2, 2)]
    private ushort secondaryValue;

    public PivotFormatRecord()
    {
    }

    public PivotFormatRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public PivotFormatRecord(int iReserve) : base(iReserve)
    {
    }

    public ushort PrimaryValue
    {
        get { return primaryValue; }
        set { primaryValue = value; }
    }

    public ushort SecondaryValue
    {
        get { return secondaryValue; }
        set { secondaryValue = value; }
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        // Only the first four bytes are read; the length argument is not consulted.
        primaryValue = provider.ReadUInt16(offset);
        secondaryValue = provider.ReadUInt16(offset + 2);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, primaryValue);
        provider.WriteUInt16(offset + 2, secondaryValue);
        // The written length is set to the fixed size rather than added to.
        m_iLength = DataSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return DataSize;
    }
}
