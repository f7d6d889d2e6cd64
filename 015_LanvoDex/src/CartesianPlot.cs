/*
 * Maps data values of a two-axis chart onto page positions inside a plot area, then draws that
 * plot's gridlines, axis lines, tick marks and tick labels onto the context's canvas. ValueToPoint
 * is the core conversion; the drawing overrides and TransformPoint all go through it, so they all
 * depend on the four margins set by ArrangeLayout. Layout sizes the margins from measured tick
 * labels, which are cached in categoryLabelSize and valueLabelSize, then shrinks them where an
 * axis crosses inside the plot and finally enforces the minimums. The horizontal axis carries
 * categories and the vertical axis carries values in the label and margin logic.
 */
using LanvoDex.General.Paper.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlot : ChartPlotBase
{
    internal CartesianPlot(ChartAxis firstAxis, ChartAxis secondAxis, ChartContext chartContext, System.Drawing.RectangleF area, bool layout)
        : base(firstAxis, secondAxis, chartContext, area)
    {
        // Empty marks a size as not yet measured, so the first call to GetCategoryLabelSize or
        // GetValueLabelSize measures the labels.
        categoryLabelSize = System.Drawing.SizeF.Empty;
        valueLabelSize = System.Drawing.SizeF.Empty;
        Initialize(layout);
    }

    public override DmlChartPlaneType PlaneType() { return DmlChartPlaneType.Cartesian; }

    /// <summary>
    /// Pixels per axis unit: plot height 200 over a span of 50 gives 4.
    /// </summary>
    private float GetVerticalScale() { return GetPlotHeight() / verticalAxis.GetSpan(); }

    private float GetHorizontalScale() { return GetPlotWidth() / horizontalAxis.GetSpan(); }

    private float GetVerticalCrossOffset()
    {
        // Distance in axis units from the edge the plot starts at to the crossing point. With min
        // 0, max 100 and cross 25 it is 25, or 75 when the axis is reversed.
        float val;
        if (verticalAxis.IsReversed())
            val = verticalAxis.GetMaximum() - verticalAxis.GetCrossValue();
        else
            val = verticalAxis.GetCrossValue() - verticalAxis.GetMinimum();

        return System.Math.Abs(val);
    }

    private float GetVerticalRemainder()
    {
        // Axis units left on the far side of the crossing point; 100 - 25 = 75 in the example
        // above.
        return verticalAxis.GetSpan() - GetVerticalCrossOffset();
    }

    private float GetHorizontalCrossOffset()
    {
        float val;
        if (horizontalAxis.IsReversed())
            val = horizontalAxis.GetMaximum() - horizontalAxis.GetCrossValue();
        else
            val = horizontalAxis.GetCrossValue() - horizontalAxis.GetMinimum();

        return System.Math.Abs(val);
    }

    private float GetHorizontalRemainder()
    {
        return horizontalAxis.GetSpan() - GetHorizontalCrossOffset();
    }

    private bool AreCategoryLabelsRotated()
    {
        // Labels are rotated when the widest one does not fit in the room its label interval gives
        // it. A width of 60 with spacing 40 fits at interval 2 (80) but is rotated at interval 1.
        return GetCategoryLabelWidth() > GetCategoryTickSpacing() * GetCategoryLabelInterval();
    }

    private float GetValueLabelWidth()
    {
        return GetValueLabelSize().Width;
    }

    private float GetCategoryLabelWidth()
    {
        return GetCategoryLabelSize().Width;
    }

    private float GetCategoryLabelHeight()
    {
        if (!AreCategoryLabelsRotated())
            return GetCategoryLabelSize().Height;
        return GetRotatedExtent(GetCategoryLabelSize());
    }

    private float GetValueTickSpacing()
    {
        // Plot height divided by the gaps between major ticks: 4 ticks over 300 gives 100. Max(…,
        // 1) keeps a single tick from dividing by zero; that tick then gets the full height.
        return GetPlotHeight() / System.Math.Max(verticalAxis.GetMajorTicks().Length - 1, 1);
    }

    private int GetValueLabelInterval()
    {
        return ChartMath.GetLabelInterval(GetValueTickSpacing(), verticalAxis.GetTextProperties(), context);
    }

    private float GetCategoryTickSpacing()
    {
        return GetPlotWidth() / System.Math.Max(horizontalAxis.GetMajorTicks().Length - 1, 1);
    }

    private int GetCategoryLabelInterval()
    {
        return ChartMath.GetLabelInterval(GetCategoryTickSpacing(), horizontalAxis.GetTextProperties(), context);
    }

    private float GetCategoryHalfSpacing()
    {
        // Only between-category axes place items in the middle of a slot, so only they get a
        // half-slot shift.
        if (!horizontalAxis.IsBetweenCategories())
            return 0;
        return GetCategoryTickSpacing() / 2;
    }

    private float GetValueHalfSpacing()
    {
        if (!verticalAxis.IsBetweenCategories())
            return 0;
        return GetValueTickSpacing() / 2;
    }

    private System.Drawing.SizeF GetCategoryLabelSize()
    {
        // If every label measures zero, the size stays Empty, and the labels are measured again on
        // each call.
        if (categoryLabelSize.IsEmpty)
            categoryLabelSize = MeasureLabels(horizontalAxis.GetMajorTicks(), horizontalAxis);
        return categoryLabelSize;
    }
    private System.Drawing.SizeF GetValueLabelSize()
    {
        if (valueLabelSize.IsEmpty)
            valueLabelSize = MeasureLabels(verticalAxis.GetMajorTicks(), verticalAxis);
        return valueLabelSize;
    }

    public override System.Drawing.PointF Origin()
    {
        return ValueToPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetCrossValue());
    }

    public override System.Drawing.PointF TransformPoint(float first, float second)
    {
        float x;
        // With horizontal categories the first argument is the category (x); otherwise the two
        // arguments swap.
        if (hasHorizontalCategories)
            x = first;
        else
            x = second;

        float y;
        if (hasHorizontalCategories)
            y = second;
        else
            y = first;

        System.Drawing.PointF pt = ValueToPoint(x, y);
        // Shifts the point right and up by half a slot on between-category axes, so it sits in the
        // middle of its slot rather than on the tick.
        return new System.Drawing.PointF(pt.X + GetCategoryHalfSpacing(), pt.Y - GetValueHalfSpacing());
    }

    private System.Drawing.PointF ValueToPoint(float xValue, float yValue)
    {
        // Values become offsets from each axis minimum before scaling. With min 0, max 10, width
        // 200 and leftMargin 30, the value 2 gives 2*20+30 = 70, or 200-40+30 = 190 when reversed.
        xValue -= horizontalAxis.GetMinimum();
        yValue -= verticalAxis.GetMinimum();

        float x, y;
        if (horizontalAxis.IsReversed())
            x = GetPlotWidth() - xValue * GetHorizontalScale();
        else
            x = xValue * GetHorizontalScale();
        x += leftMargin;

        // Screen y grows downward, so a non-reversed vertical axis is flipped to put its minimum
        // at the bottom.
        if (verticalAxis.IsReversed())
            y = yValue * GetVerticalScale();
        else
            y = GetPlotHeight() - yValue * GetVerticalScale();
        y += topMargin;

        return new System.Drawing.PointF(x, y);
    }

    protected override void DrawHorizontalAxis()
    {
        // Runs from the vertical minimum to the vertical maximum, so the gridlines drawn here span
        // the full plot height; only the Y of these points is used.
        var start = this.ValueToPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        var end = this.ValueToPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());

        if(horizontalAxis.GetMinorGridLines() != null)
        {
            this.DrawGridLines(horizontalAxis, start, end, true, false);
        }
        if(horizontalAxis.GetMajorGridLines() != null)
        {
            // Major lines are drawn after minor ones.
            this.DrawGridLines(horizontalAxis, start, end, true, true);
        }
    }

    protected override void DrawVerticalAxis()
    {
        // Runs from the horizontal minimum to the horizontal maximum; only the X of these points
        // is used, for the full-width gridlines.
        var start = this.ValueToPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        var end = this.ValueToPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());

        if(verticalAxis.GetMinorGridLines() != null)
        {
            this.DrawGridLines(verticalAxis, start, end, false, false);
        }
        if(verticalAxis.GetMajorGridLines() != null)
        {
            this.DrawGridLines(verticalAxis, start, end, false, true);
        }
    }

    private void DrawGridLines(ChartAxis axis, System.Drawing.PointF from, System.Drawing.PointF to, bool vertical, bool major)
    {
        ChartCategory[] ticks;
        ChartLineStyle lineStyle;
        if (major)
        {
            ticks = axis.GetMajorTicks();
            lineStyle = axis.GetMajorGridLines();
        }
        else
        {
            ticks = axis.GetMinorTicks();
            lineStyle = axis.GetMinorGridLines();
        }

        foreach (var tick in ticks)
        {
            // The tick value is passed for both coordinates, but only X is read for vertical lines
            // and only Y for horizontal ones.
            var pt = this.ValueToPoint(tick.GetValue(), tick.GetValue());
            System.Drawing.PointF start, end;

            if (vertical)
            {
                start = new System.Drawing.PointF(pt.X, from.Y);
                end = new System.Drawing.PointF(pt.X, to.Y);
            }
            else
            {
                start = new System.Drawing.PointF(from.X, pt.Y);
                end = new System.Drawing.PointF(to.X, pt.Y);
            }

            this.DrawGridLine(start, end, lineStyle, major);
        }
    }

    protected override void DrawHorizontalTicks()
    {
        var start = this.ValueToPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        var end = this.ValueToPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());

        // The axis line is drawn at the vertical axis's cross value; each tick then extends
        // outward, upward when the axis is at the top and downward otherwise.
        this.DrawLine(start, end, horizontalAxis.GetShapeProperties());

        for (int i = 0; i < horizontalAxis.GetMajorTicks().Length; ++i)
        {
            var line = horizontalAxis.GetMajorTicks()[i];
            var pt = this.ValueToPoint(line.GetValue(), verticalAxis.GetCrossValue());
            float tickY;
            if (horizontalAxis.GetPosition() == AxisPosition.Top)
                tickY = pt.Y - horizontalTickLength;
            else
                tickY = pt.Y + horizontalTickLength;
            var pt1 = new System.Drawing.PointF(pt.X, tickY);
            this.DrawLine(pt1, pt, horizontalAxis.GetShapeProperties());

            // Only every interval-th tick gets a label: with interval 3, ticks 0, 3, 6 and so on.
            // The interval is recomputed on each pass.
            if (i % GetCategoryLabelInterval() != 0)
                continue;
            DrawLabel(line, false);
        }
    }

    protected override void DrawVerticalTicks()
    {
        var start = this.ValueToPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        var end = this.ValueToPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());

        this.DrawLine(start, end, verticalAxis.GetShapeProperties());

        for (int i = 0; i < verticalAxis.GetMajorTicks().Length; ++i)
        {
            var line = verticalAxis.GetMajorTicks()[i];
            var pt = this.ValueToPoint(horizontalAxis.GetCrossValue(), line.GetValue());
            float tickX;
            if (verticalAxis.GetPosition() == AxisPosition.Left)
                tickX = pt.X - verticalTickLength;
            else
                tickX = pt.X + verticalTickLength;
            var pt1 = new System.Drawing.PointF(tickX, pt.Y);
            this.DrawLine(pt1, pt, verticalAxis.GetShapeProperties());

            if (i % GetValueLabelInterval() != 0)
                continue;
            DrawLabel(line, true);
        }
    }

    protected override void DrawTickLabel(ChartCategory tick, bool isVertical)
    {
        // Labels are placed at each axis's label cross value, which can differ from the line cross
        // value used for the ticks.
        float xValue = isVertical ? horizontalAxis.GetLabelCrossValue() : tick.GetValue();
        float yValue = isVertical ? tick.GetValue() : verticalAxis.GetLabelCrossValue();
        var axis = isVertical ? verticalAxis : horizontalAxis;

        var pt = this.ValueToPoint(xValue, yValue);
        var text = tick.CreateText(context.GetTheme(), axis.GetTextProperties(), axis.GetShapeProperties(), context);
        float x = pt.X, y = pt.Y;

        if (isVertical)
        {
            // Value labels are centred vertically on the tick (raised by half a slot on
            // between-category axes) and set left of the axis with a gap on the low side, or right
            // of it otherwise.
            y += -GetValueHalfSpacing() - text.GetBounds().Height / 2;

            if (axis.IsLowSideLabel())
                x += -(text.GetBounds().Width + horizontalLabelGap);
            else
                x += horizontalLabelGap;
        }
        else
        {
            // Category labels go below the axis on the low side and above it on the high side.
            if (axis.IsLowSideLabel())
                y += verticalLabelGap;
            else
                y += -(text.GetBounds().Height + verticalLabelGap);

            if (AreCategoryLabelsRotated())
            {
                // A rotated low-side label ends at the tick, so its top-right corner can be the
                // pivot below; a high-side label starts at the tick.
                if (axis.IsLowSideLabel())
                    x += GetCategoryHalfSpacing() - text.GetBounds().Width;
                else
                    x += GetCategoryHalfSpacing();
            }
            else
                x += GetCategoryHalfSpacing() - text.GetBounds().Width / 2;
        }

        var location = new System.Drawing.PointF(x, y);
        text.GetShape().GetTransform().Translate(location.X, location.Y);

        var shape = new PageLayout();
        shape.Add(text.GetShape());

        if (!isVertical && AreCategoryLabelsRotated())
        {
            // Pivot for the -45 degree turn: the top-right corner for low-side labels, the
            // bottom-left corner otherwise, so the end nearest the axis stays in place.
            float px = axis.IsLowSideLabel() ? location.X + text.GetBounds().Width : location.X;
            float py = axis.IsLowSideLabel() ? location.Y : location.Y + text.GetBounds().Height;
            shape.SetTransform(new ChartTransform());
            shape.GetTransform().RotateAt(-45, new System.Drawing.PointF(px, py));
        }

        context.GetCanvas().Add(shape);
    }


    internal float ComputeScale(int count, int gapPercent)
    {
        float spacing = hasHorizontalCategories ? GetCategoryTickSpacing() : GetValueTickSpacing();
        // Width per item in one slot, with the gap counted as a fraction of an item: spacing 100,
        // count 3 and gap 150 give 100 / 4.5 ≈ 22.2.
        return spacing / (count + gapPercent / 100.0f);
    }

    protected override void ArrangeLayout()
    {
        // Left and right margins are set first, then top and bottom; the crossing step then reads
        // all four and clamps them.
        ArrangeHorizontalMargins();
        ArrangeVerticalMargins();
        AdjustCrossingMargins();
    }

    private void AdjustCrossingMargins()
    {
        // When labels sit next to an axis that crosses inside the plot, part of the label room is
        // already inside the plot, so the margin on the label side may shrink.
        if (horizontalAxis.IsLabelNextToAxis())
        {
            if (horizontalAxis.IsLowSideLabel())
                bottomMargin = AdjustMargin(bottomMargin, bounds.Height, GetVerticalCrossOffset(), verticalAxis.GetSpan(), minVerticalMargin);
            else
                topMargin = AdjustMargin(topMargin, bounds.Height, GetVerticalRemainder(), verticalAxis.GetSpan(), minVerticalMargin);
        }

        if (verticalAxis.IsLabelNextToAxis())
        {
            if (verticalAxis.IsLowSideLabel())
                leftMargin = AdjustMargin(leftMargin, bounds.Width, GetHorizontalCrossOffset(), horizontalAxis.GetSpan(), GetCategoryLabelOverhang(true));
            else
                rightMargin = AdjustMargin(rightMargin, bounds.Width, GetHorizontalRemainder(), horizontalAxis.GetSpan(), GetCategoryLabelOverhang(false));
        }

        // Clamping runs last because AdjustMargin can return values below the minimums.
        ClampMargins();
    }

    private void ClampMargins()
    {
        leftMargin = System.Math.Max(leftMargin, minHorizontalMargin);
        rightMargin = System.Math.Max(rightMargin, minHorizontalMargin);
        topMargin = System.Math.Max(topMargin, minVerticalMargin);
        bottomMargin = System.Math.Max(bottomMargin, minVerticalMargin);
    }

    private static float AdjustMargin(float margin, float length, float offset, float span, float fallback)
    {
        // Compares the margin's share of the bounds with the share of the axis span on the label
        // side. For a 40 margin in 400 (0.1) against 30 of 100 (0.3), the labels fit inside the
        // plot, so the fallback is returned. For 80 in 400 (0.2) against 10 of 100 (0.1), the
        // result is (1 - 0.1) * 80 = 72.
        var val1 = margin / length;
        var val2 = offset / span;
        if (val1 <= val2)
            return fallback;
        else
            return (1.0f - val2) * margin;
    }

    private void ArrangeVerticalMargins()
    {
        // Margins are left as they were when the category axis is deleted or its labels are
        // hidden.
        if (!horizontalAxis.IsDeleted() && !horizontalAxis.IsLabelHidden())
        {
            // The label side gets room for the tallest label plus the gap, measured after
            // rotation; the opposite side gets the minimum.
            var height = GetCategoryLabelHeight() + verticalLabelGap;
            topMargin = horizontalAxis.IsLowSideLabel() ? minVerticalMargin : height;
            bottomMargin = horizontalAxis.IsLowSideLabel() ? height : minVerticalMargin;
        }
    }

    private void ArrangeHorizontalMargins()
    {
        if (!verticalAxis.IsDeleted() && !verticalAxis.IsLabelHidden())
        {
            // Room for the widest value label plus the gap goes on the label side of the plot.
            var width = GetValueLabelWidth() + horizontalLabelGap;
            leftMargin = verticalAxis.IsLowSideLabel() ? width : minHorizontalMargin;
            rightMargin = verticalAxis.IsLowSideLabel() ? minHorizontalMargin : width;
        }

        var xOffset = GetCategoryLabelOverhang(true);
        var yOffset = GetCategoryLabelOverhang(false);
        // Both side margins are widened until they cover the overhang of the edge category labels;
        // the overhang is measured again after each widening and compared.
        while (leftMargin < xOffset || rightMargin < yOffset)
        {
            // recaculate offset
            leftMargin = System.Math.Max(leftMargin, xOffset);
            rightMargin = System.Math.Max(rightMargin, yOffset);

            xOffset = GetCategoryLabelOverhang(true);
            yOffset = GetCategoryLabelOverhang(false);
        }
    }

    private float GetCategoryLabelOverhang(bool atStart)
    {
        if (horizontalAxis.IsDeleted() || horizontalAxis.IsLabelHidden())
            return 0;

        // With atStart set, this measures the label at the left edge. That is the first tick
        // unless the axis is reversed, in which case it is the last tick.
        var fromStart = horizontalAxis.IsReversed();
        if (atStart)
            fromStart = !horizontalAxis.IsReversed();

        var size = this.MeasureEdgeLabel(fromStart);

        if (AreCategoryLabelsRotated())
        {
            float val = GetRotatedExtent(size);
            // A rotated label leans out on one side only: low-side labels on the left, high-side
            // labels on the right.
            if (horizontalAxis.IsLowSideLabel() != atStart)
                return 0;
            // Between-category labels start half a slot inward, so that much of the overhang is
            // already inside the plot.
            if (horizontalAxis.IsBetweenCategories())
                return val - GetCategoryTickSpacing() / 2;
            return val;
        }

        // An unrotated label centred on an edge tick sticks out by half its width. A label centred
        // in a slot sticks out by nothing.
        if (horizontalAxis.IsBetweenCategories())
            return 0;
        return size.Width / 2;
    }

    private System.Drawing.SizeF MeasureEdgeLabel(bool fromStart)
    {
        int index;
        ChartCategory tick;
        if (fromStart)
        {
            index = 0;
            tick = horizontalAxis.GetMajorTicks()[index];
            // Walks inward from the chosen end past ticks whose label position is None, to measure
            // the label actually shown at that edge.
            while (tick.GetLabelPosition() == AxisTickLabelPosition.None && index < horizontalAxis.GetMajorTicks().Length)
                tick = horizontalAxis.GetMajorTicks()[index++];
        }
        else
        {
            index = horizontalAxis.GetMajorTicks().Length - 1;
            tick = horizontalAxis.GetMajorTicks()[index];
            while (tick.GetLabelPosition() == AxisTickLabelPosition.None && index >= 0)
                tick = horizontalAxis.GetMajorTicks()[index--];
        }

        var text = tick.CreateText(context.GetTheme(), horizontalAxis.GetTextProperties(), horizontalAxis.GetShapeProperties(), context);
        return text.GetBounds().Size;
    }

    private System.Drawing.SizeF MeasureLabels(ChartCategory[] ticks, ChartAxis axis)
    {
        // Returns the largest width and the largest height found, which may come from different
        // labels; an empty tick array yields a zero size.
        float width = 0, height = 0;

        for(int i = 0;i < ticks.Length;++ i)
        {
            var text = ticks[i].CreateText(context.GetTheme(), axis.GetTextProperties(), axis.GetShapeProperties(), context);
            width = System.Math.Max(width, text.GetBounds().Width);
            height = System.Math.Max(height, text.GetBounds().Height);
        }

        return new System.Drawing.SizeF(width, height);
    }

    private static float GetRotatedExtent(System.Drawing.SizeF size)
    {
        // Extent of a box turned 45 degrees, (width + height) / √2: a 20 by 10 label gives 14.14 +
        // 7.07 ≈ 21.21.
        var w = (float)System.Math.Sqrt(size.Width * size.Width / 2.0f);
        var h = (float)System.Math.Sqrt(size.Height * size.Height / 2.0f);
        return w + h;
    }
}
