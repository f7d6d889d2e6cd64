/*
 * Two-byte record carrying one unsigned 16-bit units value. ParseStructure reads it from the
 * record start, and InfillInternalData writes it back and sets the length to 2, which is also the
 * fixed and minimum size.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ChartUnits)]
internal class ChartUnitsRecord : BiffRecordRaw
{
    public const int UnitsSize = 2;

    /// <summary>
    /// There is no setter, so the value comes only from parsing; a record built with the
    /// parameterless constructor writes 0.
    /// </summary>
    [FieldLayout(0, 2)]
    private ushort m_Unit;

    public ushort GetUnits()
    {
        return m_Unit;
    }

    public override int GetFixedSize()
    {
        return UnitsSize;
    }

    public override int GetMinimumSize()
    {
        return UnitsSize;
    }

    public ChartUnitsRecord() { }
    public ChartUnitsRecord(Stream iStream, out int iRecordSize)
    : base(iStream, out iRecordSize)
{ }

    public ChartUnitsRecord(int iBufferSize)
        : base(iBufferSize)
    { }

    #region Overrides

    public override void ParseStructure(DataProvider iDataProvider, int iOffset, int iContinuePosition, ExcelVersion iVersion)
    {
        m_Unit = iDataProvider.ReadUInt16(iOffset);
    }

    public override void InfillInternalData(DataProvider iDataProvider, int iOffset, ExcelVersion iVersion)
    {
        iDataProvider.WriteUInt16(iOffset, m_Unit);

        m_iLength = UnitsSize;
    }

    #endregion
}
