/// <summary>
/// Maps data values to pixel positions inside a rectangular plot and draws axis lines, tick marks,
/// gridlines and category labels for a Cartesian chart. ToPlot does the mapping: it subtracts each
/// axis minimum, scales by plot size over value span, flips reversed axes and the downward screen
/// y, then adds the left and top margins. CalculateMargins sizes the margins from measured label
/// extents in three steps: horizontal, vertical, then a shrink where labels sit at an inner axis
/// crossing. Label sizes are measured lazily and cached. X labels are tilted by 45 degrees when the
/// widest one is wider than the space between drawn labels.
/// </summary>
internal class PlaneRenderer : ChartRendererBase {
    /// <summary>
    /// Empty means "not measured yet"; SizeF.IsEmpty is true only when width and height are both
    /// zero, so a measurement of zero by zero is taken again on every access.
    /// </summary>
    private System.Drawing.SizeF cachedXLabelSize;
    private System.Drawing.SizeF cachedYLabelSize;

    internal PlaneRenderer(ChartAxis xAxis, ChartAxis yAxis, ThemeSource context, System.Drawing.RectangleF bounds, bool isVertical) : base(xAxis, yAxis, context, bounds) {
        cachedXLabelSize = System.Drawing.SizeF.Empty;
        cachedYLabelSize = System.Drawing.SizeF.Empty;
        Initialize(isVertical);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian; }
    }

    /// <summary>
    /// Pixels per value unit; for example, a 200 px plot over a span of 50 gives 4 px per unit.
    /// </summary>
    private float YScale {
        get { return PlotHeight() / YAxis.ValueSpan(); }
    }

    private float XScale {
        get { return PlotWidth() / XAxis.ValueSpan(); }
    }

    /// <summary>
    /// Distance in value units from the axis start to the crossing value, where the start is the
    /// minimum, or the maximum when reversed. With min 0, max 100 and crossing 25 this is 25, or 75
    /// when reversed.
    /// </summary>
    private float YCrossOffset {
        get {
            float distance = !YAxis.IsReversedOrientation()
                ? YAxis.CrossingValue() - YAxis.MinValue()
                : YAxis.MaxValue() - YAxis.CrossingValue();
            return System.Math.Abs(distance);
        }
    }

    /// <summary>
    /// The rest of the span past the crossing; with the numbers above, 75, or 25 when reversed.
    /// </summary>
    private float YCrossRemainder {
        get { return YAxis.ValueSpan() - YCrossOffset; }
    }

    private float XCrossOffset {
        get {
            float distance = !XAxis.IsReversedOrientation()
                ? XAxis.CrossingValue() - XAxis.MinValue()
                : XAxis.MaxValue() - XAxis.CrossingValue();
            return System.Math.Abs(distance);
        }
    }

    private float XCrossRemainder {
        get { return XAxis.ValueSpan() - XCrossOffset; }
    }

    /// <summary>
    /// For example, a widest label of 80 px against 30 px categories with every second one labelled
    /// (60 px) gives true.
    /// </summary>
    private bool XLabelsRotated {
        get { return MaxXLabelWidth > XCategoryWidth * XLabelInterval; }
    }

    private float MaxYLabelWidth {
        get { return YLabelSize.Width; }
    }

    private float MaxXLabelWidth {
        get { return XLabelSize.Width; }
    }

    /// <summary>
    /// Rotated labels take the vertical extent of their 45-degree box instead of their plain
    /// height.
    /// </summary>
    private float XLabelHeight {
        get {
            if (XLabelsRotated) {
                return GetRotatedExtent(XLabelSize);
            }
            return XLabelSize.Height;
        }
    }

    private float YCategoryHeight {
        // Spacing between adjacent categories. It divides by the item count minus one, so the
        // first and last items fall on the plot edges; a single item spans the whole height.
        get { return PlotHeight() / System.Math.Max(1, YAxis.SortedSeries().Length - 1); }
    }

    /// <summary>
    /// Used as a modulus in DrawYAxis, so only every n-th category gets a label.
    /// </summary>
    private int YLabelInterval {
        get { return ElementWriter.GetLabelInterval(YCategoryHeight, YAxis.TextProperties(), Context); }
    }

    /// <summary>
    /// Same divisor rule as YCategoryHeight: 5 items across 400 px are 100 px apart.
    /// </summary>
    private float XCategoryWidth {
        get { return PlotWidth() / System.Math.Max(1, XAxis.SortedSeries().Length - 1); }
    }

    private int XLabelInterval {
        get { return ElementWriter.GetLabelInterval(XCategoryWidth, XAxis.TextProperties(), Context); }
    }

    /// <summary>
    /// Date-based axes place points half a category to the right, in the middle of a band rather
    /// than on its tick.
    /// </summary>
    private float XCategoryOffset {
        get {
            if (!XAxis.IsDateBased()) {
                return 0f;
            }
            return XCategoryWidth / 2f;
        }
    }

    private float YCategoryOffset {
        get {
            if (!YAxis.IsDateBased()) {
                return 0f;
            }
            return YCategoryHeight / 2f;
        }
    }

    /// <summary>
    /// Measured on first use over every item of the axis and kept in the cache.
    /// </summary>
    private System.Drawing.SizeF XLabelSize {
        get {
            if (cachedXLabelSize.IsEmpty) {
                cachedXLabelSize = MeasureLabels(XAxis.SortedSeries(), XAxis);
            }
            return cachedXLabelSize;
        }
    }

    private System.Drawing.SizeF YLabelSize {
        get {
            if (cachedYLabelSize.IsEmpty) {
                cachedYLabelSize = MeasureLabels(YAxis.SortedSeries(), YAxis);
            }
            return cachedYLabelSize;
        }
    }

    public override System.Drawing.PointF GetOrigin() {
        return ToPlot(XAxis.CrossingValue(), YAxis.CrossingValue());
    }

    /// <summary>
    /// The value pair is swapped for vertical charts, so first is always the x value there. The
    /// category offset is added on x and subtracted on y because screen y grows downward.
    /// </summary>
    public override System.Drawing.PointF MapPoint(float first, float second) {
        float xValue = IsVertical ? first : second;
        float yValue = IsVertical ? second : first;
        System.Drawing.PointF point = ToPlot(xValue, yValue);
        return new System.Drawing.PointF(point.X + XCategoryOffset, point.Y - YCategoryOffset);
    }

    /// <summary>
    /// Example: x min 10, XScale 4, value 15 gives 20 px plus the left margin. For y, min 0, plot
    /// height 200, YScale 4 and value 10 give 200 - 40 = 160 plus the top margin, since larger
    /// values go up unless the axis is reversed.
    /// </summary>
    private System.Drawing.PointF ToPlot(float xValue, float yValue) {
        xValue -= XAxis.MinValue();
        yValue -= YAxis.MinValue();
        float x = XAxis.IsReversedOrientation() ? PlotWidth() - xValue * XScale : xValue * XScale;
        x += LeftMargin;
        float y = YAxis.IsReversedOrientation() ? yValue * YScale : PlotHeight() - yValue * YScale;
        y += TopMargin;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// X gridlines are vertical and run over the whole y range at the x crossing; start and end
    /// only supply their y ends. Minor lines are drawn first, so major ones follow them in drawing
    /// order.
    /// </summary>
    protected override void DrawXGridlines() {
        System.Drawing.PointF start = ToPlot(XAxis.CrossingValue(), YAxis.MinValue());
        System.Drawing.PointF end = ToPlot(XAxis.CrossingValue(), YAxis.MaxValue());
        if (XAxis.MinorGridlines() != null) {
            DrawGridlines(XAxis, start, end, true, false);
        }
        if (XAxis.MajorGridlines() != null) {
            DrawGridlines(XAxis, start, end, true, true);
        }
    }

    protected override void DrawYGridlines() {
        System.Drawing.PointF start = ToPlot(XAxis.MinValue(), YAxis.CrossingValue());
        System.Drawing.PointF end = ToPlot(XAxis.MaxValue(), YAxis.CrossingValue());
        if (YAxis.MinorGridlines() != null) {
            DrawGridlines(YAxis, start, end, false, false);
        }
        if (YAxis.MajorGridlines() != null) {
            DrawGridlines(YAxis, start, end, false, true);
        }
    }

    /// <summary>
    /// Major lines use the axis items and minor lines use the computed ticks. Each item's value is
    /// mapped as both coordinates, but only the component along this axis is kept; the other comes
    /// from start or end.
    /// </summary>
    private void DrawGridlines(ChartAxis axis, System.Drawing.PointF start, System.Drawing.PointF end, bool isXAxis, bool major) {
        ChartItem[] items = major ? axis.SortedSeries() : axis.ComputedTicks();
        Buffer lineFormat = major ? axis.MajorGridlines() : axis.MinorGridlines();
        for (int index = 0; index < items.Length; index++) {
            ChartItem item = items[index];
            System.Drawing.PointF point = ToPlot(item.Value(), item.Value());
            System.Drawing.PointF lineStart = isXAxis
                ? new System.Drawing.PointF(point.X, start.Y)
                : new System.Drawing.PointF(start.X, point.Y);
            System.Drawing.PointF lineEnd = isXAxis
                ? new System.Drawing.PointF(point.X, end.Y)
                : new System.Drawing.PointF(end.X, point.Y);
            DrawGridline(lineStart, lineEnd, lineFormat, major);
        }
    }

    /// <summary>
    /// The axis line runs across the whole x range at the y crossing. Each tick reaches from the
    /// crossing outward, upward when the axis is at the top and downward otherwise. With a label
    /// interval of 3, items 0, 3, 6 and so on get labels.
    /// </summary>
    protected override void DrawXAxis() {
        System.Drawing.PointF start = ToPlot(XAxis.MinValue(), YAxis.CrossingValue());
        System.Drawing.PointF end = ToPlot(XAxis.MaxValue(), YAxis.CrossingValue());
        DrawLine(start, end, XAxis.ShapeProperties());
        for (int index = 0; index < XAxis.SortedSeries().Length; index++) {
            ChartItem item = XAxis.SortedSeries()[index];
            System.Drawing.PointF tickEnd = ToPlot(item.Value(), YAxis.CrossingValue());
            float tickY = XAxis.AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top
                ? tickEnd.Y - XTickLength
                : tickEnd.Y + XTickLength;
            System.Drawing.PointF tickStart = new System.Drawing.PointF(tickEnd.X, tickY);
            DrawLine(tickStart, tickEnd, XAxis.ShapeProperties());
            if (index % XLabelInterval == 0) {
                RenderLabel(item, false);
            }
        }
    }

    /// <summary>
    /// Mirror of DrawXAxis: ticks point left when the axis is at the left, and labels follow
    /// YLabelInterval.
    /// </summary>
    protected override void DrawYAxis() {
        System.Drawing.PointF start = ToPlot(XAxis.CrossingValue(), YAxis.MinValue());
        System.Drawing.PointF end = ToPlot(XAxis.CrossingValue(), YAxis.MaxValue());
        DrawLine(start, end, YAxis.ShapeProperties());
        for (int index = 0; index < YAxis.SortedSeries().Length; index++) {
            ChartItem item = YAxis.SortedSeries()[index];
            System.Drawing.PointF tickEnd = ToPlot(XAxis.CrossingValue(), item.Value());
            float tickX = YAxis.AxisPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left
                ? tickEnd.X - YTickLength
                : tickEnd.X + YTickLength;
            System.Drawing.PointF tickStart = new System.Drawing.PointF(tickX, tickEnd.Y);
            DrawLine(tickStart, tickEnd, YAxis.ShapeProperties());
            if (index % YLabelInterval == 0) {
                RenderLabel(item, true);
            }
        }
    }

    /// <summary>
    /// The anchor lies at the item's value on its own axis and at the other axis's label position.
    /// Y labels are centred vertically on it and sit left of it, past the gap, when NeedsLabelGap
    /// is true, otherwise right. X labels sit below with the gap or above otherwise. They are
    /// centred unless rotated; when rotated, the right edge (below) or the left edge (above) meets
    /// the anchor.
    /// </summary>
    protected override void DrawLabel(ChartItem item, bool isYAxis) {
        float xValue = isYAxis ? XAxis.LabelPosition() : item.Value();
        float yValue = isYAxis ? item.Value() : YAxis.LabelPosition();
        ChartAxis axis = isYAxis ? YAxis : XAxis;
        System.Drawing.PointF anchor = ToPlot(xValue, yValue);
        TextBlock text = item.CreateTextBlock(Context.Graphics(), axis.TextProperties(), axis.ShapeProperties(), Context);
        float top = anchor.Y;
        float left = anchor.X;
        if (isYAxis) {
            top += -YCategoryOffset - text.Bounds().Height / 2f;
            left += axis.NeedsLabelGap() ? -(text.Bounds().Width + YLabelGap) : YLabelGap;
        } else {
            top += axis.NeedsLabelGap() ? XLabelGap : -(text.Bounds().Height + XLabelGap);
            if (!XLabelsRotated) {
                left += XCategoryOffset - text.Bounds().Width / 2f;
            } else {
                left += axis.NeedsLabelGap() ? XCategoryOffset - text.Bounds().Width : XCategoryOffset;
            }
        }
        System.Drawing.PointF position = new System.Drawing.PointF(left, top);
        // Translation goes on the text itself so that the wrapper figure's rotation can pivot
        // around an absolute point.
        text.Figure().Transform().Translate(position.X, position.Y);
        FigureData figure = new FigureData();
        figure.AddChild(text.Figure());
        if (!isYAxis && XLabelsRotated) {
            // The pivot is the label corner nearest the axis: top-right for labels below,
            // bottom-left for labels above, so the tilt keeps that corner in place.
            float pivotX = axis.NeedsLabelGap() ? position.X + text.Bounds().Width : position.X;
            float pivotY = axis.NeedsLabelGap() ? position.Y : position.Y + text.Bounds().Height;
            figure.SetTransform(new TransformMatrix());
            figure.Transform().RotateAt(-45f, new System.Drawing.PointF(pivotX, pivotY));
        }
        Context.Figures().Add(figure);
    }

    /// <summary>
    /// Divides one category band among count segments plus the gap, read as a percentage of a
    /// segment. Example: a 100 px band, 3 segments and 50 percent gives 100 / 3.5 ≈ 28.57 px.
    /// </summary>
    internal float GetSegmentWidth(int count, int gapPercent) {
        float band = IsVertical ? XCategoryWidth : YCategoryHeight;
        return band / (count + gapPercent / 100f);
    }

    protected override void CalculateMargins() {
        CalculateHorizontalMargins();
        CalculateVerticalMargins();
        AdjustMarginsForCrossing();
    }

    /// <summary>
    /// Applies only when labels are placed next to an axis that crosses inside the plot. The side
    /// that holds the labels has its margin reduced in proportion to how far the crossing lies from
    /// that edge, and all four margins are raised to their minimums at the end.
    /// </summary>
    private void AdjustMarginsForCrossing() {
        if (XAxis.IsNextToAxis()) {
            if (!XAxis.NeedsLabelGap()) {
                TopMargin = AdjustMargin(TopMargin, Bounds.Height, YCrossRemainder, YAxis.ValueSpan(), MinVerticalMargin);
            } else {
                BottomMargin = AdjustMargin(BottomMargin, Bounds.Height, YCrossOffset, YAxis.ValueSpan(), MinVerticalMargin);
            }
        }
        if (YAxis.IsNextToAxis()) {
            if (!YAxis.NeedsLabelGap()) {
                RightMargin = AdjustMargin(RightMargin, Bounds.Width, XCrossRemainder, XAxis.ValueSpan(), GetLabelOverhang(false));
            } else {
                LeftMargin = AdjustMargin(LeftMargin, Bounds.Width, XCrossOffset, XAxis.ValueSpan(), GetLabelOverhang(true));
            }
        }
        EnforceMinimumMargins();
    }

    private void EnforceMinimumMargins() {
        LeftMargin = System.Math.Max(LeftMargin, MinHorizontalMargin);
        RightMargin = System.Math.Max(RightMargin, MinHorizontalMargin);
        TopMargin = System.Math.Max(TopMargin, MinVerticalMargin);
        BottomMargin = System.Math.Max(BottomMargin, MinVerticalMargin);
    }

    /// <summary>
    /// Example: margin 40 of 400 (0.1) against offset 25 of span 100 (0.25) returns the fallback.
    /// Margin 120 (0.3) instead returns 0.75 × 120 = 90.
    /// </summary>
    private static float AdjustMargin(float margin, float size, float offset, float span, float fallback) {
        float marginRatio = margin / size;
        float offsetRatio = offset / span;
        if (marginRatio <= offsetRatio) {
            return fallback;
        }
        return (1f - offsetRatio) * margin;
    }

    /// <summary>
    /// With no x labels, the margins set earlier are kept. Label space goes below the plot when
    /// NeedsLabelGap is true, otherwise above.
    /// </summary>
    private void CalculateVerticalMargins() {
        if (XAxis.IsDeleted() || XAxis.HasNoLabels()) {
            return;
        }
        float labelSpace = XLabelHeight + XLabelGap;
        TopMargin = XAxis.NeedsLabelGap() ? MinVerticalMargin : labelSpace;
        BottomMargin = XAxis.NeedsLabelGap() ? labelSpace : MinVerticalMargin;
    }

    /// <summary>
    /// The loop repeats until both side margins cover the edge-label overhangs measured again with
    /// the current margins.
    /// </summary>
    private void CalculateHorizontalMargins() {
        if (!YAxis.IsDeleted() && !YAxis.HasNoLabels()) {
            float labelSpace = MaxYLabelWidth + YLabelGap;
            LeftMargin = YAxis.NeedsLabelGap() ? labelSpace : MinHorizontalMargin;
            RightMargin = YAxis.NeedsLabelGap() ? MinHorizontalMargin : labelSpace;
        }
        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        while (LeftMargin < leftOverhang || RightMargin < rightOverhang) {
            LeftMargin = System.Math.Max(LeftMargin, leftOverhang);
            RightMargin = System.Math.Max(RightMargin, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// How far the first or last x label reaches past the plot's side edge. Unrotated labels are
    /// centred on the edge tick, so half their width sticks out, or nothing on date-based axes,
    /// where they move half a category inward. Rotated labels lean to one side only: left for
    /// labels below, right for labels above.
    /// </summary>
    private float GetLabelOverhang(bool leftSide) {
        if (XAxis.IsDeleted() || XAxis.HasNoLabels()) {
            return 0f;
        }
        bool fromStart = leftSide ? !XAxis.IsReversedOrientation() : XAxis.IsReversedOrientation();
        System.Drawing.SizeF size = MeasureEdgeXLabel(fromStart);
        if (!XLabelsRotated) {
            if (XAxis.IsDateBased()) {
                return 0f;
            }
            return size.Width / 2f;
        }
        float rotatedExtent = GetRotatedExtent(size);
        if (XAxis.NeedsLabelGap() != leftSide) {
            return 0f;
        }
        if (XAxis.IsDateBased()) {
            return rotatedExtent - XCategoryWidth / 2f;
        }
        return rotatedExtent;
    }

    /// <summary>
    /// Starts from the edge item and walks inward past items whose label kind is None, then
    /// measures the item it stops on.
    /// </summary>
    private System.Drawing.SizeF MeasureEdgeXLabel(bool fromStart) {
        int index = fromStart ? 0 : XAxis.SortedSeries().Length - 1;
        ChartItem item = XAxis.SortedSeries()[index];
        if (fromStart) {
            while (item.LabelKind() == ChartLabelKind.None && index < XAxis.SortedSeries().Length) {
                item = XAxis.SortedSeries()[index++];
            }
        } else {
            while (item.LabelKind() == ChartLabelKind.None && index >= 0) {
                item = XAxis.SortedSeries()[index--];
            }
        }
        TextBlock text = item.CreateTextBlock(Context.Graphics(), XAxis.TextProperties(), XAxis.ShapeProperties(), Context);
        return text.Bounds().Size;
    }

    /// <summary>
    /// Width and height are maxima taken separately, so the result may pair one label's width with
    /// another's height. An empty array gives zero by zero.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(ChartItem[] items, ChartAxis axis) {
        float maxWidth = 0f;
        float maxHeight = 0f;
        for (int index = 0; index < items.Length; index++) {
            TextBlock text = items[index].CreateTextBlock(Context.Graphics(), axis.TextProperties(), axis.ShapeProperties(), Context);
            maxWidth = System.Math.Max(maxWidth, text.Bounds().Width);
            maxHeight = System.Math.Max(maxHeight, text.Bounds().Height);
        }
        return new System.Drawing.SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// A box turned 45 degrees spans w/√2 + h/√2 along either axis; for example, 40 by 10 gives
    /// about 28.28 + 7.07 = 35.36.
    /// </summary>
    private static float GetRotatedExtent(System.Drawing.SizeF size) {
        float widthPart = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)System.Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
}
