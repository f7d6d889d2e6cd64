using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal partial class LayoutItem : ElementBase {
    private ElementCollection4 owner;
    private ShadowKind kind;
    private ShapeKind5 command;
    private bool isLocked;
    private Workbook3 borderStyle;
    private SheetContext fillStyle;
    private LineStyle2 lineStyle;
    internal float contentWidth;
    internal float contentHeight;
    private float offsetX;
    private float offsetY;
    private int rotation;
    private ElementStyle2 layoutHandler;
    private ShapeStyle2 paddingCalc;
    private CursorKind effect;
    private int zOrder;
    private float opacity;
    private float scaleX;
    private float scaleY;
    private float skewAngle;
    private Margins2 marker;
    private GraphicsPath outline;
    private SelectionMode anchor;
    private int priority;
    private bool isHidden;
    private bool isFrozen;
    public LayoutItem linkedItem;
    public bool swapOnRotation;
    public bool renderAsSheet;
    public bool isEdited;
    public Worksheet2 renderer;
#if MELLARIO_CELLSTYLE9_SHAPE // a shape CellStyle9 (out, project file); read and set by no file
    public CellStyle9 cellStyle;
#endif
    /// <summary>
    /// One flag covers both drawBounds and layoutBounds. Whichever is computed first marks both
    /// ready.
    /// </summary>
    private bool boundsReady;
    public ShapeAdjustments placement;
    private Canvas context;

    internal bool IsLocked() {
        return isLocked;
    }

    internal void SetLocked(bool value) {
        isLocked = value;
    }

    internal Workbook3 BorderStyle() {
        return borderStyle;
    }

    internal void SetBorderStyle(Workbook3 value) {
        borderStyle = value;
    }

    internal SheetContext FillStyle() {
        return fillStyle;
    }

    internal void SetFillStyle(SheetContext value) {
        fillStyle = value;
    }

    internal LineStyle2 LineStyle() {
        return lineStyle;
    }

    internal void SetLineStyle(LineStyle2 value) {
        lineStyle = value;
    }

    internal Margins2 Marker() {
        return marker;
    }

    internal void SetMarker(Margins2 value) {
        marker = value;
    }

    internal RectangleF Bounds() {
        return bounds;
    }

    internal GraphicsPath Outline() {
        return outline;
    }

    internal void SetOutline(GraphicsPath value) {
        outline = value;
    }

    private System.Drawing.Font font = CapRenderer.DefaultFont;
    private System.Drawing.Color color = System.Drawing.Color.Black;
    private ShapeKind2 alignment = (ShapeKind2)7;
    private ShapeKind2 verticalAlignment = (ShapeKind2)9;
    private ValueKind7 orientation = (ValueKind7)2;
    private bool isActive = true;
    /// <summary>
    /// Written only when the draw bounds are computed for commands 33 to 40. Otherwise it stays
    /// empty.
    /// </summary>
    private RectangleF bounds = new RectangleF(0f, 0f, 0f, 0f);
    private string text = "";
    private ArrayList children = new ArrayList();
    private PointF origin = PointF.Empty;
    private IList items = new ArrayList();
    private IList secondaryItems = new ArrayList();
    private string label = "";
    /// <summary>
    /// Public and not read in this class.
    /// </summary>
    public int level = 1;
    public ArrayList childItems = new ArrayList();
    public PointF location = PointF.Empty;
    public PointF pivot = PointF.Empty;
    internal RectangleF layoutBounds = new RectangleF(0f, 0f, 0f, 0f);
    internal RectangleF drawBounds = new RectangleF(0f, 0f, 0f, 0f);

    public LayoutItem(ElementCollection4 owner, ShadowKind kind) {
        this.owner = owner;
        this.kind = kind;
        boundsReady = false;
        layoutHandler = new ElementStyle2(this);
        paddingCalc = new ShapeStyle2(this);
    }

    public LayoutItem(ShadowKind kind) : this((ElementCollection4)null, kind) {
    }

    public ElementCollection4 Owner() {
        return owner;
    }

    public ShadowKind Kind() {
        return kind;
    }

    public void SetKind(ShadowKind value) {
        kind = value;
    }

    public ShapeKind5 Command() {
        return command;
    }

    public void SetCommand(ShapeKind5 value) {
        command = value;
    }

    public float ContentWidth() {
        return contentWidth;
    }

    public void SetContentWidth(float value) {
        contentWidth = value;
    }

    public float ContentHeight() {
        return contentHeight;
    }

    public void SetContentHeight(float value) {
        contentHeight = value;
    }

    public float OffsetX() {
        return offsetX;
    }

    public void SetOffsetX(float value) {
        offsetX = value;
    }

    public float OffsetY() {
        return offsetY;
    }

    public void SetOffsetY(float value) {
        offsetY = value;
    }

    public int Rotation() {
        return rotation;
    }

    /// <summary>
    /// Normalizes the rotation into degrees. Negative values wrap upward, so -90 becomes 270 and
    /// -450 becomes 270. A negative multiple of 360, such as -360, becomes 360 and not 0. Exactly
    /// 360 is kept as 360, while 370 becomes 10.
    /// </summary>
    public void SetRotation(int value) {
        if (value < 0) {
            rotation = 360 + value % 360;
        } else if (value > 360) {
            rotation = value % 360;
        } else {
            rotation = value;
        }
    }

    /// <summary>
    /// The content rectangle at the current offsets, with no padding applied. Every bounds
    /// computation starts from it.
    /// </summary>
    public RectangleF OffsetBounds() {
        return new RectangleF(offsetX, offsetY, contentWidth, contentHeight);
    }

    public ElementStyle2 LayoutHandler() {
        return layoutHandler;
    }

    public void SetLayoutHandler(ElementStyle2 value) {
        layoutHandler = value;
    }

    public ShapeStyle2 PaddingCalc() {
        return paddingCalc;
    }

    public void SetPaddingCalc(ShapeStyle2 value) {
        paddingCalc = value;
    }

    public System.Drawing.Font Font() {
        return font;
    }

    public void SetFont(System.Drawing.Font value) {
        font = value;
    }

    public System.Drawing.Color Color() {
        return color;
    }

    public void SetColor(System.Drawing.Color value) {
        color = value;
    }

    public ShapeKind2 Alignment() {
        return alignment;
    }

    public void SetAlignment(ShapeKind2 value) {
        alignment = value;
    }

    public ShapeKind2 VerticalAlignment() {
        return verticalAlignment;
    }

    public void SetVerticalAlignment(ShapeKind2 value) {
        verticalAlignment = value;
    }

    public CursorKind Effect() {
        return effect;
    }

    public void SetEffect(CursorKind value) {
        effect = value;
    }

    public ValueKind7 Orientation() {
        return orientation;
    }

    public void SetOrientation(ValueKind7 value) {
        orientation = value;
    }

    public int ZOrder() {
        return zOrder;
    }

    public void SetZOrder(int value) {
        zOrder = value;
    }

    private bool IsActive() {
        return isActive;
    }

    private void SetActive(bool value) {
        isActive = value;
    }

    public float Opacity() {
        return opacity;
    }

    public void SetOpacity(float value) {
        opacity = value;
    }

    public float ScaleX() {
        return scaleX;
    }

    public void SetScaleX(float value) {
        scaleX = value;
    }

    public float ScaleY() {
        return scaleY;
    }

    public void SetScaleY(float value) {
        scaleY = value;
    }

    public float SkewAngle() {
        return skewAngle;
    }

    public void SetSkewAngle(float value) {
        skewAngle = value;
    }

    public string Text() {
        return text;
    }

    public void SetText(string value) {
        text = value;
    }

    public ArrayList Children() {
        return children;
    }

    public SelectionMode Anchor() {
        return anchor;
    }

    public void SetAnchor(SelectionMode value) {
        anchor = value;
    }

    public IList Items() {
        return items;
    }

    public void SetItems(IList value) {
        items = value;
    }

    public int Priority() {
        return priority;
    }

    public void SetPriority(int value) {
        priority = value;
    }

    public IList SecondaryItems() {
        return secondaryItems;
    }

    public void SetSecondaryItems(IList value) {
        secondaryItems = value;
    }

    public string Label() {
        return label;
    }

    public void SetLabel(string value) {
        label = value;
    }

    public bool IsHidden() {
        return isHidden;
    }

    public void SetHidden(bool value) {
        isHidden = value;
    }

    public bool IsFrozen() {
        return isFrozen;
    }

    public void SetFrozen(bool value) {
        isFrozen = value;
    }

    /// <summary>
    /// Returns the draw bounds, computing them only when neither bounds set has been marked ready
    /// since construction.
    /// </summary>
    internal RectangleF ResolveDrawBounds() {
        if (!boundsReady) {
            ComputeDrawBounds();
        }
        return drawBounds;
    }

    /// <summary>
    /// Returns the layout bounds under the same shared readiness flag. If the draw bounds were
    /// computed first, this returns layoutBounds as last set and does not recompute it.
    /// </summary>
    internal RectangleF ResolveLayoutBounds() {
        if (!boundsReady) {
            ComputeLayoutBounds();
        }
        return layoutBounds;
    }

#if MELLARIO_LAYOUTITEM_PAINT // LayoutItem is constructed by no built file and Paint is called only by itself; its painter ElementRenderer2.cs is out (project file).
    /// <summary>
    /// Paints this element onto renderContext. Draw bounds are computed first. With
    /// adjustOffsets set, the offsets are then shifted so the draw bounds start at the
    /// old offset. Kinds without a case paint nothing. Only kind 30 falls through to the second
    /// switch, which picks a renderer by Command().
    /// </summary>
    public virtual void Paint(Canvas renderContext, bool adjustOffsets) {
        // The readiness flag is shared with the layout bounds, so the draw bounds are computed
        // here on every paint, even if ComputeLayoutBounds ran first.
        ComputeDrawBounds();
        // This must run after the bounds are resolved, because the shift is measured against
        // drawBounds.
        if (adjustOffsets) {
            AdjustOffsets();
        }
        renderContext.__n4e07408562bedb8b60ce05c1();
        // Every case except 30 returns. Adding a kind that should dispatch on Command() means
        // adding it beside case 30.
        switch ((int)Kind()) {
            case 0:
                // Kind 0 is a container. It paints nothing of its own and only draws its children,
                // in list order, so later children are painted over earlier ones.
                for (int index = 0; index < childItems.Count; index++) {
                    LayoutItem child = (LayoutItem)childItems[index];
                    // A child not flagged renderAsSheet paints itself, with adjustOffsets off, so
                    // its offsets are left as they are.
                    if (!child.renderAsSheet) {
                        child.Paint(renderContext, false);
                        continue;
                    }
                    Worksheet2 sheet = child.renderer;
                    MemoryStream stream = new MemoryStream();
                    // The sheet is written into memory as an EMF image. An empty stream means
                    // nothing was written, and that child is skipped without drawing.
                    sheet.pqn((Stream)stream, ImageFormat.Emf);
                    if (stream.Length == 0L) {
                        continue;
                    }
                    stream.Position = 0L;
                    Image image = Image.FromStream((Stream)stream);
                    // The source rectangle starts one pixel before the image and is one pixel
                    // wider and taller. For a 100 by 40 image it spans -1 to 100 across and -1 to
                    // 40 down.
                    RectangleF source = new RectangleF(-1f, -1f, (float)(image.Width + 1), (float)(image.Height + 1));
                    RectangleF target = child.OffsetBounds();
                    // The target keeps its size but is pushed to at least 2 units from the left
                    // and top edges. An offset of 0.5 becomes 2, and an offset of 7 is left
                    // unchanged.
                    if (target.X <= 2f) {
                        target.X = 2f;
                    }
                    if (target.Y <= 2f) {
                        target.Y = 2f;
                    }
                    renderContext.DrawImage(image, target, source, GraphicsUnit.Pixel);
                    // The stream and image are released only after the draw call. If that call
                    // throws, they are not released.
                    stream.Close();
                    image.Dispose();
                }
                return;
            case 1:
                ElementRenderer2.PaintConnectorLine(renderContext, this);
                return;
            case 2:
                ElementRenderer2.PaintEllipseElement(renderContext, this);
                return;
            case 3:
                ElementRenderer2.PaintBorderedFrame(renderContext, this);
                return;
            case 6:
                ElementRenderer2.PaintTextElement(renderContext, this);
                return;
            case 7:
                ElementRenderer2.PaintBevelFrame(renderContext, this);
                return;
            case 8:
                ElementRenderer2.PaintPictureElement(renderContext, this);
                return;
            case 11:
                ElementRenderer2.PaintCheckBox(renderContext, this);
                return;
            case 12:
                ElementRenderer2.PaintRadioButton(renderContext, this);
                return;
            case 14:
                ElementRenderer2.PaintCenteredBox(renderContext, this);
                return;
            case 18:
                ElementRenderer2.PaintListColumn(renderContext, this);
                return;
            case 19:
                ElementRenderer2.PaintDimensionTag(renderContext, this);
                return;
            case 20:
                ElementRenderer2.PaintDropdownButton(renderContext, this);
                return;
            case 24:
                ElementRenderer2.PaintBinaryImage(renderContext, this);
                return;
            case 25:
                ElementRenderer2.PaintArrowLine(renderContext, this);
                return;
            case 30:
                break;
            default:
                return;
        }
        // Only kind 30 reaches this switch. A Command() value with no case paints nothing. Several
        // values share one renderer, for example 1 and 109, 4 and 110, 5 and 127, and 20 and 32.
        switch ((int)Command()) {
            case 0: ElementRenderer2.PaintDataSeriesPathElement(renderContext, this); break;
            case 1: ElementRenderer2.PaintWatermarkElement(renderContext, this); break;
            case 2: ElementRenderer2.PaintGroupElement(renderContext, this); break;
            case 4: ElementRenderer2.PaintChartElement(renderContext, this); break;
            case 5: ElementRenderer2.PaintLineElement(renderContext, this); break;
            case 6: ElementRenderer2.PaintPolygonElement(renderContext, this); break;
            case 7: ElementRenderer2.PaintCurveElement(renderContext, this); break;
            case 8: ElementRenderer2.PaintArcElement(renderContext, this); break;
            case 9: ElementRenderer2.PaintSymbolElement(renderContext, this); break;
            case 10: ElementRenderer2.PaintStampElement(renderContext, this); break;
            case 11: ElementRenderer2.PaintScrollElement(renderContext, this); break;
            case 12: ElementRenderer2.PaintDataRadarElement(renderContext, this); break;
            case 13: ElementRenderer2.PaintTagElement(renderContext, this); break;
            case 15: ElementRenderer2.PaintDataBarElement(renderContext, this); break;
            case 16: ElementRenderer2.PaintMenuElement(renderContext, this); break;
            case 19: ElementRenderer2.PaintKnobElement(renderContext, this); break;
            case 20: ElementRenderer2.PaintFooterElement(renderContext, this); break;
            case 21: ElementRenderer2.PaintSpinnerElement(renderContext, this); break;
            case 22: ElementRenderer2.PaintToolbarElement(renderContext, this); break;
            case 23: ElementRenderer2.PaintSeparatorElement(renderContext, this); break;
            case 32: ElementRenderer2.PaintFooterElement(renderContext, this); break;
            case 33: ElementRenderer2.PaintListElement(renderContext, this); break;
            case 34: ElementRenderer2.PaintComboElement(renderContext, this); break;
            case 35: ElementRenderer2.PaintTreeElement(renderContext, this); break;
            case 36: ElementRenderer2.PaintGridElement(renderContext, this); break;
            case 38: ElementRenderer2.PaintDataSeriesListElement(renderContext, this); break;
            case 39: ElementRenderer2.ajvw(renderContext, this); break;
            case 42: ElementRenderer2.PaintDataSeriesRadarElement(renderContext, this); break;
            case 43: ElementRenderer2.PaintDataSeriesCandleElement(renderContext, this); break;
            case 44: ElementRenderer2.PaintDataSeriesTreemapElement(renderContext, this); break;
            case 45: ElementRenderer2.PaintDataSeriesHeatmapElement(renderContext, this); break;
            case 46: ElementRenderer2.PaintDataSeriesWaterfallElement(renderContext, this); break;
            case 48: ElementRenderer2.PaintDataSeriesBubbleElement(renderContext, this); break;
            case 49: ElementRenderer2.PaintDataSeriesStockElement(renderContext, this); break;
            case 50: ElementRenderer2.PaintDataSeriesFunnelElement(renderContext, this); break;
            case 51: ElementRenderer2.PaintDataSeriesSunburstElement(renderContext, this); break;
            case 52: ElementRenderer2.PaintDataSeriesGaugeElement(renderContext, this); break;
            case 53: ElementRenderer2.PaintDataSeriesFrameElement(renderContext, this); break;
            case 54: ElementRenderer2.PaintDataSeriesSparklineElement(renderContext, this); break;
            case 55: ElementRenderer2.PaintDataLineElement(renderContext, this); break;
            case 56: ElementRenderer2.PaintMarkerElement(renderContext, this); break;
            case 57: ElementRenderer2.PaintDataSeriesElement(renderContext, this); break;
            case 58: ElementRenderer2.PaintDataFunnelElement(renderContext, this); break;
            case 59: ElementRenderer2.PaintDataHeatmapElement(renderContext, this); break;
            case 60: ElementRenderer2.PaintDataWaterfallElement(renderContext, this); break;
            case 61: ElementRenderer2.PaintSidebarElement(renderContext, this); break;
            case 62: ElementRenderer2.PaintDataBoxElement(renderContext, this); break;
            case 63: ElementRenderer2.PaintLabelElement(renderContext, this); break;
            case 64: ElementRenderer2.PaintDataSeriesGroupElement(renderContext, this); break;
            case 65: ElementRenderer2.PaintPlaceholderElement(renderContext, this); break;
            case 66: ElementRenderer2.PaintCalloutElement(renderContext, this); break;
            case 67: ElementRenderer2.PaintRibbonElement(renderContext, this); break;
            case 68: ElementRenderer2.PaintBracketElement(renderContext, this); break;
            case 69: ElementRenderer2.PaintPanelElement(renderContext, this); break;
            case 70: ElementRenderer2.PaintTabElement(renderContext, this); break;
            case 71: ElementRenderer2.PaintSearchElement(renderContext, this); break;
            case 72: ElementRenderer2.PaintClockElement(renderContext, this); break;
            case 73: ElementRenderer2.PaintStrokeElement(renderContext, this); break;
            case 74: ElementRenderer2.PaintFillElement(renderContext, this); break;
            case 76: ElementRenderer2.PaintCalendarElement(renderContext, this); break;
            case 77: ElementRenderer2.PaintDataSeriesMarkerElement(renderContext, this); break;
            case 78: ElementRenderer2.PaintDataAreaElement(renderContext, this); break;
            case 79: ElementRenderer2.PaintDataSeriesLineElement(renderContext, this); break;
            case 80: ElementRenderer2.PaintDataPieElement(renderContext, this); break;
            case 81: ElementRenderer2.PaintDataSeriesBarElement(renderContext, this); break;
            case 83: ElementRenderer2.PaintDataSeriesAreaElement(renderContext, this); break;
            case 84: ElementRenderer2.PaintDividerElement(renderContext, this); break;
            case 85: ElementRenderer2.PaintDataSeriesRegionElement(renderContext, this); break;
            case 86: ElementRenderer2.PaintDataSeriesLayerElement(renderContext, this); break;
            case 87: ElementRenderer2.PaintShadowElement(renderContext, this); break;
            case 88: ElementRenderer2.PaintGlowElement(renderContext, this); break;
            case 89: ElementRenderer2.PaintGridLineElement(renderContext, this); break;
            case 90: ElementRenderer2.PaintTickElement(renderContext, this); break;
            case 91: ElementRenderer2.PaintTitleElement(renderContext, this); break;
            case 92: ElementRenderer2.PaintDataGaugeElement(renderContext, this); break;
            case 93: ElementRenderer2.PaintDataSeriesPieElement(renderContext, this); break;
            case 94: ElementRenderer2.PaintDataPointElement(renderContext, this); break;
            case 95: ElementRenderer2.PaintSpacerElement(renderContext, this); break;
            case 96: ElementRenderer2.PaintImageElement(renderContext, this); break;
            case 97: ElementRenderer2.PaintDataSeriesViolinElement(renderContext, this); break;
            case 98: ElementRenderer2.PaintDataSeriesHistogramElement(renderContext, this); break;
            case 99: ElementRenderer2.PaintDataSeriesMaskElement(renderContext, this); break;
            case 101: ElementRenderer2.PaintAxisLabelElement(renderContext, this); break;
            case 102: ElementRenderer2.PaintMarkerLabelElement(renderContext, this); break;
            case 103: ElementRenderer2.PaintDataSeriesVectorElement(renderContext, this); break;
            case 104: ElementRenderer2.PaintDataSeriesTableElement(renderContext, this); break;
            case 105: ElementRenderer2.PaintDataSeriesMatrixElement(renderContext, this); break;
            case 106: ElementRenderer2.PaintDataSeriesBoxElement(renderContext, this); break;
            case 109: ElementRenderer2.PaintWatermarkElement(renderContext, this); break;
            case 110: ElementRenderer2.PaintChartElement(renderContext, this); break;
            case 111: ElementRenderer2.PaintDataSparklineElement(renderContext, this); break;
            case 112: ElementRenderer2.PaintCaptionElement(renderContext, this); break;
            case 113: ElementRenderer2.PaintSubtitleElement(renderContext, this); break;
            case 114: ElementRenderer2.PaintDataViolinElement(renderContext, this); break;
            case 115: ElementRenderer2.PaintDataHistogramElement(renderContext, this); break;
            case 116: ElementRenderer2.PaintFootnoteElement(renderContext, this); break;
            case 117: ElementRenderer2.PaintSymbolElement(renderContext, this); break;
            case 118: ElementRenderer2.PaintHyperlinkElement(renderContext, this); break;
            case 119: ElementRenderer2.PaintButtonElement(renderContext, this); break;
            case 120: ElementRenderer2.PaintBorderedFrame(renderContext, this); break;
            case 121: ElementRenderer2.PaintSelectElement(renderContext, this); break;
            case 122: ElementRenderer2.PaintRadioElement(renderContext, this); break;
            case 123: ElementRenderer2.PaintCheckElement(renderContext, this); break;
            case 124: ElementRenderer2.PaintStatusElement(renderContext, this); break;
            case 125: ElementRenderer2.PaintTextAreaElement(renderContext, this); break;
            case 126: ElementRenderer2.PaintPasswordElement(renderContext, this); break;
            case 127: ElementRenderer2.PaintLineElement(renderContext, this); break;
            case 128: ElementRenderer2.PaintEmailElement(renderContext, this); break;
            case 130: ElementRenderer2.PaintUrlElement(renderContext, this); break;
            case 131: ElementRenderer2.PaintTimeElement(renderContext, this); break;
            case 132: ElementRenderer2.PaintColorElement(renderContext, this); break;
            case 133: ElementRenderer2.PaintRangeElement(renderContext, this); break;
            case 134: ElementRenderer2.PaintFileElement(renderContext, this); break;
            case 135: ElementRenderer2.PaintDateElement(renderContext, this); break;
            case 176: ElementRenderer2.PaintGroupElement(renderContext, this); break;
            case 177: ElementRenderer2.PaintInputElement(renderContext, this); break;
            case 178: ElementRenderer2.PaintDataSeriesScatterElement(renderContext, this); break;
            case 180: ElementRenderer2.PaintDataSeriesRingElement(renderContext, this); break;
            case 182: ElementRenderer2.PaintLegendElement(renderContext, this); break;
            case 183: ElementRenderer2.PaintChartAxisElement(renderContext, this); break;
            case 184: ElementRenderer2.PaintDataRingElement(renderContext, this); break;
            case 185: ElementRenderer2.PaintMatrixElement(renderContext, this); break;
            case 186: ElementRenderer2.PaintVectorElement(renderContext, this); break;
            case 187: ElementRenderer2.PaintDataBubbleElement(renderContext, this); break;
            case 188: ElementRenderer2.PaintDataSeriesSetElement(renderContext, this); break;
            case 2049: ElementRenderer2.PaintGradientElement(renderContext, this); break;
            case 2050: ElementRenderer2.PaintPatternElement(renderContext, this); break;
            case 2051: ElementRenderer2.PaintTextureElement(renderContext, this); break;
            case 2052: ElementRenderer2.PaintDataStockElement(renderContext, this); break;
            case 2053: ElementRenderer2.PaintDataCandleElement(renderContext, this); break;
            case 2054: ElementRenderer2.PaintDataTreemapElement(renderContext, this); break;
            case 2055: ElementRenderer2.PaintDataSunburstElement(renderContext, this); break;
            case 2056: ElementRenderer2.PaintOverlayElement(renderContext, this); break;
            case 2057: ElementRenderer2.PaintNoteElement(renderContext, this); break;
            case 2058: ElementRenderer2.PaintHeaderElement(renderContext, this); break;
            case 2059: ElementRenderer2.PaintFrameElement(renderContext, this); break;
            case 2060: ElementRenderer2.PaintTableElement(renderContext, this); break;
            case 2061: ElementRenderer2.PaintBadgeElement(renderContext, this); break;
            case 2062: ElementRenderer2.PaintBannerElement(renderContext, this); break;
            case 2063: ElementRenderer2.PaintOutlineElement(renderContext, this); break;
            case 2064: ElementRenderer2.PaintSpotElement(renderContext, this); break;
            case 2065: ElementRenderer2.PaintProgressElement(renderContext, this); break;
            case 2066: ElementRenderer2.PaintToggleElement(renderContext, this); break;
            case 2067: ElementRenderer2.PaintSwitchElement(renderContext, this); break;
            case 2068: ElementRenderer2.PaintSliderElement(renderContext, this); break;
            case 2069: ElementRenderer2.PaintHighlightElement(renderContext, this); break;
            case 2070: ElementRenderer2.PaintMapElement(renderContext, this); break;
            case 2071: ElementRenderer2.PaintPathElement(renderContext, this); break;
            case 2072: ElementRenderer2.PaintRegionElement(renderContext, this); break;
            case 2073: ElementRenderer2.PaintLayerElement(renderContext, this); break;
            case 2074: ElementRenderer2.PaintFilterElement(renderContext, this); break;
            case 2075: ElementRenderer2.PaintMaskElement(renderContext, this); break;
            case 2076: ElementRenderer2.PaintDataSeriesLabelElement(renderContext, this); break;
        }
    }
#endif

    /// <summary>
    /// Works out drawBounds from the kind and, for kind 30, from Command() and Rotation(). It sets
    /// the shared readiness flag at the end, so the layout bounds count as ready too. Some branches
    /// permanently change contentWidth, contentHeight or bounds.
    /// </summary>
    private void ComputeDrawBounds() {
        float fontOffset = 0f;
        RectangleF rect = RectangleF.Empty;
        drawBounds = OffsetBounds();
        switch ((int)Kind()) {
            case 0: {
                RectangleF offsetBounds = OffsetBounds();
                // Kind 0 grows by the aiff value and is then inflated by half of it on every side.
                // The width gains twice that value in total. With width 50 and aiff 4, the width
                // becomes 58 and X moves left by 2.
                drawBounds = new RectangleF(offsetBounds.X, offsetBounds.Y, offsetBounds.Width + paddingCalc.aiff(), offsetBounds.Height + paddingCalc.aiff());
                drawBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                break;
            }
            case 1:
                drawBounds = GeometryHelper3.mxr(this);
                break;
            case 2:
            case 3:
            case 6:
            case 11:
            case 12:
                // When aiey() is false, half the aiff value is added on each side, so the full
                // value is added to each dimension. When it is true, the content rectangle is used
                // as is.
                if (!PaddingCalc().aiey()) {
                    drawBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                }
                break;
            case 7:
            case 18:
            case 20:
                drawBounds.Inflate(0.5f, 0.5f);
                break;
            case 8:
            case 24:
                if (!PaddingCalc().aiey()) {
                    // Kinds 8 and 24 inflate by the whole aiff value on each side. An aiff value
                    // of 3 adds 6 to both width and height.
                    drawBounds.Inflate(paddingCalc.aiff(), paddingCalc.aiff());
                }
                break;
            case 19:
                fontOffset = 0f;
                // A null or empty text adds no room for a label.
                if (!string.IsNullOrEmpty(Text())) {
                    fontOffset = Font().Height;
                }
                drawBounds.Inflate(0.5f, 0.5f);
                // The top edge moves up by half the font height and the height grows by the same
                // amount, so the bottom edge stays where it was. A font height of 14 after the 0.5
                // inflate gives Y minus 7 and height plus 7.
                drawBounds.Y -= fontOffset / 2f;
                drawBounds.Height += fontOffset / 2f;
                break;
            case 30: {
                int shape = (int)Command();
                // Command values above 63 only have special geometry for 106, 178 and 180. The
                // rest get half-padding inflation.
                if (shape > 63) {
                    if (shape == 106) {
                        rect = GeometryHelper3.myf(this);
                    } else if (shape == 178 || shape == 180) {
                        rect = GeometryHelper3.mxz(this);
                    } else {
                        drawBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                        rect = drawBounds;
                    }
                } else if (shape == 0) {
                    // A zero size is raised to 1 in the stored content size itself, not only in
                    // these bounds. It stays raised for later calls. The inflation still starts
                    // from the size taken before the bump.
                    if (ContentWidth() == 0f) {
                        contentWidth++;
                    }
                    if (ContentHeight() == 0f) {
                        contentHeight++;
                    }
                    drawBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                    rect = drawBounds;
                } else {
                    switch (shape) {
                        case 20:
                        case 32:
                            rect = PaddingCalc().aiff() <= 1f ? GeometryHelper3.mxs(this) : GeometryHelper3.mxr(this);
                            // With swapOnRotation set, a quarter turn swaps width and height, and
                            // X and Y are kept. Other angles, including 180, keep the shape.
                            if (swapOnRotation && (Rotation() == 90 || Rotation() == 270)) {
                                float height = rect.Height;
                                float width = rect.Width;
                                rect.Width = height;
                                rect.Height = width;
                            }
                            break;
                        case 33:
                        case 36:
                            GrowSmallContent();
                            // Any positive rotation switches to the rotated geometry. Only 0 uses
                            // the unrotated one, since stored rotation is never negative.
                            rect = Rotation() <= 0 ? GeometryHelper3.myh(this) : GeometryHelper3.mxx(this);
                            // For commands 33 to 40 the draw computation also stores the result in
                            // bounds, which Bounds() returns. No other branch writes it.
                            bounds = rect;
                            break;
                        case 34:
                            GrowSmallContent();
                            if (Rotation() <= 0 || Rotation() == 180) {
                                rect = GeometryHelper3.myh(this);
                                bounds = rect;
                                // When unrotated or turned 180 degrees, bounds keeps the placed
                                // rectangle. The draw bounds are moved to the origin and made 5
                                // taller.
                                rect = new RectangleF(0f, 0f, rect.Width, rect.Height + 5f);
                            } else {
                                rect = GeometryHelper3.mxx(this);
                                bounds = rect;
                            }
                            break;
                        case 35:
                            GrowSmallContent();
                            rect = Rotation() <= 0 ? GeometryHelper3.mxp(this) : GeometryHelper3.mxy(this);
                            bounds = rect;
                            break;
                        case 37:
                        case 38:
                        case 39:
                        case 40:
                            GrowSmallContent();
                            rect = (Rotation() <= 0 || Rotation() == 180) ? GeometryHelper3.mxu(this) : GeometryHelper3.mxx(this);
                            bounds = rect;
                            break;
                        case 42:
                        case 48:
                            rect = GeometryHelper3.mya(this);
                            break;
                        case 43:
                        case 49:
                            rect = GeometryHelper3.myb(this);
                            break;
                        case 44:
                        case 50:
                            rect = GeometryHelper3.myc(this);
                            break;
                        case 45:
                        case 51:
                            rect = GeometryHelper3.myd(this);
                            break;
                        case 46:
                        case 52:
                            rect = GeometryHelper3.mye(this);
                            break;
                        case 61:
                        case 62:
                        case 63:
                            rect = GeometryHelper3.mxv(this);
                            break;
                        default:
                            drawBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                            rect = drawBounds;
                            break;
                    }
                }
                drawBounds = rect;
                break;
            }
        }
        boundsReady = true;
    }

    /// <summary>
    /// Content of 1 or less on an axis grows by 2 in the stored size, so 0 becomes 2 and 1 becomes
    /// 3. Each call adds again while the value stays at or below 1.
    /// </summary>
    private void GrowSmallContent() {
        if (ContentWidth() <= 1f) {
            contentWidth += 2f;
        }
        if (ContentHeight() <= 1f) {
            contentHeight += 2f;
        }
    }

    /// <summary>
    /// Moves the offsets by the gap between the offset and the draw-bounds origin, and moves
    /// drawBounds by the same amount. With offsetX 10 and drawBounds.X 8, the gap is 2, offsetX
    /// becomes 12 and drawBounds.X becomes 10, the old offset. The offsets are changed for good, so
    /// each call shifts them again.
    /// </summary>
    private void AdjustOffsets() {
        float deltaX = OffsetX() - ResolveDrawBounds().X;
        float deltaY = OffsetY() - ResolveDrawBounds().Y;
        SetOffsetX(OffsetX() + deltaX);
        SetOffsetY(OffsetY() + deltaY);
        drawBounds.X += deltaX;
        drawBounds.Y += deltaY;
    }

    /// <summary>
    /// Does nothing once either bounds set is marked ready.
    /// </summary>
    public void UpdateDrawBounds() {
        if (!boundsReady) {
            ComputeDrawBounds();
        }
    }

    public void UpdateLayoutBounds() {
        if (!boundsReady) {
            ComputeLayoutBounds();
        }
    }

    public Canvas Context() {
        return context;
    }

    public void SetContext(Canvas value) {
        context = value;
    }

#if MELLARIO_LAYOUTITEM_PAINT // Refresh repaints through Paint (above).
    /// <summary>
    /// Repaints through the stored context with offset adjustment on. Each refresh therefore shifts
    /// the offsets again.
    /// </summary>
    public void Refresh() {
        Paint(Context(), true);
    }
#endif

    /// <summary>
    /// Commands 20, 32 and 34 always report success without checking size. Command 0 first grows
    /// both the draw bounds and the stored content size by 1. It then reports success only if both
    /// draw dimensions are positive.
    /// </summary>
    internal bool TryExpandBounds() {
        int shape = (int)Command();
        if (shape == 20 || shape == 32 || shape == 34) {
            return true;
        }
        if (shape == 0) {
            drawBounds.Width += 1f;
            drawBounds.Height += 1f;
            SetContentWidth(ContentWidth() + 1f);
            SetContentHeight(ContentHeight() + 1f);
        }
        // If the bounds are not ready yet, this recomputes drawBounds and replaces the one-unit
        // growth applied above with the computed value.
        if (ResolveDrawBounds().Width <= 0f) {
            return false;
        }
        return !(ResolveDrawBounds().Height <= 0f);
    }

    /// <summary>
    /// The layout version of ComputeDrawBounds. It follows the same rules, except that commands 33
    /// to 40 share one geometry whatever the rotation. It does not touch bounds, and commands 20
    /// and 32 get a re-centering step. It sets the same shared readiness flag.
    /// </summary>
    private void ComputeLayoutBounds() {
        float fontOffset = 0f;
        RectangleF rect = RectangleF.Empty;
        layoutBounds = OffsetBounds();
        switch ((int)Kind()) {
            case 0: {
                RectangleF offsetBounds = OffsetBounds();
                layoutBounds = new RectangleF(offsetBounds.X, offsetBounds.Y, offsetBounds.Width + paddingCalc.aiff(), offsetBounds.Height + paddingCalc.aiff());
                layoutBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                break;
            }
            case 1:
                layoutBounds = GeometryHelper3.mxr(this);
                break;
            case 2:
            case 3:
            case 6:
            case 11:
            case 12:
                if (!PaddingCalc().aiey()) {
                    layoutBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                }
                break;
            case 7:
            case 18:
            case 20:
                layoutBounds.Inflate(0.5f, 0.5f);
                break;
            case 8:
            case 24:
                if (!PaddingCalc().aiey()) {
                    layoutBounds.Inflate(paddingCalc.aiff(), paddingCalc.aiff());
                }
                break;
            case 19:
                fontOffset = 0f;
                if (!string.IsNullOrEmpty(Text())) {
                    fontOffset = Font().Height;
                }
                layoutBounds.Inflate(0.5f, 0.5f);
                layoutBounds.Y -= fontOffset / 2f;
                layoutBounds.Height += fontOffset / 2f;
                break;
            case 30: {
                int shape = (int)Command();
                if (shape > 63) {
                    if (shape == 106) {
                        rect = GeometryHelper3.myf(this);
                    } else if (shape == 178 || shape == 180) {
                        rect = GeometryHelper3.mxz(this);
                    } else {
                        layoutBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                        rect = layoutBounds;
                    }
                } else if (shape == 0) {
                    if (ContentWidth() == 0f) {
                        contentWidth++;
                    }
                    if (ContentHeight() == 0f) {
                        contentHeight++;
                    }
                    layoutBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                    rect = layoutBounds;
                } else {
                    switch (shape) {
                        case 20:
                        case 32:
                            rect = PaddingCalc().aiff() <= 1f ? GeometryHelper3.mxs(this) : GeometryHelper3.mxr(this);
                            if (swapOnRotation && (Rotation() == 90 || Rotation() == 270)) {
                                float height = rect.Height;
                                float width = rect.Width;
                                rect.Width = height;
                                rect.Height = width;
                            }
                            break;
                        case 33:
                        case 34:
                        case 35:
                        case 36:
                        case 37:
                        case 38:
                        case 39:
                        case 40:
                            GrowSmallContent();
                            rect = GeometryHelper3.mxw(this);
                            break;
                        case 42:
                        case 48:
                            rect = GeometryHelper3.mya(this);
                            break;
                        case 43:
                        case 49:
                            rect = GeometryHelper3.myb(this);
                            break;
                        case 44:
                        case 50:
                            rect = GeometryHelper3.myc(this);
                            break;
                        case 45:
                        case 51:
                            rect = GeometryHelper3.myd(this);
                            break;
                        case 46:
                        case 52:
                            rect = GeometryHelper3.mye(this);
                            break;
                        case 61:
                        case 62:
                        case 63:
                            rect = GeometryHelper3.mxv(this);
                            break;
                        default:
                            layoutBounds.Inflate(paddingCalc.aiff() / 2f, paddingCalc.aiff() / 2f);
                            rect = layoutBounds;
                            break;
                    }
                }
                layoutBounds = rect;
                // For commands 20 and 32 with an aiff value of 1 or less, a collapsed axis is
                // centered on the offset. Content height of 1 or less moves the rectangle up by
                // half its height, and content width of 1 or less moves it left by half its width.
                if (Command() == (ShapeKind5)20 || Command() == (ShapeKind5)32) {
                    if (contentHeight <= 1f) {
                        layoutBounds = paddingCalc.aiff() <= 1f
                            ? new RectangleF(rect.X, rect.Y - rect.Height / 2f, rect.Width, rect.Height)
                            : rect;
                    }
                    // This assignment starts from the rectangle as shifted above, so when both
                    // axes are collapsed both shifts are kept.
                    if (contentWidth <= 1f) {
                        layoutBounds = paddingCalc.aiff() <= 1f
                            ? new RectangleF(layoutBounds.X - rect.Width / 2f, layoutBounds.Y, rect.Width, rect.Height)
                            : layoutBounds;
                    }
                }
                break;
            }
        }
        boundsReady = true;
    }
}
