/*
 * Holds the formatting state of a cell or range: alignment, rotation, fill, text and data, several
 * boolean style flags, a label with a seconds value, an anchor and a border style. Public setters
 * check their input against the owner kind and ignore or reject what they do not accept, while the
 * Set…Internal methods store values without checks. When the owner is a Cell2, boolean style
 * changes are pushed down to the formats of its child records. A format owned by a CellRecord2
 * reads its effective bold, italic, underline, label, shadow, anchor and seconds values from the
 * parent cell's format when that format has been explicitly set. CopyFrom and SameAs cover the
 * same format fields, so a copy compares equal; SameAs does not compare isDirty.
 */
using System;
using System.Collections;

internal partial class RangeFormat : Book2
{
    private object parent;
    /// <summary>
    /// Bit flags: bit 1 (value 1) marks that label, seconds or editable were set explicitly and is
    /// read by HasLabel; bit 2 (value 2) marks an explicitly set anchor and is read by HasAnchor.
    /// </summary>
    private byte flags;
    internal byte[] rawData;
    private bool blank;
    private int rotation;
    /// <summary>
    /// Lazily created list of CellRange2 entries, searched and extended by GetEntry; setting Text
    /// clears it.
    /// </summary>
    private ArrayList entries;
    private string text;
    /// <summary>
    /// Encoded content produced by CellBuilder.ToBytes; when non-null, the Text getter rebuilds
    /// text from it on every read.
    /// </summary>
    internal byte[] data;
    private AlignmentKind5 fill;
    private bool bold;
    private bool underline;
    private bool strikethrough;
    private bool italic;
    private bool superscript;
    private bool shadow;
    private string label;
    private int seconds;
    private CellProtection anchor;
    /// <summary>
    /// Set when a style flag is changed explicitly; ApplyToChildren skips dirty child formats, and
    /// GetDirtyCellFormat lets a record fall back to its cell's format only when the record itself
    /// is not dirty.
    /// </summary>
    internal bool isDirty;
    private bool visible = true;
    private Alignment2 horizontalAlign = Alignment2.General;
    private Alignment2 verticalAlign = Alignment2.General;
    private bool editable = true;
    private BorderStyle4 style = BorderStyle4.Dashed;
    /// <summary>
    /// While true and the model's owner kind is a chart kind, InheritedStyle reports MediumDashed
    /// instead of the stored style.
    /// </summary>
    internal bool inheritsStyle = true;

    /// <summary>
    /// The change-tracking setting is taken from the model's default format when one exists. Header
    /// text kinds start with no border style instead of Dashed, and the kind is Cell for a
    /// CellValue3 owner and Range for any other owner.
    /// </summary>
    internal RangeFormat(object owner, SheetModel model)
        : base(model)
    {
        parent = owner;
        if (model != null && model.DefaultFormat() != null)
            tracksChanges = model.DefaultFormat().TracksChanges();
        if (CharTests.IsTextKind(model.OwnerKind()) && CharTests.IsHeaderKind(model.OwnerKind()))
            style = BorderStyle4.None;
        if (owner is CellValue3)
            SetKind(ErrorKind.Cell);
        else
            SetKind(ErrorKind.Range);
    }

    public bool Visible
    {
        get { return visible; }
        set { visible = value; }
    }

    public bool Blank
    {
        get { return blank; }
        set { blank = value; }
    }

    /// <summary>
    /// The setter keeps only General, Center, Justify, Distributed and Fill; any other value is
    /// silently ignored. SetHorizontalAlignInternal stores any value.
    /// </summary>
    public Alignment2 HorizontalAlign
    {
        get { return horizontalAlign; }
        set
        {
            switch (value)
            {
                case Alignment2.General:
                case Alignment2.Center:
                case Alignment2.Justify:
                case Alignment2.Distributed:
                case Alignment2.Fill:
                    horizontalAlign = value;
                    break;
            }
        }
    }

    internal void SetHorizontalAlignInternal(Alignment2 value)
    {
        horizontalAlign = value;
    }

