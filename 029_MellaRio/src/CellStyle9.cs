/*
 * Represents one record of a given RecordKind that belongs to a SheetContext2 book. Both
 * constructors first create the annotation buffer and the tile writer. They then fill the view
 * header and layer with defaults for that kind, either through ApplyStyleCode or through a fixed
 * picture preset. Most public properties are thin accessors over numbered layer properties, and
 * some of them raise a change flag before writing. The cell format, border set and protection
 * objects are created on first use and cached in fields, while Appearance, Layout, Shading's
 * wrapper and GetCellHandle build a new object on every access; the fill spec exists only when the
 * format options are extended.
 */
using System.Drawing;
using System.Web;

internal partial class CellStyle9
{
    internal SheetInfo Bounds;

    /// <summary>
    /// Explicitly assigned formula text. While this is null, the Formula getter falls back to text
    /// produced from the annotation buffer.
    /// </summary>
    internal string formulaText;

    internal string displayText;

    internal SheetContext2 Book;

    internal TileSetWriter Canvas;

    internal ChunkBuffer Annotation;

    internal ushort Style;

    internal object Context;

    internal bool isLocked;

    internal string comment;

    /// <summary>
    /// The constructors create this only when the format options are extended, and the first
    /// constructor skips it for XdcSheet. Otherwise it stays null until SetFill assigns it, so Fill
    /// and GetFill may return null.
    /// </summary>
    private FillSpec3 fillSpec;

    private string caption;

    /// <summary>
    /// Created lazily by Cell, EnsureCell or anything that reads Cell. Whichever runs first fixes
    /// the constructor's final flag, and every later call reuses this instance.
    /// </summary>
    private CellFormat9 cellObject;

    private BorderSet borderSet;

    private ColorScheme protectionSet;

    /// <summary>
    /// This field is separate from get_Hidden and set_Hidden: they read and write a layer flag and
    /// never touch it.
    /// </summary>
    internal bool Hidden;

    private RectangleF bounds;

    internal bool boundsCached;

    protected byte[] Payload = null;

    internal SheetRow Shadow;

    private string caption2;

    private LayoutEngine2 colorSpec;

    internal string Formula
    {
        get
        {
            // Any non-null value wins here, including an empty string; only null falls through to
            // the annotation.
            if (formulaText != null)
            {
                return formulaText;
            }
            // When no text was set and an annotation exists, the annotation's CopyFrom builds the
            // formula using the current format. If neither exists, the getter returns null.
            if (GetAnnotation() != null)
            {
                return GetAnnotation().CopyFrom(GetFormat());
            }
            return formulaText;
        }
        set
        {
            // The Macro change flag is raised before the value is stored, on every assignment.
            MarkChanged(CellFlags.Macro);
            formulaText = value;
        }
    }

    /// <summary>
    /// Book, Annotation, Canvas, Context and Style are all assigned before ApplyStyleCode runs, so
    /// the kind defaults are written to a fully wired record.
    /// </summary>
    internal CellStyle9(SheetContext2 A_0, RecordKind A_1, object A_2)
    {
        Book = A_0;
        Annotation = new ChunkBuffer(A_1);
        Canvas = new TileSetWriter(this, Book.GetParent());
        Context = A_2;
        Style = 0;
        ApplyStyleCode();
        if (GetFormat().GetOptions().IsExtended())
        {
            // This constructor gives an XdcSheet record no fill spec even with extended options,
            // so Fill stays null for it.
            if (A_1 != RecordKind.XdcSheet)
            {
                fillSpec = new FillSpec3(Style2());
            }
        }
    }

    /// <summary>
    /// For an EditorSheet or PictureSheet request, the shape kind can replace the record kind. A
    /// non-EditorProgram shape turns the kind into whatever SheetContext2.ToRecordKind maps that
    /// shape to, while EditorProgram keeps the requested kind.
    /// </summary>
    internal CellStyle9(SheetContext2 A_0, RecordKind A_1, ShapeKind5 A_2, object A_3)
    {
        Book = A_0;
        if (A_1 == RecordKind.EditorSheet || A_1 == RecordKind.PictureSheet)
        {
            if (A_2 != ShapeKind5.EditorProgram)
            {
                A_1 = SheetContext2.ToRecordKind(A_2);
            }
        }
        Annotation = new ChunkBuffer(A_1);
        Canvas = new TileSetWriter(this, Book.GetParent());
        Context = A_3;
        Style = 0;
        // Only a record that is still PictureSheet after remapping takes the picture preset: the
        // shape's numeric value becomes the header instance and three layer properties are
        // written. Every other kind goes through ApplyStyleCode instead.
        if (A_1 == RecordKind.PictureSheet)
        {
            GetView().GetHeader().SetInstance((short)A_2);
            GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
            GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
            GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
        }
        else
        {
            ApplyStyleCode();
        }
        // Unlike the first constructor, this one does not exclude XdcSheet, so every record with
        // extended options gets a fill spec here.
        if (GetFormat().GetOptions().IsExtended())
        {
            fillSpec = new FillSpec3(Style2());
        }
    }

