/*
 * Represents a record with an empty payload: its minimum size is 0, parsing reads nothing, and
 * writing only sets the stored length to 0.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.UnkBegin)]
[CLSCompliant(false)]
internal class PlaceholderRecord3 : BiffRecordRaw
{
    public override int MinimumRecordSize => RecordDataLength();
    public int RecordDataLength()
    {
        return 0;
    }

    public PlaceholderRecord3()
    {
    }

    public PlaceholderRecord3(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public PlaceholderRecord3(int reserve)
        : base(reserve)
    {
    }

    /// <summary>
    /// Any payload bytes present are ignored, so the length argument has no effect here.
    /// </summary>
    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        m_iLength = 0;
    }
}