    /// <summary>
    /// The setter keeps only Top, General, Center, Justify and Bottom and ignores other values;
    /// SetVerticalAlignInternal bypasses this check.
    /// </summary>
    public Alignment2 VerticalAlign
    {
        get { return verticalAlign; }
        set
        {
            switch (value)
            {
                case Alignment2.Top:
                case Alignment2.General:
                case Alignment2.Center:
                case Alignment2.Justify:
                case Alignment2.Bottom:
                    verticalAlign = value;
                    break;
            }
        }
    }

    internal void SetVerticalAlignInternal(Alignment2 value)
    {
        verticalAlign = value;
    }

    public int Rotation
    {
        get { return rotation; }
        set { Rotation2 = value; }
    }

    /// <summary>
    /// Accepts -90 to 90 inclusive plus the single extra value 255; for example, 45 and 255 are
    /// stored, while 91 or -91 throws ArgumentException and leaves rotation unchanged.
    /// </summary>
    public int Rotation2
    {
        get { return rotation; }
        set
        {
            if ((value < -90 || value > 90) && value != 255)
                throw new ArgumentException("无效参数错误：“value”必须大于等于\"-90\"且小于等于\"90\"");
            rotation = value;
        }
    }

    internal void SetRotationInternal(int value)
    {
        rotation = value;
    }

    internal ArrayList Entries
    {
        get { return entries; }
        set { entries = value; }
    }

    internal void ClearEntries()
    {
        entries = null;
    }

    /// <summary>
    /// Linear search by row and column; if nothing matches, a new CellRange2 is created, appended
    /// and returned, so repeated calls with the same coordinates return the same instance and never
    /// add duplicates.
    /// </summary>
    internal CellRange2 GetEntry(int row, int column)
    {
        if (entries == null)
            entries = new ArrayList();
        for (int i = 0; i < entries.Count; i++)
        {
            CellRange2 entry = (CellRange2)entries[i];
            if (entry.GetColumn() == column && entry.GetRow() == row)
                return entry;
        }
        CellRange2 added = new CellRange2(row, column, GetModel().Workbook(), true);
        entries.Add(added);
        return added;
    }

    public string Text
    {
        // Each read rebuilds text from data when data exists, overwriting the cached field; only
        // when data is null is the last stored text returned.
        get
        {
            if (data != null)
            {
                SheetModel model = GetModel();
                CellBuilder builder = ReportFactory.Create(model.Workbook(), model.Options());
                builder.Apply(data);
                text = builder.GetText();
            }
            return text;
        }
        // Setting text also hides the format, marks it blank for a null value (a non-null value
        // leaves blank unchanged) and drops any cached entries.
        set
        {
            text = value;
            visible = false;
            if (value == null)
                blank = true;
            entries = null;
        }
    }

    internal string Text2()
    {
        return text;
    }

    internal void SetTextInternal(string value)
    {
        text = value;
    }

    public string Data
    {
        // Decodes the stored bytes and marks the block complete before reading the data string;
        // returns null when nothing has been stored.
        get
        {
            if (data == null)
                return null;
            SheetModel model = GetModel();
            CellBuilder builder = ReportFactory.Create(model.Workbook(), model.Options());
            builder.Apply(data);
            builder.Apply(BlockState.Complete);
            return builder.GetData();
        }
        // Encodes the string into data and also refreshes the cached text from the same builder,
        // so Text and Data stay consistent.
        set
        {
            SheetModel model = GetModel();
            CellBuilder builder = ReportFactory.Create(model.Workbook(), model.Options(), value);
            data = builder.ToBytes();
            text = builder.GetText();
        }
    }

    /// <summary>
    /// Unlike the Data setter, this stores only the encoded bytes and leaves the cached text as it
    /// was.
    /// </summary>
    internal void SetDataInternal(string value)
    {
        SheetModel model = GetModel();
        CellBuilder builder = ReportFactory.Create(model.Workbook(), model.Options(), value);
        data = builder.ToBytes();
    }

    public AlignmentKind5 Fill
    {
        get { return fill; }
        set { fill = value; }
    }

