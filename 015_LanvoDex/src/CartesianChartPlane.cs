/*
 * Maps chart data onto a rectangular plot where the value axis runs horizontally across PlotWidth
 * and the category axis runs vertically across PlotHeight, and draws that plane's axis lines,
 * ticks, labels and gridlines. The constructor sets axis positions, and LayoutElements then sets
 * the four margins gapL, gapR, gapT and gapB from measured label sizes. The drawing overrides turn
 * data values into canvas points through ToPlotPoint, which adds gapL and gapT. Label sizes are
 * measured once and cached, and the choice to rotate value labels by 45 degrees feeds both the
 * margin layout and label placement.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianChartPlane : DmlChartAxisRendererBase
{
    /// <summary>
    /// Largest value-label size, filled on first read of ValueLabelSize; SizeF.Empty means not yet
    /// measured, so a measured size of zero is measured again on each read.
    /// </summary>
    private SizeF valueLabelSize;
    private SizeF categoryLabelSize;

    #region Constructor

    internal CartesianChartPlane(DmlAxis primaryAxis, DmlAxis secondaryAxis, ChartRenderContext renderContext, RectangleF boundsMax, bool axisPositionsDefined)
        : base(primaryAxis, secondaryAxis, renderContext, boundsMax)
    {
        valueLabelSize = SizeF.Empty;
        categoryLabelSize = SizeF.Empty;
        UpdateAxisPositions(axisPositionsDefined);
    }

    #endregion

    #region Properties

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    private float CategoryScale
    {
        get
        {
            // Pixels per category unit, e.g. PlotHeight 200 over Range 4 gives 50.
            return PlotHeight / categoryAxis.Range;
        }
    }

    private float ValueScale
    {
        get
        {
            return PlotWidth / valueAxis.Range;
        }
    }

    /// <summary>
    /// Distance in axis units from the axis start (Minimum, or Maximum when reversed) to the
    /// crossing, e.g. Min 0, Max 10, CrossValue 3 gives 3, or 7 when reversed.
    /// </summary>
    private float CategoryCrossOffset
    {
        get
        {
            float dif;
            if (!categoryAxis.IsReversed)
            {
                dif = categoryAxis.CrossValue - categoryAxis.Minimum;
            }
            else
            {
                dif = categoryAxis.Maximum - categoryAxis.CrossValue;
            }
            return Math.Abs(dif);
        }
    }

    /// <summary>
    /// Axis units left between the crossing and the far end; with Range 10 and offset 3 this is 7.
    /// </summary>
    private float CategoryCrossRemainder
    {
        get
        {
            return categoryAxis.Range - CategoryCrossOffset;
        }
    }

    private float ValueCrossOffset
    {
        get
        {
            float dif;
            if (!valueAxis.IsReversed)
            {
                dif = valueAxis.CrossValue - valueAxis.Minimum;
            }
            else
            {
                dif = valueAxis.Maximum - valueAxis.CrossValue;
            }
            return Math.Abs(dif);
        }
    }

    private float ValueCrossRemainder
    {
        get
        {
            return valueAxis.Range - ValueCrossOffset;
        }
    }

    /// <summary>
    /// Value labels rotate when the widest one is wider than the space between shown labels, e.g.
    /// unit 40 with interval 2 leaves 80, so a 90-wide label rotates.
    /// </summary>
    private bool IsLabelRotated
    {
        get
        {
            return ValueLabelWidth > ValueUnitSize * ValueLabelInterval;
        }
    }

    private float CategoryLabelWidth
    {
        get
        {
            return CategoryLabelSize.Width;
        }
    }

    private float ValueLabelWidth
    {
        get
        {
            return ValueLabelSize.Width;
        }
    }

    private float ValueLabelHeight
    {
        get
        {
            // A rotated label needs the vertical extent of its 45-degree bounding box rather than
            // its plain height.
            return IsLabelRotated ? GetRotatedExtent(ValueLabelSize) : ValueLabelSize.Height;
        }
    }

    private float CategoryUnitSize
    {
        get
        {
            // Spacing between neighbouring major points; the Max with 1 keeps a single-point or
            // empty axis from dividing by zero, e.g. PlotHeight 300 with 4 points gives 100.
            return PlotHeight / Math.Max(categoryAxis.MajorPoints.Length - 1, 1);
        }
    }

    private int CategoryLabelInterval
    {
        get
        {
            return TickCalculator.GetLabelInterval(CategoryUnitSize, categoryAxis.TextProperties, context);
        }
    }

    private float ValueUnitSize
    {
        get
        {
            return PlotWidth / Math.Max(valueAxis.MajorPoints.Length - 1, 1);
        }
    }

    private int ValueLabelInterval
    {
        get
        {
            return TickCalculator.GetLabelInterval(ValueUnitSize, valueAxis.TextProperties, context);
        }
    }

    private float ValueOffset
    {
        get
        {
            // When the axis crosses between categories, positions shift half a unit so items sit
            // in the middle of their slot instead of on a tick.
            return valueAxis.IsCrossBetween ? ValueUnitSize / 2f : 0f;
        }
    }

    private float CategoryOffset
    {
        get
        {
            return categoryAxis.IsCrossBetween ? CategoryUnitSize / 2f : 0f;
        }
    }

    private SizeF ValueLabelSize
    {
        get
        {
            if (valueLabelSize.IsEmpty)
            {
                valueLabelSize = MeasureLabels(valueAxis.MajorPoints, valueAxis);
            }
            return valueLabelSize;
        }
    }

    private SizeF CategoryLabelSize
    {
        get
        {
            if (categoryLabelSize.IsEmpty)
            {
                categoryLabelSize = MeasureLabels(categoryAxis.MajorPoints, categoryAxis);
            }
            return categoryLabelSize;
        }
    }

    #endregion

    #region Overridden Methods

    public override PointF GetOrigin()
    {
        // The crossing point of the two axes, without the half-unit between-category offsets that
        // ToCanvasPoint adds.
        return ToPlotPoint(valueAxis.CrossValue, categoryAxis.CrossValue);
    }

    public override PointF ToCanvasPoint(float x, float y)
    {
        // Unless swapAxes is set, the caller's x is the category coordinate and y the value
        // coordinate.
        float valuePos = swapAxes ? x : y;
        float categoryPos = swapAxes ? y : x;
        PointF res = ToPlotPoint(valuePos, categoryPos);
        // Category offset is subtracted because screen Y grows downward while the category axis
        // grows upward.
        return new PointF(res.X + ValueOffset, res.Y - CategoryOffset);
    }

    private PointF ToPlotPoint(float valuePos, float categoryPos)
    {
        // Positions become distances from each axis minimum before scaling, so Minimum maps to the
        // plot edge: with Minimum 0, Range 10 and PlotWidth 200, value 5 gives x = 100 plus gapL.
        valuePos -= valueAxis.Minimum;
        categoryPos -= categoryAxis.Minimum;

        float x;
        if (valueAxis.IsReversed)
        {
            x = PlotWidth - valuePos * ValueScale;
        }
        else
        {
            x = valuePos * ValueScale;
        }
        x += gapL;

        float y;
        // Screen Y points down, so a normal category axis is measured up from the bottom edge and
        // a reversed one down from the top.
        if (categoryAxis.IsReversed)
        {
            y = categoryPos * CategoryScale;
        }
        else
        {
            y = PlotHeight - categoryPos * CategoryScale;
        }
        y += gapT;
        return new PointF(x, y);
    }

    protected override void DrawValueGridlines()
    {
        // Start and end span the full category range, so vertical value gridlines cover the whole
        // plot height; minor lines are drawn before major ones so major lines lie on top.
        PointF start = ToPlotPoint(valueAxis.CrossValue, categoryAxis.Minimum);
        PointF end = ToPlotPoint(valueAxis.CrossValue, categoryAxis.Maximum);
        if (valueAxis.MinorGridlines != null)
        {
            DrawGridlines(valueAxis, start, end, true, false);
        }
        if (valueAxis.MajorGridlines != null)
        {
            DrawGridlines(valueAxis, start, end, true, true);
        }
    }

    protected override void DrawCategoryGridlines()
    {
        PointF start = ToPlotPoint(valueAxis.Minimum, categoryAxis.CrossValue);
        PointF end = ToPlotPoint(valueAxis.Maximum, categoryAxis.CrossValue);
        if (categoryAxis.MinorGridlines != null)
        {
            DrawGridlines(categoryAxis, start, end, false, false);
        }
        if (categoryAxis.MajorGridlines != null)
        {
            DrawGridlines(categoryAxis, start, end, false, true);
        }
    }

    private void DrawGridlines(DmlAxis axis, PointF start, PointF end, bool isVertical, bool isMajor)
    {
        ChartSeries[] points = isMajor ? axis.MajorPoints : axis.MinorPoints;
        ChartLineFormat format = isMajor ? axis.MajorGridlines : axis.MinorGridlines;
        foreach (ChartSeries point in points)
        {
            // The point's value fills both coordinates, but only the coordinate along this axis is
            // kept; the other comes from start and end.
            PointF pt = ToPlotPoint(point.Value, point.Value);
            PointF from = isVertical ? new PointF(pt.X, start.Y) : new PointF(start.X, pt.Y);
            PointF to = isVertical ? new PointF(pt.X, end.Y) : new PointF(end.X, pt.Y);
            DrawGridline(from, to, format, isMajor);
        }
    }

    protected override void DrawValueSeries()
    {
        PointF start = ToPlotPoint(valueAxis.Minimum, categoryAxis.CrossValue);
        PointF end = ToPlotPoint(valueAxis.Maximum, categoryAxis.CrossValue);
        DrawLine(start, end, valueAxis.ShapeProperties);
        for (int idx = 0; idx < valueAxis.MajorPoints.Length; idx++)
        {
            ChartSeries point = valueAxis.MajorPoints[idx];
            PointF pt = ToPlotPoint(point.Value, categoryAxis.CrossValue);
            // Ticks point away from the plot: upward for a top axis, downward otherwise.
            float y = valueAxis.Position == AxisPosition.Top ? pt.Y - tickHeight : pt.Y + tickHeight;
            PointF tickStart = new PointF(pt.X, y);
            DrawLine(tickStart, pt, valueAxis.ShapeProperties);
            // Only every ValueLabelInterval-th major point gets a label, starting with the first.
            if (idx % ValueLabelInterval == 0)
            {
                RenderLabel(point, false);
            }
        }
    }

    protected override void DrawCategorySeries()
    {
        PointF start = ToPlotPoint(valueAxis.CrossValue, categoryAxis.Minimum);
        PointF end = ToPlotPoint(valueAxis.CrossValue, categoryAxis.Maximum);
        DrawLine(start, end, categoryAxis.ShapeProperties);
        for (int idx = 0; idx < categoryAxis.MajorPoints.Length; idx++)
        {
            ChartSeries point = categoryAxis.MajorPoints[idx];
            PointF pt = ToPlotPoint(valueAxis.CrossValue, point.Value);
            // Category ticks point left for a left axis and right otherwise.
            float x = categoryAxis.Position == AxisPosition.Left ? pt.X - tickWidth : pt.X + tickWidth;
            PointF tickStart = new PointF(x, pt.Y);
            DrawLine(tickStart, pt, categoryAxis.ShapeProperties);
            if (idx % CategoryLabelInterval == 0)
            {
                RenderLabel(point, true);
            }
        }
    }

    protected override void DrawAxisLabel(ChartSeries point, bool isCategory)
    {
        // Labels are anchored at the other axis's label cross value, so they follow the axis line
        // rather than a plot edge.
        float valuePos = isCategory ? valueAxis.LabelCrossValue : point.Value;
        float categoryPos = isCategory ? point.Value : categoryAxis.LabelCrossValue;
        DmlAxis axis = isCategory ? categoryAxis : valueAxis;
        PointF pt = ToPlotPoint(valuePos, categoryPos);
        ChartLabel label = point.CreateLabel(context.Graphics, axis.TextProperties, axis.ShapeProperties, context);
        float y = pt.Y;
        float x = pt.X;
        if (isCategory)
        {
            // Category labels are centred vertically on their point and raised by CategoryOffset
            // to match the half-unit shift that ToCanvasPoint applies to data.
            y += -CategoryOffset - label.Bounds.Height / 2f;
            x += axis.IsLabelLow ? -(label.Bounds.Width + gapWidth) : gapWidth;
        }
        else
        {
            // Value labels sit below the anchor when low and above it otherwise, separated by
            // gapHeight.
            y += axis.IsLabelLow ? gapHeight : -(label.Bounds.Height + gapHeight);
            if (!IsLabelRotated)
            {
                x += ValueOffset - label.Bounds.Width / 2f;
            }
            else
            {
                // Rotated labels align an edge with the point instead of centring: the right edge
                // when low, the left edge otherwise.
                x += axis.IsLabelLow ? ValueOffset - label.Bounds.Width : ValueOffset;
            }
        }

        PointF position = new PointF(x, y);
        label.Shape.Transform.Translate(position.X, position.Y);
        ChildList group = new ChildList();
        group.Add((IDrawable)label.Shape);
        if (!isCategory && IsLabelRotated)
        {
            // The pivot is the label corner nearest the axis (top-right when low, bottom-left
            // otherwise), so the rotated label still hangs from its anchor.
            float pivotX = axis.IsLabelLow ? position.X + label.Bounds.Width : position.X;
            float pivotY = axis.IsLabelLow ? position.Y : position.Y + label.Bounds.Height;
            group.Transform = new TransformMatrix();
            group.Transform.RotateTransformAt(-45f, new PointF(pivotX, pivotY));
        }
        context.Elements.Add((IDrawable)group);
    }

    internal float ComputeScale(int count, int gapPercent)
    {
        float unit = swapAxes ? ValueUnitSize : CategoryUnitSize;
        // Width of each of count items when one unit slot also holds a gap of gapPercent percent
        // of an item, e.g. unit 100, count 3, gapPercent 150 gives 100 / 4.5 ≈ 22.2.
        return unit / (count + gapPercent / 100f);
    }

    #endregion

    #region Layout

    protected override void LayoutElements()
    {
        // Side margins come first, then top and bottom margins, then the crossing adjustments and
        // minimum gaps are applied last so they can override both.
        LayoutCategoryLabels();
        LayoutValueLabels();
        FitCrossingMargins();
    }

    private void FitCrossingMargins()
    {
        // When an axis crosses inside the plot, its labels lie along the interior cross line, so
        // the label-side margin only needs the part of the label that reaches past the plot edge.
        if (valueAxis.IsCrossingInside)
        {
            if (!valueAxis.IsLabelLow)
            {
                gapT = AdjustMargin(gapT, bounds.Height, CategoryCrossRemainder, categoryAxis.Range, minGapY);
            }
            else
            {
                gapB = AdjustMargin(gapB, bounds.Height, CategoryCrossOffset, categoryAxis.Range, minGapY);
            }
        }
        if (categoryAxis.IsCrossingInside)
        {
            if (!categoryAxis.IsLabelLow)
            {
                gapR = AdjustMargin(gapR, bounds.Width, ValueCrossRemainder, valueAxis.Range, GetLabelOverhang(false));
            }
            else
            {
                gapL = AdjustMargin(gapL, bounds.Width, ValueCrossOffset, valueAxis.Range, GetLabelOverhang(true));
            }
        }
        // Floors the margins after the adjustments, since AdjustMargin can return less than the
        // minimum gaps.
        ApplyMinimumGaps();
    }

    private void ApplyMinimumGaps()
    {
        gapL = Math.Max(gapL, minGapX);
        gapR = Math.Max(gapR, minGapX);
        gapT = Math.Max(gapT, minGapY);
        gapB = Math.Max(gapB, minGapY);
    }

    /// <summary>
    /// Keeps a margin only if its share of the size exceeds the crossing's share of the range,
    /// shrinking it by that share; e.g. margin 40 of 400 (0.1) against offset 0.5 of 10 (0.05)
    /// gives 38, while offset 2 of 10 (0.2) returns the minimum.
    /// </summary>
    private static float AdjustMargin(float margin, float size, float offset, float range, float minimum)
    {
        float marginRatio = margin / size;
        float offsetRatio = offset / range;
        if (marginRatio > offsetRatio)
        {
            return (1f - offsetRatio) * margin;
        }
        return minimum;
    }

    private void LayoutValueLabels()
    {
        // With no value labels, gapT and gapB keep the values they had before this call.
        if (valueAxis.IsDeleted || valueAxis.LabelsHidden)
        {
            return;
        }
        // Only the label side reserves label height plus gapHeight; the opposite side gets
        // minGapY.
        float gap = ValueLabelHeight + gapHeight;
        gapT = valueAxis.IsLabelLow ? minGapY : gap;
        gapB = valueAxis.IsLabelLow ? gap : minGapY;
    }

    private void LayoutCategoryLabels()
    {
        if (!categoryAxis.IsDeleted && !categoryAxis.LabelsHidden)
        {
            float gap = CategoryLabelWidth + gapWidth;
            gapL = categoryAxis.IsLabelLow ? gap : minGapX;
            gapR = categoryAxis.IsLabelLow ? minGapX : gap;
        }

        float overhangLeft = GetLabelOverhang(true);
        float overhangRight = GetLabelOverhang(false);
        // Overhangs are re-read after each widening because they go through ValueUnitSize and
        // IsLabelRotated; the loop ends once a pass finds both margins already cover the overhangs
        // just read.
        while (gapL < overhangLeft || gapR < overhangRight)
        {
            gapL = Math.Max(gapL, overhangLeft);
            gapR = Math.Max(gapR, overhangRight);
            overhangLeft = GetLabelOverhang(true);
            overhangRight = GetLabelOverhang(false);
        }
    }

    private float GetLabelOverhang(bool leftSide)
    {
        if (valueAxis.IsDeleted || valueAxis.LabelsHidden)
        {
            return 0f;
        }
        // The left side shows the first value label, or the last one when the axis is reversed.
        bool fromStart = leftSide ? !valueAxis.IsReversed : valueAxis.IsReversed;
        SizeF size = MeasureEdgeLabel(fromStart);
        if (!IsLabelRotated)
        {
            if (valueAxis.IsCrossBetween)
            {
                // Between-category labels sit half a unit inside the edge tick and so do not
                // overhang, while centred labels overhang by half their width.
                return 0f;
            }
            return size.Width / 2f;
        }

        float extent = GetRotatedExtent(size);
        // A rotated label extends to one side only, the left when labels are low, so the other
        // side gets no overhang.
        if (valueAxis.IsLabelLow != leftSide)
        {
            return 0f;
        }
        if (valueAxis.IsCrossBetween)
        {
            return extent - ValueUnitSize / 2f;
        }
        return extent;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        // Starts at the first or last major point and steps inward past points whose value kind is
        // Empty, then measures the label of the point reached.
        ChartSeries[] points = valueAxis.MajorPoints;
        int idx = fromStart ? 0 : points.Length - 1;
        ChartSeries point = points[idx];
        if (fromStart)
        {
            while (point.ValueKind == ChartValueKind.Empty && idx < points.Length)
            {
                point = points[idx++];
            }
        }
        else
        {
            while (point.ValueKind == ChartValueKind.Empty && idx >= 0)
            {
                point = points[idx--];
            }
        }
        ChartLabel label = point.CreateLabel(context.Graphics, valueAxis.TextProperties, valueAxis.ShapeProperties, context);
        return label.Bounds.Size;
    }

    private SizeF MeasureLabels(ChartSeries[] points, DmlAxis axis)
    {
        // Width and height are maximised separately, so the result can pair one label's width with
        // another's height; no points gives SizeF.Empty.
        float width = 0f;
        float height = 0f;
        for (int idx = 0; idx < points.Length; idx++)
        {
            ChartLabel label = points[idx].CreateLabel(context.Graphics, axis.TextProperties, axis.ShapeProperties, context);
            width = Math.Max(width, label.Bounds.Width);
            height = Math.Max(height, label.Bounds.Height);
        }
        return new SizeF(width, height);
    }

    private static float GetRotatedExtent(SizeF size)
    {
        // Each side projects by its length over √2 at 45 degrees, so the sum is the axis-aligned
        // extent of the rotated box, e.g. 60 by 20 gives 42.4 + 14.1 ≈ 56.6.
        float halfWidth = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float halfHeight = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return halfWidth + halfHeight;
    }

    #endregion
}
