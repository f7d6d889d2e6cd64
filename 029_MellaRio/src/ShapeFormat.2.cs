/*
 * Holds the formatting state of one drawing shape: its type, geometry flags, numeric settings and
 * the sub-objects for outline, fill, shadow, soft edge, arrows, text body and four cell formats.
 * The shape type drives everything else. Construction and every real type change run Refresh,
 * which applies per-type defaults and then builds or drops the text body. Several flag getters and
 * setters are gated by the type, while internal Set*Flag methods bypass the gate. Sub-objects are
 * created lazily on first access through the owner's GetOwner() context, and the Peek methods read
 * them without creating them. CopyFrom clones another instance, copying each dependent sub-object
 * only when the flag it depends on is set.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ShapeFormat
{
    /// <summary>
    /// Collection that holds this format; Index searches it, and its GetOwner() result is both the
    /// context passed to every lazily created sub-object and the source of cells for
    /// CountReferences.
    /// </summary>
    private ElementCollection2 owner;

    internal byte[] RawData;

    /// <summary>
    /// Stays null for shape types outside the CreateTextBody case list, so each text-body accessor
    /// below checks it before delegating.
    /// </summary>
    private CellFormat12 textBody;

    private CellChar shapeType;

    private bool isVisible;

    private bool isLinked;

    /// <summary>
    /// The outline, fill, shadow and softEdge fields are null until first requested, or until
    /// CopyFrom finds the matching source object and the gating flag set.
    /// </summary>
    private CellValue4 outline;

    private bool isConnector;

    private CellValue4 fill;

    private bool isSelectable;

    private CellValue4 shadow;

    private bool isOutlined;

    /// <summary>
    /// Arrow settings are created on demand by StartArrow and EndArrow, and CopyFrom copies them
    /// only when isOutlined is set.
    /// </summary>
    private SessionContext startArrow;

    private SessionContext endArrow;

    private bool isCustomGeometry;

    private int rotation;

    private int brightness;

    private NumericKind geometry;

    private CodeKind container;

    private bool isHorizontallyFlipped;

    private bool isSelected;

    private CellValue4 softEdge;

    private CellFormat hyperlinkBox;

    private CellFormat anchor;

    private CellFormat callout;

    private CellFormat border;

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementCollection2 Owner()
    {
        return this.owner;
    }

    /// <summary>
    /// Field initializers run before any constructor body, so these defaults apply to both
    /// constructors, including the owner-only one that never calls Refresh.
    /// </summary>
    private int width = 150;

    private int scale = 75;

    private bool isAutoWeight = true;

    private double lineWeight = 1.0;

    private int size = 100;

    private int inset = 50;

    private bool isLocked = true;

    private bool isResizable = true;

    /// <summary>
    /// Sets the type and visibility first, because Refresh reads shapeType to choose the defaults
    /// and to decide whether a text body exists.
    /// </summary>
    internal ShapeFormat(ElementCollection2 owner, CellChar shapeType, bool isVisible)
    {
        this.owner = owner;
        this.shapeType = shapeType;
        this.isVisible = isVisible;
        this.Refresh();
    }

    internal void Refresh()
    {
        // Defaults come before the text body step; CreateTextBody passes this to the new
        // CellFormat12, so the type fields are already set when it runs.
        this.ApplyShapeTypeDefaults();
        this.CreateTextBody();
    }

    /// <summary>
    /// Only the listed types change any field, and no case resets a field it does not name.
    /// Switching from a type that set brightness to 100 to a type with no case therefore keeps
    /// brightness at 100. Types not listed fall through with no effect.
    /// </summary>
    internal void ApplyShapeTypeDefaults()
    {
        switch (this.shapeType) {
            case CellChar.Type7:
            case CellChar.Type8:
            case CellChar.Type10:
            case CellChar.Type11:
            case CellChar.Type15:
            case CellChar.Type16:
            case CellChar.Type19:
            case CellChar.Type20:
            case CellChar.Type22:
            case CellChar.Type23:
            case CellChar.Type25:
            case CellChar.Type26:
            case CellChar.Type29:
            case CellChar.Type30:
            case CellChar.Type32:
            case CellChar.Type33:
            case CellChar.Type51:
            case CellChar.Type52:
            case CellChar.Type54:
            case CellChar.Type55:
                {
                    // Puts brightness at 100, the top of the range that the Brightness setter
                    // allows.
                    this.brightness = 100;
                }

                break;
            case CellChar.Type46:
            case CellChar.Type49:
                {
                    // These two types also turn on the stored connector flag. IsConnector accepts
                    // both types, so the getter reports true for them right after Refresh.
                    this.isConnector = true;
                    this.isCustomGeometry = true;
                    // Zero is one of the values the Inset setter accepts; the others are 10
                    // through 90.
                    this.inset = 0;
                }

                break;
            case CellChar.Type35:
            case CellChar.Type36:
                {
                    this.isCustomGeometry = true;
                }
                break;
            case CellChar.Type44:
            case CellChar.Type45:
            case CellChar.Type47:
            case CellChar.Type48:
                {
                    this.isCustomGeometry = true;
                    this.inset = 0;
                }

                break;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat12 TextBody()
    {
        return this.textBody;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void TextBody(CellFormat12 value)
    {
        this.textBody = value;
    }

    internal CellFormat12 PeekTextBody()
    {
        return this.textBody;
    }

    /// <summary>
    /// Rebuilds the text body on every call. For a listed type a fresh CellFormat12 replaces any
    /// existing one, so its earlier content is lost. For any other type the field is set to null.
    /// </summary>
    private void CreateTextBody()
    {
        switch (this.shapeType) {
            case CellChar.Type13:
            case CellChar.Type21:
            case CellChar.Type22:
            case CellChar.Type23:
            case CellChar.Type24:
            case CellChar.Type25:
            case CellChar.Type26:
            case CellChar.Type27:
            case CellChar.Type28:
            case CellChar.Type29:
            case CellChar.Type30:
            case CellChar.Type31:
            case CellChar.Type32:
            case CellChar.Type33:
            case CellChar.Type34:
            case CellChar.Type36:
            case CellChar.Type37:
            case CellChar.Type38:
            case CellChar.Type39:
            case CellChar.Type44:
            case CellChar.Type46:
            case CellChar.Type47:
            case CellChar.Type48:
            case CellChar.Type49:
            case CellChar.Type50:
            case CellChar.Type51:
            case CellChar.Type52:
            case CellChar.Type53:
            case CellChar.Type54:
            case CellChar.Type55:
            case CellChar.Type56:
            case CellChar.Type57:
            case CellChar.Type60:
            case CellChar.Type61:
            case CellChar.Type62:
            case CellChar.Type64:
                {
                    this.textBody = new CellFormat12(this);
                    // Initialize runs only on this creation path. CopyFrom builds a CellFormat12
                    // without it and relies on CopyFrom to fill it.
                    this.textBody.Initialize();
                }

                break;
            default:
                {
                    this.textBody = null;
                }

                break;
        }
    }

    /// <summary>
    /// Sets only the owner: shapeType keeps its default value, textBody stays null and no type
    /// defaults apply. CopyFrom or the setters are expected to fill the state.
    /// </summary>
    internal ShapeFormat(ElementCollection2 owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Copies the raw fields directly, not through the type-gated setters, so flags arrive
    /// unchanged even if the current type would reject them. Each dependent sub-object is rebuilt
    /// against this instance's owner context and this as parent, not shared with the source. When a
    /// gating flag is false or the source object is null, this instance's existing field is left as
    /// it was.
    /// </summary>
    internal void CopyFrom(ShapeFormat source)
    {
        this.shapeType = source.shapeType;
        this.isVisible = source.isVisible;
        this.rotation = source.rotation;
        this.width = source.width;
        this.isCustomGeometry = source.isCustomGeometry;
        this.brightness = source.brightness;
        this.isVisible = source.isVisible;
        this.inset = source.inset;
        this.isSelected = source.isSelected;
        this.isSelectable = source.isSelectable;
        this.isLocked = source.isLocked;
        this.isHorizontallyFlipped = source.isHorizontallyFlipped;
        this.size = source.size;
        this.isAutoWeight = source.isAutoWeight;
        this.scale = source.scale;
        this.container = source.container;
        this.geometry = source.geometry;
        this.lineWeight = source.lineWeight;
        // isSelectable was already copied above, so the shadow depends on the source's flag. For
        // example, source isSelectable false with a non-null shadow leaves this shadow untouched.
        if (this.isSelectable && source.shadow != null) {
            this.shadow = new CellValue4(this.owner.GetOwner(), this);
            this.shadow.CopyFrom(source.shadow);
        }

        this.isLinked = source.isLinked;
        // Uses the isLinked value assigned on the line before. The pairs for fill/isConnector,
        // softEdge/isResizable and arrows/isOutlined follow the same order: flag first, then the
        // guarded copy.
        if (this.isLinked && source.outline != null) {
            this.outline = new CellValue4(this.owner.GetOwner(), this);
            this.outline.CopyFrom(source.outline);
        }

        this.isConnector = source.isConnector;
        if (this.isConnector && source.fill != null) {
            this.fill = new CellValue4(this.owner.GetOwner(), this);
            this.fill.CopyFrom(source.fill);
        }

        this.isResizable = source.isResizable;
        if (this.isResizable && source.softEdge != null) {
            this.softEdge = new CellValue4(this.owner.GetOwner(), this);
            this.softEdge.CopyFrom(source.softEdge);
        }

        this.isOutlined = source.isOutlined;
        if (this.isOutlined) {
            if (source.startArrow != null) {
                this.startArrow = new SessionContext(this.owner.GetOwner());
                this.startArrow.CopyFrom(source.startArrow);
            }

            if (source.endArrow != null) {
                this.endArrow = new SessionContext(this.owner.GetOwner());
                this.endArrow.CopyFrom(source.endArrow);
            }
        }

        // Reuses an existing text body when there is one, for instance one made by Refresh in the
        // full constructor. A null source text body leaves this one as it is.
        if (source.textBody != null) {
            if (this.textBody == null) {
                this.textBody = new CellFormat12(this);
            }

            this.textBody.CopyFrom(source.textBody);
        }

        // The four cell formats are recreated with the same CellKind5 as the lazy getters use, and
        // only their style is copied via CopyStyleFrom.
        if (source.hyperlinkBox != null) {
            this.hyperlinkBox = new CellFormat(this.owner.GetOwner(), this, CellKind5.HyperlinkBox);
            this.hyperlinkBox.CopyStyleFrom(source.hyperlinkBox);
        }

        if (source.anchor != null) {
            this.anchor = new CellFormat(this.owner.GetOwner(), this, CellKind5.Anchor);
            this.anchor.CopyStyleFrom(source.anchor);
        }

        if (source.callout != null) {
            this.callout = new CellFormat(this.owner.GetOwner(), this, CellKind5.Callout);
            this.callout.CopyStyleFrom(source.callout);
        }

        if (source.border != null) {
            this.border = new CellFormat(this.owner.GetOwner(), this, CellKind5.Border);
            this.border.CopyStyleFrom(source.border);
        }
    }

    /// <summary>
    /// This getter and the three below return null when the shape type has no text body, and
    /// otherwise delegate to CellFormat12.
    /// </summary>
    internal StyleWriter GetTextFrame()
    {
        if (this.textBody == null) {
            return null;
        }

        return this.textBody.GetFrame();
    }

    internal CellValue4 GetTextBodyFormat()
    {
        if (this.textBody == null) {
            return null;
        }

        return this.textBody.GetFormat();
    }

    internal FillFormat2 GetTextBodyStyle()
    {
        if (this.textBody == null) {
            return null;
        }

        return this.textBody.GetStyle();
    }

    internal ColumnRecord GetTextBodyLayout()
    {
        if (this.textBody == null) {
            return null;
        }

        return this.textBody.GetLayout();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellChar ShapeType()
    {
        return this.shapeType;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void ShapeType(CellChar value)
    {
        // Assigning the current type again is a no-op. That matters because Refresh would
        // otherwise replace the text body and discard its content.
        if (this.shapeType == value) {
            return;
        }

        this.shapeType = value;
        this.Refresh();
    }

    /// <summary>
    /// Changes the type without Refresh: no defaults are applied and the text body is neither
    /// created nor dropped, so it may not match the new type.
    /// </summary>
    internal void AssignShapeType(CellChar value)
    {
        this.shapeType = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Index()
    {
        // Linear search by reference identity, not equality, so a distinct but equal format in the
        // collection is not matched. Cost grows with the owner's Count.
        for (int index = 0; index < this.owner.Count; index++)
        {
            if (object.ReferenceEquals(this.owner.GetItem(index), this)) {
                return index;
            }
        }

        // Reached only when this instance is not held in its owner collection.
        throw new FormulaException3(ErrorCode.General, spr5234.qif);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int CountReferences()
    {
        int count = 0;
        // Counts the cells whose GetShapeFormat returns this exact instance. The result is zero
        // when no cell uses it, and the scan covers every cell each call.
        foreach (Cell2 item in this.owner.GetOwner().GetCells())
        {
            if (object.ReferenceEquals(item.GetShapeFormat(), this)) {
                count++;
            }
        }

        return count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible()
    {
        return this.isVisible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsVisible(bool value)
    {
        if (this.isVisible == value) {
            return;
        }

        this.isVisible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLinked()
    {
        // The stored flag survives while the type is unsupported. The getter reports false, and
        // changing back to a supporting type exposes the old value again.
        if (CharTests.SupportsLinking(this.shapeType)) {
            return this.isLinked;
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsLinked(bool value)
    {
        // The setter silently ignores values for types where SupportsLinking is false;
        // SetLinkedFlag below writes without that check.
        if (CharTests.SupportsLinking(this.shapeType)) {
            this.isLinked = value;
        }
    }

    internal void SetLinkedFlag(bool value)
    {
        this.isLinked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellValue4 Outline()
    {
        if (this.outline == null) {
            this.outline = new CellValue4(this.owner.GetOwner(), this);
        }

        return this.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsConnector()
    {
        // Only these six types can report a connector. For any other type the result is false
        // whatever isConnector holds.
        switch (this.shapeType) {
            case CellChar.Type7:
            case CellChar.Type8:
            case CellChar.Type15:
            case CellChar.Type16:
            case CellChar.Type46:
            case CellChar.Type49:
                {
                    return this.isConnector;
                }
            default:
                {
                    return false;
                }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsConnector(bool value)
    {
        switch (this.shapeType) {
            case CellChar.Type7:
            case CellChar.Type8:
            case CellChar.Type15:
            case CellChar.Type16:
            case CellChar.Type46:
            case CellChar.Type49:
                {
                    // Values for other types are dropped without error; SetConnectorFlag writes
                    // the field for any type.
                    this.isConnector = value;
                }
                break;
        }
    }

    internal void SetConnectorFlag(bool value)
    {
        this.isConnector = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellValue4 Fill()
    {
        if (this.fill == null) {
            // Lazily creates and stores the fill, so PeekFill returns non-null after the first
            // call.
            return this.fill = new CellValue4(this.owner.GetOwner(), this);
        }

        return this.fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSelectable()
    {
        // Selection is allowed when either SupportsSelection or SupportsLinking holds. A type
        // failing both reports false even if the stored flag is true.
        if (!CharTests.SupportsSelection(this.shapeType) && !CharTests.SupportsLinking(this.shapeType)) {
            return false;
        }

        return this.isSelectable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsSelectable(bool value)
    {
        if (CharTests.SupportsSelection(this.shapeType) || CharTests.SupportsLinking(this.shapeType)) {
            this.isSelectable = value;
        }
    }

    internal void SetSelectableFlag(bool value)
    {
        this.isSelectable = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellValue4 Shadow()
    {
        if (this.shadow == null) {
            return this.shadow = new CellValue4(this.owner.GetOwner(), this);
        }

        return this.shadow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsOutlined()
    {
        // Outlining shares the linking check rather than a separate test, so IsOutlined and
        // IsLinked are gated by the same types.
        if (!CharTests.SupportsLinking(this.shapeType)) {
            return false;
        }

        return this.isOutlined;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsOutlined(bool value)
    {
        if (!CharTests.SupportsLinking(this.shapeType)) {
            return;
        }

        this.isOutlined = value;
    }

    internal void SetOutlinedFlag(bool value)
    {
        this.isOutlined = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SessionContext StartArrow()
    {
        if (this.startArrow == null) {
            // StartArrow and EndArrow create their objects on first use; PeekStartArrow and
            // PeekEndArrow return null until then.
            this.startArrow = new SessionContext(this.owner.GetOwner());
        }

        return this.startArrow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SessionContext EndArrow()
    {
        if (this.endArrow == null) {
            this.endArrow = new SessionContext(this.owner.GetOwner());
        }

        return this.endArrow;
    }

    internal SessionContext PeekStartArrow()
    {
        return this.startArrow;
    }

    internal SessionContext PeekEndArrow()
    {
        return this.endArrow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsCustomGeometry()
    {
        return this.isCustomGeometry;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsCustomGeometry(bool value)
    {
        this.isCustomGeometry = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Width()
    {
        return this.width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Width(int value)
    {
        // Accepts 0 through 500 inclusive and throws ArgumentException otherwise. Rotation and
        // Size also use ArgumentException, while Brightness, Scale and Inset throw
        // FormulaException3.
        if (value < 0) {
            throw new System.ArgumentException(spr5234.qif);
        }

        if (value > 500) {
            throw new System.ArgumentException(spr5234.qif);
        }

        this.width = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation()
    {
        return this.rotation;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Rotation(int value)
    {
        if (value < 0) {
            throw new System.ArgumentException(spr5234.qif);
        }

        // 360 itself passes, so both 0 and 360 are valid stored rotations.
        if (value > 360) {
            throw new System.ArgumentException(spr5234.qif);
        }

        this.rotation = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Brightness()
    {
        return this.brightness;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Brightness(int value)
    {
        // Range is -100 through 100 inclusive; for example, -100 is stored and -101 throws.
        if (value < -100) {
            throw new FormulaException3(ErrorCode.General, spr5234.qif);
        }

        if (value > 100) {
            throw new FormulaException3(ErrorCode.General, spr5234.qif);
        }

        this.brightness = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Scale()
    {
        return this.scale;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Scale(int value)
    {
        // Range is 5 through 200; the default of 75 lies inside it.
        if (value < 5) {
            throw new FormulaException3(ErrorCode.General, spr5234.qif);
        }

        if (value > 200) {
            throw new FormulaException3(ErrorCode.General, spr5234.qif);
        }

        this.scale = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public NumericKind Geometry()
    {
        return this.geometry;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Geometry(NumericKind value)
    {
        this.geometry = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double LineWeight()
    {
        return this.lineWeight;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LineWeight(double value)
    {
        // No range check here. Setting any weight, even 1.0, the default, turns automatic weight
        // off, and only IsAutoWeight(true) turns it back on.
        this.lineWeight = value;
        this.isAutoWeight = false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAutoWeight()
    {
        return this.isAutoWeight;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsAutoWeight(bool value)
    {
        this.isAutoWeight = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Size()
    {
        return this.size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Size(int value)
    {
        if (value < 0) {
            throw new System.ArgumentException(spr5234.qif);
        }

        // Range is 0 through 300 inclusive; the default is 100.
        if (value > 300) {
            throw new System.ArgumentException(spr5234.qif);
        }

        this.size = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CodeKind Container()
    {
        return this.container;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Container(CodeKind value)
    {
        this.container = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsHorizontallyFlipped()
    {
        return this.isHorizontallyFlipped;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsHorizontallyFlipped(bool value)
    {
        this.isHorizontallyFlipped = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Inset()
    {
        return this.inset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Inset(int value)
    {
        if (value < 0) {
            throw new FormulaException3(ErrorCode.General, spr5234.qif);
        }

        if (value > 90) {
            throw new FormulaException3(ErrorCode.General, spr5234.qif);
        }

        // Allows 0 or 10 through 90. For example, 0 is stored, 5 throws here, 10 is stored and 91
        // throws on the check above.
        if (value != 0 && value < 10) {
            throw new FormulaException3(ErrorCode.General, spr5234.qif);
        }

        this.inset = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSelected()
    {
        return this.isSelected;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsSelected(bool value)
    {
        this.isSelected = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsLocked()
    {
        return this.isLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsLocked(bool value)
    {
        this.isLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsResizable()
    {
        return this.isResizable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsResizable(bool value)
    {
        this.isResizable = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellValue4 GetOrCreateSoftEdge()
    {
        if (this.softEdge == null) {
            // Assigns and returns the new object in one step. Later calls, and PeekSoftEdge, see
            // the same instance.
            return this.softEdge = new CellValue4(this.owner.GetOwner(), this);
        }

        return this.softEdge;
    }

    /// <summary>
    /// The Peek methods return the current field without creating anything, so a null result means
    /// the object was never requested or copied.
    /// </summary>
    internal CellValue4 PeekSoftEdge()
    {
        return this.softEdge;
    }

    internal CellValue4 PeekShadow()
    {
        return this.shadow;
    }

    internal CellValue4 PeekOutline()
    {
        return this.outline;
    }

    internal CellValue4 PeekFill()
    {
        return this.fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat GetOrCreateHyperlinkBox()
    {
        if (this.hyperlinkBox == null) {
            // Each of the four lazy cell-format getters passes its own CellKind5, matching the
            // kind CopyFrom uses for the same field.
            this.hyperlinkBox = new CellFormat(this.owner.GetOwner(), this, CellKind5.HyperlinkBox);
        }

        return this.hyperlinkBox;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat GetOrCreateAnchor()
    {
        if (this.anchor == null) {
            this.anchor = new CellFormat(this.owner.GetOwner(), this, CellKind5.Anchor);
        }

        return this.anchor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat GetOrCreateCallout()
    {
        if (this.callout == null) {
            this.callout = new CellFormat(this.owner.GetOwner(), this, CellKind5.Callout);
        }

        return this.callout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormat GetOrCreateBorder()
    {
        if (this.border == null) {
            this.border = new CellFormat(this.owner.GetOwner(), this, CellKind5.Border);
        }

        return this.border;
    }
}