    internal void SetFillInternal(AlignmentKind5 value)
    {
        fill = value;
    }

    internal bool IsEditable
    {
        // Editable when the owner is unlocked, or otherwise whenever the tracker's change kind is
        // anything other than Protected.
        get { return GetOwner().IsUnlocked() || GetTracker().GetChangeKind() != ChangeKind.Protected; }
    }

    internal ExcelFont GetFont()
    {
        return GetBaseFont();
    }

    /// <summary>
    /// Returns the kind of a CellRecord2 or Cell2 owner and falls back to Normal for any other
    /// owner; the underline, superscript, lock and style rules below depend on this.
    /// </summary>
    internal CellChar GetOwnerKind()
    {
        if (parent is CellRecord2)
            return ((CellRecord2)parent).GetKind();
        if (parent is Cell2)
            return ((Cell2)parent).GetKind();
        return CellChar.Normal;
    }

    public AlignmentKind Link
    {
        get { return link; }
        set { Link2 = value; }
    }

    public AlignmentKind Link2
    {
        get { return link; }
        // On a Cell2 owner with children, the value is pushed into every record that already has a
        // format before being stored locally; records without a format are skipped.
        set
        {
            Cell2 cell = parent as Cell2;
            if (cell != null && cell.Children() != null)
            {
                for (int i = 0; i < cell.Records().Count(); i++)
                {
                    CellRecord2 record = cell.Records().ItemAt(i);
                    if (record.FindFormat() != null)
                        record.Format().Link2 = value;
                }
            }
            link = value;
        }
    }

    /// <summary>
    /// Returns the parent cell's format only when this format belongs to a CellRecord2, is not
    /// itself dirty, and the cell has its own format that is dirty. The effective getters then
    /// defer to it, so an explicit cell-level setting overrides untouched record formatting.
    /// </summary>
    private RangeFormat GetDirtyCellFormat()
    {
        if (isDirty || Parent == null || !(Parent is CellRecord2))
            return null;
        Cell2 cell = ((CellRecord2)Parent).Cell();
        if (cell.OwnFormat() == null || !cell.Format().isDirty)
            return null;
        return cell.Format();
    }

    /// <summary>
    /// Same fallback pattern as GetDirtyCellFormat but keyed on HasLabel: a record format without
    /// its own label uses the cell format's label, seconds and editable when that format has one.
    /// </summary>
    private RangeFormat GetLabelSource()
    {
        if (HasLabel || !(parent is CellRecord2))
            return null;
        RangeFormat source = ((CellRecord2)Parent).Cell().OwnFormat();
        if (source == null || !source.HasLabel)
            return null;
        return source;
    }

    public bool Bold
    {
        get { return bold; }
        set { EffectiveBold = value; }
    }

    public bool EffectiveBold
    {
        get
        {
            RangeFormat cellFormat = GetDirtyCellFormat();
            if (cellFormat != null)
                return cellFormat.EffectiveBold;
            return bold;
        }
        // Children are updated first, even when the value does not change, so any child format
        // that is not dirty follows the cell; this format is only marked dirty on an actual
        // change.
        set
        {
            ApplyToChildren(0, value);
            if (bold == value)
                return;
            bold = value;
            isDirty = true;
        }
    }

    /// <summary>
    /// Maps each border side to one style flag: Left sets bold, Right underline, Top italic, Bottom
    /// strikethrough, Diagonal superscript. Only a true value marks the format dirty; clearing a
    /// flag leaves isDirty as it was.
    /// </summary>
    internal void SetSide(BorderSide side, bool value)
    {
        if (value)
            isDirty = true;
        switch (side)
        {
            case BorderSide.Left:
                bold = value;
                break;
            case BorderSide.Right:
                underline = value;
                break;
            case BorderSide.Top:
                italic = value;
                break;
            case BorderSide.Bottom:
                strikethrough = value;
                break;
            case BorderSide.Diagonal:
                superscript = value;
                break;
        }
    }

