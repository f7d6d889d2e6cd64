using System;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Holds a fixed 34-byte page setup record: paper size, scale, start page, fit-to-page counts, a
/// 16-bit option word with flag bits, printer resolutions, header and footer margins as doubles,
/// and a copy count. ParseStructure and InfillInternalData walk the same offsets in the same order,
/// and those offsets match the FieldLayout attributes on the fields.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PrintSetup)]
[System.CLSCompliant(false)]
internal class PrintSetupRecord : BiffRecordRaw, IRecordStorage
{
    public const ushort PrintErrorsMask = 0x0C00;
    private const int RecordSize = 34;
    /// <summary>
    /// Offset of the 16-bit option word, the same offset the flag fields' FieldLayout attributes
    /// use.
    /// </summary>
    public const int FlagsOffset = 10;

    [FieldLayout(0, 2)]
    ushort m_paperSize = 9;//A4 9
    [FieldLayout(2, 2)]
    ushort m_scale = 100;
    [FieldLayout(4, 2)]
    short m_pageStart = 1;
    [FieldLayout(6, 2)]
    ushort m_fitToWidth = 1;
    [FieldLayout(8, 2)]
    ushort m_fitToHeight = 1;

    /// <summary>
    /// Raw option word at offset 10, whose bits the bool fields below mirror; the default 0x4 sets
    /// only bit 2, the unchanged bit.
    /// </summary>
    [FieldLayout(10, 2)]
    ushort m_options = 0x4;
    [FieldLayout(10, 0, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_leftToRight;
    [FieldLayout(10, 1, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_portrait = true;//true-portrait
    [FieldLayout(10, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_unchanged = true;
    [FieldLayout(10, 3, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_noPls;
    [FieldLayout(10, 4, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_noColor;
    [FieldLayout(10, 5, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_draft;

    [FieldLayout(10, 6, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_noOrientation = true;
    [FieldLayout(10, 7, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_usePage;
    /// <summary>
    /// Bit 1 of byte 11 is bit 9 of the 16-bit option word at offset 10.
    /// </summary>
    [FieldLayout(11, 1, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]
    bool m_noCollate;
    [FieldLayout(12, 2)]
    ushort m_horizontalResolution = 600;
    [FieldLayout(14, 2)]
    ushort m_verticalResolution = 600;
    /// <summary>
    /// Margins take 8 bytes each, so the header margin spans offsets 16 to 23 and the footer 24 to
    /// 31, leaving the copy count at 32 to 33 to close the 34-byte record.
    /// </summary>
    [FieldLayout(16, 8, MellaRio.Core.Parser.Biff_Records.TFieldType.Float)]
    double m_headerMargin = 0.5;
    [FieldLayout(24, 8, MellaRio.Core.Parser.Biff_Records.TFieldType.Float)]
    double m_footerMargin = 0.5;
    [FieldLayout(32, 2)]
    ushort m_copies = 1;

    public ushort PaperSize
    {
        get
        {
            return this.m_paperSize;
        }
        set
        {
            this.m_paperSize = value;
            // Every setter except IsUnchanged clears the unchanged flag, so any edit shows up as a
            // cleared bit 2 when the record is written.
            m_unchanged = false;
        }
    }
    public ushort Scale
    {
        get
        {
            return this.m_scale;
        }
        set
        {
            this.m_scale = value;
            m_unchanged = false;
        }
    }
    public short PageStart
    {
        get
        {
            return this.m_pageStart;
        }
        set
        {
            this.m_pageStart = value;
            m_unchanged = false;
        }
    }
    public ushort FitToWidth
    {
        get
        {
            return this.m_fitToWidth;
        }
        set
        {
            this.m_fitToWidth = value;
            m_unchanged = false;
        }
    }
    public ushort FitToHeight
    {
        get
        {
            return this.m_fitToHeight;
        }
        set
        {
            this.m_fitToHeight = value;
            m_unchanged = false;
        }
    }
    public ushort HorizontalResolution
    {
        get
        {
            return this.m_horizontalResolution;
        }
        set
        {
            this.m_horizontalResolution = value;
            m_unchanged = false;
        }
    }
    public ushort VerticalResolution
    {
        get
        {
            return this.m_verticalResolution;
        }
        set
        {
            this.m_verticalResolution = value;
            m_unchanged = false;
        }
    }
    public double HeaderMargin
    {
        get
        {
            return this.m_headerMargin;
        }
        set
        {
            this.m_headerMargin = value;
            m_unchanged = false;
        }
    }
    public double FooterMargin
    {
        get
        {
            return this.m_footerMargin;
        }
        set
        {
            this.m_footerMargin = value;
            m_unchanged = false;
        }
    }
    public ushort Copies
    {
        get
        {
            return this.m_copies;
        }
        set
        {
            this.m_copies = value;
            m_unchanged = false;
        }
    }
    public bool IsLeftToRight
    {
        get
        {
            return this.m_leftToRight;
        }
        set
        {
            this.m_leftToRight = value;
            m_unchanged = false;
        }
    }
    public bool IsPortrait
    {
        get
        {
            return this.m_portrait;
        }
        set
        {
            this.m_portrait = value;
            m_unchanged = false;
        }
    }
    public bool IsUnchanged
    {
        get
        {
            return this.m_unchanged;
        }
        // This setter does not clear the flag like the others, so a caller can set it back to true
        // after making edits.
        set
        {
            this.m_unchanged = value;
        }
    }
    public bool IsNoPls
    {
        get
        {
            return this.m_noPls;
        }
        set
        {
            this.m_noPls = value;
            m_unchanged = false;
        }
    }
    public bool IsNoColor
    {
        get
        {
            return this.m_noColor;
        }
        set
        {
            this.m_noColor = value;
            m_unchanged = false;
        }
    }
    public bool IsDraft
    {
        get
        {
            return this.m_draft;
        }
        set
        {
            this.m_draft = value;
            m_unchanged = false;
        }
    }
    public bool IsNoOrientation
    {
        get
        {
            return this.m_noOrientation;
        }
        set
        {
            this.m_noOrientation = value;
            m_unchanged = false;
        }
    }
    public bool UsePage
    {
        get
        {
            return this.m_usePage;
        }
        set
        {
            this.m_usePage = value;
            m_unchanged = false;
        }
    }
    public bool IsNoCollate
    {
        get
        {
            return this.m_noCollate;
        }
        set
        {
            this.m_noCollate = value;
            m_unchanged = false;
        }
    }
    /// <summary>
    /// Bits 10 and 11 of the option word have no bool field, so this value lives only in m_options:
    /// on get the bits under mask 0x0C00 are shifted down by 10; on set a value of 2 becomes 2
    /// &lt;&lt; 10 = 0x0800 and is placed under that mask.
    /// </summary>
    public MellaRio.PrintErrorsType PrintErrors
    {
        get
        {
            return (MellaRio.PrintErrorsType)(BiffRecordRaw.GetBits(this.m_options, 0x0C00) >> 10);
        }
        set
        {
            BiffRecordRaw.SetBits(ref this.m_options, 0x0C00, (ushort)((int)value << 10));
            m_unchanged = false;
        }
    }

    /// <summary>
    /// Minimum and maximum are both 34, so the record has a fixed length.
    /// </summary>
    public override int MinimumRecordSize
    {
        get
        {
            return 34;
        }
    }
    public override int MaximumRecordSize
    {
        get
        {
            return 34;
        }
    }

    /// <summary>
    /// Leaves every field at its initial value, so a new record starts as A4-sized paper 9, scale
    /// 100, one copy, marked unchanged.
    /// </summary>
    public PrintSetupRecord() : base()
    {

    }
    public PrintSetupRecord(System.IO.Stream A_0, out int A_1) : base(A_0, out A_1)
    {
    }
    public PrintSetupRecord(int A_0) : base(A_0)
    {
    }
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
    {
        // The length is fixed at 34 whatever A_2 and the version say; each field is read at a
        // running offset A_1 that advances by the field's width.
        m_iLength = 34;
        this.m_paperSize = A_0.ReadUInt16(A_1);
        A_1 += 2;
        this.m_scale = A_0.ReadUInt16(A_1);
        A_1 += 2;
        // The start page is read as a signed value, unlike the other two-byte fields.
        this.m_pageStart = A_0.ReadInt16(A_1);
        A_1 += 2;
        this.m_fitToWidth = A_0.ReadUInt16(A_1);
        A_1 += 2;
        this.m_fitToHeight = A_0.ReadUInt16(A_1);
        A_1 += 2;
        // The whole option word is kept so that bits with no bool field, such as the print-errors
        // bits, are preserved; the flags in its low byte are then read one by one from the same
        // offset.
        this.m_options = A_0.ReadUInt16(A_1);
        this.m_leftToRight = A_0.ReadBit(A_1, 0);
        this.m_portrait = A_0.ReadBit(A_1, 1);
        this.m_unchanged = A_0.ReadBit(A_1, 2);
        this.m_noPls = A_0.ReadBit(A_1, 3);
        this.m_noColor = A_0.ReadBit(A_1, 4);
        this.m_draft = A_0.ReadBit(A_1, 5);
        this.m_noOrientation = A_0.ReadBit(A_1, 6);
        this.m_usePage = A_0.ReadBit(A_1, 7);
        // Moves to the high byte of the option word, so bit 1 here is bit 9 of the word; the next
        // step finishes the option word and lands on offset 12.
        A_1 += 1;//since 16bit bisct field
        this.m_noCollate = A_0.ReadBit(A_1, 1);
        A_1 += 1;
        this.m_horizontalResolution = A_0.ReadUInt16(A_1);
        A_1 += 2;
        this.m_verticalResolution = A_0.ReadUInt16(A_1);
        A_1 += 2;
        // Doubles take 8 bytes, so the offset moves from 16 to 24 and then to 32 for the copy
        // count.
        this.m_headerMargin = A_0.ReadDouble(A_1);
        A_1 += 8;
        this.m_footerMargin = A_0.ReadDouble(A_1);
        A_1 += 8;
        this.m_copies = A_0.ReadUInt16(A_1);
        A_1 += 2;
    }
    public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
    {
        // Writing mirrors ParseStructure field for field, so a record read and then written keeps
        // the same layout.
        m_iLength = 34;
        A_0.WriteUInt16(A_1, this.m_paperSize);
        A_1 += 2;
        A_0.WriteUInt16(A_1, this.m_scale);
        A_1 += 2;
        A_0.WriteInt16(A_1, this.m_pageStart);
        A_1 += 2;
        A_0.WriteUInt16(A_1, this.m_fitToWidth);
        A_1 += 2;
        A_0.WriteUInt16(A_1, this.m_fitToHeight);
        A_1 += 2;
        // The whole option word is written first and the flags are then written as bits over it,
        // so the bool fields supply bits 0 to 7 and bit 9 while m_options supplies the rest,
        // including the print-errors bits.
        A_0.WriteUInt16(A_1, this.m_options);
        A_0.WriteBit(A_1, this.m_leftToRight, 0);
        A_0.WriteBit(A_1, this.m_portrait, 1);
        A_0.WriteBit(A_1, this.m_unchanged, 2);
        A_0.WriteBit(A_1, this.m_noPls, 3);
        A_0.WriteBit(A_1, this.m_noColor, 4);
        A_0.WriteBit(A_1, this.m_draft, 5);
        A_0.WriteBit(A_1, this.m_noOrientation, 6);
        A_0.WriteBit(A_1, this.m_usePage, 7);
        A_1 += 1;//16bit bisct field
        A_0.WriteBit(A_1, this.m_noCollate, 1);
        A_1 += 1;
        A_0.WriteUInt16(A_1, this.m_horizontalResolution);
        A_1 += 2;
        A_0.WriteUInt16(A_1, this.m_verticalResolution);
        A_1 += 2;
        A_0.WriteDouble(A_1, this.m_headerMargin);
        A_1 += 8;
        A_0.WriteDouble(A_1, this.m_footerMargin);
        A_1 += 8;
        // The copy count is the last field, so the offset is not advanced after it.
        A_0.WriteUInt16(A_1, this.m_copies);
    }

    /// <summary>
    /// Matches MinimumRecordSize and MaximumRecordSize, so the stored size never depends on the
    /// version.
    /// </summary>
    public override int GetStoreSize(MellaRio.ExcelVersion A_0)
    {
        return 34;
    }
}

/// <summary>
/// Two-byte record whose whole content is one 16-bit option word, exposed as is through
/// HeaderOptions with no bit decoding.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PrintHeaders)]
[System.CLSCompliant(false)]
internal class PrintHeadersRecord : BiffRecordRaw
{
    private const int RecordSize = 2;
    [FieldLayout(0, 2)]
    ushort m_options;
    public ushort HeaderOptions
    {
        get
        {
            return m_options;
        }
        set
        {
            m_options = value;
        }
    }
    public override int MinimumRecordSize
    {
        get
        {
            return 2;
        }
    }
    public override int MaximumRecordSize
    {
        get
        {
            return 2;
        }
    }
    public PrintHeadersRecord() : base()
    {

    }
    public PrintHeadersRecord(System.IO.Stream A_0, out int A_1) : base(A_0, out A_1)
    {
    }
    public PrintHeadersRecord(int A_0) : base(A_0)
    {
    }
    /// <summary>
    /// The single word is read at A_1; the length argument and version are not consulted.
    /// </summary>
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
    {
        this.m_options = A_0.ReadUInt16(A_1);
    }
    public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
    {
        A_0.WriteUInt16(A_1, m_options);
        // The length is set to the fixed size of 2 after the word is written.
        m_iLength = 2;
    }
}

/// <summary>
/// Two-byte record holding a boolean as a 16-bit word; the IValueHolder2 implementation lets code
/// that works with values as objects read and set it.
/// </summary>
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.PivotBoolean)]
[System.CLSCompliant(false)]
internal class PivotBooleanRecord : BiffRecordRaw, IValueHolder2, IRecordStorage
{
    private const int RecordSize = 2;
    [FieldLayout(0, 2)]
    ushort m_value;
    public PivotBooleanRecord() : base()
    {

    }
    public PivotBooleanRecord(System.IO.Stream A_0, out int A_1) : base(A_0, out A_1)
    {
    }
    public PivotBooleanRecord(int A_0) : base(A_0)
    {
    }
    /// <summary>
    /// Reads true only when the stored word is exactly 1, so 0, 2 or any other value reads false;
    /// the setter stores only 0 or 1.
    /// </summary>
    public bool Value
    {
        get
        {
            return this.m_value == 1;
        }
        set
        {
            this.m_value = (ushort)((value) ? 1 : 0);
        }
    }
    public override int MinimumRecordSize
    {
        get
        {
            return 2;
        }
    }
    public override int MaximumRecordSize
    {
        get
        {
            return 2;
        }
    }
    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
    {
        this.m_value = A_0.ReadUInt16(A_1);
    }
    public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
    {
        A_0.WriteUInt16(A_1, this.m_value);
        m_iLength = 2;
    }
    /// <summary>
    /// Always 2, the same as the minimum and maximum record size.
    /// </summary>
    public override int GetStoreSize(MellaRio.ExcelVersion A_0)
    {
        return 2;
    }
    /// <summary>
    /// The bool is boxed on get; on set the object is unboxed to bool, so a value of another type
    /// throws InvalidCastException and null throws NullReferenceException.
    /// </summary>
    object IValueHolder2.Value
    {
        get
        {
            return this.Value;
        }
        set
        {
            this.Value = (bool)value;
        }
    }
}
