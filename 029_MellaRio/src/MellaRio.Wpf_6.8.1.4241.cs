/*
 * Represents one cell or style extended format: a wrapper around an ExtendedFormatRecord owned by
 * an XlsWorkbook, with seven OColor objects that write color index changes back into that record.
 * A format whose XfIndex differs from the workbook's MaxXFCount has a parent, the workbook format
 * at XfIndex, and for each of six groups (alignment, borders, font, number format, patterns,
 * protection) it either uses its own record values or reads them from that parent, as chosen by
 * the group's include check. Setters mark the group as its own, write the record and clear the
 * workbook's Saved flag. The static Copy helpers, MergeWith, RefreshRecord and FillRecord move
 * whole groups between formats, and WriteRecord emits a filled copy of the record for saving.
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

internal partial class ExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
    /// <summary>
    /// Set to 700 and 400 by both base constructors and not read anywhere in this class.
    /// </summary>
    private int baseWidth;
    private int baseHeight;
    /// <summary>
    /// The record that holds every stored value; the color objects and all setters write into it,
    /// so replacing it without rebuilding the color objects leaves their handlers writing into the
    /// old record.
    /// </summary>
    private ExtendedFormatRecord record;
    private XlsWorkbook workbook;
    private int fillIndex;
    /// <summary>
    /// Optional gradient fill; it takes part in equality and hashing and is cloned against the new
    /// owner in CloneWithParent.
    /// </summary>
    private XlsShapeFill gradient;
    /// <summary>
    /// The seven OColor objects are rebuilt by InitializeColorObjects from the current record, each
    /// with an AfterChange handler that writes its resolved index back into that record.
    /// </summary>
    private OColor foregroundColor;
    private OColor backgroundColor;
    private OColor topBorderColor;
    private OColor bottomBorderColor;
    private OColor leftBorderColor;
    private OColor rightBorderColor;
    private OColor diagonalBorderColor;

    public System.Int32 FontIndex
    {
        // When bc() is false the font is inherited, so the index comes from the parent record; for
        // a format without a custom XF, ParentRecord is this format's own record, so both branches
        // read the same record.
        get
        {
            if (!bc())
            {
                return ParentRecord.ab();
            }
            return record.ab();
        }
        set
        {
            // Comparing against the resolved index skips the write when the value is unchanged, so
            // the group flag is not set and the workbook is not marked unsaved.
            if (FontIndex != value)
            {
                j(true);
                record.i((ushort)value);
                MarkUnsaved();
            }
        }
    }

    public MellaRio.ExcelColors PatternKnownColorValue
    {
        get
        {
            return ap();
        }
        set
        {
            c(value);
        }
    }

    public System.Drawing.Color PatternColorValue
    {
        get
        {
            return aw();
        }
        set
        {
            d(value);
        }
    }

    public MellaRio.ExcelColors KnownColorValue
    {
        get
        {
            return bi();
        }
        set
        {
            b(value);
        }
    }

    public System.Drawing.Color ColorValue
    {
        get
        {
            return ay();
        }
        set
        {
            c(value);
        }
    }

    /// <summary>
    /// Copies all six groups in order; with resetSource each helper calls the source's group setter
    /// with false after copying.
    /// </summary>
    public static void CopyAllFields(ExtendedFormat source, ExtendedFormat target, System.Boolean resetSource)
    {
        CopyAlignment(source, target, resetSource);
        CopyBorders(source, target, resetSource);
        CopyFont(source, target, resetSource);
        CopyNumberFormat(source, target, resetSource);
        CopyPatterns(source, target, resetSource);
        CopyProtection(source, target, resetSource);
    }
    private static void CopyAlignment(ExtendedFormat source, ExtendedFormat target, System.Boolean resetSource)
    {
        // The six values are read from the source through its own accessors and written to the
        // target through the matching setters.
        target.a(source.ad());
        target.a(source.l());
        target.f(source.az());
        target.b(source.aa());
        target.f(source.ab());
        target.a(source.ac());
        if (resetSource)
        {
            source.i(false);
        }
    }
    private static void CopyBorders(ExtendedFormat source, ExtendedFormat target, System.Boolean resetSource)
    {
        // Line styles and diagonal flags are copied record to record, then the five border color
        // objects are copied so the target's AfterChange handlers update its record indices.
        target.Record.a(source.Record.k());
        target.Record.d(source.Record.h());
        target.Record.c(source.Record.ar());
        target.Record.b(source.Record.q());
        target.Record.j(source.Record.u());
        target.Record.k(source.Record.y());
        target.Record.f(source.Record.ai());
        target.bb().a(source.bb(), true);
        target.ah().a(source.ah(), true);
        target.bh().a(source.bh(), true);
        target.by().a(source.by(), true);
        target.af().a(source.af(), true);
        if (resetSource)
        {
            source.k(false);
        }
    }
    private static void CopyFont(ExtendedFormat source, ExtendedFormat target, System.Boolean resetSource)
    {
        // Uses the FontIndex property on both sides, so an inherited source index is resolved
        // through its parent and the target's setter marks its own font group.
        target.FontIndex = source.FontIndex;
        if (resetSource)
        {
            source.j(false);
        }
    }
    private static void CopyNumberFormat(ExtendedFormat source, ExtendedFormat target, System.Boolean resetSource)
    {
        target.b(source.v());
        if (resetSource)
        {
            source.d(false);
        }
    }
    private static void CopyPatterns(ExtendedFormat source, ExtendedFormat target, System.Boolean resetSource)
    {
        // Font and pattern colors are resolved through FontColorObject and PatternColorObject, so
        // when the source inherits patterns the colors come from its parent format.
        target.FontColorObject.a(source.FontColorObject, true);
        target.PatternColorObject.a(source.PatternColorObject, true);
        target.a(source.ak());
        if (resetSource)
        {
            source.n(false);
        }
    }
    private static void CopyProtection(ExtendedFormat source, ExtendedFormat target, System.Boolean resetSource)
    {
        target.g(source.bx());
        target.b(source.bq());
        if (resetSource)
        {
            source.m(false);
        }
    }
    /// <summary>
    /// Base constructor used by every other constructor except the record-attaching one: it
    /// requires a workbook ancestor, creates a blank ExtendedFormatRecord from the record factory
    /// and attaches it so the color objects exist before any loading.
    /// </summary>
    internal ExtendedFormat(ApplicationHost application, System.Object parent) : base(application, parent)
    {
        baseWidth = 700;
        baseHeight = 400;
        FindParentWorkbook();
        record = (ExtendedFormatRecord)RecordFactory.a(TBIFFRecord.ExtendedFormat);
        LoadRecord(record);
    }
    /// <summary>
    /// The chained constructors first build a blank record through this(application, parent) and
    /// then attach the loaded record, so AttachRecord runs twice and the second call replaces the
    /// record and rebuilds the color objects.
    /// </summary>
    private ExtendedFormat(ApplicationHost application, System.Object parent, RecordSource source) : this(application, parent)
    {
        LoadSource(source);
    }
    internal ExtendedFormat(ApplicationHost application, System.Object parent, MellaRio.Core.Parser.Biff_Records.BiffRecordRaw[] records, System.Int32 index) : this(application, parent)
    {
        LoadFromRecords(records, index);
    }
    internal ExtendedFormat(ApplicationHost application, System.Object parent, System.Collections.Generic.List<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> records, System.Int32 index) : this(application, parent)
    {
        LoadFromRecords(records, index);
    }
    internal ExtendedFormat(ApplicationHost application, System.Object parent, ExtendedFormatRecord record) : this(application, parent, record, true)
    {
    }
    /// <summary>
    /// Attaches the given record directly without creating a blank one; with initColors false the
    /// color objects may be left unbuilt, as AttachRecord decides.
    /// </summary>
    internal ExtendedFormat(ApplicationHost application, System.Object parent, ExtendedFormatRecord record, System.Boolean initColors) : base(application, parent)
    {
        baseWidth = 700;
        baseHeight = 400;
        FindParentWorkbook();
        AttachRecord(record, initColors);
    }
    /// <summary>
    /// Every instance needs a workbook, since almost every member dereferences it; a parent chain
    /// with no XlsWorkbook throws ArgumentNullException.
    /// </summary>
    private void FindParentWorkbook()
    {
        workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
    }
    internal void LoadSource(RecordSource source)
    {
    }
    /// <summary>
    /// Accepts only an index inside the list, 0 to Count - 1; an empty list always throws
    /// ArgumentOutOfRangeException. The element must be an ExtendedFormatRecord, otherwise the cast
    /// throws InvalidCastException.
    /// </summary>
    internal void LoadFromRecords(System.Collections.Generic.IList<MellaRio.Core.Parser.Biff_Records.BiffRecordRaw> records, System.Int32 index)
    {
        if (records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }
        if (index < 0 || index > records.Count - 1)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        LoadRecord((ExtendedFormatRecord)records[index]);
    }
    internal void LoadRecord(ExtendedFormatRecord source)
    {
        AttachRecord(source, true);
    }
    [System.CLSCompliant(false)]
    protected void AttachRecord(ExtendedFormatRecord source, System.Boolean initColors)
    {
        record = source;
        // A font index greater than the number of workbook fonts is rejected; an index equal to
        // the count passes this check.
        if (record.ab() > workbook.InnerFonts.Count)
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 19));
        }
        // FillIndex is set to the current number of workbook formats; for example with 21 formats
        // registered, FillIndex becomes 21.
        FillIndex = (ushort)workbook.InnerExtFormats.Count;
        // While loading a 97-2003 workbook with initColors false, a custom-XF format for which
        // bv() is false skips building its color objects; SyncColorFields builds them later, and
        // CopyPatternsFrom tolerates the missing objects during loading.
        if (!initColors && workbook.Loading && workbook.Version == ExcelVersion.Version97to2003 && !bv() && HasCustomXf)
        {
            return;
        }
        InitializeColorObjects();
    }
    /// <summary>
    /// Counterpart to the early return in AttachRecord: it only acts for 97-2003 workbooks, when
    /// bv() is false and the format has a custom XF, and in that case always builds the color
    /// objects.
    /// </summary>
    internal void SyncColorFields()
    {
        ExtendedFormat parentFormat = ParentFormat;
        if (workbook.Version != ExcelVersion.Version97to2003 || bv() || !HasCustomXf)
        {
            return;
        }
        // The parent's pattern color is checked against the record value read by s() and its font
        // color against the one read by aq(); on a mismatch the format calls n(true) and writes
        // both current values back through the record setters.
        if ((ushort)parentFormat.PatternKnownColorValue != record.s() || (ushort)parentFormat.KnownColorValue != record.aq())
        {
            ushort background = record.aq();
            ushort foreground = record.s();
            n(true);
            record.j(background);
            record.n(foreground);
        }
        InitializeColorObjects();
    }
    /// <summary>
    /// Each OColor starts from the index currently stored in the record, then subscribes a handler
    /// bound to this instance, so a clone must call this again to stop writing into the source
    /// record.
    /// </summary>
    protected void InitializeColorObjects()
    {
        foregroundColor = new OColor((ExcelColors)record.s());
        foregroundColor.AfterChange += OnForegroundColorChanged;
        backgroundColor = new OColor((ExcelColors)record.aq());
        backgroundColor.AfterChange += OnBackgroundColorChanged;
        topBorderColor = new OColor((ExcelColors)record.e());
        topBorderColor.AfterChange += OnTopBorderColorChanged;
        bottomBorderColor = new OColor((ExcelColors)record.am());
        bottomBorderColor.AfterChange += OnBottomBorderColorChanged;
        leftBorderColor = new OColor((ExcelColors)record.aa());
        leftBorderColor.AfterChange += OnLeftBorderColorChanged;
        rightBorderColor = new OColor((ExcelColors)record.an());
        rightBorderColor.AfterChange += OnRightBorderColorChanged;
        diagonalBorderColor = new OColor((ExcelColors)record.l());
        diagonalBorderColor.AfterChange += OnDiagonalBorderColorChanged;
    }
    void OnForegroundColorChanged()
    {
        // Each handler converts the color object to a workbook index with c(workbook) and stores
        // it in the record slot that InitializeColorObjects read from.
        record.n((ushort)foregroundColor.c(workbook));
    }
    void OnBackgroundColorChanged()
    {
        record.j((ushort)backgroundColor.c(workbook));
    }
    void OnTopBorderColorChanged()
    {
        record.e((ushort)topBorderColor.c(workbook));
    }
    void OnBottomBorderColorChanged()
    {
        record.c((ushort)bottomBorderColor.c(workbook));
    }
    void OnLeftBorderColorChanged()
    {
        record.d((ushort)leftBorderColor.c(workbook));
    }
    void OnRightBorderColorChanged()
    {
        record.m((ushort)rightBorderColor.c(workbook));
    }
    void OnDiagonalBorderColorChanged()
    {
        record.b((ushort)diagonalBorderColor.c(workbook));
    }
    /// <summary>
    /// Works on a clone so saving never changes the live record: the clone receives ap() in the
    /// slot written by OnForegroundColorChanged and bi() in the slot written by
    /// OnBackgroundColorChanged, is filled from format 0 when needed, and is appended to the output
    /// list.
    /// </summary>
    public void WriteRecord(MellaRio.Core.Parser.Biff_Records.RecordArrayList records)
    {
        ExtendedFormatRecord copy = (ExtendedFormatRecord)record.Clone();
        copy.n((ushort)ap());
        copy.j((ushort)bi());
        FillRecord(copy);
        records.a((IRecordStorage)copy);
    }
    /// <summary>
    /// Only a format whose XfIndex is 0 is filled; for it, each group that the target record does
    /// not include is copied from the workbook's format at index 0, and other formats return at
    /// once.
    /// </summary>
    protected void FillRecord(ExtendedFormatRecord target)
    {
        if (XfIndex != 0)
        {
            return;
        }
        ExtendedFormatRecord defaultRecord = ((ExtendedFormat)workbook.GetExtFormat(0)).record;
        if (!target.f())
        {
            target.e(defaultRecord);
        }
        if (!target.aj())
        {
            target.b(defaultRecord);
        }
        if (!target.w())
        {
            target.f(defaultRecord);
        }
        if (!target.c())
        {
            // The font group and number format group are copied as single indices; the other
            // groups are copied as whole record sections.
            target.i(defaultRecord.ab());
        }
        if (!target.v())
        {
            target.h(defaultRecord.b());
        }
        if (!target.g())
        {
            target.c(defaultRecord);
        }
    }
    public System.Int32 CompareTo(System.Object obj)
    {
        if (!(obj is ExtendedFormat))
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        }
        ExtendedFormat other = (ExtendedFormat)obj;
        return CompareContent(other);
    }
    /// <summary>
    /// Fills both records first, changing them when XfIndex is 0, then compares their raw bytes in
    /// order. For example data {1, 2, 5} against {1, 3} returns a negative result at the second
    /// byte, and {1, 2, 3} against {1, 2} matches over two bytes and returns 3 - 2 = 1.
    /// </summary>
    public System.Int32 CompareContent(ExtendedFormat other)
    {
        FillRecord(record);
        other.FillRecord(other.record);
        byte[] data = record.Data;
        byte[] otherData = other.record.Data;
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
    /// An equality test that only returns 0 or 1, never a negative value, so it cannot be used for
    /// ordering. Gradients are compared first, then the foreground and background color objects
    /// with ==, then the records through a.
    /// </summary>
    public System.Int32 CompareFormat(ExtendedFormat other)
    {
        int result;
        if (gradient != null)
        {
            result = gradient.CompareTo(other.Gradient);
        }
        else
        {
            // When this format has no gradient, the result is 0 only if the other has none as
            // well.
            result = other.Gradient == null ? 0 : 1;
        }
        if (result != 0)
        {
            return 1;
        }
        if (!(foregroundColor == other.foregroundColor) || !(backgroundColor == other.backgroundColor))
        {
            return 1;
        }
        return record.a(other.record) == 0 ? 0 : 1;
    }
    /// <summary>
    /// Hash of the record, combined by XOR with the gradient hash when a gradient is set; it pairs
    /// with d, which compares record and gradient through CompareFormat.
    /// </summary>
    public override System.Int32 aj()
    {
        if (gradient == null)
        {
            return record.GetHashCode();
        }
        return record.GetHashCode() ^ gradient.GetHashCode();
    }
    /// <summary>
    /// Any object that is not an ExtendedFormat, including null, is unequal.
    /// </summary>
    public override System.Boolean d(System.Object obj)
    {
        ExtendedFormat other = obj as ExtendedFormat;
        if (other == null)
        {
            return false;
        }
        return CompareFormat(other) == 0;
    }
    protected void CopyPatternColors(ExtendedFormat source)
    {
        // Copies the values of all seven color objects; each target's AfterChange handler then
        // writes the new index into this format's record.
        foregroundColor.a(source.foregroundColor, false);
        backgroundColor.a(source.backgroundColor, false);
        topBorderColor.a(source.topBorderColor, false);
        bottomBorderColor.a(source.bottomBorderColor, false);
        leftBorderColor.a(source.leftBorderColor, false);
        rightBorderColor.a(source.rightBorderColor, false);
        diagonalBorderColor.a(source.diagonalBorderColor, false);
    }
    public System.Object CloneObject()
    {
        return CloneWithParent(this);
    }
    /// <summary>
    /// MemberwiseClone shares every reference field, so the record is cloned separately, and
    /// FillIndex is set to 65535 on the clone.
    /// </summary>
    public ExtendedFormat CloneWithParent(System.Object parent)
    {
        ExtendedFormat clone = MemberwiseClone() as ExtendedFormat;
        clone.record = record.Clone() as ExtendedFormatRecord;
        clone.FillIndex = 65535;
        // A clone moved to a different parent looks up the workbook again, so the later checks and
        // color handlers use the new owner.
        if (parent != clone.Parent)
        {
            clone.SetParent(parent);
            clone.FindParentWorkbook();
        }
        if (clone.gradient != null)
        {
            clone.gradient = gradient.Clone(clone);
        }
        // A format without a custom XF keeps that state in the target workbook: its XfIndex is set
        // to the clone workbook's MaxXFCount, which can differ from the source's. For example, if
        // this format is at the source's MaxXFCount it is moved to the target's MaxXFCount.
        if (XfIndex == workbook.MaxXFCount)
        {
            clone.XfIndex = clone.workbook.MaxXFCount;
        }
        // New color objects are needed because the memberwise copy shares the source's OColor
        // instances, whose handlers would write into the source's record; their values are then
        // copied over.
        clone.InitializeColorObjects();
        clone.foregroundColor.a(foregroundColor, false);
        clone.backgroundColor.a(backgroundColor, false);
        clone.topBorderColor.a(topBorderColor, false);
        clone.bottomBorderColor.a(bottomBorderColor, false);
        clone.leftBorderColor.a(leftBorderColor, false);
        clone.rightBorderColor.a(rightBorderColor, false);
        clone.diagonalBorderColor.a(diagonalBorderColor, false);
        return clone;
    }
    System.Object MellaRio.Core.ICloneParent.Clone(System.Object parent)
    {
        return CloneWithParent(parent);
    }
    internal void MarkUnsaved()
    {
        workbook.Saved = false;
    }
    /// <summary>
    /// Null throws; otherwise the source's workbook field is set to this format's workbook and the
    /// source record's content is copied into this format's record through d.
    /// </summary>
    public void CopyFrom(ExtendedFormat source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        source.workbook = workbook;
        record.d(source.record);
    }
    public ExtendedFormat Duplicate()
    {
        return DuplicateFormat(true);
    }
    /// <summary>
    /// Only an XF_CELL format is duplicated: workbook.a returns a format that is turned into
    /// XF_STYLE with XfIndex set to this format's FillIndex, and with register true it is passed to
    /// workbook.a again. Any other type returns this instance unchanged.
    /// </summary>
    internal ExtendedFormat DuplicateFormat(System.Boolean register)
    {
        ExtendedFormat result = this;
        if (result.Record.o() == ExtendedFormatRecord.TXFType.XF_CELL)
        {
            result = workbook.a((IExtendedFormat)result);
            result.Record.a(ExtendedFormatRecord.TXFType.XF_STYLE);
            result.XfIndex = FillIndex;
            if (register)
            {
                result = workbook.a(result);
            }
        }
        return result;
    }
    internal ExtendedFormat MergeWith(ExtendedFormat source)
    {
        // The type is read before Duplicate, because duplicating can produce a format whose type
        // is XF_STYLE.
        ExtendedFormatRecord.TXFType type = Record.o();
        ExtendedFormat result = Duplicate();
        if (type != ExtendedFormatRecord.TXFType.XF_CELL)
        {
            return result;
        }
        // Works on a clone of the duplicate, so the duplicate is left as it is when nothing
        // changes.
        ExtendedFormat copy = (ExtendedFormat)result.CloneObject();
        bool changed = false;
        // For each group whose check on this format is false, the group is copied from source and
        // marked on the copy through its setter with true; the copy is only registered with the
        // workbook when at least one group was copied.
        if (!am())
        {
            CopyAlignment(source, copy, false);
            copy.i(true);
            changed = true;
        }
        if (!z())
        {
            CopyBorders(source, copy, false);
            copy.k(true);
            changed = true;
        }
        if (!bc())
        {
            CopyFont(source, copy, false);
            copy.j(true);
            changed = true;
        }
        if (!a9())
        {
            CopyNumberFormat(source, copy, false);
            copy.d(true);
            changed = true;
        }
        if (!bv())
        {
            CopyPatterns(source, copy, false);
            copy.n(true);
            changed = true;
        }
        if (!x())
        {
            CopyProtection(source, copy, false);
            copy.m(true);
            changed = true;
        }
        if (changed)
        {
            result = workbook.InnerExtFormats.RegisterItem(copy);
        }
        return result;
    }
    /// <summary>
    /// Reverse of the include setters: for each group this format does not include, the parent's
    /// current values are pulled into this record, so saved bytes match what the getters report.
    /// </summary>
    internal void RefreshRecord()
    {
        ExtendedFormatRecord parentRecord = ParentRecord;
        if (!am())
        {
            record.e(parentRecord);
        }
        if (!z())
        {
            CopyBordersFrom(ParentFormat);
        }
        if (!bc())
        {
            record.i(parentRecord.ab());
        }
        if (!a9())
        {
            record.h(parentRecord.b());
        }
        if (!bv())
        {
            CopyPatternsFrom(ParentFormat);
        }
        if (!x())
        {
            record.f(parentRecord);
        }
    }
    /// <summary>
    /// Null throws. The record's border section is copied first, then the five border colors, whose
    /// handlers update this record's color indices.
    /// </summary>
    void CopyBordersFrom(ExtendedFormat source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
        }
        record.b(source.record);
        topBorderColor.a(source.topBorderColor, false);
        bottomBorderColor.a(source.bottomBorderColor, false);
        leftBorderColor.a(source.leftBorderColor, false);
        rightBorderColor.a(source.rightBorderColor, false);
        diagonalBorderColor.a(source.diagonalBorderColor, false);
    }
    void CopyPatternsFrom(ExtendedFormat source)
    {
        if (source == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        }
        // During loading the color objects can still be null, as AttachRecord allows, so only the
        // record section is copied; otherwise the font and pattern colors follow.
        record.c(source.record);
        if (foregroundColor == null && workbook.Loading)
        {
            return;
        }
        foregroundColor.a(source.foregroundColor, false);
        backgroundColor.a(source.backgroundColor, false);
    }
    public void BeginUpdate()
    {
    }
    public void EndUpdate()
    {
    }
    /// <summary>
    /// Exposes FillIndex, the position recorded in AttachRecord or set by CloneWithParent.
    /// </summary>
    System.Int32 MellaRio.Core.Interfaces.IExtendIndex.ExtendedFormatIndex
    {
        get
        {
            return FillIndex;
        }
    }
    /// <summary>
    /// Drops the record and all color references; any later member that reads the record throws
    /// NullReferenceException.
    /// </summary>
    public void ReleaseResources()
    {
        record = null;
        foregroundColor = null;
        backgroundColor = null;
        topBorderColor = null;
        bottomBorderColor = null;
        leftBorderColor = null;
        rightBorderColor = null;
        diagonalBorderColor = null;
        Dispose();
    }
    void System.IDisposable.Dispose()
    {
        GC.SuppressFinalize(this);
    }
    System.Int32 MellaRio.Core.IExtendedFormat.NumberFormatIndex
    {
        get
        {
            // Same inheritance rule as FontIndex: when a9() is false the parent's index is
            // returned.
            if (!a9())
            {
                return ParentRecord.b();
            }
            return record.b();
        }
        set
        {
            // The index must be accepted by workbook.InnerFormats.a, otherwise
            // ArgumentOutOfRangeException is thrown even if the value is unchanged.
            if (!workbook.InnerFormats.a(value))
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
            }
            if (bm() != value)
            {
                d(true);
                record.h((ushort)value);
            }
            // The workbook is marked unsaved even when the index did not change.
            MarkUnsaved();
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IncludeNumberFormat
    {
        get
        {
            // For a format without a custom XF the stored flag is read inverted. The setter below
            // writes it inverted in the same case, so a get after a set returns the set value.
            bool included = record.v();
            if (!HasCustomXf)
            {
                return !included;
            }
            return included;
        }
        set
        {
            if (!HasCustomXf)
            {
                record.b(!value);
                MarkUnsaved();
                return;
            }
            // Setting the current state is a no-op. Turning the group on outside loading first
            // copies the parent's index into the record, so the visible number format does not
            // jump to a stale own value.
            if (a9() == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                record.h(ParentRecord.b());
            }
            record.b(value);
            MarkUnsaved();
        }
    }
    MellaRio.ExcelPatternType MellaRio.Core.IExtendedFormat.FillPattern
    {
        get
        {
            if (!bv())
            {
                return (ExcelPatternType)ParentRecord.al();
            }
            return (ExcelPatternType)record.al();
        }
        set
        {
            // Equality is checked with ak(), the same value CopyPatterns copies, so an unchanged
            // pattern writes nothing.
            if (ak() == value)
            {
                return;
            }
            n(true);
            // Choosing None also sets the pattern color to the value that HasCustomPatternColor
            // tests and sets the font color to BlackCustom.
            if (value == ExcelPatternType.None)
            {
                c((MellaRio.ExcelColors)65);
                b(ExcelColors.BlackCustom);
            }
            record.l((ushort)value);
            MarkUnsaved();
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IExtendedFormat.PatternKnownColor
    {
        get
        {
            return PatternColorObject.c(workbook);
        }
        set
        {
            // The check uses bi() while the write goes through PatternColorObject, which may
            // belong to the parent when bv() is false.
            if (value != bi())
            {
                n(true);
                PatternColorObject.SetKnownColor(value);
                // Setting bit 0 of the pattern ensures a visible pattern: pattern 0 becomes 1, and
                // a pattern of 3 stays 3.
                record.l((ushort)(record.al() | 1));
                MarkUnsaved();
            }
        }
    }
    System.Drawing.Color MellaRio.Core.IExtendedFormat.PatternColor
    {
        get
        {
            return PatternColorObject.b((IWorkbook)workbook);
        }
        set
        {
            n(true);
            PatternColorObject.a(value, (IWorkbook)workbook);
            // Unlike the known-color setter, the pattern is only changed when it is 0, and then it
            // becomes 1.
            if (record.al() == 0)
            {
                record.l((ushort)(record.al() | 1));
            }
            MarkUnsaved();
        }
    }
    public MellaRio.OColor PatternColorObject
    {
        get
        {
            // When bv() is false the pattern color is the parent's background color object, so
            // changing it through this property changes the parent format.
            ExtendedFormat source = bv() ? this : ParentFormat;
            return source.BackgroundColorObject;
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IncludePatterns
    {
        get
        {
            bool included = record.g();
            if (!HasCustomXf)
            {
                return !included;
            }
            return included;
        }
        set
        {
            if (!HasCustomXf)
            {
                record.l(!value);
                MarkUnsaved();
                return;
            }
            if (bv() == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                CopyPatternsFrom(ParentFormat);
            }
            record.l(value);
            MarkUnsaved();
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IExtendedFormat.KnownColor
    {
        get
        {
            return FontColorObject.c(workbook);
        }
        set
        {
            // Equality is checked against ap(); the color itself is written through
            // FontColorObject, which may be the parent's.
            if (value == ap())
            {
                return;
            }
            n(true);
            FontColorObject.a(value, true, workbook);
            // A pattern of 0 is replaced by 1 so that the new color is shown; any nonzero pattern
            // is kept.
            if (record.al() == 0)
            {
                record.l((ushort)1);
            }
            MarkUnsaved();
        }
    }
    System.Drawing.Color MellaRio.Core.IExtendedFormat.Color
    {
        get
        {
            return FontColorObject.b((IWorkbook)workbook);
        }
        set
        {
            n(true);
            FontColorObject.a(value, (IWorkbook)workbook);
            if (record.al() == 0)
            {
                record.l((ushort)1);
            }
            MarkUnsaved();
        }
    }
    public MellaRio.OColor FontColorObject
    {
        get
        {
            // Same inheritance rule as PatternColorObject, but it returns the foreground color
            // object.
            ExtendedFormat source = bv() ? this : ParentFormat;
            return source.ForegroundColorObject;
        }
    }
    MellaRio.HorizontalAlignType MellaRio.Core.IExtendedFormat.HorizontalAlignment
    {
        get
        {
            // Alignment values come from this record only when am() is true, otherwise from the
            // parent record.
            ExtendedFormatRecord source = am() ? record : ParentRecord;
            return source.j();
        }
        set
        {
            if (l() != value)
            {
                i(true);
                record.a(value);
                MarkUnsaved();
            }
        }
    }
    System.Int32 MellaRio.Core.IExtendedFormat.IndentLevel
    {
        get
        {
            // The getter reads this record directly with no fallback to the parent, unlike
            // HorizontalAlignment.
            return record.p();
        }
        set
        {
            // The equality check comes before the range check, so setting the current value never
            // throws, even if it exceeds MaxIndent.
            if (aa() == value)
            {
                return;
            }
            if (value > workbook.MaxIndent)
            {
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));
            }
            i(true);
            record.a((byte)value);
            // Indent and rotation exclude each other: a nonzero indent resets rotation to 0, and
            // the Rotation setter resets indent to 0 for a nonzero angle.
            if (value != 0)
            {
                record.a((ushort)0);
            }
            MarkUnsaved();
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IncludeAlignment
    {
        get
        {
            bool included = record.f();
            if (!HasCustomXf)
            {
                return !included;
            }
            return included;
        }
        set
        {
            if (!HasCustomXf)
            {
                record.n(!value);
                MarkUnsaved();
                return;
            }
            if (am() == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                record.e(ParentRecord);
            }
            record.n(value);
            MarkUnsaved();
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.FormulaHidden
    {
        get
        {
            return record.d();
        }
        set
        {
            // Written without any group flag or equality check, so the workbook is marked unsaved
            // on every set.
            record.c(value);
            MarkUnsaved();
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.Locked
    {
        get
        {
            return record.ad();
        }
        set
        {
            if (bq() != value)
            {
                m(true);
                record.o(value);
                MarkUnsaved();
            }
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.JustifyLast
    {
        get
        {
            return record.af();
        }
        set
        {
            record.e(value);
            MarkUnsaved();
        }
    }
    System.String MellaRio.Core.IExtendedFormat.NumberFormat
    {
        set
        {
            // The format string is turned into an index through workbook.InnerFormats.j and stored
            // through a.
            a((ushort)workbook.InnerFormats.j(value));
            MarkUnsaved();
        }
    }
    System.String MellaRio.Core.IExtendedFormat.NumberFormatLocal
    {
        get
        {
            return v();
        }
        set
        {
            b(value);
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.ShrinkToFit
    {
        get
        {
            return record.i();
        }
        set
        {
            if (value != br())
            {
                i(true);
                record.m(value);
                MarkUnsaved();
            }
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.WrapText
    {
        get
        {
            return record.ak();
        }
        set
        {
            if (az() != value)
            {
                i(true);
                record.i(value);
                MarkUnsaved();
            }
        }
    }
    MellaRio.VerticalAlignType MellaRio.Core.IExtendedFormat.VerticalAlignment
    {
        get
        {
            ExtendedFormatRecord source = am() ? record : ParentRecord;
            return source.ag();
        }
        set
        {
            if (ad() != value)
            {
                i(true);
                record.a(value);
                MarkUnsaved();
            }
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IncludeBorder
    {
        get
        {
            // Each Include getter and setter below follows the same pattern as
            // IncludeNumberFormat: the flag is inverted without a custom XF, and turning a group
            // on outside loading first pulls the parent's values into this record.
            bool included = record.aj();
            if (!HasCustomXf)
            {
                return !included;
            }
            return included;
        }
        set
        {
            if (!HasCustomXf)
            {
                record.g(!value);
                MarkUnsaved();
                return;
            }
            if (z() == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                CopyBordersFrom(ParentFormat);
            }
            record.g(value);
            MarkUnsaved();
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IncludeFont
    {
        get
        {
            bool included = record.c();
            if (!HasCustomXf)
            {
                return !included;
            }
            return included;
        }
        set
        {
            if (!HasCustomXf)
            {
                record.d(!value);
                MarkUnsaved();
                return;
            }
            if (bc() == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                record.i(ParentRecord.ab());
            }
            record.d(value);
            MarkUnsaved();
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IncludeProtection
    {
        get
        {
            bool included = record.w();
            if (!HasCustomXf)
            {
                return !included;
            }
            return included;
        }
        set
        {
            if (!HasCustomXf)
            {
                record.f(!value);
                MarkUnsaved();
                return;
            }
            if (x() == value)
            {
                return;
            }
            if (value && !workbook.Loading)
            {
                record.f(ParentRecord);
            }
            record.f(value);
            MarkUnsaved();
        }
    }
    MellaRio.Core.IFont MellaRio.Core.IExtendedFormat.Font
    {
        get
        {
            // Resolves FontIndex, so an inherited font is the parent's font object from the
            // workbook's font list.
            return workbook.InnerFonts[FontIndex];
        }
    }
    MellaRio.Core.IBorders MellaRio.Core.IExtendedFormat.Borders
    {
        get
        {
            // A new collection is created on every read; it refers to this format rather than
            // holding its own copy of the border values.
            return new XlsBordersCollection(ReservedHandle, workbook, this);
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IsFirstSymbolApostrophe
    {
        get
        {
            return record.ap();
        }
        set
        {
            record.h(value);
            MarkUnsaved();
        }
    }
    System.Boolean MellaRio.Core.IExtendedFormat.IsModified
    {
        get
        {
            // A format without a custom XF never counts as modified; otherwise at least one group
            // check must be true.
            return HasCustomXf && (am() || z() || bc() || a9() || bv() || x());
        }
    }
    MellaRio.ReadingOrderType MellaRio.Core.IExtendedFormat.ReadingOrder
    {
        get
        {
            return (ReadingOrderType)record.ac();
        }
        set
        {
            record.k((ushort)value);
            MarkUnsaved();
        }
    }
    System.Int32 MellaRio.Core.IExtendedFormat.Rotation
    {
        get
        {
            return record.ah();
        }
        set
        {
            if (value == ab())
            {
                return;
            }
            i(true);
            record.a((ushort)value);
            // A nonzero angle resets the indent to 0; no range check is applied to the angle here.
            if (value != 0)
            {
                record.a((byte)0);
            }
            MarkUnsaved();
        }
    }
    internal ExtendedFormatRecord.TXFType XfType
    {
        get
        {
            return record.o();
        }
        set
        {
            record.a(value);
            MarkUnsaved();
        }
    }
    internal MellaRio.Core.IGradient Gradient
    {
        get
        {
            return gradient;
        }
        set
        {
            gradient = (XlsShapeFill)value;
        }
    }
    internal System.Int32 FillIndex
    {
        get
        {
            return fillIndex;
        }
        set
        {
            fillIndex = value;
        }
    }
    internal ExtendedFormatRecord Record
    {
        get
        {
            return record;
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            record = value;
        }
    }
    /// <summary>
    /// XfIndex doubles as the parent link: it is stored in the record, and when it equals
    /// MaxXFCount the format has no parent.
    /// </summary>
    internal System.Int32 XfIndex
    {
        get
        {
            return record.t();
        }
        set
        {
            record.g((ushort)value);
        }
    }
    MellaRio.Core.Spreadsheet.XlsWorkbook MellaRio.Core.Interfaces.IInternalAddtionalFormat.Workbook
    {
        get
        {
            return workbook;
        }
    }
    protected internal StyleCollection ExtFormats
    {
        get
        {
            return workbook.InnerExtFormats;
        }
    }
    MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.BottomBorderColor
    {
        get
        {
            // Border colors come from the parent format when z() is false, so they follow the same
            // rule as the border line styles.
            ExtendedFormat source = z() ? this : ParentFormat;
            return source.BottomBorderColorObject;
        }
    }
    MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.TopBorderColor
    {
        get
        {
            ExtendedFormat source = z() ? this : ParentFormat;
            return source.TopBorderColorObject;
        }
    }
    MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.LeftBorderColor
    {
        get
        {
            ExtendedFormat source = z() ? this : ParentFormat;
            return source.LeftBorderColorObject;
        }
    }
    MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.RightBorderColor
    {
        get
        {
            ExtendedFormat source = z() ? this : ParentFormat;
            return source.RightBorderColorObject;
        }
    }
    MellaRio.OColor MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalBorderColor
    {
        get
        {
            ExtendedFormat source = z() ? this : ParentFormat;
            return source.DiagonalBorderColorObject;
        }
    }
    MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.LeftBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return source.h();
        }
        set
        {
            // Each line style setter marks the border group, calls record.a(workbook) before
            // writing the style, then calls b() on that side's color object.
            if (bl() != value)
            {
                k(true);
                record.a(workbook);
                record.d(value);
                bh().b();
                MarkUnsaved();
            }
        }
    }
    MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.RightBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return source.ar();
        }
        set
        {
            if (ar() != value)
            {
                k(true);
                record.a(workbook);
                record.c(value);
                by().b();
                MarkUnsaved();
            }
        }
    }
    MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.TopBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return source.q();
        }
        set
        {
            if (a4() != value)
            {
                k(true);
                record.a(workbook);
                record.b(value);
                bb().b();
                MarkUnsaved();
            }
        }
    }
    MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.BottomBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return source.k();
        }
        set
        {
            if (n() != value)
            {
                k(true);
                record.a(workbook);
                record.a(value);
                ah().b();
                MarkUnsaved();
            }
        }
    }
    MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalUpBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return (LineStyleType)source.ai();
        }
        set
        {
            // Besides writing the style, the setter switches the diagonal-up visibility flag on if
            // it is off, even when the style is unchanged.
            if (a2() != value)
            {
                k(true);
                record.f((ushort)value);
                af().b();
                MarkUnsaved();
            }
            if (!record.u())
            {
                k(true);
                record.j(true);
                MarkUnsaved();
            }
        }
    }
    MellaRio.LineStyleType MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalDownBorderLineStyle
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return (LineStyleType)source.ai();
        }
        set
        {
            // The diagonal-down setter mirrors the diagonal-up setter: it writes the shared style
            // field through f and switches the diagonal-down visibility flag on if it is off.
            if (a8() != value)
            {
                k(true);
                record.f((ushort)value);
                af().b();
                MarkUnsaved();
            }
            if (!record.y())
            {
                k(true);
                record.k(true);
                MarkUnsaved();
            }
        }
    }
    System.Boolean MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalUpVisible
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return source.u();
        }
        set
        {
            if (ai() != value)
            {
                k(true);
                record.j(value);
                MarkUnsaved();
            }
        }
    }
    System.Boolean MellaRio.Core.Interfaces.IInternalAddtionalFormat.DiagonalDownVisible
    {
        get
        {
            ExtendedFormatRecord source = z() ? record : ParentRecord;
            return source.y();
        }
        set
        {
            if (au() != value)
            {
                k(true);
                record.k(value);
                MarkUnsaved();
            }
        }
    }
    public System.Boolean HasCustomXf
    {
        get
        {
            // MaxXFCount acts as the no-parent value: for example, if MaxXFCount is 4095, only a
            // format whose XfIndex is 4095 has no custom XF.
            return XfIndex != workbook.MaxXFCount;
        }
    }
    public System.Boolean HasCustomPatternColor
    {
        get
        {
            // Compares ap() with the same value that the FillPattern setter stores when the
            // pattern becomes None.
            return ap() == (MellaRio.ExcelColors)65;
        }
    }
    public System.Boolean HasBlackCustomColor
    {
        get
        {
            return bi() == ExcelColors.BlackCustom;
        }
    }
    ExtendedFormatRecord ParentRecord
    {
        get
        {
            // Without a custom XF the format is its own parent, so inherited reads fall back to
            // its own record instead of failing.
            if (!HasCustomXf)
            {
                return record;
            }
            // The parent is looked up in the workbook on every access, so later changes to the
            // parent are seen at once.
            return ((ExtendedFormat)workbook.GetExtFormat(XfIndex)).Record;
        }
    }
    ExtendedFormat ParentFormat
    {
        get
        {
            if (!HasCustomXf)
            {
                return this;
            }
            return (ExtendedFormat)workbook.GetExtFormat(XfIndex);
        }
    }
    /// <summary>
    /// These accessors return this format's own color objects without any inheritance; the public
    /// and interface color properties decide whether to use them or the parent's.
    /// </summary>
    protected MellaRio.OColor ForegroundColorObject
    {
        get
        {
            return foregroundColor;
        }
    }
    protected MellaRio.OColor BackgroundColorObject
    {
        get
        {
            return backgroundColor;
        }
    }
    protected MellaRio.OColor TopBorderColorObject
    {
        get
        {
            return topBorderColor;
        }
    }
    protected MellaRio.OColor BottomBorderColorObject
    {
        get
        {
            return bottomBorderColor;
        }
    }
    protected MellaRio.OColor LeftBorderColorObject
    {
        get
        {
            return leftBorderColor;
        }
    }
    protected MellaRio.OColor RightBorderColorObject
    {
        get
        {
            return rightBorderColor;
        }
    }
    protected MellaRio.OColor DiagonalBorderColorObject
    {
        get
        {
            return diagonalBorderColor;
        }
    }
}
