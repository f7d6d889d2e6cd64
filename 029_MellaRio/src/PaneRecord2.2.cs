/*
 * Holds the five two-byte fields of a PANE record and copies them between a DataProvider buffer
 * and memory. ParseStructure reads them in order at offsets 0 to 8, and InfillInternalData writes
 * them back in the same order. The record is therefore always ten bytes, which is also its
 * minimum, maximum and store size.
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

/// <summary>
/// Pane record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Pane)]
internal class PaneRecord2 : BiffRecordRaw, IRecordStorage
{
    #region Consts
    //Length in bytes
    private const int RECORD_SIZE = 10;
    #endregion

    #region Fields

    /// <summary>
    /// The first four fields are ints in memory but take only two bytes on disk; InfillInternalData
    /// shows what happens to larger values.
    /// </summary>
    [FieldLayout(0, 2)]
    private int m_iXmm;
    [FieldLayout(2, 2)]
    private int m_iYmm;
    [FieldLayout(4, 2)]
    private int m_iWActive;
    [FieldLayout(6, 2)]
    private int m_iPane;
    /// <summary>
    /// The only field kept as an unsigned 16-bit value in memory, so it is written without a cast.
    /// </summary>
    [FieldLayout(8, 2)]
    private UInt16 m_iPnNum;

    #endregion

    #region Properties

    /// <summary>
    /// horizontal coordinate of split position
    /// </summary>
    public int GetHorizontalSplit()
    {
        return m_iXmm;
    }

    public void SetHorizontalSplit(int value)
    {
        m_iXmm = value;
    }

    /// <summary>
    /// vertical coordinate of split position
    /// </summary>
    public int GetVerticalSplit()
    {
        return m_iYmm;
    }

    public void SetVerticalSplit(int value)
    {
        m_iYmm = value;
    }

    public int GetTopRow()
    {
        return m_iWActive;
    }

    public void SetTopRow(int value)
    {
        m_iWActive = value;
    }

    public int GetLeftColumn()
    {
        return m_iPane;
    }

    public void SetLeftColumn(int value)
    {
        m_iPane = value;
    }

    public UInt16 GetActivePane()
    {
        return m_iPnNum;
    }

    public void SetActivePane(UInt16 value)
    {
        m_iPnNum = value;
    }

    /// <summary>
    /// Minimum and maximum both return RECORD_SIZE, so the record has one fixed length.
    /// </summary>
    public override int MinimumRecordSize => GetDataLength();
    /// <summary>
    /// Gets length of the record part without header information.
    /// </summary>
    public int GetDataLength()
    {
        return RECORD_SIZE;
    }

    public override int MaximumRecordSize => GetRecordLength();
    public int GetRecordLength()
    {
        return RECORD_SIZE;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor.
    /// </summary>
    public PaneRecord2()
        : base()
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="stream">Used to create new copy of a Record.</param>
    /// <param name="iOffset">Offset in datastream.</param>
    public PaneRecord2(Stream stream, out int iOffset)
        : base(stream, out iOffset)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="iLength">Length necessary to record right writes.</param>
    public PaneRecord2(int iLength)
        : base(iLength)
    {
    }

    #endregion

    #region Methods
    public override void ParseStructure(DataProvider DataProvider, int iOff, int iLen, ExcelVersion iVer)
    {
        // Values are read unsigned, so after parsing each field lies between 0 and 65535.
        m_iXmm = DataProvider.ReadUInt16(iOff);
        m_iYmm = DataProvider.ReadUInt16(iOff + 2);
        m_iWActive = DataProvider.ReadUInt16(iOff + 4);
        m_iPane = DataProvider.ReadUInt16(iOff + 6);
        m_iPnNum = DataProvider.ReadUInt16(iOff + 8);
    }

    public override void InfillInternalData(DataProvider DataProvider, int iOffset, ExcelVersion iExcelVersion)
    {
        // Each int is cast to ushort, which keeps only the low 16 bits: 70000 is written as 4464,
        // and -1 as 65535.
        DataProvider.WriteUInt16(iOffset, (ushort)m_iXmm);
        DataProvider.WriteUInt16(iOffset + 2, (ushort)m_iYmm);
        DataProvider.WriteUInt16(iOffset + 4, (ushort)m_iWActive);
        DataProvider.WriteUInt16(iOffset + 6, (ushort)m_iPane);
        DataProvider.WriteUInt16(iOffset + 8, m_iPnNum);

        // Set after writing, because the size never varies.
        m_iLength = RECORD_SIZE;
    }

    #endregion

    #region IStorage Members

    public override int GetStoreSize(ExcelVersion iVersion)
    {
        // Ten bytes: five fields of two bytes each, at the offsets 0, 2, 4, 6 and 8 used when
        // reading and writing.
        return RECORD_SIZE;
    }

    #endregion
}