    /// <summary>
    /// Property codes: 0 bold, 1 underline, 2 italic, 3 strikethrough through SetSuperscript, 4
    /// superscript through Label, 5 shadow. Child records with no format, or whose format is
    /// already dirty, keep their own value.
    /// </summary>
    private void ApplyToChildren(byte property, bool value)
    {
        Cell2 cell = parent as Cell2;
        if (cell == null || cell.Children() == null)
            return;
        int count = cell.Children().GetCount();
        for (int i = 0; i < count; i++)
        {
            CellRecord2 record = cell.Children().GetAt(i);
            if (record.FindFormat() == null || record.FindFormat().isDirty)
                continue;
            switch (property)
            {
                case 0:
                    record.Format().EffectiveBold = value;
                    break;
                case 1:
                    record.Format().SetUnderline(value);
                    break;
                case 2:
                    record.Format().EffectiveItalic = value;
                    break;
                case 3:
                    record.Format().SetSuperscript(value);
                    break;
                case 4:
                    record.Format().Label = value;
                    break;
                case 5:
                    record.Format().Shadow = value;
                    break;
            }
        }
    }

    public bool Underline
    {
        get { return underline; }
        set { SetUnderline(value); }
    }

    public bool EffectiveUnderline
    {
        get
        {
            RangeFormat cellFormat = GetDirtyCellFormat();
            if (cellFormat != null)
                return cellFormat.EffectiveUnderline;
            return underline;
        }
    }

    /// <summary>
    /// After propagating to children, the value is stored only for hyperlink and heading owner
    /// kinds; for any other owner kind the call changes nothing locally.
    /// </summary>
    public void SetUnderline(bool value)
    {
        ApplyToChildren(1, value);
        if (underline == value)
            return;
        switch (GetOwnerKind())
        {
            case CellChar.Hyperlink:
            case CellChar.FollowedHyperlink:
            case CellChar.Heading1:
            case CellChar.Heading2:
            case CellChar.Heading3:
            case CellChar.Heading4:
            case CellChar.Heading5:
            case CellChar.Heading6:
                underline = value;
                isDirty = true;
                break;
        }
    }

    public bool Strikethrough
    {
        get { return strikethrough; }
        set { SetSuperscript(value); }
    }

    public bool Subscript
    {
        get
        {
            RangeFormat cellFormat = GetDirtyCellFormat();
            if (cellFormat != null)
                return cellFormat.Subscript;
            return strikethrough;
        }
    }

    /// <summary>
    /// Propagates with code 3, then stores into strikethrough only when the owner kind is Title or
    /// Subtitle; other owner kinds ignore the value.
    /// </summary>
    public void SetSuperscript(bool value)
    {
        ApplyToChildren(3, value);
        if (strikethrough == value)
            return;
        switch (GetOwnerKind())
        {
            case CellChar.Title:
            case CellChar.Subtitle:
                strikethrough = value;
                isDirty = true;
                break;
        }
    }

    public bool EffectiveItalic
    {
        get
        {
            RangeFormat cellFormat = GetDirtyCellFormat();
            if (cellFormat != null)
                return cellFormat.EffectiveItalic;
            return italic;
        }
        set
        {
            ApplyToChildren(2, value);
            if (italic == value)
                return;
            italic = value;
            isDirty = true;
        }
    }

    public bool Italic
    {
        get { return italic; }
        set { EffectiveItalic = value; }
    }

    public bool Superscript
    {
        get { return superscript; }
        set { Label = value; }
    }

    public bool Label
    {
        get
        {
            RangeFormat cellFormat = GetDirtyCellFormat();
            if (cellFormat != null)
                return cellFormat.Label;
            return superscript;
        }
        // Stores and marks dirty on every call, even when the value is unchanged, after pushing it
        // to child formats that are not dirty.
        set
        {
            ApplyToChildren(4, value);
            superscript = value;
            isDirty = true;
        }
    }

    public bool EffectiveShadow
    {
        get
        {
            RangeFormat cellFormat = GetDirtyCellFormat();
            if (cellFormat != null)
                return cellFormat.Shadow;
            return shadow;
        }
        set { Shadow = value; }
    }

