/*
 * Holds a ten-byte pane record of five 16-bit values: two split positions, the top row, the left
 * column and the active pane. ParseStructure reads them in order from a DataProvider, the
 * properties read or replace them, and InfillInternalData writes them back in the same order
 * before setting m_iLength. The minimum, maximum and store sizes all report the same fixed length.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.Pane)]
[CLSCompliant(false)]
internal class PaneRecord3 : BiffRecordRaw, IRecordStorage
{
    #region Constants

    /// <summary>
    /// Serves as the minimum, maximum and stored size, so this record has one length only.
    /// </summary>
    private const int iSize = 10;

    #endregion Constants

    #region Fields

    /// <summary>
    /// Kept as int but read and written as UInt16, so only values from 0 to 65535 survive a write
    /// and a re-read.
    /// </summary>
    [FieldLayout(0, 2)]
    private int x;

    [FieldLayout(2, 2)]
    private int y;

    /// <summary>
    ///  Zero-based index of the first visible row in the bottom pane
    /// </summary>
    [FieldLayout(4, 2)]
    private int rwTop;

    /// <summary>
    /// Zero-based index of the first visible column in the right pane.
    /// </summary>
    [FieldLayout(6, 2)]
    private int colLeft;

    /// <summary>
    /// Specifies the pane that is active
    /// </summary>
    [FieldLayout(8, 2)]
    private UInt16 pnnAct;

    #endregion Fields

    #region Properties
    public int XSplit
    {
        get { return x; }
        set { x = value; }
    }
    public int YSplit
    {
        get { return y; }
        set { y = value; }
    }
    public int TopRow
    {
        get { return rwTop; }
        set { rwTop = value; }
    }
    public int LeftColumn
    {
        get { return colLeft; }
        set { colLeft = value; }
    }
    /// <summary>
    /// Already UInt16 like the stored word, so it is written without a cast.
    /// </summary>
    public UInt16 ActivePane
    {
        get { return pnnAct; }
        set { pnnAct = value; }
    }
    public override int MinimumRecordSize => GetRecordSize;
    public int GetRecordSize
    {
        get
        {
            return iSize;
        }
    }

    public override int MaximumRecordSize => GetDataSize;
    public int GetDataSize
    {
        get
        {
            return iSize;
        }
    }

    #endregion Properties

    #region Constructors

    public PaneRecord3() { }

    public PaneRecord3(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    { }

    public PaneRecord3(int recordTableSize)
        : base(recordTableSize)
    { }

    #endregion Constructors

    #region Override methods
    public override void ParseStructure(DataProvider iStreamData, int iOffset, int iLength,
        ExcelVersion oVersion)
    {
        x = iStreamData.ReadUInt16(iOffset);
        y = iStreamData.ReadUInt16(iOffset + 2);
        rwTop = iStreamData.ReadUInt16(iOffset + 4);
        colLeft = iStreamData.ReadUInt16(iOffset + 6);
        pnnAct = iStreamData.ReadUInt16(iOffset + 8);
    }

    public override void InfillInternalData(DataProvider iStreamData, int iOffset, ExcelVersion version)
    {
        // The casts keep only the low 16 bits: an XSplit of 70000 is written as 4464.
        iStreamData.WriteUInt16(iOffset, (UInt16)x);
        iStreamData.WriteUInt16(iOffset + 2, (UInt16)y);
        iStreamData.WriteUInt16(iOffset + 4, (UInt16)rwTop);
        iStreamData.WriteUInt16(iOffset + 6, (UInt16)colLeft);
        iStreamData.WriteUInt16(iOffset + 8, pnnAct);

        // Records the ten bytes just written as the record length.
        m_iLength = iSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return iSize;
    }

    #endregion Override methods
}
