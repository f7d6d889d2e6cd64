using System.Drawing;

/// <summary>
/// Formatting holder for one target object; TargetKind selects how Target is cast in every lookup,
/// so a kind that does not match the real type of Target fails with an invalid cast.
/// </summary>
internal class StyleFormat {
    private Workbook3 workbook;
    internal object Target;
    internal ConnectorKind TargetKind;
    private ShapeFormat4 fill;
    private BorderFormat3 border;
#if MELLARIO_STYLEFORMAT_OUTLINE_UNUSED // the outline, shadow and protection parts (ChartItem's ChartFillFormat, SheetPropertiesAdapter, FrameFormat2; their renderings over StyleFormat stand in no file) are made and read only by members no built file calls; built callers use the constructors, CopyFrom and CopyAll
    private OutlineFormat outline;
    private ShadowFormat shadow;
    private ProtectionFormat protection;
#endif
    internal StyleFormat(Workbook3 workbook, object target, ConnectorKind targetKind) {
        this.workbook = workbook;
        Target = target;
        TargetKind = targetKind;
    }
    internal StyleFormat(Worksheet2 sheet, object target, ConnectorKind targetKind) {
        workbook = sheet.Document().rdq();
        Target = target;
        TargetKind = targetKind;
    }
    internal Workbook3 Owner {
        get {
            return workbook;
        }
    }
    /// <summary>
    /// Returns the fill without creating it; null means no fill has been made yet.
    /// </summary>
    internal ShapeFormat4 PeekFill() {
        return fill;
    }
    /// <summary>
    /// Created on first read, so reading Fill always leaves a non-null fill behind.
    /// </summary>
    internal ShapeFormat4 Fill {
        get {
            if (fill == null) {
                fill = new ShapeFormat4(this);
            }
            return fill;
        }
        set {
            fill = value;
        }
    }
    internal void ClearFill() {
        fill = null;
    }
    internal BorderFormat3 PeekBorder() {
        return border;
    }
    /// <summary>
    /// Created on first read, like Fill.
    /// </summary>
    internal BorderFormat3 Border {
        get {
            if (border == null) {
                border = new BorderFormat3(this);
            }
            return border;
        }
        set {
            border = value;
        }
    }
#if MELLARIO_STYLEFORMAT_OUTLINE_UNUSED
    internal OutlineFormat PeekOutline() {
        return outline;
    }
    /// <summary>
    /// Created on first read; use PeekOutline to test for an outline without making one.
    /// </summary>
    internal OutlineFormat Outline {
        get {
            if (outline == null) {
                outline = new OutlineFormat(this);
            }
            return outline;
        }
    }
#endif
    /// <summary>
    /// Replaces only the parts the source has; a part missing on the source is kept as is here, not
    /// cleared. New parts are bound to this instance before copying.
    /// </summary>
    internal void CopyFrom(StyleFormat source) {
#if MELLARIO_STYLEFORMAT_OUTLINE_UNUSED
        if (source.outline != null) {
            outline = new OutlineFormat(this);
            outline.alrr(source.outline);
        }
#endif
        if (source.fill != null) {
            fill = new ShapeFormat4(this);
            fill.CopyFrom(source.fill);
        }
        if (source.border != null) {
            border = new BorderFormat3(this);
            border.CopyFrom(source.border);
        }
    }
    /// <summary>
    /// As CopyFrom, then also copies the target-side value and property when the source has them
    /// and this target can supply a destination.
    /// </summary>
    internal void CopyAll(StyleFormat source) {
#if MELLARIO_STYLEFORMAT_OUTLINE_UNUSED
        if (source.outline != null) {
            outline = new OutlineFormat(this);
            outline.alrr(source.outline);
        }
#endif
        if (source.fill != null) {
            fill = new ShapeFormat4(this);
            fill.CopyFrom(source.fill);
        }
        if (source.border != null) {
            border = new BorderFormat3(this);
            border.CopyFrom(source.border);
        }
        if (source.ResolveTargetValue() != null) {
            Animator animator = ResolveFallbackValue;
            if (animator != null) {
                animator.muq(source.ResolveTargetValue());
            }
        }
        if (source.GetTargetProperty() != null) {
            StyleSource2 property = TargetProperty;
            if (property != null) {
                property.CopyFrom(source.GetTargetProperty());
            }
        }
    }
#if MELLARIO_STYLEFORMAT_OUTLINE_UNUSED // called by no built file (HasOutline needs the outline part above)
    internal void ApplyToTarget() {
        // Mirror of LoadFromTarget for the same three kinds; other kinds are ignored.
        if (TargetKind == ConnectorKind.Layer) {
            ((LayerState)Target).SetVisible(HasOutline);
        } else if (TargetKind == ConnectorKind.SheetCell) {
            ((SheetCell)Target).SetMerged(HasOutline);
        } else if (TargetKind == ConnectorKind.Region) {
            ((SeriesPoint)Target).yta(HasOutline);
        }
    }
    internal void LoadFromTarget() {
        bool found = false;
        bool value = false;
        // Only Layer, SheetCell and Region targets carry the flag; for any other kind found stays
        // false and HasOutline is left untouched.
        if (TargetKind == ConnectorKind.Layer) {
            found = true;
            value = ((LayerState)Target).IsVisible();
        } else if (TargetKind == ConnectorKind.SheetCell) {
            found = true;
            value = ((SheetCell)Target).IsShrunk();
        } else if (TargetKind == ConnectorKind.Region) {
            found = true;
            value = ((SeriesPoint)Target).yta();
        }
        // Writes only on a change, because setting HasOutline always resets the outline and, when
        // true, rebuilds its default settings, which would discard any customised outline.
        if (found && HasOutline != value) {
            HasOutline = value;
        }
    }
    internal bool HasOutline {
        get {
            // True only when an outline part exists and has settings; reading this never creates
            // the outline part.
            return outline != null && outline.alry() != null;
        }
        set {
            // Reset runs first on both branches, so assigning false clears the outline rather than
            // merely skipping setup.
            Outline.alrr();
            if (!value) {
                return;
            }
            OutlineSettings settings = Outline.alrx();
            MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(workbook);
            color.baef.fnp(ColorMode.Rgb, Color.Black.ToArgb());
            settings.aqcp(color);
            // Fixed default outline values applied whenever the flag is set to true.
            settings.aqci = 2700000;
            settings.aqcj = 35921;
            settings.aqch = DashKind.Dash;
        }
    }
    /// <summary>
    /// Goes through Fill, so this creates a fill part if none exists.
    /// </summary>
    internal void ResetFillMode() {
        Fill.Kind(CellKind5.None);
    }
#endif
    /// <summary>
    /// Read-side lookup: used on the source to test for a value, while ResolveFallbackValue is used
    /// on the destination as the object to copy into.
    /// </summary>
    internal Animator ResolveTargetValue() {
        switch (TargetKind) {
        case ConnectorKind.Cell:
            return ((CellProperties)Target).CurrentFont();
        case ConnectorKind.Shape:
            return ((ShapeFormat)Target).GetLineFormat();
        case ConnectorKind.Region:
            return ((SeriesPoint)Target).yti();
        case ConnectorKind.SheetCell:
            // Checked cells get no value here, so CopyAll skips the fallback copy for them.
            if (!IsChartCell((SheetCell)Target)) {
                return ((SheetCell)Target).ChartElementOrNull();
            }
            return null;
        case ConnectorKind.Book:
            return ((BookRecord)Target).ysf();
        case ConnectorKind.Annotation:
            return (Animator)Target;
        case ConnectorKind.Layer:
            return ((LayerState)Target).PeekAnimator();
        default:
            return null;
        }
    }
    /// <summary>
    /// True for filter or visible kinds other than Group, for link kinds, and for Line and Arrow.
    /// </summary>
    private bool IsChartCell(SheetCell cell) {
        TokenKind3 kind = cell.CellValue().GetShapeType();
        bool visible = SegmentCollection2.IsFilterKind(kind) || SegmentCollection2.IsVisibleKind(kind);
        bool link = SegmentCollection2.IsLinkKind(kind);
        if (visible && kind != TokenKind3.Group) {
            return true;
        }
        if (link) {
            return true;
        }
        return kind == TokenKind3.Line || kind == TokenKind3.Arrow;
    }
    /// <summary>
    /// Same target kinds as ResolveTargetValue, but reaching the members these kinds expose without
    /// the OrNull or Peek forms.
    /// </summary>
    internal Animator ResolveFallbackValue {
        get {
            switch (TargetKind) {
            case ConnectorKind.Cell:
                return ((CellProperties)Target).Font();
            case ConnectorKind.Shape:
                return ((ShapeFormat)Target).LineFormat();
            case ConnectorKind.Region:
                return ((SeriesPoint)Target).yth();
            case ConnectorKind.SheetCell:
                if (!IsChartCell((SheetCell)Target)) {
                    return ((SheetCell)Target).ChartElement();
                }
                return null;
            case ConnectorKind.Book:
                return ((BookRecord)Target).ysg();
            case ConnectorKind.Annotation:
                return (Animator)Target;
            case ConnectorKind.Layer:
                return ((LayerState)Target).GetAnimator();
            default:
                return null;
            }
        }
    }
    /// <summary>
    /// Read-side lookup; TargetProperty is the destination counterpart with the same target kinds.
    /// </summary>
    internal StyleSource2 GetTargetProperty() {
        switch (TargetKind) {
        case ConnectorKind.Cell:
            return ((CellProperties)Target).BorderValue();
        case ConnectorKind.CellLine:
            return ((CellProperties)Target).LineBorderValue();
        case ConnectorKind.CellOutline:
            return ((CellProperties)Target).OutlineBorderValue();
        case ConnectorKind.Cursor:
            return ((Cursor2)Target).GetShapeList();
        case ConnectorKind.Shape:
            return ((ShapeFormat)Target).GetFillFormat();
        case ConnectorKind.Region:
            return ((SeriesPoint)Target).ytg();
        // Style and StyleCopy targets are themselves the property object, so both lookups return
        // Target unchanged.
        case ConnectorKind.Style:
            return (StyleSource2)Target;
        case ConnectorKind.StyleCopy:
            return (StyleSource2)Target;
        case ConnectorKind.SheetCell:
            return ((SheetCell)Target).FontOrNull();
        case ConnectorKind.Book:
            return ((BookRecord)Target).yse();
        case ConnectorKind.Annotation:
            return ((Annotation)Target).mvb();
        case ConnectorKind.Layer:
            return ((LayerState)Target).PeekBindingTracker();
        case ConnectorKind.ChartShadow:
            return ((ChartFormat)Target).GetShadowRaw();
        case ConnectorKind.ChartGlow:
            return ((ChartFormat)Target).GetGlowRaw();
        case ConnectorKind.ChartBorder:
            return ((ChartFormat)Target).GetBorderRaw();
        case ConnectorKind.ChartFill:
            return ((ChartFormat)Target).GetFillRaw();
        case ConnectorKind.CellFont:
            return ((SheetCell)Target).CachedFont();
        default:
            return null;
        }
    }
    internal StyleSource2 TargetProperty {
        get {
            switch (TargetKind) {
            case ConnectorKind.Cell:
                return ((CellProperties)Target).Border();
            case ConnectorKind.CellLine:
                return ((CellProperties)Target).LineBorder();
            case ConnectorKind.CellOutline:
                return ((CellProperties)Target).OutlineBorder();
            case ConnectorKind.Cursor:
                return ((Cursor2)Target).GetShapes();
            case ConnectorKind.Shape:
                return ((ShapeFormat)Target).FillFormat();
            case ConnectorKind.Region:
                return ((SeriesPoint)Target).ytf();
            case ConnectorKind.Style:
                return (StyleSource2)Target;
            case ConnectorKind.StyleCopy:
                return (StyleSource2)Target;
            case ConnectorKind.SheetCell:
                return ((SheetCell)Target).FontBase();
            case ConnectorKind.Book:
                return ((BookRecord)Target).ysd();
            case ConnectorKind.Annotation:
                return ((Annotation)Target).mvb();
            case ConnectorKind.Layer:
                return ((LayerState)Target).GetBindingTracker();
            case ConnectorKind.ChartShadow:
                return ((ChartFormat)Target).GetShadow();
            case ConnectorKind.ChartGlow:
                return ((ChartFormat)Target).GetGlow();
            case ConnectorKind.ChartBorder:
                return ((ChartFormat)Target).GetBorder();
            case ConnectorKind.ChartFill:
                return ((ChartFormat)Target).GetFill();
            case ConnectorKind.CellFont:
                return ((SheetCell)Target).FontCopy();
            default:
                return null;
            }
        }
    }
#if MELLARIO_STYLEFORMAT_OUTLINE_UNUSED // called by no built file (the outline, shadow and protection parts above)
    /// <summary>
    /// Reading this creates the outline part if needed.
    /// </summary>
    public CellStyleSettings OutlineStyle {
        get {
            return Outline.alrt();
        }
    }
    public void ClearOutline() {
        if (outline != null) {
            outline.alrr((CellStyleSettings)null);
        }
    }
    /// <summary>
    /// False when there is no outline or it has no colour object.
    /// </summary>
    public bool HasOutlineColor() {
        if (outline == null) {
            return false;
        }
        if (outline.alru() == null) {
            return false;
        }
        return outline.alru().HasFill();
    }
    public ShadowFormat Shadow {
        get {
            if (shadow == null) {
                shadow = new ShadowFormat(this);
            }
            return shadow;
        }
    }
    /// <summary>
    /// True only when both border and fill have been created.
    /// </summary>
    public bool HasAnyFormat() {
        if (border == null) {
            return false;
        }
        return fill != null;
    }
    public void ResetBorderAndFill() {
        border = null;
        fill = null;
    }
    /// <summary>
    /// Reports 0 without creating an outline; the setter creates one on demand.
    /// </summary>
    public double Weight {
        get {
            if (outline == null) {
                return 0d;
            }
            return Outline.alsd();
        }
        set {
            Outline.alrr(value);
        }
    }
    public ProtectionFormat Protection {
        get {
            if (protection == null) {
                protection = new ProtectionFormat(this);
            }
            return protection;
        }
    }
    public void ResetOutline() {
        if (outline != null) {
            outline.alrr();
        }
    }
    /// <summary>
    /// True when the outline has either settings or a style; false with no outline part.
    /// </summary>
    public bool HasOutlineBrush() {
        if (outline == null) {
            return false;
        }
        OutlineSettings settings = outline.alry();
        CellStyle4 style = outline.alrw();
        return settings != null || style != null;
    }
#endif
}
