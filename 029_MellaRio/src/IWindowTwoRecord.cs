using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

// The WINDOW2 record of a sheet (BIFF8: option flags, first visible row and column, grid line colour, the zooms
// of the page break preview and the normal view; a chart sheet keeps only the first 10 bytes).
[RecordType(TBIFFRecord.WindowTwo)]
[CLSCompliant(false)]
internal class IWindowTwoRecord : BiffRecordRaw
{
    #region Constants

    private const int iSize = 18;
    private const int iChartSize = 10;

    private const ushort FrozenBit = 0x0008;
    private const ushort DefaultGridColorBit = 0x0020;
    private const ushort FrozenNoSplitBit = 0x0100;
    private const ushort PagedBit = 0x0400;
    private const ushort PageBreakPreviewBit = 0x0800;

    #endregion Constants

    #region Fields

    // Grid lines, headers, zeros, default grid colour and outline symbols shown.
    private ushort grbit = 0x00B6;
    private ushort rwTop;
    private ushort colLeft;
    private ushort icvHdr = 64;
    private ushort wScaleSLV;
    private ushort wScaleNormal;
    private int m_length = iSize;

    #endregion Fields

    #region Properties

    // The panes are frozen.
    public bool IsFrozen
    {
        get { return (grbit & FrozenBit) != 0; }
        set { SetFlag(FrozenBit, value); }
    }

    // The panes were frozen without a split before (xlsx pane state 'frozen').
    public bool IsFrozenNoSplit
    {
        get { return (grbit & FrozenNoSplitBit) != 0; }
        set { SetFlag(FrozenNoSplitBit, value); }
    }

    // Grid lines and headers take the default colour (otherwise icvHdr).
    public bool IsDefaultGridColor
    {
        get { return (grbit & DefaultGridColorBit) != 0; }
        set { SetFlag(DefaultGridColorBit, value); }
    }

    // The sheet is the one shown in the book window (the active sheet).
    public bool IsPaged
    {
        get { return (grbit & PagedBit) != 0; }
        set { SetFlag(PagedBit, value); }
    }

    // The sheet was saved in page break preview.
    public bool IsPageBreakPreview
    {
        get { return (grbit & PageBreakPreviewBit) != 0; }
        set { SetFlag(PageBreakPreviewBit, value); }
    }

    // First row shown in the window (0-based).
    public ushort TopRow
    {
        get { return rwTop; }
        set { rwTop = value; }
    }

    #endregion Properties

    #region Constructors

    public IWindowTwoRecord() { }

    public IWindowTwoRecord(Stream iStream, out int iSize)
        : base(iStream, out iSize)
    { }

    public IWindowTwoRecord(int recordTableSize)
        : base(recordTableSize)
    { }

    #endregion Constructors

    #region Override methods

    private void SetFlag(ushort bit, bool value)
    {
        if (value)
            grbit |= bit;
        else
            grbit &= (ushort)~bit;
    }

    public override void ParseStructure(DataProvider iStreamData, int iOffset, int iLength,
        ExcelVersion oVersion)
    {
        m_length = iLength;
        grbit = iStreamData.ReadUInt16(iOffset);
        rwTop = iStreamData.ReadUInt16(iOffset + 2);
        colLeft = iStreamData.ReadUInt16(iOffset + 4);
        icvHdr = iStreamData.ReadUInt16(iOffset + 6);
        if (iLength > iChartSize)
        {
            wScaleSLV = iStreamData.ReadUInt16(iOffset + 10);
            wScaleNormal = iStreamData.ReadUInt16(iOffset + 12);
        }
    }

    public override void InfillInternalData(DataProvider iStreamData, int iOffset, ExcelVersion version)
    {
        iStreamData.WriteUInt16(iOffset, grbit);
        iStreamData.WriteUInt16(iOffset + 2, rwTop);
        iStreamData.WriteUInt16(iOffset + 4, colLeft);
        iStreamData.WriteUInt16(iOffset + 6, icvHdr);
        iStreamData.WriteUInt16(iOffset + 8, 0);
        if (m_length > iChartSize)
        {
            iStreamData.WriteUInt16(iOffset + 10, wScaleSLV);
            iStreamData.WriteUInt16(iOffset + 12, wScaleNormal);
            iStreamData.WriteUInt16(iOffset + 14, 0);
            iStreamData.WriteUInt16(iOffset + 16, 0);
        }
        m_iLength = m_length;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return m_length;
    }

    #endregion Override methods
}
