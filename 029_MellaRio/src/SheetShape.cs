/*
 * Stores one formatting record: fill colors and a pattern code, a lazily created border set
 * (ShapeBorders), a lazily created font (FontFormat), number-format text and index, and packed
 * alignment, rotation and appearance bits, all owned by a Workbook2. Two bit sets track state.
 * presenceFlags marks which groups this record sets locally, and changeMask marks which single
 * properties were changed. Public setters update the packed bits, raise the matching presence and
 * change bits, and ReadFromBytes decodes a fixed binary record into the same fields. Register
 * places the record in the owner's rff() list and pushes its groups down to later entries whose
 * ShapeIndex points at it. MergeFrom, CopyTo and the four equality methods move or compare groups
 * at different strictness. Most members dereference drawing, so an owner must be set before
 * colors, fonts or registration are used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The owner reference, lazily built children and all packed bit fields below are plain instance
/// fields, so they take part in runtime serialization together.
/// </summary>
[Serializable]
internal class SheetShape
{
    /// <summary>
    /// Color of the pattern. Both constructors create it in relative mode, so until a color is set
    /// ForegroundColor() derives its value from placement. GetPlacementCode resolves it against the
    /// owner's palette.
    /// </summary>
    internal ColorSpec ForegroundFill;
    /// <summary>
    /// Color behind the pattern. It is relative (BackgroundColor() returns Empty) until a setter,
    /// ReadFromBytes or SetPartProperty gives it an explicit mode.
    /// </summary>
    internal ColorSpec BackgroundFill;
    /// <summary>
    /// A non-empty value assigned through Name(string) registers the record with the owner.
    /// RawName(string) stores it without that side effect.
    /// </summary>
    private string name;
    /// <summary>
    /// Pattern code. None means no fill, so neither fill color counts. Solid means only the
    /// background fill counts in LayoutEquals and MatchesMask, and any other code means both count.
    /// </summary>
    private AlignmentCode placement;
    /// <summary>
    /// Border set. It stays null until TextBody(), CopyFrom, MergeFrom or CopyTo needs it, so
    /// read-only paths check it or use ExistingTextFrame to avoid allocating.
    /// </summary>
    private ShapeBorders textFrame;
    /// <summary>
    /// Index into drawing.rff() of the entry this record inherits from. 0 means none,
    /// IsAutoSized(true) resets it to 0, and ReadFromBytes stores 4095 when the auto-size bit is
    /// off.
    /// </summary>
    private int shapeIndex;
    /// <summary>
    /// One bit per changed property. The bit for each NodeFlag is listed in HasChange, for example
    /// 1 for NumberFormat, 4096 for PatForeColor, 8192 for PatBackColor and 524288 for Pattern.
    /// </summary>
    private uint changeMask;
    /// <summary>
    /// Four-bit value in ReadFromBytes and 0..250 through the public setter. Writing it raises
    /// changeMask bit 32768, which HasChange reports as NodeFlag.Indent. The Category setter zeroes
    /// it for every alignment except Left, Right and Distributed.
    /// </summary>
    private byte transparency;
    /// <summary>
    /// Font of this record, created on first use by ChildShapes(). When it is null, LayoutEquals
    /// and MatchesMask compare the other side against the owner's rfn() font instead.
    /// </summary>
    private FontFormat childShapes;
    private Workbook2 drawing;
    /// <summary>
    /// Either -90..90 or the value 255, as enforced by Rotation(int). ReadFromBytes maps stored
    /// bytes above 90 (other than 255) to negative angles.
    /// </summary>
    private int rotation;
    /// <summary>
    /// Packed alignment. Bits 0-2 hold the Category code, bits 3-5 the Kind code and bits 6-7 the
    /// Mode code. Both constructors start it at 8, which gives Kind code 1 (Center) and Category
    /// code 0 (General).
    /// </summary>
    private byte layoutBits;
    /// <summary>
    /// Packed appearance. Bits 0-3 hold the Effect code, bits 4-6 the Spacing value and bit 7
    /// IsMirrored, which gates the fill comparisons in ContentEquals and LayoutEquals.
    /// </summary>
    private byte appearanceBits;

    #region Colors
    /// <summary>
    /// Returns a ColorOption only while the foreground fill is in theme mode, built from its Rgb()
    /// and Level() values. For indexed, RGB or relative fills it returns null, so callers must
    /// check for null before reading it.
    /// </summary>
    public ColorOption Location()
    {
        if (ForegroundFill.Mode() == ColorMode.Theme)
        {
            CellAddress colorUI = ErrorConverter.vyh(ForegroundFill.Rgb());
            return new ColorOption(colorUI, ForegroundFill.Level());
        }
        return null;
    }

    /// <summary>
    /// Switches the foreground fill to theme mode and copies the option's level, then raises the
    /// PatForeColor change bit (4096). It dereferences value unconditionally, so null throws. It
    /// does not touch the presence flags or placement.
    /// </summary>
    public void Location(ColorOption value)
    {
        this.ForegroundFill.SetMode(ColorMode.Theme, ErrorConverter.vyi(value.adme()));
        this.ForegroundFill.Level(value.admf());
        SetChangeFlag(NodeFlag.PatForeColor);
    }

    /// <summary>
    /// Gives the pattern color as an index. For example, with placement None the result is 65, with
    /// Solid it is 64, and any other pattern resolves ForegroundFill through the owner's palette,
    /// using 65 when the fill yields no index.
    /// </summary>
    internal int GetPlacementCode()
    {
        switch (this.placement)
        {
            case AlignmentCode.None:
                return 65;
            case AlignmentCode.Solid:
                return 64;
            default:
                return this.ResolveIndex(ForegroundFill, 65);
        }
    }

    /// <summary>
    /// Theme counterpart for the background fill. It returns null whenever BackgroundFill is not in
    /// theme mode.
    /// </summary>
    public ColorOption BackgroundLocation()
    {
        if (this.BackgroundFill.Mode() == ColorMode.Theme)
        {
            CellAddress colorUI = ErrorConverter.vyh(BackgroundFill.Rgb());
            return new ColorOption(colorUI, BackgroundFill.Level());
        }
        return null;
    }

    /// <summary>
    /// Same as the foreground theme setter, but it writes BackgroundFill and raises the
    /// PatBackColor bit (8192).
    /// </summary>
    public void BackgroundLocation(ColorOption value)
    {
        BackgroundFill.SetMode(ColorMode.Theme, ErrorConverter.vyi(value.adme()));
        BackgroundFill.Level(value.admf());
        SetChangeFlag(NodeFlag.PatBackColor);
    }

    /// <summary>
    /// Background index as a pair to GetPlacementCode. None gives a fixed 64, Solid resolves
    /// BackgroundFill with fallback 65, and other patterns resolve it with fallback 64. The two
    /// defaults differ by case, so changing one alters how solid fills without an explicit color
    /// are written.
    /// </summary>
    internal int GetBackgroundCode()
    {
        switch (this.placement)
        {
            case AlignmentCode.None:
                return 64;
            case AlignmentCode.Solid:
                return this.ResolveIndex(BackgroundFill, 65);
            default:
                return this.ResolveIndex(BackgroundFill, 64);
        }
    }
    #endregion

    public string Name()
    {
        return this.name;
    }
    /// <summary>
    /// Storing a non-empty name clears the auto-size option bit (16) and then hands the record to
    /// the owner's rff() list and to rea(). A null or empty name is only stored. The owner must be
    /// set whenever a non-empty name is given.
    /// </summary>
    public void Name(string value)
    {
        this.name = value;
        if (value != null && value != "")
        {
            this.IsAutoSized(false);
            drawing.rff().CommitCell(this);
            drawing.rea().vfo(this);
        }
    }

    internal string RawName()
    {
        return this.name;
    }

    /// <summary>
    /// Plain store used where the registration side effects of Name(string) must not run.
    /// </summary>
    internal void RawName(string value)
    {
        this.name = value;
    }
    internal AlignmentCode Placement()
    {
        return this.placement;
    }
    /// <summary>
    /// Assigning a pattern marks the fill group as present (IsGrouped) and raises changeMask bit
    /// 524288, the bit HasChange checks for NodeFlag.Pattern.
    /// </summary>
    internal void Placement(AlignmentCode value)
    {
        this.placement = value;
        this.IsGrouped(true);
        changeMask = changeMask | 524288;
    }
    /// <summary>
    /// Returns the border set without creating it, so the result may be null.
    /// </summary>
    internal ShapeBorders ExistingTextFrame()
    {
        return this.textFrame;
    }
    /// <summary>
    /// Creates an empty border set on first call. Equality and hashing code calls HasTextBody or
    /// ExistingTextFrame first so that a comparison does not allocate frames.
    /// </summary>
    internal ShapeBorders TextBody()
    {
        if (this.textFrame == null)
            textFrame = new ShapeBorders(this);
        return this.textFrame;
    }

    /// <summary>
    /// Starts at 255, so a new record claims every group. Bits 2-7 each flag one group through
    /// IsPrintable (4), IsLocked (8), IsSelectable (16), IsDisplayed (32), IsGrouped (64) and
    /// IsSelected (128).
    /// </summary>
    private byte presenceFlags = (byte)255;
    /// <summary>
    /// Number-format index. The Text setter stores -1 to show that the custom text is
    /// authoritative, and LevelByte maps anything outside 0..58 to 0.
    /// </summary>
    private int level = -1;
    /// <summary>
    /// Custom number-format text. Empty means the format is given by level alone, which
    /// HasVisibleText and HasNumericFormat rely on.
    /// </summary>
    private string text = "";
    /// <summary>
    /// Option bits: 0 IsEnabled, 1 IsEditable, 2 HasShadow, 3 IsLinked, 4 IsAutoSized, 6
    /// IsMoveable, 7 the numeric-format flag, 8 IsLayoutLocked. The initial 18 is 16 + 2, so
    /// IsAutoSized and IsEditable start true.
    /// </summary>
    private ushort options = (ushort)18;

    #region constructor
    /// <summary>
    /// Leaves drawing null. Drawing(Workbook2) must be called before any member that reaches the
    /// owner, such as the color getters, Name(string), Register or Shape().
    /// </summary>
    public SheetShape()
    {
        drawing = null;
        placement = AlignmentCode.None;
        BackgroundFill = new ColorSpec(false);
        ForegroundFill = new ColorSpec(false);
        ForegroundFill.IsRelative(true);
        BackgroundFill.IsRelative(true);
        layoutBits = (byte)8;
    }
    /// <summary>
    /// Same initial state as the parameterless constructor, but bound to owner from the start.
    /// </summary>
    internal SheetShape(Workbook2 owner)
    {
        drawing = owner;
        placement = AlignmentCode.None;
        BackgroundFill = new ColorSpec(false);
        ForegroundFill = new ColorSpec(false);
        ForegroundFill.IsRelative(true);
        BackgroundFill.IsRelative(true);
        layoutBits = (byte)8;
    }
    #endregion

    #region Propreties
    internal Workbook2 Drawing()
    {
        return this.drawing;
    }
    /// <summary>
    /// Rebinding also points an existing font at the new owner's sheets, so value must be non-null
    /// whenever a font has been created.
    /// </summary>
    internal void Drawing(Workbook2 value)
    {
        this.drawing = value;
        if (this.childShapes != null) this.childShapes.sheet = drawing.Sheets();
    }
    /// <summary>
    /// An explicit foreground color is resolved through the owner's rdq(). A relative one is
    /// derived from the pattern: None gives Color.Empty, Solid gives White, and any other pattern
    /// gives Black.
    /// </summary>
    public System.Drawing.Color ForegroundColor()
    {
        if (!this.ForegroundFill.IsRelative())
            return this.ForegroundFill.ToColor(drawing.rdq());

        if (this.placement == AlignmentCode.None)
            return System.Drawing.Color.Empty;
        if (this.placement == AlignmentCode.Solid)
            return System.Drawing.Color.White;

        return System.Drawing.Color.Black;
    }
    /// <summary>
    /// Color.Empty turns the foreground back into a relative color. Any other value is stored as
    /// RGB with its stops cleared. Both branches mark the fill group present and raise bit 4096
    /// (PatForeColor). Placement is left unchanged.
    /// </summary>
    public void ForegroundColor(System.Drawing.Color value)
    {
        if (value.IsEmpty)
        {
            this.IsGrouped(true);
            this.ForegroundFill.IsRelative(true);
        }
        else
        {
            this.ForegroundFill.SetMode(ColorMode.Rgb, value.ToArgb());
            this.ForegroundFill.ClearStops();
            this.IsGrouped(true);
        }
        changeMask = changeMask | 4096;
    }

    /// <summary>
    /// A relative background reports Color.Empty. Otherwise the color is resolved through the
    /// owner's rdq(), so drawing must be set.
    /// </summary>
    public System.Drawing.Color BackgroundColor()
    {
        if (this.BackgroundFill.IsRelative())
            return System.Drawing.Color.Empty;


        return this.BackgroundFill.ToColor(drawing.rdq());
    }
    /// <summary>
    /// Mirrors the foreground setter, but stops are cleared in both branches and the PatBackColor
    /// bit (8192) is raised.
    /// </summary>
    public void BackgroundColor(System.Drawing.Color value)
    {
        if (value.IsEmpty)
        {
            this.BackgroundFill.IsRelative(true);
            this.BackgroundFill.ClearStops();
        }
        else
        {
            this.BackgroundFill.SetMode(ColorMode.Rgb, value.ToArgb());
            this.BackgroundFill.ClearStops();
        }
        changeMask = changeMask | 8192;
        this.IsGrouped(true);
    }

    internal int ResolveIndex(ColorSpec color, int defaultIndex)
    {
        bool isRgb;

        return this.ResolveIndex(color, defaultIndex, out isRgb);
    }

    /// <summary>
    /// Delegates to ColorSpec.ReadValue with the owner. isRgb reports whether the returned value
    /// came from an RGB color rather than an index.
    /// </summary>
    internal int ResolveIndex(ColorSpec color, int defaultIndex, out bool isRgb)
    {
        return color.ReadValue(drawing, defaultIndex, out isRgb);
    }

    /// <summary>
    /// Copies every field of rStyle. The owner is adopted only when this record has none. The font
    /// is copied into an existing or new FontFormat, and the border set is replaced only when
    /// rStyle has a non-empty one, so an existing local frame survives otherwise.
    /// </summary>
    public void CopyFrom(SheetShape rStyle)
    {
        if (this.drawing == null)
            this.drawing = rStyle.drawing;
        this.changeMask = rStyle.changeMask;
        this.presenceFlags = rStyle.presenceFlags;
        if (rStyle.childShapes != null)
        {
            if (this.childShapes == null)
                this.childShapes = new FontFormat(this.drawing, (object)this, false);
            this.childShapes.CopyFrom(rStyle.childShapes);
        }
        this.options = rStyle.options;
        this.level = rStyle.level;
        this.rotation = rStyle.rotation;
        this.layoutBits = rStyle.layoutBits;
        this.text = rStyle.text;
        this.transparency = rStyle.transparency;
        this.placement = rStyle.placement;
        // Indexed fill colors are turned into RGB through the source owner's palette when the two
        // owners differ. Without this an index would be read against the wrong palette after the
        // copy.
        if (rStyle.ForegroundFill.Mode() == ColorMode.Indexed && rStyle.drawing != this.drawing)
            this.ForegroundFill.SetMode(ColorMode.Rgb, rStyle.ForegroundFill.ToRgb(rStyle.drawing.rdq()));
        else
            this.ForegroundFill.CopyFrom(rStyle.ForegroundFill);
        if (rStyle.BackgroundFill.Mode() == ColorMode.Indexed && rStyle.drawing != this.drawing)
            this.BackgroundFill.SetMode(ColorMode.Rgb, rStyle.BackgroundFill.ToRgb(rStyle.drawing.rdq()));
        else
            this.BackgroundFill.CopyFrom(rStyle.BackgroundFill);
        this.appearanceBits = rStyle.appearanceBits;
        // HasTextBody is checked before TextBody() so that copying does not create an empty frame
        // on the source.
        if (rStyle.HasTextBody())
        {
            this.textFrame = new ShapeBorders(this);
            this.textFrame.ypm(rStyle.TextBody());
        }
        // shapeIndex points into the owner's rff() list, so it is only meaningful, and only
        // copied, when both records share an owner.
        if (rStyle.drawing == this.drawing)
            this.shapeIndex = rStyle.shapeIndex;
    }

    /// <summary>
    /// False when no frame exists. Otherwise the frame's own ypk() decides.
    /// </summary>
    internal bool HasTextBody()
    {
        return (this.textFrame != null) ? this.textFrame.ypk() : false;
    }
    internal bool IsAutoSized()
    {
        return ((this.options & 16) != 0) ? true : false;
    }
    /// <summary>
    /// Setting the bit also resets shapeIndex to 0, so an auto-sized record inherits from nothing
    /// until ShapeIndex(int) or ReadFromBytes sets it again. The mask 65519 clears only bit 16.
    /// </summary>
    internal void IsAutoSized(bool value)
    {
        if (value)
        {
            this.options |= 16;
            this.shapeIndex = 0;
        }
        else
            this.options = (ushort)((uint)this.options & 65519U);
    }
    internal int ShapeIndex()
    {
        return this.shapeIndex;
    }
    internal void ShapeIndex(int value)
    {
        this.shapeIndex = value;
    }
    /// <summary>
    /// Looks up the entry this record inherits from. Index 0 and values at or past Count give null,
    /// so for example the 4095 stored by ReadFromBytes yields null unless the list is that long.
    /// </summary>
    public SheetShape Shape()
    {

        if (0 < this.shapeIndex && this.shapeIndex < this.drawing.rff().Count)
        {
            return this.Drawing().rff()[this.shapeIndex];
        }
        else
        {
            return null;
        }

    }
    /// <summary>
    /// Copies an entry of parent.rff() into this record. A negative index, or one greater than
    /// Count, falls back to entry 15.
    /// </summary>
    internal void Attach(Workbook2 parent, int index)
    {
        SheetShape rStyle;
        if (index < 0)
            rStyle = parent.rff()[15];
        else if (index > parent.rff().Count)
            rStyle = parent.rff()[15];
        else
            rStyle = parent.rff()[index];
        this.CopyFrom(rStyle);
    }
    /// <summary>
    /// An unnamed record is not registered. Otherwise the record replaces any entry that is this
    /// object or has the same name (ordinal string comparison), or it is appended when none exists.
    /// </summary>
    public void Register()
    {
        if (this.name == null || this.name == "")
            return;
        // A record whose name equals the string RecordTableEnumerator.b returns for key 17 also
        // becomes font 0 of the owner's fge() list, followed by a call to rfr().
        if (this.name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
        {
            this.drawing.fge()[0] = (object)this.ChildShapes();
            this.drawing.rfr();
        }

        CellRecordCollection styles = drawing.rff();
        bool isUsed = false;
        int indexStyle = 0;

        // Stops at the first match, so with duplicate names only the earliest slot is replaced.
        // Null slots are skipped.
        for (; indexStyle < styles.Count; indexStyle++)
        {
            SheetShape style = styles[indexStyle];
            if (style == null)
                continue;
            if ((object)style == (object)this || style.Name() == this.Name())
            {
                if ((object)style != (object)this)
                    styles[indexStyle] = this;
                isUsed = true;
                break;
            }
        }

        // After a replacement, each later entry whose ShapeIndex equals the replaced slot receives
        // this record's groups through CopyTo. Entries before the slot are not visited.
        if (isUsed)
        {
            int parentIndex = indexStyle;
            for (int i = indexStyle + 1; i < styles.Count; i++)
            {
                SheetShape child = styles[i];
                if (child != null && child.ShapeIndex() == parentIndex)
                    this.CopyTo(child);
            }
        }
        else
        {
            // A new entry is stored with auto-size cleared before it is appended at the end of the
            // list.
            this.IsAutoSized(false);
            styles.AppendRecord(this);
        }
    }
    /// <summary>
    /// For each group present in rStyle, copies that group's values in and then clears this
    /// record's presence bit for it. For example, if rStyle has IsGrouped set, the pattern and both
    /// fills are taken from rStyle and this.IsGrouped() becomes false, while any group rStyle lacks
    /// is left as it was.
    /// </summary>
    internal void MergeFrom(SheetShape rStyle)
    {
        if (rStyle.IsPrintable())
        {
            this.level = rStyle.level;
            this.text = rStyle.text;
            if ((this.options & 128) == 0)
                this.options &= 65407;
            else
                this.options |= 128;
            this.SetChangeFlag(NodeFlag.NumberFormat);
            this.IsPrintable(false);
        }
        if (rStyle.IsLocked())
        {
            this.ChildShapes().CopyFrom(rStyle.ChildShapes());
            this.IsLocked(false);
        }
        if (rStyle.IsSelectable())
        {
            // Mask 12 covers option bits 2 and 3 (HasShadow and IsLinked), which belong to the
            // alignment group together with layoutBits, rotation and transparency.
            this.layoutBits = rStyle.layoutBits;
            this.rotation = rStyle.rotation;
            this.transparency = rStyle.transparency;
            this.options &= 65523;
            this.options |= (byte)(rStyle.options & 12);
            this.IsSelectable(false);
        }
        if (rStyle.IsDisplayed())
        {
            // TextBody() is called on both sides, so frames are created on this record and on
            // rStyle if they were absent.
            this.TextBody().ypm(rStyle.TextBody());
            this.IsDisplayed(false);
        }
        if (rStyle.IsGrouped())
        {
            this.placement = rStyle.placement;
            this.BackgroundFill.CopyFrom(rStyle.BackgroundFill);
            this.ForegroundFill.CopyFrom(rStyle.ForegroundFill);
            this.IsGrouped(false);
        }
        if (rStyle.IsSelected())
        {
            // Mask 3 covers option bits 0 and 1 (IsEnabled and IsEditable), the protection pair
            // tracked by IsSelected.
            this.options &= 65532;
            this.options |= (byte)(rStyle.options & 3);
            this.IsSelected(false);
        }
    }

    /// <summary>
    /// Fills in target's missing groups from this record. A group is copied only when this record
    /// has it and target does not, and target's presence flags are left untouched. Register uses it
    /// to pass changes on to dependent entries.
    /// </summary>
    internal void CopyTo(SheetShape target)
    {
        if (this.IsPrintable() && !target.IsPrintable())
        {
            target.level = this.level;
            target.text = this.text;
            if ((this.options & 128) == 0)
                target.options &= 65407;
            else
                target.options |= 128;
        }
        if (this.IsLocked() && !target.IsLocked())
            target.ChildShapes().CopyFrom(this.ChildShapes());
        if (this.IsSelectable() && !target.IsSelectable())
        {
            target.layoutBits = this.layoutBits;
            target.rotation = this.rotation;
            target.transparency = this.transparency;
            target.options &= 65523;
            target.options |= (byte)(this.options & 12);
        }
        if (this.IsDisplayed() && !target.IsDisplayed())
            target.TextBody().ypm(this.TextBody());
        if (this.IsGrouped() && !target.IsGrouped())
        {
            target.placement = this.placement;
            target.BackgroundFill.CopyFrom(this.BackgroundFill);
            target.ForegroundFill.CopyFrom(this.ForegroundFill);
        }
        if (this.IsSelected() && !target.IsSelected())
        {
            target.options &= 65532;
            target.options |= (byte)(this.options & 3);
        }
    }

    /// <summary>
    /// Raw byte behind the six group accessors below. It is written wholesale by ReadFromBytes and
    /// CopyFrom.
    /// </summary>
    internal byte PresenceFlags()
    {
        return this.presenceFlags;
    }
    internal void PresenceFlags(byte value)
    {
        this.presenceFlags = value;
    }
    internal bool IsPrintable()
    {
        return ((int)this.presenceFlags & 4) != 0;
    }
    /// <summary>
    /// The masks in these setters (251, 247, 239, 223, 191, 127) each clear exactly one of bits 2-7
    /// and keep every other bit.
    /// </summary>
    internal void IsPrintable(bool value)
    {
        if (value)
            this.presenceFlags |= (byte)4;
        else
            this.presenceFlags =
                (byte)((uint)this.presenceFlags & 251U);
    }
    internal bool IsLocked()
    {
        return ((int)this.presenceFlags & 8) != 0;
    }
    internal void IsLocked(bool value)
    {
        if (value)
            this.presenceFlags |= (byte)8;
        else
            this.presenceFlags = (byte)((uint)this.presenceFlags & 247U);
    }

    internal bool IsSelectable()
    {
        return ((int)this.presenceFlags & 16) != 0;
    }
    internal void IsSelectable(bool value)
    {
        if (value)
            this.presenceFlags |= (byte)16;
        else
            this.presenceFlags = (byte)((uint)this.presenceFlags & 239U);
    }
    internal bool IsDisplayed()
    {
        return ((int)this.presenceFlags & 32) != 0;
    }
    internal void IsDisplayed(bool value)
    {
        if (value)
            this.presenceFlags |= (byte)32;
        else
            this.presenceFlags = (byte)((uint)this.presenceFlags & 223U);
    }

    internal bool IsGrouped()
    {
        return ((int)this.presenceFlags & 64) != 0;
    }
    internal void IsGrouped(bool value)
    {
        if (value)
            this.presenceFlags |= (byte)64;
        else
            this.presenceFlags = (byte)((uint)this.presenceFlags & 191U);
    }
    internal bool IsSelected()
    {
        return ((int)this.presenceFlags & 128) != 0;
    }
    internal void IsSelected(bool value)
    {
        if (value)
            this.presenceFlags |= (byte)128;
        else
            this.presenceFlags = (byte)((uint)this.presenceFlags & 127U);
    }
    /// <summary>
    /// Decodes a 20-byte record, data[0] to data[19]. Bytes 0-1 give the font index and bytes 2-3
    /// the format index. Bytes 4-9 hold options, alignment, rotation and presence, bytes 10-17 hold
    /// borders and the pattern, and bytes 18-19 hold the fill colors. drawing must be set and data
    /// must be at least 20 bytes long.
    /// </summary>
    internal void ReadFromBytes(byte[] data)
    {
        // Values above 4 are reduced by one, so stored indices 4 and 5 both read font 4, and 6
        // reads 5. An index at or past the fge() count falls back to font 0.
        ushort xid = BitConverter.ToUInt16(data, 0);
        if (xid > (ushort)4)
            --xid;
        if ((int)xid >= this.drawing.fge().Count)
            xid = (ushort)0;
        this.ChildShapes().CopyFrom((FontFormat)this.drawing.fge()[(int)xid]);

        ushort formatIndex = BitConverter.ToUInt16(data, 2);
        // Every matching entry in rfd() overwrites the text, so the last match wins. If nothing
        // matches, text keeps its previous value, but level is still set to formatIndex.
        for (int i = 0; i < this.drawing.rfd().Count; i++)
        {
            StringRecord6 formatUI = (StringRecord6)this.drawing.rfd()[i];
            if (formatUI.Index != formatIndex)
                continue;
            if (formatUI.Text == null || formatUI.Text == "")
            {
                this.text = "";
                this.options &= (ushort)65407;
            }
            else
            {
                this.text = formatUI.Text;
                string unquoted = NumberFormatter.UnquoteLiteral(this.text);
                // The option bit 128 (read by HasNumericFormat) is set when the unquoted text
                // matches NumberFormatter.abno, ignoring case.
                if (Regex.IsMatch(unquoted, NumberFormatter.abno, RegexOptions.IgnoreCase))
                    this.options |= (ushort)128;
                else
                    this.options &= (ushort)65407;
            }
        }
        this.level = formatIndex;

        // These setters also raise presence and change bits as a side effect. The presence byte is
        // assigned at the end of this method, which replaces those side effects. IsLayoutLocked is
        // only ever set here, never cleared.
        this.IsEditable((data[4] & 1) != 0);
        this.IsEnabled((data[4] & 2) != 0);
        if ((data[4] & 8) != 0)
            this.IsLayoutLocked(true);

        // Becomes true when the horizontal code read from byte 6 is not General, when Kind() does
        // not report Bottom, or when byte 6 carries the shadow bit. It decides at the end whether
        // the alignment group is marked present.
        bool changed = false;
        this.layoutBits = 0;
        // Bits 0-2 of byte 6 become the horizontal code. Bits 4-6 become the Kind code in
        // layoutBits bits 3-5, and bits 6-7 of byte 8 become the Mode bits.
        this.layoutBits |= (byte)(data[6] & 7);
        if (this.Category() != Alignment7.General)
        {
            this.SetChangeFlag(NodeFlag.HorizontalAlign);
            changed = true;
        }
        if (this.Kind() != Alignment7.Bottom)
        {
            this.SetChangeFlag(NodeFlag.VerticalAlign);
            changed = true;
        }
        if ((data[6] & 8) != 0)
        {
            this.HasShadow(true);
            changed = true;
        }
        else
            this.HasShadow(false);

        this.layoutBits |= (byte)(((data[6] & 112) >> 4) << 3);
        // Values 0..90 and 255 are stored as they are. Other values become negative angles, for
        // example 135 gives 90 - 135 = -45.
        if (data[7] <= 90 || data[7] == 255)
            this.rotation = data[7];
        else
            this.rotation = 90 - data[7];

        // Low nibble of byte 8 goes into transparency, and bit 4 into IsLinked.
        this.transparency = (byte)(data[8] & 15);
        this.IsLinked((data[8] & 16) != 0);
        this.layoutBits |= (byte)(data[8] & 192);
        // Bit 2 of byte 4 is stored inverted: a clear bit means auto-sized.
        this.IsAutoSized((data[4] & 4) == 0);

        // The parent index is twelve bits, the high nibble of byte 4 plus byte 5 shifted by four.
        // For example, data[4] = 0x30 and data[5] = 0x01 give 3 + 16 = 19. The all-ones value 4095
        // (nibble 0xF, byte 0xFF) becomes 0, and a record that is not auto-sized gets 4095.
        if (this.IsAutoSized())
        {
            if (data[5] != 255 || (data[4] & 240) != 240)
                this.shapeIndex = ((data[4] & 240) >> 4) + (data[5] << 4);
            else
                this.shapeIndex = 0;
        }
        else
            this.shapeIndex = 4095;

        // Each border style is a 4-bit code: left and right in the two nibbles of byte 10, top and
        // bottom in those of byte 11.
        this.ApplyBorderStyle(data[10] & 15, BorderEdge.Left);
        this.ApplyBorderStyle((data[10] & 240) >> 4, BorderEdge.Right);
        this.ApplyBorderStyle(data[11] & 15, BorderEdge.Top);
        this.ApplyBorderStyle((data[11] & 240) >> 4, BorderEdge.Bottom);

        // Border colors are 7-bit palette indices packed across byte boundaries. An index below 64
        // is stored as an indexed color, and 64..127 are stored as Auto with the index kept.
        int colorIndex = data[12] & 127;
        if (colorIndex < 64)
            this.TextBody()[BorderEdge.Left].aybo.SetMode(ColorMode.Indexed, colorIndex);
        else
            this.TextBody()[BorderEdge.Left].aybo.SetMode(ColorMode.Auto, colorIndex);

        // Seven bits straddle two bytes: bit 7 of byte 12 is the low bit and bits 0-5 of byte 13
        // are the rest. For example, data[12] = 0x80 and data[13] = 0x05 give 1 + 10 = 11.
        colorIndex = ((data[12] & 128) >> 7) + ((data[13] & 63) << 1);
        if (colorIndex < 64)
            this.TextBody()[BorderEdge.Right].aybo.SetMode(ColorMode.Indexed, colorIndex);
        else
            this.TextBody()[BorderEdge.Right].aybo.SetMode(ColorMode.Auto, colorIndex);

        // Bits 6-7 of byte 13 pick which diagonals exist: 1 down, 2 up, 3 both, and 0 neither.
        int diagonal = (data[13] & 192) >> 6;
        colorIndex = data[14] & 127;
        if (colorIndex < 64)
            this.TextBody()[BorderEdge.Top].aybo.SetMode(ColorMode.Indexed, colorIndex);
        else
            this.TextBody()[BorderEdge.Top].aybo.SetMode(ColorMode.Auto, colorIndex);

        colorIndex = ((data[14] & 128) >> 7) + ((data[15] & 63) << 1);
        if (colorIndex < 64)
            this.TextBody()[BorderEdge.Bottom].aybo.SetMode(ColorMode.Indexed, colorIndex);
        else
            this.TextBody()[BorderEdge.Bottom].aybo.SetMode(ColorMode.Auto, colorIndex);

        // Diagonal color takes two bits from byte 15 and five from byte 16. For example, data[15]
        // = 0x40 and data[16] = 0x02 give 1 + 8 = 9.
        colorIndex = ((data[15] & 192) >> 6) + ((data[16] & 31) << 2);
        ColorSpec diagonalColor = new ColorSpec(false);
        if (colorIndex < 64)
            diagonalColor.SetMode(ColorMode.Indexed, colorIndex);
        else
            diagonalColor.SetMode(ColorMode.Auto, colorIndex);

        // Diagonal style takes three bits from byte 16 and the low bit of byte 17, so it covers
        // codes 0..15 like the other border styles.
        int diagonalStyle = ((data[16] & 224) >> 5) + ((data[17] & 1) << 3);
        switch (diagonal)
        {
            case 1:
                this.TextBody()[BorderEdge.DiagonalDown].aybo = diagonalColor;
                this.ApplyBorderStyle(diagonalStyle, BorderEdge.DiagonalDown);
                break;
            case 2:
                this.TextBody()[BorderEdge.DiagonalUp].aybo = diagonalColor;
                this.ApplyBorderStyle(diagonalStyle, BorderEdge.DiagonalUp);
                break;
            case 3:
                this.TextBody()[BorderEdge.DiagonalDown].aybo = diagonalColor;
                this.ApplyBorderStyle(diagonalStyle, BorderEdge.DiagonalDown);
                this.TextBody()[BorderEdge.DiagonalUp].aybo = diagonalColor;
                this.ApplyBorderStyle(diagonalStyle, BorderEdge.DiagonalUp);
                break;
        }

        // Bits 2-7 of byte 17 hold the pattern code. None leaves both fills relative without
        // reading bytes 18-19.
        this.placement = (AlignmentCode)((data[17] & 252) >> 2);
        if (this.placement == AlignmentCode.None)
        {
            this.BackgroundFill.IsRelative(true);
            this.ForegroundFill.IsRelative(true);
        }
        else
        {
            // Fill colors use the same 7-bit packing as borders. Here an index of 64 or more makes
            // the fill relative instead of Auto, so ForegroundColor() derives it from the pattern.
            colorIndex = data[18] & 127;
            if (colorIndex < 64)
                this.BackgroundFill.SetMode(ColorMode.Indexed, colorIndex);
            else
                this.BackgroundFill.IsRelative(true);

            colorIndex = ((data[18] & 128) >> 7) + ((data[19] & 63) << 1);
            if (colorIndex < 64)
                this.ForegroundFill.SetMode(ColorMode.Indexed, colorIndex);
            else
                this.ForegroundFill.IsRelative(true);
        }

        if ((data[19] & 64) != 0)
            this.IsMoveable(true);

        // When not auto-sized, byte 9 is stored inverted and masked with 252. For example, 0x0C
        // becomes 0xF3 & 0xFC = 0xF0, which sets the IsSelectable, IsDisplayed, IsGrouped and
        // IsSelected bits.
        if (!this.IsAutoSized())
        {
            this.presenceFlags = (byte)(~data[9] & 252);
            return;
        }
        this.presenceFlags = data[9];
        // When auto-sized, the raw byte is used, and the alignment group is added only if
        // alignment was non-default, the byte did not already mark it, and the parent entry does
        // not mark it either.
        if (this.IsSelectable() || !changed)
            return;
        if (this.shapeIndex > 0 && this.shapeIndex < this.Drawing().rff().Count)
        {
            SheetShape parent = this.Drawing().rff()[this.shapeIndex];
            if (parent.IsSelectable())
                return;
        }
        this.IsSelectable(true);
    }

    /// <summary>
    /// Codes 1..13 set the matching line style and create the frame if needed. Any other code,
    /// including 0, sets None only on an existing frame, so a record with no borders does not gain
    /// an empty frame.
    /// </summary>
    private void ApplyBorderStyle(int styleCode, BorderEdge which)
    {
        switch (styleCode)
        {
            case 1:
                this.TextBody()[which].SetPattern(ImageLayer.Thin);
                break;
            case 2:
                this.TextBody()[which].SetPattern(ImageLayer.Medium);
                break;
            case 3:
                this.TextBody()[which].SetPattern(ImageLayer.Dashed);
                break;
            case 4:
                this.TextBody()[which].SetPattern(ImageLayer.Dotted);
                break;
            case 5:
                this.TextBody()[which].SetPattern(ImageLayer.Thick);
                break;
            case 6:
                this.TextBody()[which].SetPattern(ImageLayer.Double);
                break;
            case 7:
                this.TextBody()[which].SetPattern(ImageLayer.Hair);
                break;
            case 8:
                this.TextBody()[which].SetPattern(ImageLayer.MediumDashed);
                break;
            case 9:
                this.TextBody()[which].SetPattern(ImageLayer.DashDot);
                break;
            case 10:
                this.TextBody()[which].SetPattern(ImageLayer.MediumDashDot);
                break;
            case 11:
                this.TextBody()[which].SetPattern(ImageLayer.DashDotDot);
                break;
            case 12:
                this.TextBody()[which].SetPattern(ImageLayer.MediumDashDotDot);
                break;
            case 13:
                this.TextBody()[which].SetPattern(ImageLayer.SlantedDashDot);
                break;
            default:
                if (this.textFrame != null)
                    this.textFrame[which].SetPattern(ImageLayer.None);
                break;
        }
    }
    /// <summary>
    /// Compares only what this record marks as present or changed, so the result depends on which
    /// side is the receiver. Scalar fields and the whole changeMask must match exactly first. Both
    /// records need an owner.
    /// </summary>
    internal bool ContentEquals(SheetShape s)
    {
        Workbook3 book = this.drawing.rdq();
        Workbook3 otherBook = s.drawing.rdq();
        if (this.changeMask != s.changeMask)
            return false;
        if (this.options != s.options)
            return false;
        if (this.layoutBits != s.layoutBits)
            return false;
        if (this.transparency != s.transparency)
            return false;
        if (this.rotation != s.rotation)
            return false;
        if (this.appearanceBits != s.appearanceBits)
            return false;

        // Mirrored records compare both fills whatever the pattern, in addition to the group
        // checks below.
        if (this.IsMirrored())
        {
            if (this.BackgroundFill.IsDifferentAppearance(s.BackgroundFill, this.drawing.rdq(), s.drawing.rdq()))
                return false;
            if (this.ForegroundFill.IsDifferentAppearance(s.ForegroundFill, this.drawing.rdq(), s.drawing.rdq()))
                return false;
        }

        // Within the fill group, only the parts with their change bit set are compared: pattern,
        // background color and foreground color.
        if (this.IsGrouped())
        {
            if (this.HasChange(NodeFlag.Pattern) && this.Placement() != s.Placement())
                return false;
            if (this.HasChange(NodeFlag.PatBackColor) && this.BackgroundFill.IsDifferentAppearance(s.BackgroundFill, book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.PatForeColor) && this.ForegroundFill.IsDifferentAppearance(s.ForegroundFill, book, otherBook))
                return false;
        }

        if (this.IsLocked() && !this.ChildShapes().IsEqualWith(s.ChildShapes(), this.drawing.rdq(), s.drawing.rdq()))
            return false;

        // When both texts are empty, levels of 0 or below count as equal. For example, 0 against
        // -1 matches, while 14 against 0 does not.
        if (this.HasChange(NodeFlag.NumberFormat))
        {
            bool textEmpty = this.text == null || this.text == "";
            bool otherTextEmpty = s.text == null || s.text == "";
            if (textEmpty != otherTextEmpty)
                return false;
            if (!textEmpty && this.text != s.text)
                return false;
            if (textEmpty)
            {
                if (this.level > 0)
                {
                    if (this.level != s.level)
                        return false;
                }
                else if (s.level > 0)
                    return false;
            }
        }

        // Each border is checked only when its own change bit is set. The border set is reached
        // through TextBody(), which creates frames on both sides if they were absent.
        if (this.IsDisplayed())
        {
            if (this.HasChange(NodeFlag.LeftBorder) && !this.TextBody()[BorderEdge.Left].DiffersFromInRange(s.TextBody()[BorderEdge.Left], book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.RightBorder) && !this.TextBody()[BorderEdge.Right].DiffersFromInRange(s.TextBody()[BorderEdge.Right], book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.TopBorder) && !this.TextBody()[BorderEdge.Top].DiffersFromInRange(s.TextBody()[BorderEdge.Top], book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.BottomBorder) && !this.TextBody()[BorderEdge.Bottom].DiffersFromInRange(s.TextBody()[BorderEdge.Bottom], book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.DiagonalDownBorder) && !this.TextBody()[BorderEdge.DiagonalDown].DiffersFromInRange(s.TextBody()[BorderEdge.DiagonalDown], book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.DiagonalUpBorder) && !this.TextBody()[BorderEdge.DiagonalUp].DiffersFromInRange(s.TextBody()[BorderEdge.DiagonalUp], book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.OutlineBorder) && !this.TextBody()[BorderEdge.Outline].DiffersFromInRange(s.TextBody()[BorderEdge.Outline], book, otherBook))
                return false;
            if (this.HasChange(NodeFlag.InsideBorder) && !this.TextBody()[BorderEdge.Inside].DiffersFromInRange(s.TextBody()[BorderEdge.Inside], book, otherBook))
                return false;
        }
        return true;

    }

    /// <summary>
    /// Full structural comparison used by Equals. Presence flags, option and layout bytes,
    /// rotation, pattern and appearance must be equal. Then the fills are compared as the pattern
    /// requires, then the fonts, the number format and the border sets.
    /// </summary>
    internal bool LayoutEquals(SheetShape s)
    {
        if (this.presenceFlags != s.presenceFlags)
            return false;
        if (this.options != s.options)
            return false;
        if (this.layoutBits != s.layoutBits)
            return false;
        if (this.transparency != s.transparency)
            return false;
        if (this.rotation != s.rotation)
            return false;
        if (this.placement != s.placement)
            return false;
        if (this.appearanceBits != s.appearanceBits)
            return false;

        if (this.IsMirrored())
        {
            if (this.BackgroundFill.IsDifferentAppearance(s.BackgroundFill, this.drawing.rdq(), s.drawing.rdq()))
                return false;
            if (this.ForegroundFill.IsDifferentAppearance(s.ForegroundFill, this.drawing.rdq(), s.drawing.rdq()))
                return false;
        }

        switch (this.placement)
        {
            case AlignmentCode.None:
                break;
            case AlignmentCode.Solid:
                if (this.BackgroundFill.IsDifferentAppearance(s.BackgroundFill, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
                break;
            default:
                if (this.BackgroundFill.IsDifferentAppearance(s.BackgroundFill, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
                if (this.ForegroundFill.IsDifferentAppearance(s.ForegroundFill, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
                break;
        }

        // When one side has no font of its own, the other side's font is compared against the
        // owner's rfn() font, so an unset font equals an explicit copy of that font.
        if (this.childShapes != null)
        {
            if (s.childShapes != null)
            {
                if (!this.childShapes.IsEqualWith(s.childShapes, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
            }
            else
            {
                if (!this.childShapes.IsEqualWith(this.drawing.rfn(), this.drawing.rdq(), s.drawing.rdq()))
                    return false;
            }
        }
        else if (s.childShapes != null)
        {
            if (!s.childShapes.IsEqualWith(this.drawing.rfn(), s.drawing.rdq(), this.drawing.rdq()))
                return false;
        }

        bool textEmpty = this.text == null || this.text == "";
        bool otherTextEmpty = s.text == null || s.text == "";
        if (textEmpty != otherTextEmpty)
            return false;
        if (!textEmpty && this.text != s.text)
            return false;
        if (textEmpty)
        {
            if (this.level > 0)
            {
                if (this.level != s.level)
                    return false;
            }
            else if (s.level > 0)
                return false;
        }

        // With a frame on only one side, the records match only when that frame reports no body
        // through HasTextBody.
        if (s.textFrame != null)
        {
            if (this.textFrame != null)
                return this.textFrame.ypm(s.textFrame, this.drawing.rdq(), s.drawing.rdq());
            return !s.HasTextBody();
        }
        return !this.HasTextBody();
    }

    /// <summary>
    /// Same checks as LayoutEquals, except that presence flags and the mirrored fill comparison are
    /// skipped.
    /// </summary>
    internal bool MatchesMask(SheetShape s, byte changed)
    {
        if (this.options != s.options)
            return false;
        if (this.layoutBits != s.layoutBits)
            return false;
        if (this.transparency != s.transparency)
            return false;
        if (this.rotation != s.rotation)
            return false;
        if (this.placement != s.placement)
            return false;
        if (this.appearanceBits != s.appearanceBits)
            return false;

        switch (this.placement)
        {
            case AlignmentCode.None:
                break;
            case AlignmentCode.Solid:
                if (this.BackgroundFill.IsDifferentAppearance(s.BackgroundFill, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
                break;
            default:
                if (this.BackgroundFill.IsDifferentAppearance(s.BackgroundFill, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
                if (this.ForegroundFill.IsDifferentAppearance(s.ForegroundFill, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
                break;
        }

        if (this.childShapes != null)
        {
            if (s.childShapes != null)
            {
                if (!this.childShapes.IsEqualWith(s.childShapes, this.drawing.rdq(), s.drawing.rdq()))
                    return false;
            }
            else
            {
                if (!this.childShapes.IsEqualWith(this.drawing.rfn(), this.drawing.rdq(), s.drawing.rdq()))
                    return false;
            }
        }
        else if (s.childShapes != null)
        {
            if (!s.childShapes.IsEqualWith(this.drawing.rfn(), s.drawing.rdq(), this.drawing.rdq()))
                return false;
        }

        bool textEmpty = this.text == null || this.text == "";
        bool otherTextEmpty = s.text == null || s.text == "";
        if (textEmpty != otherTextEmpty)
            return false;
        if (!textEmpty && this.text != s.text)
            return false;
        if (textEmpty)
        {
            if (this.level > 0)
            {
                if (this.level != s.level)
                    return false;
            }
            else if (s.level > 0)
                return false;
        }

        if (s.textFrame != null)
        {
            if (this.textFrame != null)
                return this.textFrame.ypm(s.textFrame, this.drawing.rdq(), s.drawing.rdq());
            return !s.HasTextBody();
        }
        return !this.HasTextBody();
    }

    /// <summary>
    /// Looser comparison through resolved values. Colors are compared as RGB with alpha ignored,
    /// and only six border edges are checked. A missing font equals one whose Index() is 0.
    /// </summary>
    internal bool StyleEquals(SheetShape s)
    {
        if (this.options != s.options)
            return false;
        if (this.layoutBits != s.layoutBits)
            return false;
        if (this.transparency != s.transparency)
            return false;

        if (this.childShapes != null)
        {
            if (s.childShapes != null)
            {
                if (!this.childShapes.IsFormatEqual(s.childShapes))
                    return false;
            }
            else if (this.childShapes.Index() != 0)
                return false;
        }
        else if (s.childShapes != null && s.childShapes.Index() != 0)
            return false;

        bool textEmpty = this.text == null || this.text == "";
        bool otherTextEmpty = s.text == null || s.text == "";
        if (textEmpty != otherTextEmpty)
            return false;
        if (!textEmpty && this.text != s.text)
            return false;
        // Unlike the other comparisons, levels must match exactly here when both texts are empty,
        // so 0 and -1 differ.
        if (textEmpty && this.level != s.level)
            return false;

        if (this.rotation != s.rotation)
            return false;

        System.Drawing.Color foreColor = this.ForegroundColor();
        System.Drawing.Color foreColor1 = s.ForegroundColor();
        // Masking with 16777215 drops the alpha byte. For example, Color.Empty (ARGB 0) and Black
        // (0xFF000000) both reduce to 0 and count as equal.
        if ((foreColor.ToArgb() & 16777215) != (foreColor1.ToArgb() & 16777215))
            return false;

        // Border sets must exist on both sides or on neither. Outline and inside edges are not
        // compared here.
        if (s.textFrame != null)
        {
            if (this.textFrame == null)
                return false;

            ShapeBorderEdge leftinfo = this.TextBody()[BorderEdge.Bottom];
            ShapeBorderEdge rightinfo = s.TextBody()[BorderEdge.Bottom];
            if (!ColorsMatch(leftinfo.Color(), rightinfo.Color()) || leftinfo.Pattern() != rightinfo.Pattern())
                return false;
            leftinfo = this.TextBody()[BorderEdge.DiagonalDown];
            rightinfo = s.TextBody()[BorderEdge.DiagonalDown];
            if (!ColorsMatch(leftinfo.Color(), rightinfo.Color()) || leftinfo.Pattern() != rightinfo.Pattern())
                return false;
            leftinfo = this.TextBody()[BorderEdge.DiagonalUp];
            rightinfo = s.TextBody()[BorderEdge.DiagonalUp];
            if (!ColorsMatch(leftinfo.Color(), rightinfo.Color()) || leftinfo.Pattern() != rightinfo.Pattern())
                return false;
            leftinfo = this.TextBody()[BorderEdge.Left];
            rightinfo = s.TextBody()[BorderEdge.Left];
            if (!ColorsMatch(leftinfo.Color(), rightinfo.Color()) || leftinfo.Pattern() != rightinfo.Pattern())
                return false;
            leftinfo = this.TextBody()[BorderEdge.Right];
            rightinfo = s.TextBody()[BorderEdge.Right];
            if (!ColorsMatch(leftinfo.Color(), rightinfo.Color()) || leftinfo.Pattern() != rightinfo.Pattern())
                return false;
            leftinfo = this.TextBody()[BorderEdge.Top];
            rightinfo = s.TextBody()[BorderEdge.Top];
            if (!ColorsMatch(leftinfo.Color(), rightinfo.Color()) || leftinfo.Pattern() != rightinfo.Pattern())
                return false;
        }
        else if (this.textFrame != null)
            return false;

        System.Drawing.Color backColor = this.BackgroundColor();
        System.Drawing.Color backColor1 = s.BackgroundColor();
        if ((backColor.ToArgb() & 16777215) != (backColor1.ToArgb() & 16777215))
            return false;

        return this.placement == s.placement;
    }

    /// <summary>
    /// Two colors match when adjk accepts them directly, or when one satisfies adjm and adjk
    /// accepts the other as equal to Black. The check is symmetric.
    /// </summary>
    private static bool ColorsMatch(System.Drawing.Color forecolor, System.Drawing.Color backcolor)
    {
        if (ColorHelper.adjk(forecolor, backcolor))
            return true;
        if (ColorHelper.adjm(forecolor))
            return ColorHelper.adjk(backcolor, System.Drawing.Color.Black);
        if (ColorHelper.adjk(forecolor, System.Drawing.Color.Black))
            return ColorHelper.adjm(backcolor);
        return false;
    }

    internal uint ChangeMask()
    {
        return this.changeMask;
    }
    internal void ChangeMask(uint value)
    {
        this.changeMask = value;
    }

    /// <summary>
    /// NodeFlag.All is true for any change bit or any font change. Font flags defer to the font
    /// object and are false when none exists. Group flags test several bits, for example Fill =
    /// 536576 = 524288 + 8192 + 4096 and DiagonalBorders = two bits 29 and 30. Unknown flags give
    /// false.
    /// </summary>
    public bool HasChange(NodeFlag flag)
    {
        uint mask;
        switch (flag)
        {
            case NodeFlag.All:
                if (this.changeMask != 0U)
                    return true;
                if (this.childShapes != null)
                    return this.childShapes.IsChangeFlagSet(NodeFlag.Font);
                return false;
            case NodeFlag.Borders:
                mask = 4278190080U;
                break;
            case NodeFlag.LeftBorder:
                mask = 16777216U;
                break;
            case NodeFlag.RightBorder:
                mask = 33554432U;
                break;
            case NodeFlag.TopBorder:
                mask = 67108864U;
                break;
            case NodeFlag.BottomBorder:
                mask = 134217728U;
                break;
            case NodeFlag.OutlineBorder:
                mask = 268435456U;
                break;
            case NodeFlag.InsideBorder:
                mask = 2147483648U;
                break;
            case NodeFlag.DiagonalBorders:
                mask = 1610612736U;
                break;
            case NodeFlag.DiagonalDownBorder:
                mask = 1073741824U;
                break;
            case NodeFlag.DiagonalUpBorder:
                mask = 536870912U;
                break;
            case NodeFlag.Font:
            case NodeFlag.FontName:
            case NodeFlag.FontSize:
            case NodeFlag.FontBold:
            case NodeFlag.FontItalic:
            case NodeFlag.FontColor:
            case NodeFlag.FontUnderline:
            case NodeFlag.FontStrikeout:
            case NodeFlag.FontSuperscript:
            case NodeFlag.FontSubscript:
            case NodeFlag.FontOutline:
            case NodeFlag.FontShadow:
            case NodeFlag.FontFamily:
                if (this.childShapes != null)
                    return this.childShapes.IsChangeFlagSet(flag);
                return false;
            case NodeFlag.NumberFormat:
                mask = 1U;
                break;
            case NodeFlag.HorizontalAlign:
                mask = 16384U;
                break;
            case NodeFlag.VerticalAlign:
                mask = 8388608U;
                break;
            case NodeFlag.Indent:
                mask = 32768U;
                break;
            case NodeFlag.Rotation:
                mask = 1048576U;
                break;
            case NodeFlag.ShrinkToFit:
                mask = 262144U;
                break;
            case NodeFlag.WordWrap:
                mask = 2097152U;
                break;
            case NodeFlag.ReadingOrder:
                mask = 4194304U;
                break;
            case NodeFlag.Fill:
                mask = 536576U;
                break;
            case NodeFlag.Pattern:
                mask = 524288U;
                break;
            case NodeFlag.PatBackColor:
                mask = 8192U;
                break;
            case NodeFlag.PatForeColor:
                mask = 4096U;
                break;
            case NodeFlag.Hidden:
                mask = 131072U;
                break;
            case NodeFlag.Locked:
                mask = 65536U;
                break;
            case NodeFlag.Alignment:
                // 16039936 is the sum of the bits for HorizontalAlign, Indent, ShrinkToFit,
                // Rotation, WordWrap, ReadingOrder and VerticalAlign.
                mask = 16039936U;
                break;
            default:
                return false;
        }
        return (this.changeMask & mask) != 0U;
    }

    /// <summary>
    /// Raises the changeMask bits that HasChange tests for the same flag. All sets 2147483647 and
    /// also marks the font, creating it if needed, and so do the single font flags. FontOutline and
    /// FontShadow change nothing.
    /// </summary>
    internal void SetChangeFlag(NodeFlag flag)
    {
        switch (flag)
        {
            case NodeFlag.All:
                changeMask = 2147483647U;
                ChildShapes().MarkChanged(NodeFlag.Font);
                break;
            case NodeFlag.Borders:
                changeMask = changeMask | 2130706432;
                break;
            case NodeFlag.LeftBorder:
                changeMask = changeMask | 16777216;
                break;
            case NodeFlag.RightBorder:
                changeMask = changeMask | 33554432;
                break;
            case NodeFlag.TopBorder:
                changeMask = changeMask | 67108864;
                break;
            case NodeFlag.BottomBorder:
                changeMask = changeMask | 134217728;
                break;
            case NodeFlag.OutlineBorder:
                changeMask = changeMask | 268435456;
                break;
            case NodeFlag.InsideBorder:
                changeMask = changeMask | 2147483648;
                break;
            case NodeFlag.DiagonalBorders:
                changeMask = changeMask | 1610612736;
                break;
            case NodeFlag.DiagonalDownBorder:
                changeMask = changeMask | 1073741824;
                break;
            case NodeFlag.DiagonalUpBorder:
                changeMask = changeMask | 536870912;
                break;
            case NodeFlag.Font:
            case NodeFlag.FontName:
            case NodeFlag.FontSize:
            case NodeFlag.FontBold:
            case NodeFlag.FontItalic:
            case NodeFlag.FontColor:
            case NodeFlag.FontUnderline:
            case NodeFlag.FontStrikeout:
            case NodeFlag.FontSuperscript:
            case NodeFlag.FontSubscript:
            case NodeFlag.FontFamily:
                ChildShapes().MarkChanged(flag);
                break;
            case NodeFlag.FontOutline:
            case NodeFlag.FontShadow:
                break;
            case NodeFlag.NumberFormat:
                changeMask = changeMask | 1;
                break;
            case NodeFlag.HorizontalAlign:
                changeMask = changeMask | 16384;
                break;
            case NodeFlag.VerticalAlign:
                changeMask = changeMask | 8388608;
                break;
            case NodeFlag.Indent:
                changeMask = changeMask | 32768;
                break;
            case NodeFlag.Rotation:
                changeMask = changeMask | 1048576;
                break;
            case NodeFlag.ShrinkToFit:
                changeMask = changeMask | 262144;
                break;
            case NodeFlag.WordWrap:
                changeMask = changeMask | 2097152;
                break;
            case NodeFlag.ReadingOrder:
                changeMask = changeMask | 4194304;
                break;
            case NodeFlag.Fill:
                changeMask = changeMask | 536576;
                break;
            case NodeFlag.Pattern:
                changeMask = changeMask | 524288;
                break;
            case NodeFlag.PatBackColor:
                changeMask = changeMask | 8192;
                break;
            case NodeFlag.PatForeColor:
                changeMask = changeMask | 4096;
                break;
            case NodeFlag.Hidden:
                changeMask = changeMask | 131072;
                break;
            case NodeFlag.Locked:
                changeMask = changeMask | 65536;
                break;
        }
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <returns>
    /// true if the specified object  is equal to the current object; otherwise, false.
    /// </returns>
    /// <param name="obj">The object to compare with the current object. </param>
    public override bool Equals(object obj)
    {
        // Equality is structural through LayoutEquals, and any object of another runtime type is
        // unequal.
        if (obj != null)
        {
            if (GetType() != obj.GetType())
                return false;
            else
                return LayoutEquals((SheetShape)obj);
        }
        else
            return false;
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    /// A hash code for the current object.
    /// </returns>
    public int GetHashCode2()
    {
        // Concatenates the main field values as text and hashes the string. The border part is
        // added only when a frame already exists, so hashing does not create one.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(ForegroundFill.ToString());
        if (ExistingTextFrame() != null)
            this.AppendBorders(stringBuilder);
        stringBuilder.Append(transparency.ToString());
        if (this.childShapes != null)
            this.childShapes.AppendTo(stringBuilder);
        stringBuilder.Append(BackgroundFill.ToString());
        stringBuilder.Append(layoutBits.ToString());
        stringBuilder.Append(transparency.ToString());
        stringBuilder.Append(level.ToString());
        stringBuilder.Append(CellFormatter.gco(placement));
        stringBuilder.Append(rotation.ToString());
        stringBuilder.Append(shapeIndex.ToString());
        stringBuilder.Append(options.ToString());
        return stringBuilder.ToString().GetHashCode();
    }
    /// <summary>
    /// Edges are appended in a fixed order, so two records with the same borders produce the same
    /// text.
    /// </summary>
    private void AppendBorders(StringBuilder _sb)
    {
        ShapeBorderEdge styleInfo = this.TextBody()[BorderEdge.Bottom];
        this.AppendBorder(styleInfo, _sb);
        styleInfo = this.TextBody()[BorderEdge.DiagonalDown];
        this.AppendBorder(styleInfo, _sb);
        styleInfo = this.TextBody()[BorderEdge.DiagonalUp];
        this.AppendBorder(styleInfo, _sb);
        styleInfo = this.TextBody()[BorderEdge.Left];
        this.AppendBorder(styleInfo, _sb);
        styleInfo = this.TextBody()[BorderEdge.Right];
        this.AppendBorder(styleInfo, _sb);
        styleInfo = this.TextBody()[BorderEdge.Top];
        this.AppendBorder(styleInfo, _sb);
    }

    private void AppendBorder(ShapeBorderEdge info, StringBuilder _sb)
    {
        _sb.Append(CellFormatter.gco(info.Kind()));
        _sb.Append(info.Color().ToString());
        _sb.Append(CellFormatter.gco(info.Pattern()));
    }

    public int Transparency()
    {
        return (int)transparency & (int)byte.MaxValue;
    }

    /// <summary>
    /// Rejects values outside 0..250 with an ArgumentException. Because the Category setter zeroes
    /// this value for other alignments, any horizontal alignment other than Right, Left or
    /// Distributed is first switched to Left, which also raises its own alignment change bit.
    /// </summary>
    public void Transparency(int value)
    {
        if (value < 0 || value > 250)
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x06\\ur\x000e\f\x0003\x0012\\ub\x0018\n\x0003\u000fd\v\x0017\b\n\u0015d\x0018\b\x0012\x001d", 7));
        Alignment7 category = this.Category();
        if (category != Alignment7.Right && category != Alignment7.Left && category != Alignment7.Distributed)
            this.Category(Alignment7.Left);
        this.transparency = (byte)value;
        if (!this.IsSelectable())
            this.IsSelectable(true);
        changeMask = changeMask | 32768;
    }
    /// <summary>
    /// Unchecked variant. It skips the range check and the alignment adjustment but still marks the
    /// group present and raises bit 32768.
    /// </summary>
    internal void SetTransparency(int value)
    {
        this.transparency = (byte)value;
        if (!this.IsSelectable())
            this.IsSelectable(true);
        changeMask = changeMask | 32768;
    }

    internal FontFormat ExistingChildShapes()
    {
        return this.childShapes;
    }

    /// <summary>
    /// Creates the font on first use. It is seeded from the owner's rfn() font, with
    /// ResetExtraFlags, only when an owner exists and its rff() list has more than 15 entries, so
    /// earlier fonts start from FontFormat's own state.
    /// </summary>
    public FontFormat ChildShapes()
    {
        if (this.childShapes == null)
        {
            this.childShapes = new FontFormat(this.drawing, (object)this, false);
            if (this.drawing != null && this.drawing.rff().Count > 15)
            {
                this.childShapes.CopyFrom(this.drawing.rfn());
                this.childShapes.ResetExtraFlags();
            }
        }
        return this.childShapes;
    }

    /// <summary>
    /// Reads a color from the owner's palette through rdp(), so drawing must be set.
    /// </summary>
    internal System.Drawing.Color PaletteColor(int index)
    {
        return this.drawing.rdp().peq(index);
    }

    public int Rotation()
    {
        return this.rotation;
    }
    /// <summary>
    /// Out-of-range values are ignored silently without raising any flag. Accepted ones, -90..90 or
    /// 255, mark the alignment group and the Rotation bit 1048576.
    /// </summary>
    public void Rotation(int value)
    {
        if ((-90 > value || value > 90) && value != 255)
            return;

        this.rotation = value;
        if (!this.IsSelectable())
            this.IsSelectable(true);
        this.changeMask |= 1048576U;
    }

    public int Angle()
    {
        return this.rotation;
    }
    public void Angle(int value)
    {
        this.Rotation(value);
    }

    /// <summary>
    /// Reads bits 3-5. Codes 5, 6 and 7 have no case of their own and read as Center. For example,
    /// layoutBits 0x10 gives code 2, which is Bottom.
    /// </summary>
    public Alignment7 Kind()
    {
        switch ((this.layoutBits & 56) >> 3)
        {
            case 0:
                return Alignment7.Top;
            case 1:
                return Alignment7.Center;
            case 2:
                return Alignment7.Bottom;
            case 3:
                return Alignment7.Justify;
            case 4:
                return Alignment7.Distributed;
            default:
                return Alignment7.Center;
        }
    }

    /// <summary>
    /// Left and Right are ignored because they are not vertical values. Any other unlisted value
    /// writes code 1 (Center). Mask 199 clears only bits 3-5 before the new code is shifted in.
    /// </summary>
    public void Kind(Alignment7 value)
    {
        byte code;
        switch (value)
        {
            case Alignment7.Bottom:
                code = 2;
                break;
            case Alignment7.Distributed:
                code = 4;
                break;
            case Alignment7.Justify:
                code = 3;
                break;
            case Alignment7.Top:
                code = 0;
                break;
            case Alignment7.Left:
            case Alignment7.Right:
                return;
            default:
                code = 1;
                break;
        }
        this.layoutBits &= 199;
        this.layoutBits |= (byte)(code << 3);
        if (!this.IsSelectable())
            this.IsSelectable(true);
        changeMask = changeMask | 8388608;
    }

    /// <summary>
    /// Reads bits 0-2, so every code 0..7 has a case.
    /// </summary>
    public Alignment7 Category()
    {
        switch (this.layoutBits & 7)
        {
            case 0:
                return Alignment7.General;
            case 1:
                return Alignment7.Left;
            case 2:
                return Alignment7.Center;
            case 3:
                return Alignment7.Right;
            case 4:
                return Alignment7.Fill;
            case 5:
                return Alignment7.Justify;
            case 6:
                return Alignment7.CenterAcrossSelection;
            case 7:
                return Alignment7.Distributed;
            default:
                return Alignment7.General;
        }
    }

    /// <summary>
    /// Top and Bottom are ignored. Center, CenterAcrossSelection, Fill, General and Justify zero
    /// the transparency value, while Left, Right and Distributed keep it, which is why
    /// Transparency(int) forces Left first. Unlisted values write code 0. Mask 248 clears only bits
    /// 0-2.
    /// </summary>
    public void Category(Alignment7 value)
    {
        byte code = 0;
        switch (value)
        {
            case Alignment7.Bottom:
            case Alignment7.Top:
                return;
            case Alignment7.Center:
                this.transparency = (byte)0;
                code = 2;
                break;
            case Alignment7.CenterAcrossSelection:
                this.transparency = (byte)0;
                code = 6;
                break;
            case Alignment7.Distributed:
                code = 7;
                break;
            case Alignment7.Fill:
                this.transparency = (byte)0;
                code = 4;
                break;
            case Alignment7.General:
                this.transparency = (byte)0;
                break;
            case Alignment7.Justify:
                this.transparency = (byte)0;
                code = 5;
                break;
            case Alignment7.Left:
                code = 1;
                break;
            case Alignment7.Right:
                code = 3;
                break;
        }
        this.layoutBits &= (byte)248;
        this.layoutBits |= code;
        if (!this.IsSelectable())
            this.IsSelectable(true);
        changeMask = changeMask | 16384;
    }

    public bool HasShadow()
    {
        return ((int)this.options & 4) != 0;
    }

    /// <summary>
    /// Option bit 2. Changing it marks the alignment group and raises bit 262144, the bit HasChange
    /// reports for ShrinkToFit.
    /// </summary>
    public void HasShadow(bool value)
    {
        if (value)
            this.options |= (ushort)4;
        else
            this.options &= (ushort)65531;
        if (!this.IsSelectable())
            this.IsSelectable(true);
        this.changeMask |= 262144U;
    }

    /// <summary>
    /// Only indices 0..58 pass through. For example, -1 (custom text) and 164 both give 0.
    /// </summary>
    public int LevelByte()
    {
        return this.level >= 59 || this.level < 0 ? 0 : (int)(byte)this.level;
    }

    /// <summary>
    /// An index in 0..58 clears the custom text so the index alone decides the format. Other values
    /// keep the text. Either way the number-format group and change bit 1 are raised.
    /// </summary>
    public void Level(int value)
    {
        if (value >= 0 && value < 59)
            this.text = "";
        this.level = value;
        this.IsPrintable(true);
        changeMask = changeMask | 1;
    }

    /// <summary>
    /// Returns the raw pair with no mapping, unlike LevelByte.
    /// </summary>
    internal void GetValue(
      out int numfmtIndex,
      out string customFormat)
    {
        numfmtIndex = this.level;
        customFormat = this.text;
    }

    /// <summary>
    /// Stores both values without touching flags, so no change bit is raised.
    /// </summary>
    internal void SetValue(int numfmtIndex, string customFormat)
    {
        this.level = numfmtIndex;
        this.text = customFormat;
    }

    /// <summary>
    /// A format longer than 255 characters throws RecordException. The numeric flag (option bit
    /// 128) is taken from the caller instead of being tested with the regex as Text(string) does.
    /// </summary>
    internal void SetValueChecked(int numfmtIndex, string numFormat, bool isBuildInNumFmt)
    {
        if (numFormat == null || numFormat == "")
        {
            this.text = "";
            this.options &= (ushort)65407;
        }
        else
        {
            if (numFormat.Length > (int)byte.MaxValue)
                throw new RecordException(ErrorCode.UnsucceededDueToInvalidPara, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x06\\ur\x000e\f\x0003\x0012\\ub\x0018\n\x0003\u000fd\v\x0017\b\n\u0015d\x0018\b\x0012\x001d", 8));
            this.text = numFormat;
            if (isBuildInNumFmt)
                this.options |= (ushort)128;
            else
                this.options &= (ushort)65407;
        }
        this.level = numfmtIndex;
        this.IsPrintable(true);
        this.changeMask |= 1U;
    }

    internal int Level()
    {
        return this.level;
    }
    internal void Level2(int value)
    {
        this.level = value;
    }

    /// <summary>
    /// Returns whether the border actually changed. Clearing a border that does not exist returns
    /// false without creating a frame. Setting the pattern and color it already has also returns
    /// false. Otherwise both are written.
    /// </summary>
    internal bool SetPartColor(BorderEdge palette, ImageLayer bordertype, System.Drawing.Color color)
    {
        if (bordertype == ImageLayer.None)
        {
            if (this.textFrame == null)
                return false;
            if (this.textFrame[palette].Pattern() == ImageLayer.None)
                return false;
        }
        else
        {
            ShapeBorderEdge current = this.TextBody()[palette];
            if (bordertype == current.Pattern()
                && current.aybo.ColorsEqual(color, System.Drawing.Color.Black, this.drawing.rdq()))
                return false;
        }

        ShapeBorderEdge styleInfo = this.TextBody()[palette];

        styleInfo.Pattern(bordertype);
        styleInfo.Color(color);

        return true;
    }


    public bool IsEditable()
    {
        return ((int)this.options & 2) != 0;
    }

    /// <summary>
    /// Option bit 1. Writing it marks the protection group (IsSelected) and raises bit 131072, the
    /// bit HasChange reports for Hidden.
    /// </summary>
    public void IsEditable(bool value)
    {
        if (value)
        {
            this.options = (ushort)((uint)this.options & 65535U | 2U);
        }
        else
            this.options = (ushort)((uint)this.options & 65533U);
        IsSelected(true);
        changeMask = changeMask | 131072;
    }

    public string Text()
    {
        return this.text;
    }

    /// <summary>
    /// Text longer than 255 characters throws RecordException. Option bit 128 follows whether the
    /// unquoted text matches NumberFormatter.abno. level becomes -1 so the text, not an index,
    /// decides the format, and the number-format group and bit 1 are raised.
    /// </summary>
    public void Text(string value)
    {
        if (value == null || value == "")
        {
            this.text = "";
            this.options &= (ushort)65407;
        }
        else
        {
            if (value.Length > (int)byte.MaxValue)
                throw new RecordException(ErrorCode.UnsucceededDueToInvalidPara, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x06\\ur\x000e\f\x0003\x0012\\ub\x0018\n\x0003\u000fd\v\x0017\b\n\u0015d\x0018\b\x0012\x001d", 2));
            this.text = value;
            string invariantCase = NumberFormatter.UnquoteLiteral(this.text);
            if (Regex.IsMatch(invariantCase, NumberFormatter.abno, RegexOptions.IgnoreCase))
                this.options |= (ushort)128;
            else
                this.options &= (ushort)65407;
        }
        this.level = -1;
        this.IsPrintable(true);
        changeMask = changeMask | 1U;
    }

    /// <summary>
    /// Converts the stored text through CellParser.irb with the owner's book model. The setter
    /// converts back with ird, so both need an owner.
    /// </summary>
    public string DisplayText()
    {
        return this.text == null ? (string)null : CellParser.irb(this.text, this.drawing.rdq().BookModel());
    }

    public void DisplayText(string value)
    {
        if (value == null || value == "")
            this.Text("");
        else
            this.Text(CellParser.ird(value, this.drawing.rdq().BookModel()));
    }

    internal string RawText()
    {
        return this.text;
    }

    public bool IsEnabled()
    {
        return ((int)this.options & 1) != 0;
    }

    /// <summary>
    /// Option bit 0. Writing it marks the protection group and raises bit 65536, the bit HasChange
    /// reports for Locked.
    /// </summary>
    public void IsEnabled(bool value)
    {
        if (value)
        {
            this.options |= (ushort)1;
        }
        else
            this.options &= (ushort)65534;
        IsSelected(true);
        changeMask = changeMask | 65536;
    }

    public bool IsLinked()
    {
        return ((int)this.options & 8) != 0;
    }

    /// <summary>
    /// Option bit 3. Writing it marks the alignment group and raises bit 2097152, the bit HasChange
    /// reports for WordWrap.
    /// </summary>
    public void IsLinked(bool value)
    {
        if (value)
            this.options |= (ushort)8;
        else
            this.options &= (ushort)65527;
        if (!this.IsSelectable())
            this.IsSelectable(true);
        this.changeMask = this.changeMask | 2097152U;
    }


    /// <summary>
    /// Reads bits 6-7 of layoutBits. Both bits clear, or both set (192), report Top.
    /// </summary>
    public BorderStyle6 Mode()
    {
        switch (this.layoutBits & 192 /*0xC0*/)
        {
            case 64 /*0x40*/:
                return BorderStyle6.Center;
            case 128 /*0x80*/:
                return BorderStyle6.Justify;
            default:
                return BorderStyle6.Top;
        }
    }

    /// <summary>
    /// Clears bits 6-7 and sets at most one of them. Any value other than Center or Justify leaves
    /// both clear. Raises bit 4194304, the bit HasChange reports for ReadingOrder.
    /// </summary>
    public void Mode(BorderStyle6 value)
    {
        this.layoutBits = (byte)((uint)this.layoutBits & 63U /*0x3F*/);
        switch (value)
        {
            case BorderStyle6.Center:
                this.layoutBits |= (byte)64;
                break;
            case BorderStyle6.Justify:
                this.layoutBits |= (byte)128;
                break;
        }
        this.changeMask = this.changeMask | 4194304U;
        if (!this.IsSelectable())
            this.IsSelectable(true);
    }

    internal bool IsLayoutLocked()
    {
        return ((int)this.options & 256 /*0x0100*/) != 0;
    }

    internal void IsLayoutLocked(bool value)
    {
        if (value)
        {
            this.options |= (ushort)256;
            return;
        }
        this.options &= (ushort)65279;
    }

    internal bool IsMoveable()
    {
        return ((int)this.options & 64 /*0x40*/) != 0;
    }

    internal void IsMoveable(bool value)
    {
        if (value)
        {
            this.options |= (ushort)64;
            return;
        }
        this.options &= (ushort)65471;
    }

    /// <summary>
    /// Bit 7 of appearanceBits. When set, ContentEquals and LayoutEquals compare both fills
    /// whatever the pattern, and GetAppearance reports real values.
    /// </summary>
    public bool IsMirrored()
    {
        return ((int)this.appearanceBits & 128 /*0x80*/) != 0;
    }

    public void IsMirrored(bool value)
    {
        if (value)
        {
            this.appearanceBits |= (byte)128;
            return;
        }
        this.appearanceBits &= (byte)127;
    }

    /// <summary>
    /// Low nibble codes 1..6 map to line styles. Code 0 and any code 7..15 report Max.
    /// </summary>
    internal ColorMode2 Effect()
    {
        switch (this.appearanceBits & 15)
        {
            case 1:
                return ColorMode2.Linestyle_DashDotDot;
            case 2:
                return ColorMode2.Linestyle_SlantDashDot;
            case 3:
                return ColorMode2.Linestyle_Dash;
            case 4:
                return ColorMode2.Linestyle_Solid;
            case 5:
                return ColorMode2.Linestyle_Dot;
            case 6:
                return ColorMode2.Linestyle_DashDot;
            default:
                return ColorMode2.Max;
        }
    }

    /// <summary>
    /// Inverse of the getter. The upper nibble, holding Spacing and IsMirrored, is kept, and
    /// unlisted values store 0.
    /// </summary>
    internal void Effect(ColorMode2 value)
    {
        this.appearanceBits &= (byte)240 /*0xF0*/;
        byte num;
        switch (value)
        {
            case ColorMode2.Linestyle_Solid:
                num = (byte)4;
                break;
            case ColorMode2.Linestyle_Dash:
                num = (byte)3;
                break;
            case ColorMode2.Linestyle_Dot:
                num = (byte)5;
                break;
            case ColorMode2.Linestyle_DashDot:
                num = (byte)6;
                break;
            case ColorMode2.Linestyle_DashDotDot:
                num = (byte)1;
                break;
            case ColorMode2.Linestyle_SlantDashDot:
                num = (byte)2;
                break;
            default:
                num = (byte)0;
                break;
        }
        this.appearanceBits |= num;
    }

    internal int Spacing()
    {
        return ((int)(byte)this.appearanceBits & 112 /*0x70*/) >> 4;
    }

    /// <summary>
    /// Only 0..4 are accepted, otherwise RecordException is thrown. Mask 143 clears bits 4-6 before
    /// the value is shifted in, keeping Effect and IsMirrored.
    /// </summary>
    internal void Spacing(int value)
    {
        if (value < 0 || value > 4)
            throw new RecordException(ErrorCode.UnsucceededDueToInvalidPara, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x06\\ur\x000e\f\x0003\x0012\\ub\x0018\n\x0003\u000fd\v\x0017\b\n\u0015d\x0018\b\x0012\x001d", 11));
        this.appearanceBits &= (byte)143;
        this.appearanceBits |= (byte)((uint)value << 4);
    }

    /// <summary>
    /// Sets style.
    /// </summary>
    /// <param name="foreColor"></param>
    /// <param name="backColor"></param>
    /// <param name="fillPattern"></param>
    /// <param name="transparency"></param>
    public void SetAppearance(
      System.Drawing.Color foreColor,
      System.Drawing.Color backColor,
      ColorMode2 fillPattern,
      int transparency)
    {
        // foreColor goes into BackgroundFill and backColor into ForegroundFill. GetAppearance
        // reads them back in the same crossed order, so a set-then-get round trip returns the
        // original arguments. Ending with Placement(Solid) marks the fill group and the Pattern
        // bit.
        this.BackgroundFill.SetMode(ColorMode.Rgb, foreColor.ToArgb());
        this.ForegroundFill.SetMode(ColorMode.Rgb, backColor.ToArgb());
        this.Effect(fillPattern);
        this.Spacing(transparency);
        this.IsMirrored(true);
        this.Placement(AlignmentCode.Solid);
    }

    internal void SetAppearance(
    ColorSpec foreColor,
    ColorSpec backColor,
    ColorMode2 fillPattern,
    int transparency)
    {
        // ColorSpec overload with the same crossed assignment and the same flags.
        this.BackgroundFill = foreColor;
        this.ForegroundFill = backColor;
        this.Effect(fillPattern);
        this.Spacing(transparency);
        this.IsMirrored(true);
        this.Placement(AlignmentCode.Solid);
    }

    public void GetAppearance(
      out System.Drawing.Color foreColor,
      out System.Drawing.Color backColor,
      out ColorMode2 fillPattern,
      out int transparency)
    {
        // A record that is not mirrored reports Empty colors, Max and 0 regardless of its fills.
        if (this.IsMirrored())
        {
            foreColor = this.BackgroundColor();
            backColor = this.ForegroundColor();
            fillPattern = this.Effect();
            transparency = this.Spacing();
        }
        else
        {
            System.Drawing.Color color = Color.Empty;
            foreColor = backColor = color;
            fillPattern = ColorMode2.Max;
            transparency = 0;
        }
    }

    /// <summary>
    /// With custom text, returns whether the text contains the string RecordTableEnumerator.b gives
    /// for key 6. Without text, only format indices 9 and 10 count.
    /// </summary>
    public bool HasVisibleText()
    {
        string tempContent = this.text;
        if (tempContent != null && !tempContent.Equals(""))
            return tempContent.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x0012", 6)) > -1;
        switch (this.level)
        {
            case 9:
            case 10:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Can only set option bit 128. Passing false leaves any earlier value in place.
    /// </summary>
    internal void SetIsGenerated(bool value)
    {
        if (value)
            options |= (ushort)128;
    }


    /// <summary>
    /// Any text other than the empty string, including null, answers from option bit 128. With
    /// empty text the index is checked against a fixed list, for example 14 gives true and 0 gives
    /// false.
    /// </summary>
    public bool HasNumericFormat()
    {
        if (this.text != "")
            return ((int)this.options & 128 /*0x80*/) != 0;
        switch (this.level)
        {
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
            case 36:
            case 45:
            case 46:
            case 47:
            case 50:
            case 51:
            case 52:
            case 53:
            case 54:
            case 55:
            case 56:
            case 57:
            case 58:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Part numbers 0..5 select bottom, diagonal-down, diagonal-up, left, right and top. Part 6
    /// sets the diagonal pair through ypk, and parts 7 and 8 first install fresh outline or inside
    /// edges. Null values and other part numbers are ignored, and no change bits are raised here.
    /// </summary>
    internal void SetPartText(int part, string value)
    {
        if (value == null)
            return;
        switch (part)
        {
            case 0:
                this.TextBody()[BorderEdge.Bottom].Pattern(CellTokenMapper.ParseKind(value));
                break;
            case 1:
                this.TextBody()[BorderEdge.DiagonalDown].Pattern(CellTokenMapper.ParseKind(value));
                break;
            case 2:
                this.TextBody()[BorderEdge.DiagonalUp].Pattern(CellTokenMapper.ParseKind(value));
                break;
            case 3:
                this.TextBody()[BorderEdge.Left].Pattern(CellTokenMapper.ParseKind(value));
                break;
            case 4:
                this.TextBody()[BorderEdge.Right].Pattern(CellTokenMapper.ParseKind(value));
                break;
            case 5:
                this.TextBody()[BorderEdge.Top].Pattern(CellTokenMapper.ParseKind(value));
                break;
            case 6:
                this.TextBody().ypk(CellTokenMapper.ParseKind(value));
                break;
            case 7:
                this.TextBody().ypk(new ShapeBorderEdge(this.TextBody(), BorderEdge.Outline));
                this.TextBody().ypj().Pattern(CellTokenMapper.ParseKind(value));
                break;
            case 8:
                this.TextBody().ypm(new ShapeBorderEdge(this.TextBody(), BorderEdge.Inside));
                this.TextBody().ypl().Pattern(CellTokenMapper.ParseKind(value));
                break;
        }
    }

    /// <summary>
    /// Uses the same part numbering as SetPartText, but also sets each edge's color mode, value and
    /// level and raises that edge's change bit. A null value keeps the existing line style. Part 6
    /// gives both diagonals one new color and raises both diagonal bits.
    /// </summary>
    internal void SetPartProperty(int part, string value, ColorMode mode, int colorValue, double level)
    {
        switch (part)
        {
            case 0:
                if (value != null)
                    this.TextBody()[BorderEdge.Bottom].Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody()[BorderEdge.Bottom].aybo.SetMode(mode, colorValue);
                this.TextBody()[BorderEdge.Bottom].aybo.Level(level);
                this.SetChangeFlag(NodeFlag.BottomBorder);
                break;
            case 1:
                if (value != null)
                    this.TextBody()[BorderEdge.DiagonalDown].Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody()[BorderEdge.DiagonalDown].aybo.SetMode(mode, colorValue);
                this.TextBody()[BorderEdge.DiagonalDown].aybo.Level(level);
                this.SetChangeFlag(NodeFlag.DiagonalDownBorder);
                break;
            case 2:
                if (value != null)
                    this.TextBody()[BorderEdge.DiagonalUp].Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody()[BorderEdge.DiagonalUp].aybo.SetMode(mode, colorValue);
                this.TextBody()[BorderEdge.DiagonalUp].aybo.Level(level);
                this.SetChangeFlag(NodeFlag.DiagonalUpBorder);
                break;
            case 3:
                if (value != null)
                    this.TextBody()[BorderEdge.Left].Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody()[BorderEdge.Left].aybo.SetMode(mode, colorValue);
                this.TextBody()[BorderEdge.Left].aybo.Level(level);
                this.SetChangeFlag(NodeFlag.LeftBorder);
                break;
            case 4:
                if (value != null)
                    this.TextBody()[BorderEdge.Right].Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody()[BorderEdge.Right].aybo.SetMode(mode, colorValue);
                this.TextBody()[BorderEdge.Right].aybo.Level(level);
                this.SetChangeFlag(NodeFlag.RightBorder);
                break;
            case 5:
                if (value != null)
                    this.TextBody()[BorderEdge.Top].Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody()[BorderEdge.Top].aybo.SetMode(mode, colorValue);
                this.TextBody()[BorderEdge.Top].aybo.Level(level);
                this.SetChangeFlag(NodeFlag.TopBorder);
                break;
            case 6:
                if (value != null)
                    this.TextBody().ypk(CellTokenMapper.ParseKind(value));
                ColorSpec diagonalColor = new ColorSpec(false);
                diagonalColor.SetMode(mode, colorValue);
                diagonalColor.Level(level);
                this.TextBody()[BorderEdge.DiagonalDown].aybo = diagonalColor;
                this.TextBody()[BorderEdge.DiagonalUp].aybo = diagonalColor;
                this.SetChangeFlag(NodeFlag.DiagonalBorders);
                break;
            case 7:
                this.TextBody().ypk(new ShapeBorderEdge(this.TextBody(), BorderEdge.Outline));
                if (value != null)
                    this.TextBody().ypj().Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody().ypj().aybo.SetMode(mode, colorValue);
                this.TextBody().ypj().aybo.Level(level);
                this.SetChangeFlag(NodeFlag.OutlineBorder);
                break;
            case 8:
                this.TextBody().ypm(new ShapeBorderEdge(this.TextBody(), BorderEdge.Inside));
                if (value != null)
                    this.TextBody().ypl().Pattern(CellTokenMapper.ParseKind(value));
                this.TextBody().ypl().aybo.SetMode(mode, colorValue);
                this.TextBody().ypl().aybo.Level(level);
                this.SetChangeFlag(NodeFlag.InsideBorder);
                break;
        }
    }

    /// <summary>
    /// Part 0 replaces the font color and marks FontColor, part 1 replaces the background fill, and
    /// part 2 replaces the foreground fill, each with its own change bit. Other parts build the
    /// color and then discard it.
    /// </summary>
    internal void SetPartProperty(int part, ColorMode mode, int colorValue, double level)
    {
        ColorSpec color = new ColorSpec(false);
        color.SetMode(mode, colorValue);
        color.Level(level);
        switch (part)
        {
            case 1:
                this.BackgroundFill = color;
                this.SetChangeFlag(NodeFlag.PatBackColor);
                break;
            case 0:
                this.ChildShapes().formatData = color;
                this.SetChangeFlag(NodeFlag.FontColor);
                break;
            case 2:
                this.ForegroundFill = color;
                this.SetChangeFlag(NodeFlag.PatForeColor);
                break;
        }
    }
    #endregion
}
