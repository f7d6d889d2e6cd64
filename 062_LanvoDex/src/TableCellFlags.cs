/*
 * Packs a table cell's layout options into one unsigned 16-bit word. The constructor or setters
 * fill the fields, and ReadFields and WriteFields unpack and pack them at fixed bit positions.
 */
using System.IO;

internal class TableCellFlags : RecordBase
{
    private byte _vertAlign;
    private TextFlow _flowDir;
    private VerticalMergeFlag _vert;
    private VerticalAlign _vertAlign2;
    private Fts _rulerVertAlignFts;
    private bool _fCellHidden;
    private bool _fCellHideMark;
    private bool _unused;

    internal TableCellFlags()
        : base()
    {
    }

    internal TableCellFlags(byte A_0, TextFlow A_1, VerticalMergeFlag A_2, VerticalAlign A_3, Fts A_4, bool A_5, bool A_6, bool A_7)
        : base()
    {
        _vertAlign = A_0;
        _flowDir = A_1;
        _vert = A_2;
        _vertAlign2 = A_3;
        _rulerVertAlignFts = A_4;
        _fCellHidden = A_5;
        _fCellHideMark = A_6;
        _unused = A_7;
    }
    internal byte GetMergeFlags()
    {
        return _vertAlign;
    }
    internal void SetMergeFlags(byte A_0)
    {
        _vertAlign = A_0;
    }
    internal TextFlow GetTextFlow()
    {
        return _flowDir;
    }
    internal void SetTextFlow(TextFlow A_0)
    {
        _flowDir = A_0;
    }
    internal VerticalMergeFlag GetVerticalMerge()
    {
        return _vert;
    }
    internal void SetVerticalMerge(VerticalMergeFlag A_0)
    {
        _vert = A_0;
    }
    internal VerticalAlign GetVerticalAlign()
    {
        return _vertAlign2;
    }
    internal void SetVerticalAlign(VerticalAlign A_0)
    {
        _vertAlign2 = A_0;
    }
    internal Fts GetWidthUnit()
    {
        return _rulerVertAlignFts;
    }
    internal void SetWidthUnit(Fts A_0)
    {
        _rulerVertAlignFts = A_0;
    }
    internal bool GetCellHidden()
    {
        return _fCellHidden;
    }
    internal void SetCellHidden(bool A_0)
    {
        _fCellHidden = A_0;
    }
    internal bool GetCellHideMark()
    {
        return _fCellHideMark;
    }
    internal void SetCellHideMark(bool A_0)
    {
        _fCellHideMark = A_0;
    }
    internal bool GetUnused()
    {
        return _unused;
    }
    internal void SetUnused(bool A_0)
    {
        _unused = A_0;
    }
    protected override void ReadFields(BinaryReader A_0)
    {
        // Bits 0-1 hold the merge flags, 2-4 text flow, 5-6 vertical merge, 7-8 vertical alignment
        // and 9-11 width unit. Bit 12 is hidden, bit 13 hide mark and bit 14 unused; bit 15 is
        // ignored. Each slot is masked, so a read can yield enum values with no named member, such
        // as text flow 2 or vertical merge 2.
        int sra = BinaryHelper.ReadUInt16(A_0);
        this.SetCellHideMark((sra >> 13 & 1) == 1);
        this.SetTextFlow(((TextFlow)(sra >> 2 & 7)));
        this.SetVerticalMerge(((VerticalMergeFlag)(sra >> 5 & 3)));
        this.SetMergeFlags((byte)(sra & 3));
        this.SetVerticalAlign(((VerticalAlign)(sra >> 7 & 3)));
        this.SetWidthUnit(((Fts)(sra >> 9 & 7)));
        this.SetUnused((sra >> 14 & 1) == 1);
        this.SetCellHidden((sra >> 12 & 1) == 1);
    }
    protected override void WriteFields(BinaryWriter A_0)
    {
        // Each value is shifted into its slot and combined with OR. For example, merge flags 1,
        // grpfTFtbrl, vaCenter and hidden give 1 | 4 | 128 | 4096 = 4229.
        int sra = this.GetMergeFlags() | (int)this.GetTextFlow() << 2 | (int)this.GetVerticalMerge() << 5 | (int)this.GetVerticalAlign() << 7 | (int)this.GetWidthUnit() << 9 | (this.GetCellHidden() ? 4096 : 0) | (this.GetCellHideMark() ? 8192 : 0) | (this.GetUnused() ? 16384 : 0);
        BinaryHelper.WriteUInt16(A_0, sra);
    }
    /// <summary>
    /// Text flow codes as stored in bits 2-4; codes 2, 6 and 7 have no named member.
    /// </summary>
    internal enum TextFlow : int
    {
        grpfTFlrtb = 0,
        grpfTFtbrl = 1,
        grpfTFbtlr = 3,
        grpfTFlrtbv = 4,
        grpfTFtbrlv = 5,
    }
    /// <summary>
    /// Two-bit vertical merge state stored in bits 5-6, where code 2 has no named member.
    /// </summary>
    internal enum VerticalMergeFlag : int
    {
        fvmClear = 0,
        fvmMerge = 1,
        fvmRestart = 3,
    }
    internal enum VerticalAlign : int
    {
        vaTop = 0,
        vaCenter = 1,
        vaBottom = 2,
    }

    internal enum Fts : int
    {
        ftsNil = 0,
        ftsAuto = 1,
        ftsPercent = 2,
        ftsDxa = 3,
        ftsDxaSys = 19,
    }
}
