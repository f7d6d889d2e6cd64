/*
 * Holds the two one-byte format codes of a chart 3D data format record and moves them between the
 * object and a byte buffer. ParseStructure reads the base code at the given offset and the top
 * code right after it, and InfillInternalData writes them back in the same order.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using System;
using System.IO;

[RecordType(TBIFFRecord.Chart3DDataFormat), CLSCompliant(false)]
internal class ChartDataFormatRecord : BiffRecordRaw, IRecordStorage
{
    private const int DefaultRecordSize = 2;

    [FieldLayout(0, 1)]
    private byte baseFormat;

    [FieldLayout(1, 1)]
    private byte topFormat;

    public BaseFormatType BaseFormat
    {
        get
        {
            // The cast does not check the byte against the defined BaseFormatType members, so an
            // unknown code read from a file comes back as an undefined enum value.
            return (BaseFormatType)baseFormat;
        }
        set
        {
            baseFormat = (byte)value;
        }
    }

    public TopFormatType TopFormat
    {
        get
        {
            return (TopFormatType)topFormat;
        }
        set
        {
            topFormat = (byte)value;
        }
    }

    public ChartDataFormatRecord()
    {
    }

    public ChartDataFormatRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ChartDataFormatRecord(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        baseFormat = provider.ReadByte(offset);
        topFormat = provider.ReadByte(offset + 1);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The stored length is set from GetStoreSize before writing, so it matches the two bytes
        // written below whatever the version.
        m_iLength = GetStoreSize(version);
        provider.WriteByte(offset, baseFormat);
        provider.WriteByte(offset + 1, topFormat);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return 2;
    }
}