    public bool Shadow
    {
        get { return shadow; }
        // Like Label, this always marks the format dirty, with no check for an unchanged value.
        set
        {
            ApplyToChildren(5, value);
            shadow = value;
            isDirty = true;
        }
    }

    internal void SetShadowFlag(bool value)
    {
        shadow = value;
    }

    public string Label2
    {
        get
        {
            RangeFormat source = GetLabelSource();
            if (source != null)
                return source.label;
            return label;
        }
        // Setting a label marks it explicit, resets seconds to 0 and clears editable, then pushes
        // the same label into every child record that has a format.
        set
        {
            flags |= 1;
            label = value;
            seconds = 0;
            editable = false;
            Cell2 cell = parent as Cell2;
            if (cell != null && cell.Children() != null)
            {
                for (int i = 0; i < cell.Records().Count(); i++)
                {
                    CellRecord2 record = cell.Records().ItemAt(i);
                    if (record.FindFormat() != null)
                        record.Format().Label2 = value;
                }
            }
        }
    }

    internal string Label3()
    {
        return label;
    }

    internal void SetLabelInternal(string value)
    {
        label = value;
        seconds = 0;
        editable = false;
        flags |= 1;
    }

    /// <summary>
    /// Only 0 to 58 count as valid; anything else reads as 0. Example: after setting 30 the label
    /// is cleared and 30 is returned, while after setting 70 the label is kept, 70 is stored and
    /// the getter returns 0.
    /// </summary>
    public int EffectiveSeconds
    {
        get
        {
            RangeFormat source = GetLabelSource();
            int value = source != null ? source.seconds : seconds;
            if (value < 0 || value >= 59)
                return 0;
            return value;
        }
        set
        {
            if (value >= 0 && value < 59)
                label = null;
            seconds = value;
            editable = false;
            flags |= 1;
        }
    }

    internal int Seconds()
    {
        return seconds;
    }

    internal void SetSecondsInternal(int value)
    {
        seconds = value;
    }

    public bool Editable
    {
        get
        {
            RangeFormat source = GetLabelSource();
            if (source != null)
                return source.editable;
            return editable;
        }
        set
        {
            editable = value;
            flags |= 1;
        }
    }

    internal void SetEditableInternal(bool value)
    {
        editable = value;
        flags |= 1;
    }

    internal bool EditableValue()
    {
        return editable;
    }

    /// <summary>
    /// Reads and writes bit 1 of flags; clearing it masks with 254 so the anchor bit is kept.
    /// </summary>
    internal bool HasLabel
    {
        get { return (flags & 1) != 0; }
        set
        {
            if (value)
                flags |= 1;
            else
                flags &= 254;
        }
    }

    public override ExcelFont Clone
    {
        // Builds the font lazily and caches it. A record format with no font of its own first
        // looks at its cell's format. If that format has font information, it copies that font,
        // attaching a change entry sized from it when changes are tracked. Otherwise it only
        // inherits the cell's label and seconds when this format has none.
        get
        {
            SheetModel model = GetModel();
            if (font == null && GetFontIndex() == -1 && parent is CellRecord2)
            {
                RangeFormat source = ((CellRecord2)Parent).Cell().OwnFormat();
                if (source != null)
                {
                    if (source.font != null || source.GetFontIndex() != -1)
                    {
                        font = new ExcelFont(model.Workbook(), null, true);
                        ExcelFont sourceFont = source.BuildFont();
                        font.CopyFrom(sourceFont);
                        if (TracksChanges())
                            font.SetDataObject(new ChangeEntry(GetModel(), sourceFont.IntegerSize(), true));
                        return font;
                    }
                    if (source.HasLabel && !HasLabel)
                    {
                        seconds = source.seconds;
                        label = source.label;
                        HasLabel = true;
                    }
                }
            }
            if (font != null)
                return font;
            // The fallback font starts at size 10. With no font index it copies the default
            // format's font; otherwise it copies the workbook font at that index, sets its colour
            // to automatic and attaches a copy of that index's change entry when one exists.
            font = new ExcelFont(model.Workbook(), null, true);
            font.SetWholeSize(10);
            if (fontIndex == -1)
            {
                font.CopyFrom(model.DefaultFormat().BuildFont());
                if (TracksChanges())
                    font.SetDataObject(new ChangeEntry(GetModel(), 10, true));
            }
            else
            {
                font.CopyFrom(GetModel().Workbook().GetFont(fontIndex));
                font.ColorInfo.SetAuto(true);
                ChangeEntry entry = GetModel().GetChangeEntry(fontIndex);
                if (entry != null)
                {
                    ChangeEntry copy = new ChangeEntry(entry.Owner, 0, false);
                    copy.CopyFrom(entry);
                    font.SetDataObject(copy);
                }
            }
            return font;
        }
    }