    /// <summary>
    /// Recomputed by ComputeIndent on every read; nothing is cached.
    /// </summary>
    public int Indent
    {
        get
        {
            return ComputeIndent();
        }
    }

    /// <summary>
    /// Writes the header instance and layer properties that make up the defaults for this record's
    /// kind, and each case returns on its own. A kind not listed gets only header instance 201. For
    /// some kinds the extended flag chooses between setting the look through the format objects and
    /// writing raw layer properties.
    /// </summary>
    private void ApplyStyleCode()
    {
        bool extended = GetFormat().GetOptions().IsExtended();
        RecordKind kind = Source();
        switch (kind)
        {
            case RecordKind.Normal:
                // Normal is the only kind marked primary, and it gets instance 0 plus a single
                // layer property.
                GetView().GetHeader().SetInstance(0);
                GetView().GetHeader().SetPrimary(true);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 262148);
                return;
            case RecordKind.MacroSheet:
                GetView().GetHeader().SetInstance(20);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(324, DefaultKey.Simple, 4);
                GetView().GetLayer().SetProperty(383, DefaultKey.Simple, 65536);
                GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048576);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 1048592);
                return;
            case RecordKind.ChartSheet:
                GetView().GetHeader().SetInstance(1);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                return;
            case RecordKind.BasicMacroSheet:
                GetView().GetHeader().SetInstance(3);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                return;
            case RecordKind.MarcoSheet_A:
                GetView().GetHeader().SetInstance(19);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048576);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                return;
            case RecordKind.MarcoSheet_B:
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 17039620);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217806);
                GetView().GetLayer().SetProperty(387, DefaultKey.Simple, 134217805);
                GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048592);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217805);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(575, DefaultKey.Simple, 131072);
                GetView().GetHeader().SetInstance(201);
                return;
            case RecordKind.ArcSheet:
                GetView().GetHeader().SetInstance(202);
                GetView().GetLayer().SetProperty(128, DefaultKey.Simple, 30019360);
                GetView().GetLayer().SetProperty(139, DefaultKey.Simple, 2);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                // With extended options the look goes through the format objects. Reading Cell
                // here creates and caches cellObject with a false flag, so a later EnsureCell call
                // does nothing. Property 385 is written only in the non-extended branch.
                if (extended)
                {
                    Cell.SetKind(ColorKind.Custom);
                    Cell.AlignmentPart().SetColor(System.Drawing.Color.White);
                    Appearance.LineWidth(0.75);
                }
                else
                {
                    GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                }
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                return;
            case RecordKind.ProcSheet:
                GetView().GetHeader().SetInstance(201);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 16777472);
                GetView().GetLayer().SetProperty(128, DefaultKey.Simple, 30019308);
                GetView().GetLayer().SetProperty(133, DefaultKey.Simple, 1);
                GetView().GetLayer().SetProperty(139, DefaultKey.Simple, 2);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 1703944);
                GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048576);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 524288);
                return;
            case RecordKind.XdcSheet:
                GetView().GetHeader().SetInstance(75);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 1572864);
                return;
            case RecordKind.OpenWorksheet:
                GetView().GetHeader().SetInstance(201);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 16777472);
                GetView().GetLayer().SetProperty(128, DefaultKey.Simple, 30019320);
                GetView().GetLayer().SetProperty(133, DefaultKey.Simple, 1);
                GetView().GetLayer().SetProperty(139, DefaultKey.Simple, 2);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 1703944);
                GetView().GetLayer().SetProperty(383, DefaultKey.Simple, 2687017);
                if (extended)
                {
                    Cell.SetKind(ColorKind.Solid);
                }
                else
                {
                    GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                    GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048576);
                }
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 524288);
                // This kind clears both annotation flags, as XlpSheet and BiffSheet also do.
                // DialogSheet clears only Writable, and XlbSheet and BiffSheet_2 clear only
                // Sealed2.
                GetAnnotation().Writable(false);
                GetAnnotation().Sealed2(false);
                return;
            case RecordKind.XlpSheet:
                GetView().GetHeader().SetInstance(201);
                GetAnnotation().Writable(false);
                GetAnnotation().Sealed2(false);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 16777472);
                GetView().GetLayer().SetProperty(128, DefaultKey.Simple, 30019260);
                GetView().GetLayer().SetProperty(133, DefaultKey.Simple, 1);
                GetView().GetLayer().SetProperty(139, DefaultKey.Simple, 2);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 1703944);
                GetView().GetLayer().SetProperty(383, DefaultKey.Simple, 2687017);
                if (extended)
                {
                    Cell.SetKind(ColorKind.Solid);
                }
                else
                {
                    GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                    GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048576);
                }
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 524416);
                return;
            case RecordKind.BiffSheet:
                GetView().GetHeader().SetInstance(201);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 16777472);
                GetView().GetLayer().SetProperty(128, DefaultKey.Simple, 30019656);
                GetView().GetLayer().SetProperty(133, DefaultKey.Simple, 1);
                GetView().GetLayer().SetProperty(139, DefaultKey.Simple, 2);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 1703944);
                if (extended)
                {
                    Cell.SetKind(ColorKind.Solid);
                }
                else
                {
                    GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217795);
                    GetView().GetLayer().SetProperty(387, DefaultKey.Simple, 134217795);
                    GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1114129);
                }
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetAnnotation().Writable(false);
                GetAnnotation().Sealed2(false);
                return;
            // XlfSheet and XliSheet share one identical set of defaults.
            case RecordKind.XlfSheet:
            case RecordKind.XliSheet:
                GetView().GetHeader().SetInstance(201);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 17039620);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                return;
            case RecordKind.XlbSheet:
            case RecordKind.BiffSheet_2:
                GetView().GetHeader().SetInstance(201);
                GetAnnotation().Sealed2(false);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 17039620);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 524416);
                return;
            case RecordKind.DialogSheet:
                GetView().GetHeader().SetInstance(201);
                GetView().GetLayer().SetProperty(127, DefaultKey.Simple, 16777472);
                GetView().GetLayer().SetProperty(128, DefaultKey.Simple, 30019476);
                GetView().GetLayer().SetProperty(133, DefaultKey.Simple, 1);
                GetView().GetLayer().SetProperty(139, DefaultKey.Simple, 2);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 1703944);
                if (extended)
                {
                    Cell.SetKind(ColorKind.Solid);
                }
                else
                {
                    GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048576);
                }
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 524416);
                GetAnnotation().Writable(false);
                return;
            case RecordKind.Sheet_G:
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217793);
                GetView().GetLayer().SetProperty(387, DefaultKey.Simple, 134217793);
                GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048592);
                GetView().GetLayer().SetProperty(448, DefaultKey.Simple, 134217792);
                GetView().GetLayer().SetProperty(511, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(575, DefaultKey.Simple, 131072);
                // Sheet_G is the only kind that sets the header's child flag. get_Hidden also
                // treats it as hidden when the hidden flag is absent.
                GetView().GetHeader().SetChild(true);
                GetView().GetHeader().SetInstance(75);
                return;
            case RecordKind.Sheet_X:
                GetView().GetHeader().SetInstance(202);
                GetView().GetLayer().SetProperty(128, DefaultKey.Simple, 30347012);
                GetView().GetLayer().SetProperty(139, DefaultKey.Simple, 2);
                GetView().GetLayer().SetProperty(191, DefaultKey.Simple, 524296);
                GetView().GetLayer().SetProperty(344, DefaultKey.Simple, 0);
                // Same extended handling as ArcSheet: Cell gets created and cached here, and the
                // raw properties are written only without extended options.
                if (extended)
                {
                    Cell.SetKind(ColorKind.Custom);
                    Cell.AlignmentPart().SetColor(System.Drawing.Color.White);
                    Appearance.LineWidth(0.75);
                }
                else
                {
                    GetView().GetLayer().SetProperty(385, DefaultKey.Simple, 134217808);
                    GetView().GetLayer().SetProperty(387, DefaultKey.Simple, 134217808);
                    GetView().GetLayer().SetProperty(447, DefaultKey.Simple, 1048592);
                }
                GetView().GetLayer().SetProperty(513, DefaultKey.Simple, 0);
                GetView().GetLayer().SetProperty(575, DefaultKey.Simple, 196611);
                GetView().GetLayer().SetProperty(959, DefaultKey.Simple, 131074);
                return;
            // Any other kind, including EditorSheet and PictureSheet when they reach this method,
            // gets only the header instance.
            default:
                GetView().GetHeader().SetInstance(201);
                return;
        }
    }

    /// <summary>
    /// Returns the same field as GetFill, so it is null whenever no fill spec was created or set.
    /// </summary>
    internal FillSpec3 Fill
    {
        get
        {
            return fillSpec;
        }
    }

    internal FillSpec3 GetFill()
    {
        return fillSpec;
    }

    /// <summary>
    /// Replaces the spec without raising any change flag; null is accepted and makes Fill return
    /// null.
    /// </summary>
    internal void SetFill(FillSpec3 A_0)
    {
        fillSpec = A_0;
    }

    /// <summary>
    /// Counts this node plus the descendants reached through nodes whose IsEmpty is true. A node
    /// whose IsEmpty is false counts as 1 and its children are not visited. Example: an
    /// empty-flagged node with two children that are not empty gives 1 + 1 + 1 = 3.
    /// </summary>
    internal int CountLeaves()
    {
        if (!IsEmpty())
        {
            return 1;
        }
        int a = 1;
        // Casting through object compiles for any type, so this branch needs the instance to be a
        // ContainerNode at runtime; otherwise the cast throws InvalidCastException.
        CellStyle9[] c = ((ContainerNode)(object)this).ToArray();
        for (int d = 0; d < c.Length; d++)
        {
            CellStyle9 b = c[d];
            a = a + b.CountLeaves();
        }
        return a;
    }

    public string Summary
    {
        get
        {
            // A stored, non-empty summary in property 50048 overrides the derived one.
            string a = GetView().GetLayer().GetProperty(50048);
            if (a != null && a != "")
            {
                return a;
            }
            // Otherwise the summary comes from the header id taken relative to the book parent's
            // id offset. Example: id 2050 with offset 1024 gives 1026, and 1026 % 1024 = 2, shown
            // as the kind's prefix followed by 2.
            int b = GetView().GetHeader().GetId() - GetBook().GetParent().GetIdOffset();
            // A zero or negative relative id falls back to the raw header id, so id 5 with offset
            // 1024 yields "5".
            if (b <= 0)
            {
                return "" + GetView().GetHeader().GetId();
            }
            b = b % 1024;
            RecordKind c = Source();
            // Picture records show only the number, with no prefix.
            if (c != RecordKind.PictureSheet)
            {
                return CellFormatter.GetPrefix(Source()) + "" + b;
            }
            return "" + b;
        }
        set
        {
            // The change flag is raised first, and the text is then stored as a complex property.
            MarkChanged(CellFlags.Summary);
            GetView().GetLayer().SetProperty(50048, DefaultKey.Complex, value);
        }
    }

    /// <summary>
    /// Reads and writes property 50049 directly; unlike Summary, it raises no change flag.
    /// </summary>
    public string Label
    {
        get
        {
            return GetView().GetLayer().GetProperty(50049);
        }
        set
        {
            GetView().GetLayer().SetProperty(50049, DefaultKey.Complex, value);
        }
    }

    /// <summary>
    /// Held only in the caption field; nothing is written to the layer.
    /// </summary>
    public string Caption
    {
        get
        {
            return caption;
        }
        set
        {
            caption = value;
        }
    }

    /// <summary>
    /// Returns a new ShapeFormat3 over this record on every read; nothing is cached.
    /// </summary>
    public ShapeFormat3 Appearance
    {
        get
        {
            return new ShapeFormat3(this);
        }
    }

    /// <summary>
    /// Reading Cell here creates and caches cellObject if it does not exist yet.
    /// </summary>
    public AttributeSet2 Shading
    {
        get
        {
            return new AttributeSet2(Cell);
        }
    }

    /// <summary>
    /// Builds a fresh ByteSignatures on each call over the same layer and options that Cell and
    /// EnsureCell use, without touching cellObject.
    /// </summary>
    internal ByteSignatures GetCellHandle()
    {
        return new ByteSignatures(this, GetView().GetLayer(), GetFormat().GetOptions());
    }

    /// <summary>
    /// Returns the cached format without creating it, so the result is null until Cell or
    /// EnsureCell has run.
    /// </summary>
    internal CellFormat9 GetCellCache()
    {
        return cellObject;
    }

    /// <summary>
    /// Creates the cached format with true as its final flag if none exists yet. If Cell already
    /// created it, this call does nothing.
    /// </summary>
    internal void EnsureCell()
    {
        if (cellObject != null)
        {
            return;
        }
        cellObject = new CellFormat9(new ByteSignatures(this, GetView().GetLayer(), GetFormat().GetOptions()), this, GetFormat().GetOptions(), true);
        // For texture formats the lock state is copied once, at creation; later changes to
        // isLocked are not passed on by this code.
        if (cellObject.Kind() == ColorKind.Texture)
        {
            cellObject.FontPart().SetCertificateMode(isLocked);
        }
    }

    /// <summary>
    /// Uses the same lazy creation as EnsureCell but passes false as the final flag.
    /// </summary>
    public CellFormat9 Cell
    {
        get
        {
            if (cellObject != null)
            {
                return cellObject;
            }
            cellObject = new CellFormat9(new ByteSignatures(this, GetView().GetLayer(), GetFormat().GetOptions()), this, GetFormat().GetOptions(), false);
            if (cellObject.Kind() == ColorKind.Texture)
            {
                cellObject.FontPart().SetCertificateMode(isLocked);
            }
            return cellObject;
        }
    }

    /// <summary>
    /// Returns a new ShapeFormat5 on every read.
    /// </summary>
    public ShapeFormat5 Layout
    {
        get
        {
            return new ShapeFormat5(this);
        }
    }

    /// <summary>
    /// Created on first read and reused afterwards.
    /// </summary>
    public BorderSet Border
    {
        get
        {
            if (borderSet == null)
            {
                borderSet = new BorderSet(this);
            }
            return borderSet;
        }
    }

    /// <summary>
    /// Created on first read over the view layer and cached. GetProtectionCache returns the cached
    /// value without creating it.
    /// </summary>
    internal ColorScheme Protection
    {
        get
        {
            if (protectionSet == null)
            {
                protectionSet = new ColorScheme(this, GetView().GetLayer());
            }
            return protectionSet;
        }
    }

    internal ColorScheme GetProtectionCache()
    {
        return protectionSet;
    }

    /// <summary>
    /// For four kinds, content means their kind-specific store is present: the record is cast to
    /// the matching type and CurrentStore is checked for null. Seven other kinds always report
    /// content, and every remaining kind, Normal and XdcSheet included, reports none.
    /// </summary>
    internal bool HasContent()
    {
        RecordKind a = Source();
        switch (a)
        {
            case RecordKind.ChartSheet:
                // Each cast goes through object, so a record whose runtime type does not match its
                // kind throws InvalidCastException here.
                return !(((SheetRange)(object)this).CurrentStore() == null);
            case RecordKind.BasicMacroSheet:
                return !(((ChartCell)(object)this).CurrentStore() == null);
            case RecordKind.MarcoSheet_A:
                return !(((EntryNode)(object)this).CurrentStore() == null);
            case RecordKind.PictureSheet:
                return !(((PictureCell)(object)this).CurrentStore() == null);
            case RecordKind.ArcSheet:
            case RecordKind.ProcSheet:
            case RecordKind.OpenWorksheet:
            case RecordKind.XlpSheet:
            case RecordKind.BiffSheet:
            case RecordKind.DialogSheet:
            case RecordKind.Sheet_X:
                return true;
            default:
                return false;
        }
    }

    public bool Wrapped
    {
        get
        {
            // Stored as flag 1 of layer property 959 and false when absent. The Sheet_X defaults
            // in ApplyStyleCode write this same property.
            return GetView().GetLayer().GetFlag(959, 1, false);
        }
        set
        {
            MarkChanged(CellFlags.Wrapped);
            GetView().GetLayer().SetFlag(959, 1, value);
        }
    }

    /// <summary>
    /// Reads flag 7 of property 127. When the flag is absent, XdcSheet and Sheet_G records default
    /// to hidden and all other kinds to visible.
    /// </summary>
    public bool get_Hidden()
    {
        bool a = false;
        RecordKind b = Source();
        if (b == RecordKind.XdcSheet || b == RecordKind.Sheet_G)
        {
            a = true;
        }
        return GetView().GetLayer().GetFlag(127, 7, a);
    }

    /// <summary>
    /// Writes the same flag as get_Hidden but raises no change flag, unlike Wrapped.
    /// </summary>
    public void set_Hidden(bool A_0)
    {
        GetView().GetLayer().SetFlag(127, 7, A_0);
    }

    /// <summary>
    /// The getter truncates RotationDegrees toward zero, so 45.9 becomes 45 and -12.7 becomes -12.
    /// The setter hands the whole-number value to ApplyZoom rather than writing property 4 itself.
    /// </summary>
    public int Rotation
    {
        get
        {
            return (int)RotationDegrees;
        }
        set
        {
            ApplyZoom(value);
        }
    }

    /// <summary>
    /// Read-only view of layer property 4, with 0 passed as the value to use when it is absent.
    /// </summary>
    public double RotationDegrees
    {
        get
        {
            double a = GetView().GetLayer().GetProperty(4, 0f);
            return a;
        }
    }
}
