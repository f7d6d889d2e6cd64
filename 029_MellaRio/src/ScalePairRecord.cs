/*
 * Record with two 4-byte integers, exposed as numerator and denominator and read from offsets 0
 * and 4. Writing does not keep the values that were read or set. InfillInternalData first replaces
 * both with fixed constants and then writes those, so every written record carries the same eight
 * bytes.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Base;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.OLE;
using MellaRio.Core.Spreadsheet.Defines;
using MellaRio.Core.Spreadsheet.AutoShapes;
using MellaRio.Core.Parser.Biff_Records.Formula;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.UnkEnd)]
internal class ScalePairRecord : BiffRecordRaw
{
    #region Consts

    private const int DEF_RECORD_TYPE = 0x1C1;
    private const int DEF_RECORD_CODE = 0x18D54;
    /// <summary>
    /// Eight bytes, two 32-bit integers; the minimum and maximum sizes both return this, so the
    /// length is fixed.
    /// </summary>
    private const int DEF_INTERNALDATA_LENGTH = 8;

    #endregion

    #region Fields

    [FieldLayout(0, 4, true)]
    private int m_iReclType;
    [FieldLayout(4, 4, true)]
    private int m_iReclCode;

    #endregion

    #region Properties

    public int GetNumerator()
    {
        return m_iReclType;
    }

    public void SetNumerator(int value)
    {
        // A value set here lasts only until the next write, which overwrites it.
        m_iReclType = value;
    }

    public int GetDenominator()
    {
        return m_iReclCode;
    }

    public void SetDenominator(int value)
    {
        m_iReclCode = value;
    }

    public override int MinimumRecordSize => GetDataLength();
    public int GetDataLength()
    {
        return DEF_INTERNALDATA_LENGTH;
    }

    public override int MaximumRecordSize => GetRecordLength();
    public int GetRecordLength()
    {
        return DEF_INTERNALDATA_LENGTH;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Standart constructor.
    /// </summary>
    public ScalePairRecord()
        : base()
    {

    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stream">Used to create new copy of a Record.</param>
    /// <param name="iOffset">Offset in datastream.</param>
    public ScalePairRecord(Stream stream, out int iOffset)
        : base(stream, out iOffset)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="iLength">Length necessary to record right writes.</param>
    public ScalePairRecord(int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region Methods

    public override void ParseStructure(DataProvider DataProvider, int iOff, int iLen, ExcelVersion iVer)
    {
        // The offset moves forward by four after the first read, so the second integer comes from
        // iOff + 4.
        m_iReclType = DataProvider.ReadInt32(iOff); iOff += 4;
        m_iReclCode = DataProvider.ReadInt32(iOff);
    }

    public override void InfillInternalData(DataProvider DataProvider, int iOffset, ExcelVersion iExcelVersion)
    {
        // Any value from ParseStructure, SetNumerator or SetDenominator is overwritten here before
        // writing, and the fields keep the constants afterwards.
        m_iReclType = DEF_RECORD_TYPE;
        m_iReclCode = DEF_RECORD_CODE;
        m_iLength = DEF_INTERNALDATA_LENGTH;

        DataProvider.WriteInt32(iOffset, m_iReclType);
        DataProvider.WriteInt32(iOffset + 4, m_iReclCode);
    }
    #endregion
}