    public CellProtection Anchor
    {
        // A record format without its own anchor reports the anchor of its cell's format when that
        // format has one set; otherwise the local value is returned.
        get
        {
            if (!HasAnchor && Parent is CellRecord2)
            {
                RangeFormat source = ((CellRecord2)Parent).Cell().OwnFormat();
                if (source != null && source.HasAnchor)
                    return source.anchor;
            }
            return anchor;
        }
        set
        {
            anchor = value;
            flags |= 2;
        }
    }

    internal void SetAnchorInternal(CellProtection value)
    {
        anchor = value;
        flags |= 2;
    }

    internal CellProtection AnchorValue()
    {
        return anchor;
    }

    internal bool HasAnchor
    {
        get { return (flags & 2) != 0; }
    }

    /// <summary>
    /// Copies the base state and every format field, including isDirty and the flags bits, but not
    /// the owner, the raw or encoded data bytes, or the entries list.
    /// </summary>
    internal void CopyFrom(RangeFormat source)
    {
        base.CopyFrom(source);
        flags = source.flags;
        anchor = source.anchor;
        rotation = source.rotation;
        horizontalAlign = source.horizontalAlign;
        verticalAlign = source.verticalAlign;
        fill = source.fill;
        text = source.text;
        italic = source.italic;
        underline = source.underline;
        bold = source.bold;
        shadow = source.shadow;
        strikethrough = source.strikethrough;
        superscript = source.superscript;
        isDirty = source.isDirty;
        style = source.style;
        inheritsStyle = source.inheritsStyle;
        label = source.label;
        seconds = source.seconds;
        editable = source.editable;
        visible = source.visible;
        blank = source.blank;
    }

    /// <summary>
    /// Field-by-field equality over the same fields CopyFrom copies, apart from isDirty; the text
    /// comparison uses string value equality, and base-class state is not compared.
    /// </summary>
    internal bool SameAs(RangeFormat other)
    {
        if (flags != other.flags)
            return false;
        if (anchor != other.anchor)
            return false;
        if (rotation != other.rotation)
            return false;
        if (horizontalAlign != other.horizontalAlign)
            return false;
        if (verticalAlign != other.verticalAlign)
            return false;
        if (fill != other.fill)
            return false;
        if (text != other.text)
            return false;
        if (italic != other.italic)
            return false;
        if (underline != other.underline)
            return false;
        if (bold != other.bold)
            return false;
        if (shadow != other.shadow)
            return false;
        if (strikethrough != other.strikethrough)
            return false;
        if (superscript != other.superscript)
            return false;
        if (style != other.style)
            return false;
        if (inheritsStyle != other.inheritsStyle)
            return false;
        if (label != other.label)
            return false;
        if (seconds != other.seconds)
            return false;
        if (editable != other.editable)
            return false;
        if (visible != other.visible)
            return false;
        return blank == other.blank;
    }

    internal object Parent
    {
        get { return parent; }
    }

    internal bool IsTextOwner
    {
        get { return parent is Cell2; }
    }

