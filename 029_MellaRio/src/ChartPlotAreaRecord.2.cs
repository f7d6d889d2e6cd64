/*
 * Record with an empty payload: minimum, fixed and store sizes are zero, parsing reads nothing,
 * and writing only sets the stored length to zero.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ChartPlotArea), CLSCompliant(false)]
internal class ChartPlotAreaRecord : BiffRecordRaw, IRecordStorage
{
    public const int EmptyDataSize = 0x00;

    public override int GetMinimumSize()
    {
        return 0;
    }

    public override int GetFixedSize()
    {
        return 0;
    }

    public ChartPlotAreaRecord() { }
    public ChartPlotAreaRecord(Stream iStream, out int iRecordSize)
        : base(iStream, out iRecordSize)
    { }
    public ChartPlotAreaRecord(int iBufferSize)
        : base(iBufferSize)
    { }

    #region Overrides

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinuePosition, ExcelVersion iVersion)
    {
    }

    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
        // Keeps the stored length equal to GetStoreSize, which is always zero for this record.
        m_iLength = 0;
    }

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        return 0;
    }

    #endregion
}
