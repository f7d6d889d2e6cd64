/// <summary>
/// Maps chart values to pixel positions inside a rectangular plot area and draws the axis lines,
/// tick marks, gridlines and tick labels for it. Every drawing path goes through MapPoint, which
/// subtracts the axis minimum, scales by plot size over axis range, flips for reversed axes and
/// adds the left and top margins. TransformPoint swaps category and value depending on
/// horizontalCategories and shifts by half a tick step on axes whose categories sit between ticks.
/// LayoutPlane fills the four margins from label sizes, which are measured lazily and cached in
/// xLabelSize and yLabelSize. X labels turn by -45 degrees when the widest one is wider than the
/// space between the labels that are drawn.
/// </summary>
internal class CartesianPlane : ChartPlane {
    internal CartesianPlane(ChartAxis horizontalAxis, ChartAxis verticalAxis, ChartLayout chartLayout, System.Drawing.RectangleF area, bool flag) : base(horizontalAxis, verticalAxis, chartLayout, area) {
        // Empty marks a size as not yet measured, so GetXLabelSize and GetYLabelSize measure it on
        // first use.
        xLabelSize = System.Drawing.SizeF.Empty;
        yLabelSize = System.Drawing.SizeF.Empty;
        Initialize(flag);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType() {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Pixels per axis unit: a 200 px plot height over a range of 50 gives 4.
    /// </summary>
    private float YScale() {
        return PlotHeight() / yAxis.GetRange();
    }

    private float XScale() {
        return PlotWidth() / xAxis.GetRange();
    }

    /// <summary>
    /// Distance in axis units from the starting edge of the y range to the crossing value, counted
    /// from the maximum when reversed: min 0, max 100, cross 20 gives 20, or 80 when reversed.
    /// </summary>
    private float YCrossDistance() {
        switch (yAxis.IsReversed() ? 1 : 0) {
            case 0:
                return System.Math.Abs(yAxis.GetCrossValue() - yAxis.GetMinimum());
            default:
                return System.Math.Abs(yAxis.GetMaximum() - yAxis.GetCrossValue());
        }
    }

    /// <summary>
    /// The rest of the range beyond the crossing, 100 - 20 = 80 in the example above.
    /// </summary>
    private float YRemainingRange() {
        return yAxis.GetRange() - YCrossDistance();
    }

    private float XCrossDistance() {
        switch (xAxis.IsReversed() ? 1 : 0) {
            case 0:
                return System.Math.Abs(xAxis.GetCrossValue() - xAxis.GetMinimum());
            default:
                return System.Math.Abs(xAxis.GetMaximum() - xAxis.GetCrossValue());
        }
    }

    private float XRemainingRange() {
        return xAxis.GetRange() - XCrossDistance();
    }

    /// <summary>
    /// A label gets the room of XLabelInterval steps, because only every Nth label is drawn: step
    /// 30 and interval 2 give 60 px, so a 70 px label rotates.
    /// </summary>
    private bool IsXLabelRotated() {
        return XLabelWidth() > XStep() * XLabelInterval();
    }

    private float YLabelWidth() {
        return GetYLabelSize().Width;
    }

    private float XLabelWidth() {
        return GetXLabelSize().Width;
    }

    /// <summary>
    /// Rotated labels take their vertical size from the 45-degree extent of the widest and tallest
    /// label box.
    /// </summary>
    private float XLabelHeight() {
        return IsXLabelRotated() ? GetRotatedExtent(GetXLabelSize()) : GetXLabelSize().Height;
    }

    /// <summary>
    /// Pixel gap between neighbouring major ticks: a 200 px height with 5 ticks gives 200 / 4 = 50.
    /// </summary>
    private float YStep() {
        // Fewer than two keep the divisor at one.
        return PlotHeight() / System.Math.Max(yAxis.GetMajorTicks().Length - 1, 1);
    }

    /// <summary>
    /// DrawYTicks labels only the ticks whose index is a multiple of this value.
    /// </summary>
    private int YLabelInterval() {
        return IndexCalculator.GetLabelInterval(YStep(), yAxis.GetTextFormat(), layout);
    }

    private float XStep() {
        return PlotWidth() / System.Math.Max(xAxis.GetMajorTicks().Length - 1, 1);
    }

    private int XLabelInterval() {
        return IndexCalculator.GetLabelInterval(XStep(), xAxis.GetTextFormat(), layout);
    }

    /// <summary>
    /// When categories sit between ticks, points and labels move half a step to the centre of their
    /// slot: a 40 px step gives 20.
    /// </summary>
    private float XOffset() {
        switch (xAxis.IsBetweenTicks() ? 1 : 0) {
            case 0:
                return 0f;
            default:
                return XStep() / 2f;
        }
    }

    private float YOffset() {
        switch (yAxis.IsBetweenTicks() ? 1 : 0) {
            case 0:
                return 0f;
            default:
                return YStep() / 2f;
        }
    }

    /// <summary>
    /// The cached size is reused while it is non-empty, so a measurement that comes out 0 by 0 is
    /// repeated on the next call.
    /// </summary>
    private System.Drawing.SizeF GetXLabelSize() {
        if (xLabelSize.IsEmpty) {
            xLabelSize = MeasureLabels(xAxis.GetMajorTicks(), xAxis);
        }

        return xLabelSize;
    }

    private System.Drawing.SizeF GetYLabelSize() {
        if (yLabelSize.IsEmpty) {
            yLabelSize = MeasureLabels(yAxis.GetMajorTicks(), yAxis);
        }

        return yLabelSize;
    }

    /// <summary>
    /// The point where the two axes cross, in pixels.
    /// </summary>
    public override System.Drawing.PointF OriginPoint() {
        return MapPoint(xAxis.GetCrossValue(), yAxis.GetCrossValue());
    }

    /// <summary>
    /// With horizontalCategories false, the category runs along the vertical axis and the value
    /// along the horizontal one. YOffset is subtracted because screen y grows downward.
    /// </summary>
    public override System.Drawing.PointF TransformPoint(float category, float value) {
        float x;
        float y;
        switch (horizontalCategories ? 1 : 0) {
            case 0:
                x = value;
                y = category;
                break;
            default:
                x = category;
                y = value;
                break;
        }

        var point1 = MapPoint(x, y);
        return new System.Drawing.PointF(point1.X + XOffset(), point1.Y - YOffset());
    }

    /// <summary>
    /// Trace with min 0, max 100, width 400 and leftMargin 50: value 25 gives 25 * 4 + 50 = 150, or
    /// 400 - 100 + 50 = 350 when reversed. For y, an unreversed axis is flipped so that larger
    /// values sit higher on screen.
    /// </summary>
    private System.Drawing.PointF MapPoint(float xValue, float yValue) {
        xValue -= xAxis.GetMinimum();
        yValue -= yAxis.GetMinimum();
        float x;
        switch (xAxis.IsReversed() ? 1 : 0) {
            case 0:
                x = xValue * XScale();
                break;
            default:
                x = PlotWidth() - xValue * XScale();
                break;
        }

        x += leftMargin;
        float y;
        switch (yAxis.IsReversed() ? 1 : 0) {
            case 0:
                y = PlotHeight() - yValue * YScale();
                break;
            default:
                y = yValue * YScale();
                break;
        }

        y += topMargin;
        return new System.Drawing.PointF(x, y);
    }

    /// <summary>
    /// Only gridlines are drawn here; they span the full y range at the x tick positions. Minor
    /// lines are added before major ones.
    /// </summary>
    protected override void DrawXAxis() {
        var point1 = MapPoint(xAxis.GetCrossValue(), yAxis.GetMinimum());
        var point2 = MapPoint(xAxis.GetCrossValue(), yAxis.GetMaximum());
        if (xAxis.GetMinorGridlines() != null) {
            DrawGridlines(xAxis, point1, point2, true, false);
        }

        if (xAxis.GetMajorGridlines() != null) {
            DrawGridlines(xAxis, point1, point2, true, true);
        }
    }

    protected override void DrawYAxis() {
        var point1 = MapPoint(xAxis.GetMinimum(), yAxis.GetCrossValue());
        var point2 = MapPoint(xAxis.GetMaximum(), yAxis.GetCrossValue());
        if (yAxis.GetMinorGridlines() != null) {
            DrawGridlines(yAxis, point1, point2, false, false);
        }

        if (yAxis.GetMajorGridlines() != null) {
            DrawGridlines(yAxis, point1, point2, false, true);
        }
    }

    /// <summary>
    /// The tick value is mapped onto both axes, and only the component along the line's direction
    /// is used. start and end supply the fixed span across the other direction.
    /// </summary>
    private void DrawGridlines(ChartAxis axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major) {
        var array = major ? axis.GetMajorTicks() : axis.GetMinorTicks();

        LabelFormat mark;
        switch (major ? 1 : 0) {
            case 0:
                mark = axis.GetMinorGridlines();
                break;
            default:
                mark = axis.GetMajorGridlines();
                break;
        }

        // Loop over the ticks and draw one line for each.
        for (var index = 0; index < array.Length; ++index) {
            var element = array[index];
            var position = MapPoint(element.GetValue(), element.GetValue());
            System.Drawing.PointF lineStart;
            System.Drawing.PointF lineEnd;
            if (vertical) {
                lineStart = new System.Drawing.PointF(position.X, start.Y);
                lineEnd = new System.Drawing.PointF(position.X, end.Y);
            } else {
                lineStart = new System.Drawing.PointF(start.X, position.Y);
                lineEnd = new System.Drawing.PointF(end.X, position.Y);
            }

            DrawGridline(lineStart, lineEnd, mark, major);
        }
    }

    /// <summary>
    /// Draws the axis line at the y crossing value. Each major tick mark points up when the axis
    /// sits at the top and down otherwise.
    /// </summary>
    protected override void DrawXTicks() {
        var point1 = MapPoint(xAxis.GetMinimum(), yAxis.GetCrossValue());
        var point2 = MapPoint(xAxis.GetMaximum(), yAxis.GetCrossValue());
        DrawLine(point1, point2, xAxis.GetLineFormat());
        for (var index = 0; index < xAxis.GetMajorTicks().Length; ++index) {
            var tick = xAxis.GetMajorTicks()[index];
            var point3 = MapPoint(tick.GetValue(), yAxis.GetCrossValue());
            var tickEnd = xAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top
                ? point3.Y - xTickLength
                : point3.Y + xTickLength;
            var point4 = new System.Drawing.PointF(point3.X, tickEnd);
            DrawLine(point4, point3, xAxis.GetLineFormat());
            // Index 0 is always labelled; after that, every XLabelInterval-th tick gets a label.
            if (index % XLabelInterval() == 0) {
                RenderTickLabel(tick, false);
            }
        }
    }

    /// <summary>
    /// Mirrors DrawXTicks: the line runs at the x crossing value. Tick marks point left for a left
    /// axis and right otherwise.
    /// </summary>
    protected override void DrawYTicks() {
        var point1 = MapPoint(xAxis.GetCrossValue(), yAxis.GetMinimum());
        var point2 = MapPoint(xAxis.GetCrossValue(), yAxis.GetMaximum());
        DrawLine(point1, point2, yAxis.GetLineFormat());
        for (var index = 0; index < yAxis.GetMajorTicks().Length; ++index) {
            var tick = yAxis.GetMajorTicks()[index];
            var point3 = MapPoint(xAxis.GetCrossValue(), tick.GetValue());
            var tickEnd = yAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left
                ? point3.X - yTickLength
                : point3.X + yTickLength;
            var point4 = new System.Drawing.PointF(tickEnd, point3.Y);
            DrawLine(point4, point3, yAxis.GetLineFormat());
            if (index % YLabelInterval() == 0) {
                RenderTickLabel(tick, true);
            }
        }
    }

    /// <summary>
    /// The anchor lies on the other axis at its label position. Y labels are centred vertically on
    /// the tick and placed left or right of the anchor with labelGapX. X labels go below when the
    /// label is low and above otherwise.
    /// </summary>
    protected override void DrawTickLabel(AxisTick tick, bool isYAxis) {
        var xValue = isYAxis ? xAxis.GetLabelPosition() : tick.GetValue();
        var yValue = isYAxis ? tick.GetValue() : yAxis.GetLabelPosition();
        var axis = isYAxis ? yAxis : xAxis;
        var anchor = MapPoint(xValue, yValue);
        var label = tick.CreateLabel(layout.GetRenderContext(), axis.GetTextFormat(), axis.GetLineFormat(), layout);
        var y = anchor.Y;
        var x = anchor.X;
        if (isYAxis) {
            // Half the label height centres it on the tick: a 12 px label moves up 6 px, plus
            // YOffset.
            y += -YOffset() - label.GetBounds().Height / 2f;
            x += axis.IsLabelLow() ? -(label.GetBounds().Width + labelGapX) : labelGapX;
        } else {
            y += axis.IsLabelLow() ? labelGapY : -(label.GetBounds().Height + labelGapY);
            if (IsXLabelRotated()) {
                // Rotated low labels end at the tick so that, after rotation, the text hangs down
                // and left from it.
                x += axis.IsLabelLow() ? XOffset() - label.GetBounds().Width : XOffset();
            } else {
                x += XOffset() - label.GetBounds().Width / 2f;
            }
        }

        var position = new System.Drawing.PointF(x, y);
        // The label content itself is translated; the group exists only to carry the rotation.
        label.GetContent().GetTransform().Translate(position.X, position.Y);
        var group = new GroupPart();
        group.Add((ContentPart) label.GetContent());
        if (!isYAxis && IsXLabelRotated()) {
            // The pivot is the label's top-right corner when low and its bottom-left corner
            // otherwise, so the rotation keeps the end nearest the axis in place.
            var pivotX = axis.IsLabelLow() ? position.X + label.GetBounds().Width : position.X;
            var pivotY = axis.IsLabelLow() ? position.Y : position.Y + label.GetBounds().Height;
            group.SetTransform(new TransformMatrix());
            group.GetTransform().RotateAt(-45f, new System.Drawing.PointF(pivotX, pivotY));
        }

        layout.GetContainer().Add((ContentPart) group);
    }

    /// <summary>
    /// Splits one category step into count parts plus the gap as a fraction: step 60, count 2 and
    /// gap 150 give 60 / 3.5 ≈ 17.14.
    /// </summary>
    internal float ComputeScaleRatio(int count, int gapPercent) {
        switch (horizontalCategories ? 1 : 0) {
            case 0:
                return YStep() / (count + gapPercent / 100f);
            default:
                break;
        }

        return XStep() / (count + gapPercent / 100f);
    }

    /// <summary>
    /// Crossing adjustment reads all four margins, so it runs after both label passes. Minimums are
    /// enforced last.
    /// </summary>
    protected override void LayoutPlane() {
        LayoutYLabelMargins();
        LayoutXLabelMargins();
        AdjustMarginsForCrossing();
    }

    /// <summary>
    /// When an axis crosses inside the range, its labels sit next to the crossing rather than at
    /// the plot edge. The margin on that side can then shrink.
    /// </summary>
    private void AdjustMarginsForCrossing() {
        if (xAxis.IsCrossing()) {
            if (xAxis.IsLabelLow()) {
                bottomMargin = AdjustMargin(bottomMargin, bounds.Height, YCrossDistance(), yAxis.GetRange(), minVerticalMargin);
            } else {
                topMargin = AdjustMargin(topMargin, bounds.Height, YRemainingRange(), yAxis.GetRange(), minVerticalMargin);
            }
        }

        if (yAxis.IsCrossing()) {
            if (yAxis.IsLabelLow()) {
                leftMargin = AdjustMargin(leftMargin, bounds.Width, XCrossDistance(), xAxis.GetRange(), GetLabelOverflow(true));
            } else {
                rightMargin = AdjustMargin(rightMargin, bounds.Width, XRemainingRange(), xAxis.GetRange(), GetLabelOverflow(false));
            }
        }

        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins() {
        leftMargin = System.Math.Max(leftMargin, minHorizontalMargin);
        rightMargin = System.Math.Max(rightMargin, minHorizontalMargin);
        topMargin = System.Math.Max(topMargin, minVerticalMargin);
        bottomMargin = System.Math.Max(bottomMargin, minVerticalMargin);
    }

    /// <summary>
    /// If the margin's share of the extent is no larger than the share of the range before the
    /// crossing, only the minimum is kept. Margin 40 of 400 against 20 of 100 gives 0.1 ≤ 0.2, so
    /// the minimum is used. Margin 80 against 10 of 100 gives 0.9 * 80 = 72.
    /// </summary>
    private static float AdjustMargin(float margin, float extent, float part, float range, float minimum) {
        if (margin / extent <= part / range) {
            return minimum;
        }

        return (1f - part / range) * margin;
    }

    /// <summary>
    /// A deleted axis or hidden labels leave top and bottom untouched. Otherwise the label side
    /// gets the label height plus the gap and the opposite side gets the minimum.
    /// </summary>
    private void LayoutXLabelMargins() {
        if (xAxis.IsDeleted() || xAxis.IsLabelHidden()) {
            return;
        }

        var num = XLabelHeight() + labelGapY;
        topMargin = xAxis.IsLabelLow() ? minVerticalMargin : num;
        bottomMargin = xAxis.IsLabelLow() ? num : minVerticalMargin;
    }

    /// <summary>
    /// After the y label widths are set, both sides grow until they cover the overflow of the edge
    /// x labels. Overflow is recomputed each pass, and the loop ends once neither margin is below
    /// it.
    /// </summary>
    private void LayoutYLabelMargins() {
        if (!yAxis.IsDeleted() && !yAxis.IsLabelHidden()) {
            var num = YLabelWidth() + labelGapX;
            leftMargin = yAxis.IsLabelLow() ? num : minHorizontalMargin;
            rightMargin = yAxis.IsLabelLow() ? minHorizontalMargin : num;
        }

        var leftOverflow = GetLabelOverflow(true);
        var rightOverflow = GetLabelOverflow(false);
        while (leftMargin < leftOverflow || rightMargin < rightOverflow) {
            leftMargin = System.Math.Max(leftMargin, leftOverflow);
            rightMargin = System.Math.Max(rightMargin, rightOverflow);
            leftOverflow = GetLabelOverflow(true);
            rightOverflow = GetLabelOverflow(false);
        }
    }

    /// <summary>
    /// How far the outermost x label reaches past the plot edge. An unrotated label centred on its
    /// tick overflows by half its width, for example 20 px for a 40 px label. A label centred in a
    /// between-ticks slot does not overflow. A rotated label reaches out only on the side its text
    /// hangs toward, less half a step when it sits between ticks.
    /// </summary>
    private float GetLabelOverflow(bool leftSide) {
        if (xAxis.IsDeleted() || xAxis.IsLabelHidden()) {
            return 0f;
        }

        // On a reversed axis the left edge holds the last tick, so the measured label is picked
        // from the opposite end.
        var sizef = MeasureEdgeLabel(leftSide ? !xAxis.IsReversed() : xAxis.IsReversed());
        if (!IsXLabelRotated()) {
            return xAxis.IsBetweenTicks() ? 0f : sizef.Width / 2f;
        }

        var extent = GetRotatedExtent(sizef);
        if (leftSide != xAxis.IsLabelLow()) {
            return 0f;
        }

        return xAxis.IsBetweenTicks() ? extent - XStep() / 2f : extent;
    }

    /// <summary>
    /// Starts at the first or last tick and walks inward past ticks whose label kind is 0. It stops
    /// at the array bound and then uses the last tick it read.
    /// </summary>
    private System.Drawing.SizeF MeasureEdgeLabel(bool fromStart) {
        var index = fromStart ? 0 : xAxis.GetMajorTicks().Length - 1;
        var tick = xAxis.GetMajorTicks()[index];
        while ((int) tick.GetLabelKind() == 0) {
            if (fromStart) {
                if (index >= xAxis.GetMajorTicks().Length) {
                    break;
                }

                tick = xAxis.GetMajorTicks()[index++];
            } else {
                if (index < 0) {
                    break;
                }

                tick = xAxis.GetMajorTicks()[index--];
            }
        }

        var label = tick.CreateLabel(layout.GetRenderContext(), xAxis.GetTextFormat(), xAxis.GetLineFormat(), layout);
        return label.GetBounds().Size;
    }

    /// <summary>
    /// Width and height maxima are tracked separately and may come from different labels. No ticks
    /// give 0 by 0, which reads as Empty.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(AxisTick[] ticks, ChartAxis axis) {
        var maxWidth = 0f;
        var maxHeight = 0f;
        var index = 0;
        while (index < ticks.Length) {
            var sizef = ticks[index].CreateLabel(layout.GetRenderContext(), axis.GetTextFormat(), axis.GetLineFormat(), layout).GetBounds().Size;
            maxWidth = System.Math.Max(maxWidth, sizef.Width);
            maxHeight = System.Math.Max(maxHeight, sizef.Height);
            ++index;
        }

        return new System.Drawing.SizeF(maxWidth, maxHeight);
    }

    /// <summary>
    /// Size of a box turned by 45 degrees along one axis, w / √2 + h / √2: a 40 by 10 box gives
    /// about 28.28 + 7.07 = 35.36.
    /// </summary>
    private static float GetRotatedExtent(System.Drawing.SizeF size) {
        var widthPart = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
        var heightPart = (float)System.Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
}
