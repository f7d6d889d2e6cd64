/*
 * Wraps one extended-format record of a workbook and exposes its alignment, border, font,
 * number-format, pattern and protection values as properties. Each of those six groups has an
 * include flag. When the flag is off, the getters read the format found at the record's parent
 * index. When it is switched on outside loading, the parent's values are first copied into this
 * record so the format can diverge. Seven colour objects mirror the record's colour indices and
 * write every change back through their AfterChange handlers, so they are recreated from the
 * record on attach (unless loading skips it) and on clone. Serialize, the comparisons and the
 * static copy helpers let the workbook write, match, merge and duplicate formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ExtendedFormat2 : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    /// <summary>
    /// The record that holds every stored value. Getters fall back to the parent's record for
    /// groups whose include flag is off. It is replaced by AttachFormatRecord and SetFormatRecord,
    /// cloned by CloneWithParent and set to null by ReleaseResources.
    /// </summary>
    private ExtendedFormatRecord formatRecord;
    /// <summary>
    /// Owning workbook, found by walking up the parents in InitializeWorkbook. It supplies fonts,
    /// number formats, the other extended formats, MaxXFCount, MaxIndent and the loading and saved
    /// flags.
    /// </summary>
    private XlsWorkbook workbook;
    /// <summary>
    /// Position recorded when a record is attached: the count of the workbook's extended formats at
    /// that moment, for example 21 when 21 already exist. Clones get 65535 instead of a copy of
    /// this value.
    /// </summary>
    private int extendedIndex;
    /// <summary>
    /// Optional gradient fill. It is only stored here, but it takes part in CompareFormats,
    /// GetHashCode and cloning.
    /// </summary>
    private XlsShapeFill fillGradient;
    /// <summary>
    /// Colour objects mirroring the record's colour indices. Each object's AfterChange handler
    /// writes its resolved known colour back into the matching index of formatRecord. They stay
    /// null until InitializeOColors runs, which AttachFormatRecord may skip while loading.
    /// </summary>
    private OColor foregroundColor;
    private OColor backgroundColor;
    private OColor topBorderColor;
    private OColor bottomBorderColor;
    private OColor leftBorderColor;
    private OColor rightBorderColor;
    private OColor diagonalBorderColor;
    /// <summary>
    /// When true and the record's IsParentStyleUsed is false, IsExtendedFormatShared answers false
    /// whatever the parent index holds.
    /// </summary>
    private bool isStyleRecord;

    internal void SetIsStyleRecord(bool value)
    {
        isStyleRecord = value;
    }

    /// <summary>
    /// Despite its name, this returns the font index: the parent record's when IncludeFont is off,
    /// otherwise this record's. Font and CopyFont read through it.
    /// </summary>
    public int GetFormatIndex()
    {
        if (!((IExtendedFormat)this).IncludeFont)
        {
            return GetParentRecord().FontIndex;
        }
        return formatRecord.FontIndex;
    }

    /// <summary>
    /// An equal value leaves the record and the saved flag untouched. A different value switches
    /// IncludeFont on first, which for a shared format copies the parent's font index in, and then
    /// overwrites it with the new value.
    /// </summary>
    public void SetFormatIndex(int value)
    {
        if (GetFormatIndex() == value)
        {
            return;
        }
        ((IExtendedFormat)this).IncludeFont = true;
        formatRecord.FontIndex = (ushort)value;
        MarkUnsaved();
    }

    /// <summary>
    /// Exposes the index stored when the record was attached, through the interface.
    /// </summary>
    int IExtendIndex.ExtendedFormatIndex
    {
        get
        {
            return GetExtendedIndex();
        }
    }

    // The number format's number, as the ranges and the format tables read it.
    internal int GetNumberFormatIndex()
    {
        return ((IExtendedFormat)this).NumberFormatIndex;
    }

    /// <summary>
    /// Effective number format index: the parent record's while IncludeNumberFormat is off,
    /// otherwise this record's own FormatIndex.
    /// </summary>
    public int NumberFormatIndex
    {
        get
        {
            if (!((IExtendedFormat)this).IncludeNumberFormat)
            {
                return GetParentRecord().FormatIndex;
            }
            return formatRecord.FormatIndex;
        }
        set
        {
            // The index must already exist in the workbook's format table; an unknown index throws
            // before anything changes. Unlike most setters here, this one marks the workbook
            // unsaved even when the value is unchanged.
            if (!workbook.InnerFormats.ContainsIndex(value))
            {
                throw new ArgumentOutOfRangeException();
            }
            if (((IExtendedFormat)this).NumberFormatIndex != value)
            {
                ((IExtendedFormat)this).IncludeNumberFormat = true;
                formatRecord.FormatIndex = (ushort)value;
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Effective fill pattern, read from the parent record while IncludePatterns is off.
    /// </summary>
    public ExcelPatternType FillPattern
    {
        get
        {
            if (!((IExtendedFormat)this).IncludePatterns)
            {
                return (ExcelPatternType)GetParentRecord().FillPattern;
            }
            return (ExcelPatternType)formatRecord.FillPattern;
        }
        set
        {
            if (((IExtendedFormat)this).FillPattern == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludePatterns = true;
            // Choosing no pattern resets the foreground to None and the background to BlackCustom,
            // the pair that IsPatternNone and IsPatternBlackCustom test for. Those colour setters
            // may write 1 into FillPattern when it is 0, so the requested pattern is written only
            // after them.
            if (value == ExcelPatternType.None)
            {
                ((IExtendedFormat)this).KnownColor = ExcelColors.None;
                ((IExtendedFormat)this).PatternKnownColor = ExcelColors.BlackCustom;
            }
            formatRecord.FillPattern = (ushort)value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Returns KnownColor, the foreground colour. The pairs below map crosswise: GetKnownColorValue
    /// and SetKnownColorValue reach PatternKnownColor (background), GetColorValue reaches Color,
    /// and GetDefaultColorValue reaches PatternColor.
    /// </summary>
    public ExcelColors GetPatternKnownColor()
    {
        return ((IExtendedFormat)this).KnownColor;
    }

    public void SetPatternKnownColor(ExcelColors value)
    {
        ((IExtendedFormat)this).KnownColor = value;
    }

    public Color GetColorValue()
    {
        return ((IExtendedFormat)this).Color;
    }

    public void SetColorValue(Color value)
    {
        ((IExtendedFormat)this).Color = value;
    }

    public ExcelColors GetKnownColorValue()
    {
        return ((IExtendedFormat)this).PatternKnownColor;
    }

    public void SetKnownColorValue(ExcelColors value)
    {
        ((IExtendedFormat)this).PatternKnownColor = value;
    }

    public Color GetDefaultColorValue()
    {
        return ((IExtendedFormat)this).PatternColor;
    }

    public void SetDefaultColorValue(Color value)
    {
        ((IExtendedFormat)this).PatternColor = value;
    }

    /// <summary>
    /// Reads the parent record's alignment while IncludeAlignment is off. The setter switches the
    /// flag on before writing, so for a shared format the other alignment values are first copied
    /// from the parent.
    /// </summary>
    public HorizontalAlignType HorizontalAlignment
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeAlignment ? GetParentRecord() : formatRecord;
            return record.HorizontalAlignment;
        }
        set
        {
            if (((IExtendedFormat)this).HorizontalAlignment == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.HorizontalAlignment = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The getter reads this record's indent directly, with no parent fallback.
    /// </summary>
    public int IndentLevel
    {
        get
        {
            return formatRecord.Indent;
        }
        set
        {
            if (((IExtendedFormat)this).IndentLevel == value)
            {
                return;
            }
            // Values above the workbook's MaxIndent throw. The check runs after the equality test,
            // so setting the current value never throws. A nonzero indent clears Rotation; for
            // example, setting 3 on a format rotated 45 leaves rotation 0. The Rotation setter
            // clears Indent the same way.
            if (value > workbook.MaxIndent)
            {
                throw new ArgumentOutOfRangeException();
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.Indent = (byte)value;
            if (value != 0)
            {
                formatRecord.Rotation = 0;
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Writes the record directly without touching IncludeProtection, and always marks the workbook
    /// unsaved.
    /// </summary>
    public bool FormulaHidden
    {
        get
        {
            return formatRecord.FormulaHidden;
        }
        set
        {
            formatRecord.FormulaHidden = value;
            MarkUnsaved();
        }
    }

    public bool Locked
    {
        get
        {
            return formatRecord.Locked;
        }
        set
        {
            // Only a changed value switches IncludeProtection on; for a shared format that first
            // copies the parent's protection values in.
            if (((IExtendedFormat)this).Locked == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeProtection = true;
            formatRecord.Locked = value;
            MarkUnsaved();
        }
    }

    public bool JustifyLast
    {
        get
        {
            return formatRecord.JustifyLast;
        }
        set
        {
            formatRecord.JustifyLast = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// The getter returns the format string for the effective number format index. The setter uses
    /// GetOrAddIndex, which gives the index of the string and adds it to the table if needed. It
    /// then assigns through NumberFormatIndex, whose existence check that index passes.
    /// </summary>
    public string NumberFormat
    {
        get
        {
            return workbook.InnerFormats.GetFormat(((IExtendedFormat)this).NumberFormatIndex).FormatString();
        }
        set
        {
            ((IExtendedFormat)this).NumberFormatIndex = (ushort)workbook.InnerFormats.GetOrAddIndex(value);
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Reads and writes exactly the same value as NumberFormat.
    /// </summary>
    public string NumberFormatLocal
    {
        get
        {
            return NumberFormat;
        }
        set
        {
            ((IExtendedFormat)this).NumberFormat = value;
        }
    }

    /// <summary>
    /// Returns the same format object as GetNumberFormatSettings, looked up from the effective
    /// index.
    /// </summary>
    public INumberFormat NumberFormatSettings
    {
        get
        {
            return workbook.InnerFormats.GetFormat(((IExtendedFormat)this).NumberFormatIndex);
        }
    }

    public bool ShrinkToFit
    {
        get
        {
            return formatRecord.ShrinkToFit;
        }
        set
        {
            if (value == ((IExtendedFormat)this).ShrinkToFit)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.ShrinkToFit = value;
            MarkUnsaved();
        }
    }

    public bool WrapText
    {
        get
        {
            return formatRecord.WrapText;
        }
        set
        {
            if (((IExtendedFormat)this).WrapText == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.WrapText = value;
            MarkUnsaved();
        }
    }

    public VerticalAlignType VerticalAlignment
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeAlignment ? GetParentRecord() : formatRecord;
            return record.VerticalAlignment;
        }
        set
        {
            if (((IExtendedFormat)this).VerticalAlignment == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.VerticalAlignment = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Each group's include flag is stored in one of two ways, depending on sharing.
    /// </summary>
    public bool IncludeAlignment
    {
        get
        {
            bool used = formatRecord.AlignmentUsed;
            // For a format that is not shared, the used bit is stored inverted. For example,
            // AlignmentUsed false reads as IncludeAlignment true, and setting true writes false.
            if (!IsExtendedFormatShared())
            {
                return !used;
            }
            return used;
        }
        set
        {
            if (!IsExtendedFormatShared())
            {
                formatRecord.AlignmentUsed = !value;
                MarkUnsaved();
                return;
            }
            // For a shared format, switching the flag on outside loading copies the parent's
            // alignment in first. The values the getters reported through the parent therefore
            // stay the same once they read this record. While loading, the record's own values are
            // kept as read.
            if (((IExtendedFormat)this).IncludeAlignment == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                ExtendedFormatRecord parent = GetParentRecord();
                formatRecord.CopyAlignmentFrom(parent);
            }
            formatRecord.AlignmentUsed = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same scheme as IncludeAlignment. Switching it on copies the parent's border styles and its
    /// five border colour values into this format.
    /// </summary>
    public bool IncludeBorder
    {
        get
        {
            bool used = formatRecord.BorderUsed;
            if (!IsExtendedFormatShared())
            {
                return !used;
            }
            return used;
        }
        set
        {
            if (!IsExtendedFormatShared())
            {
                formatRecord.BorderUsed = !value;
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeBorder == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                ExtendedFormat2 parent = GetParentFormat();
                CopyBordersFrom(parent);
            }
            formatRecord.BorderUsed = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same scheme as IncludeAlignment. Switching it on copies only the parent's font index.
    /// </summary>
    public bool IncludeFont
    {
        get
        {
            bool used = formatRecord.FontUsed;
            if (!IsExtendedFormatShared())
            {
                return !used;
            }
            return used;
        }
        set
        {
            if (!IsExtendedFormatShared())
            {
                formatRecord.FontUsed = !value;
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeFont == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                formatRecord.FontIndex = GetParentRecord().FontIndex;
            }
            formatRecord.FontUsed = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same scheme as IncludeAlignment. Switching it on copies only the parent's number format
    /// index.
    /// </summary>
    public bool IncludeNumberFormat
    {
        get
        {
            bool used = formatRecord.NumberFormatUsed;
            if (!IsExtendedFormatShared())
            {
                return !used;
            }
            return used;
        }
        set
        {
            if (!IsExtendedFormatShared())
            {
                formatRecord.NumberFormatUsed = !value;
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeNumberFormat == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                formatRecord.FormatIndex = GetParentRecord().FormatIndex;
            }
            formatRecord.NumberFormatUsed = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same scheme as IncludeAlignment. Switching it on copies the parent's pattern fields and its
    /// foreground and background colour values.
    /// </summary>
    public bool IncludePatterns
    {
        get
        {
            bool used = formatRecord.PatternsUsed;
            if (!IsExtendedFormatShared())
            {
                return !used;
            }
            return used;
        }
        set
        {
            if (!IsExtendedFormatShared())
            {
                formatRecord.PatternsUsed = !value;
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludePatterns == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                ExtendedFormat2 parent = GetParentFormat();
                CopyPatternsFrom(parent);
            }
            formatRecord.PatternsUsed = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Same scheme as IncludeAlignment. Switching it on copies the parent's protection fields.
    /// </summary>
    public bool IncludeProtection
    {
        get
        {
            bool used = formatRecord.ProtectionUsed;
            if (!IsExtendedFormatShared())
            {
                return !used;
            }
            return used;
        }
        set
        {
            if (!IsExtendedFormatShared())
            {
                formatRecord.ProtectionUsed = !value;
                MarkUnsaved();
                return;
            }
            if (((IExtendedFormat)this).IncludeProtection == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                ExtendedFormatRecord parent = GetParentRecord();
                formatRecord.CopyProtectionFrom(parent);
            }
            formatRecord.ProtectionUsed = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Looked up in the workbook's font list on every read, so it follows IncludeFont and any later
    /// change of the font index.
    /// </summary>
    public virtual IFont Font
    {
        get
        {
            return workbook.InnerFonts[GetFormatIndex()];
        }
    }

    /// <summary>
    /// A new collection object is built around this format on every read.
    /// </summary>
    public IBorders Borders
    {
        get
        {
            return new XlsBordersCollection(ReservedHandle, (object)workbook, (IInternalAddtionalFormat)this);
        }
    }

    /// <summary>
    /// Maps to the record's QuotePrefix. The setter leaves every include flag alone.
    /// </summary>
    public bool IsFirstSymbolApostrophe
    {
        get
        {
            return formatRecord.QuotePrefix;
        }
        set
        {
            formatRecord.QuotePrefix = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Reads the background colour object, taken from the parent when patterns are not included,
    /// and resolves it to a known colour against the workbook.
    /// </summary>
    public ExcelColors PatternKnownColor
    {
        get
        {
            return GetBackgroundOColor().ResolveKnownColor(workbook);
        }
        set
        {
            // IncludePatterns is switched on before the colour is set, so GetBackgroundOColor
            // returns this format's own object rather than the parent's. OR-ing 1 into FillPattern
            // turns a pattern of 0 into 1.
            if (value == ((IExtendedFormat)this).PatternKnownColor)
            {
                return;
            }
            ((IExtendedFormat)this).IncludePatterns = true;
            GetBackgroundOColor().SetKnownColor(value);
            ExtendedFormatRecord record = formatRecord;
            record.FillPattern = (ushort)(record.FillPattern | 1);
            MarkUnsaved();
        }
    }

    public Color PatternColor
    {
        get
        {
            return GetBackgroundOColor().ToDrawingColor(workbook);
        }
        // There is no equality check here: every write switches IncludePatterns on and marks the
        // workbook unsaved. The fill pattern is raised only when it is 0.
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetBackgroundOColor().ApplyDrawingColorToBook(value, workbook);
            if (formatRecord.FillPattern == 0)
            {
                ExtendedFormatRecord record = formatRecord;
                record.FillPattern = (ushort)(record.FillPattern | 1);
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Picks this format's background object or, while patterns are not included, the parent's.
    /// Writing through that parent's object changes the parent.
    /// </summary>
    public OColor GetBackgroundOColor()
    {
        ExtendedFormat2 format = !((IExtendedFormat)this).IncludePatterns ? GetParentFormat() : this;
        return format.GetBackgroundColorValue();
    }

    /// <summary>
    /// Foreground counterpart of PatternKnownColor, resolved through GetForegroundOColor.
    /// </summary>
    public ExcelColors KnownColor
    {
        get
        {
            return GetForegroundOColor().ResolveKnownColor(workbook);
        }
        set
        {
            if (value == ((IExtendedFormat)this).KnownColor)
            {
                return;
            }
            ((IExtendedFormat)this).IncludePatterns = true;
            // IncludePatterns was switched on above, so this writes to this format's own
            // foreground object. A zero pattern then becomes 1.
            GetForegroundOColor().ApplyKnownColorToBook(value, true, workbook);
            if (formatRecord.FillPattern == 0)
            {
                formatRecord.FillPattern = 1;
            }
            MarkUnsaved();
        }
    }

    public Color Color
    {
        get
        {
            return GetForegroundOColor().ToDrawingColor(workbook);
        }
        set
        {
            ((IExtendedFormat)this).IncludePatterns = true;
            GetForegroundOColor().ApplyDrawingColorToBook(value, workbook);
            if (formatRecord.FillPattern == 0)
            {
                formatRecord.FillPattern = 1;
            }
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Picks this format's foreground object or, while patterns are not included, the parent's.
    /// </summary>
    public OColor GetForegroundOColor()
    {
        ExtendedFormat2 format = !((IExtendedFormat)this).IncludePatterns ? GetParentFormat() : this;
        return format.GetForegroundColorValue();
    }

    /// <summary>
    /// A format that is not shared never counts as modified. A shared one counts as modified as
    /// soon as any of the six groups is included.
    /// </summary>
    public bool IsModified
    {
        get
        {
            if (!IsExtendedFormatShared())
            {
                return false;
            }
            IExtendedFormat format = this;
            return format.IncludeAlignment || format.IncludeBorder || format.IncludeFont
                || format.IncludeNumberFormat || format.IncludePatterns || format.IncludeProtection;
        }
    }

    public ReadingOrderType ReadingOrder
    {
        get
        {
            return (ReadingOrderType)formatRecord.ReadingOrder;
        }
        // Stores the enum as a ushort in the record without touching IncludeAlignment.
        set
        {
            formatRecord.ReadingOrder = (ushort)value;
            MarkUnsaved();
        }
    }

    public int Rotation
    {
        get
        {
            return formatRecord.Rotation;
        }
        set
        {
            // Only a changed value switches IncludeAlignment on. A nonzero rotation clears Indent,
            // mirroring the IndentLevel setter.
            if (value == ((IExtendedFormat)this).Rotation)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeAlignment = true;
            formatRecord.Rotation = (ushort)value;
            if (value != 0)
            {
                formatRecord.Indent = 0;
            }
            MarkUnsaved();
        }
    }

    internal ExtendedFormatRecord.TXFType GetXfType()
    {
        return formatRecord.XfType;
    }

    internal void SetXfType(ExtendedFormatRecord.TXFType value)
    {
        formatRecord.XfType = value;
        MarkUnsaved();
    }

    internal IGradient GetFillGradient()
    {
        return fillGradient;
    }

    /// <summary>
    /// A value that is not an XlsShapeFill throws on the cast; null is stored as null.
    /// </summary>
    internal void SetFillGradient(IGradient value)
    {
        fillGradient = (XlsShapeFill)value;
    }

    internal int GetExtendedIndex()
    {
        return extendedIndex;
    }

    internal void SetExtendedIndex(int value)
    {
        extendedIndex = value;
    }

    internal ExtendedFormatRecord GetFormatRecord()
    {
        return formatRecord;
    }

    /// <summary>
    /// Unlike AttachFormatRecord, this does not rebuild the colour objects or the extended index.
    /// The existing handlers write into whichever record the field now holds.
    /// </summary>
    internal void SetFormatRecord(ExtendedFormatRecord value)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        formatRecord = value;
    }

    /// <summary>
    /// The parent index. It equals the workbook's MaxXFCount for a format that has no parent.
    /// </summary>
    internal int GetRecordXfIndex()
    {
        return formatRecord.ParentIndex;
    }

    internal void SetRecordXfIndex(int value)
    {
        formatRecord.ParentIndex = (ushort)value;
    }

    public XlsWorkbook Workbook
    {
        get
        {
            return workbook;
        }
    }

    protected internal XfRecordCollection GetExtFormats()
    {
        return workbook.InnerExtFormats;
    }

    /// <summary>
    /// Each border colour comes from the parent while IncludeBorder is off, otherwise from this
    /// format.
    /// </summary>
    public OColor BottomBorderColor
    {
        get
        {
            ExtendedFormat2 format = !((IExtendedFormat)this).IncludeBorder ? GetParentFormat() : this;
            return format.GetBottomBorderColorValue();
        }
    }

    public OColor TopBorderColor
    {
        get
        {
            ExtendedFormat2 format = !((IExtendedFormat)this).IncludeBorder ? GetParentFormat() : this;
            return format.GetTopBorderColorValue();
        }
    }

    public OColor LeftBorderColor
    {
        get
        {
            ExtendedFormat2 format = !((IExtendedFormat)this).IncludeBorder ? GetParentFormat() : this;
            return format.GetLeftBorderColorValue();
        }
    }

    public OColor RightBorderColor
    {
        get
        {
            ExtendedFormat2 format = !((IExtendedFormat)this).IncludeBorder ? GetParentFormat() : this;
            return format.GetRightBorderColorValue();
        }
    }

    public OColor DiagonalBorderColor
    {
        get
        {
            ExtendedFormat2 format = !((IExtendedFormat)this).IncludeBorder ? GetParentFormat() : this;
            return format.GetDiagonalBorderColorValue();
        }
    }

    public LineStyleType LeftBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return record.LeftBorderStyle;
        }
        // IncludeBorder is switched on first, so a shared format copies the parent's borders
        // before PrepareBorders runs and this style is overwritten. NotifyChanged on the matching
        // colour object follows the style change.
        set
        {
            if (((IInternalAddtionalFormat)this).LeftBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.LeftBorderStyle = value;
            ((IInternalAddtionalFormat)this).LeftBorderColor.NotifyChanged();
            MarkUnsaved();
        }
    }

    public LineStyleType RightBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return record.RightBorderStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).RightBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.RightBorderStyle = value;
            ((IInternalAddtionalFormat)this).RightBorderColor.NotifyChanged();
            MarkUnsaved();
        }
    }

    public LineStyleType TopBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return record.TopBorderStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).TopBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.TopBorderStyle = value;
            ((IInternalAddtionalFormat)this).TopBorderColor.NotifyChanged();
            MarkUnsaved();
        }
    }

    public LineStyleType BottomBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return record.BottomBorderStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).BottomBorderLineStyle == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.PrepareBorders(workbook);
            formatRecord.BottomBorderStyle = value;
            ((IInternalAddtionalFormat)this).BottomBorderColor.NotifyChanged();
            MarkUnsaved();
        }
    }

    /// <summary>
    /// Up and down share the single DiagonalLineStyle field. Both getters return the same value,
    /// and setting one changes the style of both.
    /// </summary>
    public LineStyleType DiagonalUpBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return (LineStyleType)record.DiagonalLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalUpBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalLineStyle = (ushort)value;
                ((IInternalAddtionalFormat)this).DiagonalBorderColor.NotifyChanged();
                MarkUnsaved();
            }
            // Setting a style always makes the up diagonal visible, even when the style was
            // unchanged. The down diagonal's visibility is not touched.
            if (!formatRecord.DiagonalUpVisible)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalUpVisible = true;
                MarkUnsaved();
            }
        }
    }

    public LineStyleType DiagonalDownBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return (LineStyleType)record.DiagonalLineStyle;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalDownBorderLineStyle != value)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalLineStyle = (ushort)value;
                ((IInternalAddtionalFormat)this).DiagonalBorderColor.NotifyChanged();
                MarkUnsaved();
            }
            // Mirror of the up case: the down diagonal becomes visible, and the up one is left as
            // it is.
            if (!formatRecord.DiagonalDownVisible)
            {
                ((IExtendedFormat)this).IncludeBorder = true;
                formatRecord.DiagonalDownVisible = true;
                MarkUnsaved();
            }
        }
    }

    /// <summary>
    /// Visibility of each diagonal is stored separately, read from the parent while IncludeBorder
    /// is off.
    /// </summary>
    public bool DiagonalUpVisible
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return record.DiagonalUpVisible;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalUpVisible == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.DiagonalUpVisible = value;
            MarkUnsaved();
        }
    }

    public bool DiagonalDownVisible
    {
        get
        {
            ExtendedFormatRecord record = !((IExtendedFormat)this).IncludeBorder ? GetParentRecord() : formatRecord;
            return record.DiagonalDownVisible;
        }
        set
        {
            if (((IInternalAddtionalFormat)this).DiagonalDownVisible == value)
            {
                return;
            }
            ((IExtendedFormat)this).IncludeBorder = true;
            formatRecord.DiagonalDownVisible = value;
            MarkUnsaved();
        }
    }

    /// <summary>
    /// A format is shared, meaning it inherits from the format at its parent index, unless it is a
    /// style record that does not use a parent style, or its parent index equals MaxXFCount. For
    /// example, with MaxXFCount 4095 a parent index of 15 is shared, while 4095 is not.
    /// </summary>
    public bool IsExtendedFormatShared()
    {
        if (isStyleRecord && !formatRecord.IsParentStyleUsed)
        {
            return false;
        }
        return GetRecordXfIndex() != workbook.MaxXFCount;
    }

    public bool IsPatternNone()
    {
        return ((IExtendedFormat)this).KnownColor == ExcelColors.None;
    }

    public bool IsPatternBlackCustom()
    {
        return ((IExtendedFormat)this).PatternKnownColor == ExcelColors.BlackCustom;
    }

    /// <summary>
    /// A format that is not shared returns its own record, so every fallback then reads this
    /// record. The parent index is looked up on each call, and the cast throws if that entry is not
    /// an ExtendedFormat2.
    /// </summary>
    private ExtendedFormatRecord GetParentRecord()
    {
        if (IsExtendedFormatShared())
        {
            return ((ExtendedFormat2)workbook.GetExtFormat(GetRecordXfIndex())).GetFormatRecord();
        }
        return formatRecord;
    }

    /// <summary>
    /// Same choice as GetParentRecord, but returns the whole format so its colour objects can be
    /// reached.
    /// </summary>
    private ExtendedFormat2 GetParentFormat()
    {
        if (!IsExtendedFormatShared())
        {
            return this;
        }
        return (ExtendedFormat2)workbook.GetExtFormat(GetRecordXfIndex());
    }

    public CellNumberFormat GetNumberFormatSettings()
    {
        int index = ((IExtendedFormat)this).NumberFormatIndex;
        return workbook.InnerFormats.GetFormat(index);
    }

    /// <summary>
    /// These accessors read this format's own colour fields with no fallback. The public getters
    /// decide which format to call them on.
    /// </summary>
    protected OColor GetForegroundColorValue()
    {
        return foregroundColor;
    }

    protected OColor GetBackgroundColorValue()
    {
        return backgroundColor;
    }

    protected OColor GetTopBorderColorValue()
    {
        return topBorderColor;
    }

    protected OColor GetBottomBorderColorValue()
    {
        return bottomBorderColor;
    }

    protected OColor GetLeftBorderColorValue()
    {
        return leftBorderColor;
    }

    protected OColor GetRightBorderColorValue()
    {
        return rightBorderColor;
    }

    protected OColor GetDiagonalBorderColorValue()
    {
        return diagonalBorderColor;
    }

    /// <summary>
    /// While the inherited initializing flag is set, changes leave the workbook's saved flag alone.
    /// </summary>
    internal void MarkUnsaved()
    {
        if (!initializing)
        {
            workbook.Saved = false;
        }
    }

    /// <summary>
    /// Copies in the opposite direction to the name: the argument receives this workbook and a copy
    /// of this record's contents. Its colour objects are not rebuilt.
    /// </summary>
    public void CopyStyleFrom(ExtendedFormat2 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException();
        }
        format.workbook = workbook;
        format.formatRecord.CopyFrom(formatRecord);
    }

    public ExtendedFormat2 GetOwnFormat()
    {
        return GetOrCreateFormat(true);
    }

    /// <summary>
    /// A format that is not a cell format is returned as it is. A cell format is copied by the
    /// workbook, turned into a style format that points back to this format's index, and, when
    /// register is true, copied once more through CopyExtFormat.
    /// </summary>
    internal ExtendedFormat2 GetOrCreateFormat(bool register)
    {
        ExtendedFormat2 format = this;
        if (format.GetFormatRecord().XfType == ExtendedFormatRecord.TXFType.XF_CELL)
        {
            format = workbook.CopyExtFormat((IExtendedFormat)format);
            format.GetFormatRecord().XfType = ExtendedFormatRecord.TXFType.XF_STYLE;
            format.SetRecordXfIndex(GetExtendedIndex());
            if (register)
            {
                format = workbook.CopyExtFormat(format);
            }
        }
        return format;
    }

    internal ExtendedFormat2 MergeFormat(ExtendedFormat2 format)
    {
        // Only a cell format is merged. For any other type, GetOwnFormat returns this format
        // itself, and that is returned unchanged.
        ExtendedFormatRecord.TXFType xfType = GetXfType();
        ExtendedFormat2 result = GetOwnFormat();
        if (xfType != ExtendedFormatRecord.TXFType.XF_CELL)
        {
            return result;
        }
        // Each group this format does not include is copied from the argument into a clone, with
        // the argument left unchanged. For example, a cell format that includes only its font
        // receives the other five groups from the argument and keeps its own font.
        ExtendedFormat2 copy = (ExtendedFormat2)result.CloneSelf();
        bool changed = false;
        if (!((IExtendedFormat)this).IncludeAlignment)
        {
            CopyAlignment(format, copy, false);
            ((IExtendedFormat)copy).IncludeAlignment = true;
            changed = true;
        }
        if (!((IExtendedFormat)this).IncludeBorder)
        {
            CopyBorders(format, copy, false);
            ((IExtendedFormat)copy).IncludeBorder = true;
            changed = true;
        }
        if (!((IExtendedFormat)this).IncludeFont)
        {
            CopyFont(format, copy, false);
            ((IExtendedFormat)copy).IncludeFont = true;
            changed = true;
        }
        if (!((IExtendedFormat)this).IncludeNumberFormat)
        {
            CopyNumberFormat(format, copy, false);
            ((IExtendedFormat)copy).IncludeNumberFormat = true;
            changed = true;
        }
        if (!((IExtendedFormat)this).IncludePatterns)
        {
            CopyPatterns(format, copy, false);
            ((IExtendedFormat)copy).IncludePatterns = true;
            changed = true;
        }
        if (!((IExtendedFormat)this).IncludeProtection)
        {
            CopyProtection(format, copy, false);
            ((IExtendedFormat)copy).IncludeProtection = true;
            changed = true;
        }
        if (changed)
        {
            // The clone is attached only when at least one group was copied, and the format
            // AttachItem returns becomes the result.
            result = workbook.InnerExtFormats.AttachItem(copy);
        }
        return result;
    }

    /// <summary>
    /// Writes the parent's values for every group whose include flag is off into this record, so
    /// the record holds the effective values while the flags stay as they are. Borders and patterns
    /// also copy the colour values.
    /// </summary>
    internal void ApplyRecordValues()
    {
        ExtendedFormatRecord parent = GetParentRecord();
        if (!((IExtendedFormat)this).IncludeAlignment)
        {
            formatRecord.CopyAlignmentFrom(parent);
        }
        if (!((IExtendedFormat)this).IncludeBorder)
        {
            CopyBordersFrom(GetParentFormat());
        }
        if (!((IExtendedFormat)this).IncludeFont)
        {
            formatRecord.FontIndex = parent.FontIndex;
        }
        if (!((IExtendedFormat)this).IncludeNumberFormat)
        {
            formatRecord.FormatIndex = parent.FormatIndex;
        }
        if (!((IExtendedFormat)this).IncludePatterns)
        {
            CopyPatternsFrom(GetParentFormat());
        }
        if (!((IExtendedFormat)this).IncludeProtection)
        {
            formatRecord.CopyProtectionFrom(parent);
        }
    }

    /// <summary>
    /// Called when IncludeBorder is switched on and by ApplyRecordValues. It copies the border part
    /// of the record and the values of the five border colour objects, not the objects themselves.
    /// </summary>
    private void CopyBordersFrom(ExtendedFormat2 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException();
        }
        formatRecord.CopyBordersFrom(format.formatRecord);
        topBorderColor.CopyFrom(format.topBorderColor, false);
        bottomBorderColor.CopyFrom(format.bottomBorderColor, false);
        leftBorderColor.CopyFrom(format.leftBorderColor, false);
        rightBorderColor.CopyFrom(format.rightBorderColor, false);
        diagonalBorderColor.CopyFrom(format.diagonalBorderColor, false);
    }

    private void CopyPatternsFrom(ExtendedFormat2 format)
    {
        if (format == null)
        {
            throw new ArgumentNullException();
        }
        formatRecord.CopyPatternsFrom(format.formatRecord);
        // During loading, AttachFormatRecord may skip creating the colour objects, so while they
        // are still null only the record part is copied.
        if (foregroundColor == null && workbook.Loading)
        {
            return;
        }
        foregroundColor.CopyFrom(format.foregroundColor, false);
        backgroundColor.CopyFrom(format.backgroundColor, false);
    }

    /// <summary>
    /// Both calls return at once. No batching state is kept, so each setter still marks the
    /// workbook unsaved on its own.
    /// </summary>
    public void BeginUpdate()
    {
    }

    public void EndUpdate()
    {
    }

    /// <summary>
    /// The workbook must be found first, because attaching checks the font count and reads the
    /// extended-format count. The fresh record comes from the record factory.
    /// </summary>
    internal ExtendedFormat2(IApplicationContext application, object parent) : base(application, parent)
    {
        InitializeWorkbook();
        formatRecord = (ExtendedFormatRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
        AttachFormatRecord(formatRecord);
    }

    /// <summary>
    /// Parse with a reader does nothing, so this format keeps the fresh record from the chained
    /// constructor.
    /// </summary>
    private ExtendedFormat2(IApplicationContext application, object parent, BiffRecordReader2 reader) : this(application, parent)
    {
        Parse(reader);
    }

    /// <summary>
    /// The chained constructor attaches a fresh record, which Parse then replaces with the one at
    /// index, setting the extended index again from the same count.
    /// </summary>
    internal ExtendedFormat2(IApplicationContext application, object parent, BiffRecordRaw[] records, int index) : this(application, parent)
    {
        Parse(records, index);
    }

    internal ExtendedFormat2(IApplicationContext application, object parent, List<BiffRecordRaw> records, int index) : this(application, parent)
    {
        Parse(records, index);
    }

    /// <summary>
    /// Passes true, so the colour objects are always built from the given record.
    /// </summary>
    internal ExtendedFormat2(IApplicationContext application, object parent, ExtendedFormatRecord record) : this(application, parent, record, true)
    {
    }

    /// <summary>
    /// With initializeColors false, loading may leave the colour objects null; SyncColorsToRecord
    /// then creates them.
    /// </summary>
    internal ExtendedFormat2(IApplicationContext application, object parent, ExtendedFormatRecord record, bool initializeColors) : base(application, parent)
    {
        InitializeWorkbook();
        AttachFormatRecord(record, initializeColors);
    }

    private void InitializeWorkbook()
    {
        // Throws ArgumentNullException when no XlsWorkbook is found among the parents.
        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
        {
            throw new ArgumentNullException();
        }
    }

    internal void Parse(BiffRecordReader2 reader)
    {
    }

    /// <summary>
    /// Valid indices run from 0 to Count - 1, so an empty list always throws. An entry that is not
    /// an ExtendedFormatRecord throws on the cast.
    /// </summary>
    internal void Parse(IList<BiffRecordRaw> records, int index)
    {
        if (records == null)
        {
            throw new ArgumentNullException();
        }
        if (index < 0 || index > records.Count - 1)
        {
            throw new ArgumentOutOfRangeException();
        }
        AttachFormatRecord((ExtendedFormatRecord)records[index]);
    }

    internal void AttachFormatRecord(ExtendedFormatRecord record)
    {
        AttachFormatRecord(record, true);
    }

    [CLSCompliant(false)]
    protected void AttachFormatRecord(ExtendedFormatRecord record, bool initializeColors)
    {
        formatRecord = record;
        // A font index larger than the workbook's font count throws ApplicationException before
        // anything else is set.
        if (formatRecord.FontIndex > workbook.InnerFonts.Count)
        {
            throw new ApplicationException();
        }
        // The index is taken before this format is added anywhere, so it is the position the next
        // appended format would get.
        SetExtendedIndex((ushort)workbook.InnerExtFormats.Count);
        // Colour objects are created unless all of these hold: the caller passed false, the
        // workbook is loading, the version is 97 to 2003, patterns are not included and the format
        // is shared. SyncColorsToRecord creates them when called under the same version, pattern
        // and sharing conditions.
        if (initializeColors || !workbook.Loading || workbook.Version != ExcelVersion.Version97to2003
            || ((IExtendedFormat)this).IncludePatterns || !IsExtendedFormatShared())
        {
            InitializeOColors();
        }
    }

    internal void SyncColorsToRecord()
    {
        ExtendedFormat2 parent = GetParentFormat();
        // Outside the case where AttachFormatRecord may have skipped the colours, this returns
        // without rebuilding them. The parent's colour objects must already exist, because the
        // comparison below resolves them.
        if (workbook.Version != ExcelVersion.Version97to2003 || ((IExtendedFormat)this).IncludePatterns || !IsExtendedFormatShared())
        {
            return;
        }
        // If the record's own colour indices differ from the parent's resolved colours, the format
        // really has its own pattern colours. For example, a parent resolving to 10 and 64 against
        // a record holding 12 and 64 differs on the first test.
        if ((ushort)parent.GetPatternKnownColor() != formatRecord.ForegroundColorIndex
            || (ushort)parent.GetKnownColorValue() != formatRecord.BackgroundColorIndex)
        {
            // Switching IncludePatterns on copies the parent's pattern fields over the record, so
            // the record's two colour indices are saved here and put back afterwards.
            ushort background = formatRecord.BackgroundColorIndex;
            ushort foreground = formatRecord.ForegroundColorIndex;
            ((IExtendedFormat)this).IncludePatterns = true;
            formatRecord.BackgroundColorIndex = background;
            formatRecord.ForegroundColorIndex = foreground;
        }
        // The colour objects are then built from the record's indices, which are this format's
        // own.
        InitializeOColors();
    }

    /// <summary>
    /// Replaces all seven colour objects with new ones built from the record's current indices and
    /// hooks each handler. Objects replaced here keep their old handlers.
    /// </summary>
    protected void InitializeOColors()
    {
        foregroundColor = new OColor((ExcelColors)formatRecord.ForegroundColorIndex);
        foregroundColor.AfterChange += new OColor.ColorChangeHandler(OnForegroundColorChanged);
        backgroundColor = new OColor((ExcelColors)formatRecord.BackgroundColorIndex);
        backgroundColor.AfterChange += new OColor.ColorChangeHandler(OnBackgroundColorChanged);
        topBorderColor = new OColor((ExcelColors)formatRecord.TopBorderColorIndex);
        topBorderColor.AfterChange += new OColor.ColorChangeHandler(OnTopBorderColorChanged);
        bottomBorderColor = new OColor((ExcelColors)formatRecord.BottomBorderColorIndex);
        bottomBorderColor.AfterChange += new OColor.ColorChangeHandler(OnBottomBorderColorChanged);
        leftBorderColor = new OColor((ExcelColors)formatRecord.LeftBorderColorIndex);
        leftBorderColor.AfterChange += new OColor.ColorChangeHandler(OnLeftBorderColorChanged);
        rightBorderColor = new OColor((ExcelColors)formatRecord.RightBorderColorIndex);
        rightBorderColor.AfterChange += new OColor.ColorChangeHandler(OnRightBorderColorChanged);
        diagonalBorderColor = new OColor((ExcelColors)formatRecord.DiagonalBorderColorIndex);
        diagonalBorderColor.AfterChange += new OColor.ColorChangeHandler(OnDiagonalBorderColorChanged);
    }

    /// <summary>
    /// Each handler stores the changed object's known-colour resolution in the matching record
    /// index, for example 10 for a colour resolving to 10.
    /// </summary>
    private void OnForegroundColorChanged()
    {
        formatRecord.ForegroundColorIndex = (ushort)foregroundColor.ResolveKnownColor(workbook);
    }

    private void OnBackgroundColorChanged()
    {
        formatRecord.BackgroundColorIndex = (ushort)backgroundColor.ResolveKnownColor(workbook);
    }

    private void OnTopBorderColorChanged()
    {
        formatRecord.TopBorderColorIndex = (ushort)topBorderColor.ResolveKnownColor(workbook);
    }

    private void OnBottomBorderColorChanged()
    {
        formatRecord.BottomBorderColorIndex = (ushort)bottomBorderColor.ResolveKnownColor(workbook);
    }

    private void OnLeftBorderColorChanged()
    {
        formatRecord.LeftBorderColorIndex = (ushort)leftBorderColor.ResolveKnownColor(workbook);
    }

    private void OnRightBorderColorChanged()
    {
        formatRecord.RightBorderColorIndex = (ushort)rightBorderColor.ResolveKnownColor(workbook);
    }

    private void OnDiagonalBorderColorChanged()
    {
        formatRecord.DiagonalBorderColorIndex = (ushort)diagonalBorderColor.ResolveKnownColor(workbook);
    }

    /// <summary>
    /// Writes a clone, so the live record keeps its stored indices. The clone takes the effective
    /// colours, which come from the parent's objects when patterns are not included.
    /// WriteRecordFields then fills the unused groups.
    /// </summary>
    public void Serialize(RecordArrayList records)
    {
        ExtendedFormatRecord record = (ExtendedFormatRecord)formatRecord.Clone();
        record.ForegroundColorIndex = (ushort)((IExtendedFormat)this).KnownColor;
        record.BackgroundColorIndex = (ushort)((IExtendedFormat)this).PatternKnownColor;
        WriteRecordFields(record);
        records.Add(record);
    }

    protected void WriteRecordFields(ExtendedFormatRecord record)
    {
        // The workbook's format 0 is the source for every group the record does not use.
        ExtendedFormat2 defaultFormat = (ExtendedFormat2)workbook.GetExtFormat(0);
        ExtendedFormatRecord defaultRecord = defaultFormat.formatRecord;
        // The record is left as it is when the parent index is nonzero and the format is either
        // shared or at position 0 to 20. For example, position 30, shared, with parent 5 returns
        // at once, while position 30 with parent 0 is filled.
        if (GetRecordXfIndex() != 0 && (IsExtendedFormatShared() || extendedIndex <= 20))
        {
            return;
        }
        // These tests read the record's raw used bits, not the include properties, which invert
        // them for formats that are not shared.
        if (!record.AlignmentUsed)
        {
            record.CopyAlignmentFrom(defaultRecord);
        }
        if (!record.BorderUsed)
        {
            record.CopyBordersFrom(defaultRecord);
        }
        if (!record.ProtectionUsed)
        {
            record.CopyProtectionFrom(defaultRecord);
        }
        if (!record.FontUsed)
        {
            record.FontIndex = defaultRecord.FontIndex;
        }
        if (!record.NumberFormatUsed)
        {
            record.FormatIndex = defaultRecord.FormatIndex;
        }
        if (!record.PatternsUsed)
        {
            record.CopyPatternsFrom(defaultRecord);
        }
    }

    public int CompareTo(object obj)
    {
        // Anything that is not an ExtendedFormat2, null included, throws ArgumentException.
        if (!(obj is ExtendedFormat2))
        {
            throw new ArgumentException();
        }
        ExtendedFormat2 format = (ExtendedFormat2)obj;
        return CompareTo(format);
    }

    public int CompareTo(ExtendedFormat2 format)
    {
        // Both live records are first filled from format 0 through WriteRecordFields, so comparing
        // changes them. The raw bytes are then ordered lexicographically. For example, [1,2]
        // against [1,3] gives -1, and [1,2] against [1,2,0] gives -1 by length.
        WriteRecordFields(formatRecord);
        format.WriteRecordFields(format.formatRecord);
        byte[] data = formatRecord.Data;
        byte[] otherData = format.formatRecord.Data;
        int length = Math.Min(data.Length, otherData.Length);
        for (int i = 0; i < length; i++)
        {
            int result = data[i].CompareTo(otherData[i]);
            if (result != 0)
            {
                return result;
            }
        }
        return data.Length - otherData.Length;
    }

    /// <summary>
    /// Returns only 0 or 1, so it tests equality rather than order. The gradients are compared
    /// first, and a missing gradient matches only another missing one.
    /// </summary>
    public int CompareFormats(ExtendedFormat2 format)
    {
        int result;
        if (fillGradient != null)
        {
            result = fillGradient.CompareTo(format.GetFillGradient());
        }
        else
        {
            result = format.GetFillGradient() == null ? 0 : 1;
        }
        if (result == 0)
        {
            // Foreground and background are compared as objects with ==.
            result = (foregroundColor == format.foregroundColor && backgroundColor == format.backgroundColor) ? 0 : 1;
        }
        if (result != 0)
        {
            return 1;
        }
        // Reached only when the gradients and colours matched; the record comparison then decides.
        if (formatRecord.CompareTo(format.formatRecord) == 0)
        {
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Combines the record's hash with the gradient's hash by XOR when a gradient is set.
    /// </summary>
    public override int GetHashCode()
    {
        if (fillGradient == null)
        {
            return formatRecord.GetHashCode();
        }
        return formatRecord.GetHashCode() ^ fillGradient.GetHashCode();
    }

    /// <summary>
    /// Any object that is not an ExtendedFormat2 is unequal; otherwise CompareFormats decides.
    /// </summary>
    public override bool Equals(object obj)
    {
        ExtendedFormat2 format = obj as ExtendedFormat2;
        if (format == null)
        {
            return false;
        }
        return CompareFormats(format) == 0;
    }

    /// <summary>
    /// Copies all six groups in a fixed order. With clearSource true, each group's include flag is
    /// switched off on the source after that group is copied.
    /// </summary>
    public static void CopyFormatState(ExtendedFormat2 source, ExtendedFormat2 target, bool clearSource)
    {
        CopyAlignment(source, target, clearSource);
        CopyBorders(source, target, clearSource);
        CopyFont(source, target, clearSource);
        CopyNumberFormat(source, target, clearSource);
        CopyPatterns(source, target, clearSource);
        CopyProtection(source, target, clearSource);
    }

    private static void CopyAlignment(ExtendedFormat2 source, ExtendedFormat2 target, bool clearSource)
    {
        IExtendedFormat from = source;
        IExtendedFormat to = target;
        // These writes go through the target's setters, so every changed value switches on the
        // target's IncludeAlignment. Rotation is written after IndentLevel, so a nonzero source
        // rotation leaves the target's indent at 0.
        to.VerticalAlignment = from.VerticalAlignment;
        to.HorizontalAlignment = from.HorizontalAlignment;
        to.WrapText = from.WrapText;
        to.IndentLevel = from.IndentLevel;
        to.Rotation = from.Rotation;
        to.ReadingOrder = from.ReadingOrder;
        if (clearSource)
        {
            from.IncludeAlignment = false;
        }
    }

    private static void CopyBorders(ExtendedFormat2 source, ExtendedFormat2 target, bool clearSource)
    {
        IInternalAddtionalFormat from = source;
        IInternalAddtionalFormat to = target;
        // The styles and diagonal fields are read from and written to the raw records, bypassing
        // parent fallback and the target's setters. The colours below go through the interface,
        // which does fall back to the parent.
        target.GetFormatRecord().BottomBorderStyle = source.GetFormatRecord().BottomBorderStyle;
        target.GetFormatRecord().LeftBorderStyle = source.GetFormatRecord().LeftBorderStyle;
        target.GetFormatRecord().RightBorderStyle = source.GetFormatRecord().RightBorderStyle;
        target.GetFormatRecord().TopBorderStyle = source.GetFormatRecord().TopBorderStyle;
        target.GetFormatRecord().DiagonalUpVisible = source.GetFormatRecord().DiagonalUpVisible;
        target.GetFormatRecord().DiagonalDownVisible = source.GetFormatRecord().DiagonalDownVisible;
        target.GetFormatRecord().DiagonalLineStyle = source.GetFormatRecord().DiagonalLineStyle;
        to.TopBorderColor.CopyFrom(from.TopBorderColor, true);
        to.BottomBorderColor.CopyFrom(from.BottomBorderColor, true);
        to.LeftBorderColor.CopyFrom(from.LeftBorderColor, true);
        to.RightBorderColor.CopyFrom(from.RightBorderColor, true);
        to.DiagonalBorderColor.CopyFrom(from.DiagonalBorderColor, true);
        if (clearSource)
        {
            ((IExtendedFormat)source).IncludeBorder = false;
        }
    }

    private static void CopyFont(ExtendedFormat2 source, ExtendedFormat2 target, bool clearSource)
    {
        // Goes through SetFormatIndex, so a changed font index switches on the target's
        // IncludeFont.
        target.SetFormatIndex(source.GetFormatIndex());
        if (clearSource)
        {
            ((IExtendedFormat)source).IncludeFont = false;
        }
    }

    private static void CopyNumberFormat(ExtendedFormat2 source, ExtendedFormat2 target, bool clearSource)
    {
        ((IExtendedFormat)target).NumberFormat = source.NumberFormat;
        if (clearSource)
        {
            ((IExtendedFormat)source).IncludeNumberFormat = false;
        }
    }

    private static void CopyPatterns(ExtendedFormat2 source, ExtendedFormat2 target, bool clearSource)
    {
        // Colours are copied before FillPattern. If the pattern then changes to None, the setter
        // resets the colours it just received.
        target.GetForegroundOColor().CopyFrom(source.GetForegroundOColor(), true);
        target.GetBackgroundOColor().CopyFrom(source.GetBackgroundOColor(), true);
        ((IExtendedFormat)target).FillPattern = ((IExtendedFormat)source).FillPattern;
        if (clearSource)
        {
            ((IExtendedFormat)source).IncludePatterns = false;
        }
    }

    /// <summary>
    /// The Locked setter switches on the target's IncludeProtection when the value changes; the
    /// FormulaHidden setter does not.
    /// </summary>
    private static void CopyProtection(ExtendedFormat2 source, ExtendedFormat2 target, bool clearSource)
    {
        ((IExtendedFormat)target).FormulaHidden = ((IExtendedFormat)source).FormulaHidden;
        ((IExtendedFormat)target).Locked = ((IExtendedFormat)source).Locked;
        if (clearSource)
        {
            ((IExtendedFormat)source).IncludeProtection = false;
        }
    }

    /// <summary>
    /// Copies only the values of all seven colour objects; the record indices follow through their
    /// handlers.
    /// </summary>
    protected void CopyOColorsFrom(ExtendedFormat2 format)
    {
        foregroundColor.CopyFrom(format.foregroundColor, false);
        backgroundColor.CopyFrom(format.backgroundColor, false);
        topBorderColor.CopyFrom(format.topBorderColor, false);
        bottomBorderColor.CopyFrom(format.bottomBorderColor, false);
        leftBorderColor.CopyFrom(format.leftBorderColor, false);
        rightBorderColor.CopyFrom(format.rightBorderColor, false);
        diagonalBorderColor.CopyFrom(format.diagonalBorderColor, false);
    }

    public object CloneSelf()
    {
        // Passes this format itself as the new parent, so the clone sits under this format and its
        // workbook is looked up through it.
        return CloneWithParent(this);
    }

    public ExtendedFormat2 CloneWithParent(object parent)
    {
        // MemberwiseClone shares every reference field, so the record, the gradient and the colour
        // objects are each replaced below.
        ExtendedFormat2 clone = MemberwiseClone() as ExtendedFormat2;
        clone.formatRecord = formatRecord.Clone() as ExtendedFormatRecord;
        clone.SetExtendedIndex(65535);
        if (parent != clone.Parent)
        {
            clone.SetParent(parent);
            clone.InitializeWorkbook();
        }
        if (clone.fillGradient != null)
        {
            clone.fillGradient = fillGradient.Clone(clone);
        }
        // A format without a parent keeps that state in the target workbook, whose MaxXFCount may
        // differ from this one's.
        if (GetRecordXfIndex() == workbook.MaxXFCount)
        {
            clone.SetRecordXfIndex(clone.workbook.MaxXFCount);
        }
        // Fresh colour objects are needed because the copied ones carry handlers bound to this
        // instance. Any change through them would otherwise write into this format's record
        // instead of the clone's.
        clone.InitializeOColors();
        clone.foregroundColor.CopyFrom(foregroundColor, false);
        clone.backgroundColor.CopyFrom(backgroundColor, false);
        clone.topBorderColor.CopyFrom(topBorderColor, false);
        clone.bottomBorderColor.CopyFrom(bottomBorderColor, false);
        clone.leftBorderColor.CopyFrom(leftBorderColor, false);
        clone.rightBorderColor.CopyFrom(rightBorderColor, false);
        clone.diagonalBorderColor.CopyFrom(diagonalBorderColor, false);
        return clone;
    }

    object ICloneParent.Clone(object parent)
    {
        return CloneWithParent(parent);
    }

    /// <summary>
    /// Drops the record and all colour objects, so any later property access on this format throws.
    /// </summary>
    public void ReleaseResources()
    {
        formatRecord = null;
        foregroundColor = null;
        backgroundColor = null;
        topBorderColor = null;
        bottomBorderColor = null;
        leftBorderColor = null;
        rightBorderColor = null;
        diagonalBorderColor = null;
        Dispose();
    }

    void IDisposable.Dispose()
    {
        // Only suppresses finalization; no other cleanup happens here.
        GC.SuppressFinalize(this);
    }
}