    internal bool NeedsRefresh
    {
        // A set superscript flag alone is enough. Otherwise at least two of bold, italic,
        // underline and strikethrough are needed. For example, bold plus italic gives count 2 and
        // returns true, while italic plus underline alone is the one pair that returns false.
        get
        {
            if (superscript)
                return true;
            int count = 0;
            if (bold)
                count++;
            if (EffectiveItalic)
                count++;
            if (EffectiveUnderline)
                count++;
            if (strikethrough)
                count++;
            if (count == 2 && EffectiveItalic && EffectiveUnderline)
                return false;
            return count > 1;
        }
    }

    internal bool NeedsLayout
    {
        // The model's vertical kind swaps which flag is decisive: italic for vertical kinds,
        // superscript otherwise. The other of the two is counted with bold, underline and
        // strikethrough. Two counted flags that are exactly italic and underline, with no anchor,
        // return false.
        get
        {
            bool vertical = CharTests.IsVerticalKind(GetModel().OwnerKind());
            if (vertical ? italic : superscript)
                return true;
            int count = 0;
            if (bold)
                count++;
            if (vertical)
            {
                if (superscript)
                    count++;
            }
            else
            {
                if (italic)
                    count++;
            }
            if (underline)
                count++;
            if (strikethrough)
                count++;
            if (count == 2 && EffectiveItalic && EffectiveUnderline && anchor == CellProtection.None)
                return false;
            return count > 1;
        }
    }

    internal bool HasAnyStyle
    {
        get { return strikethrough || italic || underline || bold; }
    }

    internal bool IsFormatted
    {
        get { return HasAnyStyle || Label; }
    }

    internal bool IsLocked
    {
        // Label, italic or bold always count; chart owner kinds add underline and shape owner
        // kinds add strikethrough.
        get
        {
            if (CharTests.IsChartKind(GetOwnerKind()))
                return Label || italic || bold || underline;
            if (CharTests.IsShapeKind(GetOwnerKind()))
                return Label || italic || bold || strikethrough;
            return Label || italic || bold;
        }
    }

    public BorderStyle4 Style
    {
        get { return style; }
        set { InheritedStyle = value; }
    }

    public BorderStyle4 InheritedStyle
    {
        // A chart-kind model with an inherited style reports MediumDashed; once any value is
        // explicitly set, inheritsStyle is false and the stored style is returned.
        get
        {
            if (inheritsStyle && CharTests.IsChartKind(GetModel().OwnerKind()))
                return BorderStyle4.MediumDashed;
            return style;
        }
        // Re-setting the current value only stops inheritance. A new value is accepted only when
        // the owner kind allows it, for example MediumDashed only for chart kinds. A rejected
        // value changes neither style nor inheritsStyle.
        set
        {
            if (style == value)
            {
                inheritsStyle = false;
                return;
            }
            bool allowed = false;
            switch (value)
            {
                case BorderStyle4.None:
                    allowed = true;
                    break;
                case BorderStyle4.Thin:
                case BorderStyle4.Medium:
                    allowed = CharTests.IsTextKind(GetOwnerKind()) || CharTests.IsChartKind(GetOwnerKind());
                    break;
                case BorderStyle4.Dashed:
                    allowed = (CharTests.IsTextKind(GetOwnerKind()) && !CharTests.IsHeaderKind(GetOwnerKind()))
                        || CharTests.IsChartKind(GetOwnerKind());
                    break;
                case BorderStyle4.Dotted:
                case BorderStyle4.Thick:
                case BorderStyle4.Double:
                case BorderStyle4.Hair:
                    allowed = CharTests.IsLabelKind(GetOwnerKind()) || CharTests.IsTitleKind(GetOwnerKind())
                        || CharTests.IsShapeKind(GetOwnerKind());
                    break;
                case BorderStyle4.MediumDashed:
                    allowed = CharTests.IsChartKind(GetOwnerKind());
                    break;
            }
            if (allowed)
            {
                inheritsStyle = false;
                style = value;
            }
        }
    }

    /// <summary>
    /// Stores the style without the owner-kind check and always stops inheritance from the chart
    /// default.
    /// </summary>
    internal void SetStyleInternal(BorderStyle4 value)
    {
        style = value;
        inheritsStyle = false;
    }
}
