/*
 * Maps chart data values onto a rectangular plot area with one horizontal and one vertical axis,
 * and draws the axis lines, ticks, tick labels and gridlines there. Every drawing path converts
 * values through InterpretCartesianCoord, which scales by the plot size over each axis span and
 * adds the left and bottom margins. Layout must run before drawing: it measures the category
 * labels, sets the four margins from them, and then trims the margins where the axes cross inside
 * the plot. The widest and tallest label sizes are measured once and cached in two fields, and
 * many properties read them to decide whether horizontal labels are rotated.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer2 : DmlChartPlaneRenderer
{
    /// <summary>
    /// Lazily filled by the label-size properties below; SizeF.Empty means "not measured yet".
    /// </summary>
    private SizeF cachedHorizontalLabelSize;
    private SizeF cachedVerticalLabelSize;

    internal CartesianPlaneRenderer2(DmlChartAxis horizontalAxis, DmlChartAxis verticalAxis,
                                     DmlChartRenderContext renderContext, RectangleF bounds, bool rotateLabels)
        : base(horizontalAxis, verticalAxis, renderContext, bounds)
    {
        cachedHorizontalLabelSize = SizeF.Empty;
        cachedVerticalLabelSize = SizeF.Empty;

        SetLabelRotation(rotateLabels);
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    /// <summary>
    /// Pixels per vertical axis unit, e.g. PlotHeight 100 over Span 5 gives 20.
    /// </summary>
    private float verticalCategoryStep
    {
        get { return PlotHeight / verticalAxis.Span; }
    }

    private float horizontalCategoryStep
    {
        get { return PlotWidth / horizontalAxis.Span; }
    }

    /// <summary>
    /// Distance in axis units from the axis start to where the other axis crosses, counted from
    /// MaxValue when the orientation is reversed; Math.Abs keeps it non-negative.
    /// </summary>
    private float verticalSpanBeforeCross
    {
        get
        {
            float span;
            if (verticalAxis.IsOrientationReversed)
                span = verticalAxis.MaxValue - verticalAxis.CrossesValue;
            else
                span = verticalAxis.CrossesValue - verticalAxis.MinValue;
            return Math.Abs(span);
        }
    }

    private float verticalSpanAfterCross
    {
        get { return verticalAxis.Span - verticalSpanBeforeCross; }
    }

    private float horizontalSpanBeforeCross
    {
        get
        {
            float span;
            if (horizontalAxis.IsOrientationReversed)
                span = horizontalAxis.MaxValue - horizontalAxis.CrossesValue;
            else
                span = horizontalAxis.CrossesValue - horizontalAxis.MinValue;
            return Math.Abs(span);
        }
    }

    private float horizontalSpanAfterCross
    {
        get { return horizontalAxis.Span - horizontalSpanBeforeCross; }
    }

    /// <summary>
    /// Labels are rotated when the widest label is wider than the room between two drawn labels,
    /// e.g. width 60 against step 25 times skip count 2 (50) rotates them.
    /// </summary>
    private bool horizontalAxisLabelsRotated
    {
        get { return horizontalAxisLabelWidth > horizontalAxisCategoryStep * horizontalAxisLabelSkipCount; }
    }

    private float verticalAxisLabelWidth
    {
        get { return verticalAxisLabelSize.Width; }
    }

    private float horizontalAxisLabelWidth
    {
        get { return horizontalAxisLabelSize.Width; }
    }

    /// <summary>
    /// When rotated, the height is the extent of the 45-degree box rather than the label's own
    /// height.
    /// </summary>
    private float horizontalAxisLabelHeight
    {
        get
        {
            if (!horizontalAxisLabelsRotated)
                return horizontalAxisLabelSize.Height;
            return CalcCategoryLabelSize(horizontalAxisLabelSize);
        }
    }

    /// <summary>
    /// Spacing between neighbouring category ticks; dividing by at least 1 means one or zero
    /// categories get the whole plot height.
    /// </summary>
    private float verticalAxisCategoryStep
    {
        get { return PlotHeight / Math.Max(verticalAxis.Categories.Length - 1, 1); }
    }

    /// <summary>
    /// Draw every n-th label only; tick loops test i modulo this value.
    /// </summary>
    private int verticalAxisLabelSkipCount
    {
        get { return DmlChartLabelLayout.GetLabelSkipCount(verticalAxisCategoryStep, verticalAxis.Font, renderContext); }
    }

    private float horizontalAxisCategoryStep
    {
        get { return PlotWidth / Math.Max(horizontalAxis.Categories.Length - 1, 1); }
    }

    private int horizontalAxisLabelSkipCount
    {
        get { return DmlChartLabelLayout.GetLabelSkipCount(horizontalAxisCategoryStep, horizontalAxis.Font, renderContext); }
    }

    /// <summary>
    /// Half a category step when the axis crosses between categories, so points and labels sit in
    /// the middle of a slot instead of on a tick.
    /// </summary>
    private float horizontalAxisOffset
    {
        get
        {
            if (!horizontalAxis.IsCrossBetween)
                return 0f;
            return horizontalAxisCategoryStep / 2f;
        }
    }

    private float verticalAxisOffset
    {
        get
        {
            if (!verticalAxis.IsCrossBetween)
                return 0f;
            return verticalAxisCategoryStep / 2f;
        }
    }

    /// <summary>
    /// Measured once from all categories; a zero-by-zero result is not cached and is measured again
    /// on the next read.
    /// </summary>
    private SizeF horizontalAxisLabelSize
    {
        get
        {
            if (cachedHorizontalLabelSize.IsEmpty)
                cachedHorizontalLabelSize = CalcCategoryLabelSize(horizontalAxis.Categories, horizontalAxis);
            return cachedHorizontalLabelSize;
        }
    }

    private SizeF verticalAxisLabelSize
    {
        get
        {
            if (cachedVerticalLabelSize.IsEmpty)
                cachedVerticalLabelSize = CalcCategoryLabelSize(verticalAxis.Categories, verticalAxis);
            return cachedVerticalLabelSize;
        }
    }

    public override PointF Origin()
    {
        return InterpretCartesianCoord(horizontalAxis.CrossesValue, verticalAxis.CrossesValue);
    }

    /// <summary>
    /// The incoming pair is swapped unless isReversed is set: normally y drives the horizontal
    /// position and x the vertical one. The cross-between offsets then shift the point half a step
    /// right and half a step down.
    /// </summary>
    public override PointF TransformPoint(float x, float y)
    {
        float horizontalValue = isReversed ? x : y;
        float verticalValue = isReversed ? y : x;
        PointF basePoint = InterpretCartesianCoord(horizontalValue, verticalValue);

        return new PointF((basePoint.X + horizontalAxisOffset),
                          (basePoint.Y - verticalAxisOffset));
    }

    /// <summary>
    /// Shifts each value by its axis minimum and scales it by the category step. Example: min 0,
    /// PlotWidth 200, span 10 gives step 20, so x=3 becomes 60 plus leftMargin; a reversed axis
    /// gives 200-60=140 instead. The vertical value is measured down from PlotHeight unless
    /// reversed.
    /// </summary>
    private PointF InterpretCartesianCoord(float x, float y)
    {
        x -= horizontalAxis.MinValue;
        y -= verticalAxis.MinValue;

        if (horizontalAxis.IsOrientationReversed)
            x = PlotWidth - x*horizontalCategoryStep;
        else
            x = x*horizontalCategoryStep;
        x += leftMargin;

        if (verticalAxis.IsOrientationReversed)
            y = y*verticalCategoryStep;
        else
            y = PlotHeight - y*verticalCategoryStep;
        y += bottomMargin;

        return new PointF(x, y);
    }

    /// <summary>
    /// Vertical gridlines for the horizontal axis run from the vertical minimum to maximum; minor
    /// lines are drawn first so major lines are drawn over them.
    /// </summary>
    protected override void DrawFirstAxis()
    {
        PointF start = InterpretCartesianCoord(horizontalAxis.CrossesValue, verticalAxis.MinValue);
        PointF end = InterpretCartesianCoord(horizontalAxis.CrossesValue, verticalAxis.MaxValue);

        if (horizontalAxis.MinorGridlines != null)
            DrawGridLines(horizontalAxis, start, end, true, false);
        if (horizontalAxis.MajorGridlines != null)
            DrawGridLines(horizontalAxis, start, end, true, true);
    }

    protected override void DrawSecondAxis()
    {
        PointF start = InterpretCartesianCoord(horizontalAxis.MinValue, verticalAxis.CrossesValue);
        PointF end = InterpretCartesianCoord(horizontalAxis.MaxValue, verticalAxis.CrossesValue);

        if (verticalAxis.MinorGridlines != null)
            DrawGridLines(verticalAxis, start, end, false, false);
        if (verticalAxis.MajorGridlines != null)
            DrawGridLines(verticalAxis, start, end, false, true);
    }

    /// <summary>
    /// Gridlines are drawn at each major or minor category value, spanning from start to end across
    /// the plot.
    /// </summary>
    private void DrawGridLines(DmlChartAxis axis, PointF start, PointF end, bool isVertical, bool isMajor)
    {
        DmlChartCategory[] categories = isMajor ? axis.Categories : axis.MinorCategories;
        DmlChartGridlines gridLines = isMajor ? axis.MajorGridlines : axis.MinorGridlines;

        for (int i = 0; i < categories.Length; i++)
        {
            DmlChartCategory category = categories[i];
            // Both coordinates receive the same value, but only X is used for vertical lines and
            // only Y for horizontal ones.
            PointF point = InterpretCartesianCoord(category.Value, category.Value);
            PointF lineStart = isVertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF lineEnd = isVertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            DrawGridLine(lineStart, lineEnd, gridLines, isMajor);
        }
    }

    /// <summary>
    /// Draws the axis line at the vertical crossing value, then one tick per category and a label
    /// on every skip-count-th category.
    /// </summary>
    protected override void DrawHorizontalTicks()
    {
        PointF start = InterpretCartesianCoord(horizontalAxis.MinValue, verticalAxis.CrossesValue);
        PointF end = InterpretCartesianCoord(horizontalAxis.MaxValue, verticalAxis.CrossesValue);
        DrawAxisLine(start, end, horizontalAxis.Border);

        for (int i = 0; i < horizontalAxis.Categories.Length; i++)
        {
            DmlChartCategory category = horizontalAxis.Categories[i];
            PointF tickEnd = InterpretCartesianCoord(category.Value, verticalAxis.CrossesValue);
            // Ticks point up for a top-positioned axis and down otherwise, by
            // horizontalTickLength.
            float tickY = horizontalAxis.Position == AxisPosition.Top
                              ? tickEnd.Y - horizontalTickLength
                              : tickEnd.Y + horizontalTickLength;
            PointF tickStart = new PointF(tickEnd.X, tickY);
            DrawAxisLine(tickStart, tickEnd, horizontalAxis.Border);

            if (i%horizontalAxisLabelSkipCount != 0)
                continue;

            DrawAxisLabel(category, false);
        }
    }

    /// <summary>
    /// Same as the horizontal pass, with the axis line at the horizontal crossing value and ticks
    /// pointing left for a left-positioned axis.
    /// </summary>
    protected override void DrawVerticalTicks()
    {
        PointF start = InterpretCartesianCoord(horizontalAxis.CrossesValue, verticalAxis.MinValue);
        PointF end = InterpretCartesianCoord(horizontalAxis.CrossesValue, verticalAxis.MaxValue);
        DrawAxisLine(start, end, verticalAxis.Border);

        for (int i = 0; i < verticalAxis.Categories.Length; i++)
        {
            DmlChartCategory category = verticalAxis.Categories[i];
            PointF tickEnd = InterpretCartesianCoord(horizontalAxis.CrossesValue, category.Value);
            float tickX = verticalAxis.Position == AxisPosition.Left
                              ? tickEnd.X - verticalTickLength
                              : tickEnd.X + verticalTickLength;
            PointF tickStart = new PointF(tickX, tickEnd.Y);
            DrawAxisLine(tickStart, tickEnd, verticalAxis.Border);

            if (i%verticalAxisLabelSkipCount != 0)
                continue;

            DrawAxisLabel(category, true);
        }
    }

    /// <summary>
    /// Places the label at the category value on its own axis and at the other axis's label anchor
    /// value, then nudges it by the label bounds and gaps.
    /// </summary>
    protected override void DrawTickLabel(DmlChartCategory category, bool isVertical)
    {
        float x = isVertical ? horizontalAxis.LabelAnchorValue : category.Value;
        float y = isVertical ? category.Value : verticalAxis.LabelAnchorValue;
        DmlChartAxis axis = isVertical ? verticalAxis : horizontalAxis;

        PointF position = InterpretCartesianCoord(x, y);
        DmlChartLabel label = category.CreateLabel(renderContext.Document, axis.Font, axis.Border, renderContext);
        float top = position.Y;
        float left = position.X;

        if (isVertical)
        {
            // Vertical labels are centred on the tick and sit left of it when flipped, right of it
            // otherwise.
            top += -verticalAxisOffset - label.Bounds.Height/2f;
            left += axis.IsLabelPositionFlipped ? -(label.Bounds.Width + verticalLabelGap) : verticalLabelGap;
        }
        else
        {
            top += axis.IsLabelPositionFlipped ? labelGap : -(label.Bounds.Height + labelGap);

            // Rotated labels keep one edge at the tick, centred labels straddle it by half their
            // width.
            if (horizontalAxisLabelsRotated)
                left += axis.IsLabelPositionFlipped ? horizontalAxisOffset - label.Bounds.Width : horizontalAxisOffset;
            else
                left += horizontalAxisOffset - label.Bounds.Width/2f;
        }

        PointF location = new PointF(left, top);
        label.Element.Transform.Translate(location.X, location.Y);
        RenderGroup group = new RenderGroup();
        group.Add(label.Element);

        // Rotation of -45 degrees is about the label corner at the tick side: the right, top
        // corner when flipped, otherwise the left corner on the larger-y edge.
        if (!isVertical && horizontalAxisLabelsRotated)
        {
            float pivotX = axis.IsLabelPositionFlipped ? location.X + label.Bounds.Width : location.X;
            float pivotY = axis.IsLabelPositionFlipped ? location.Y : location.Y + label.Bounds.Height;
            group.Transform = new RenderTransform();
            group.Transform.RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        renderContext.Elements.Add(group);
    }

    /// <summary>
    /// Width of one bar: the category step divided by series count plus gap as a fraction, e.g.
    /// step 30, 3 series, gap 150 gives 30/4.5 ≈ 6.67.
    /// </summary>
    internal float ComputeScale(int seriesCount, int gapWidth)
    {
        float step = isReversed ? horizontalAxisCategoryStep : verticalAxisCategoryStep;
        return step/(seriesCount + gapWidth/100f);
    }

    /// <summary>
    /// Order matters: side margins depend on horizontal label widths, vertical margins on label
    /// heights, and the plot-area trim reads all four margins.
    /// </summary>
    protected override void Layout()
    {
        CalcLabelWidth();
        CalcLabelHeight();
        SetPlotAreaSize();
    }

    /// <summary>
    /// When labels follow the axis crossing, the margin on the label side is trimmed by how much of
    /// the span lies beyond the crossing; minimums are enforced afterwards.
    /// </summary>
    private void SetPlotAreaSize()
    {
        if (horizontalAxis.LabelsNextToAxis)
        {
            if (horizontalAxis.IsLabelPositionFlipped)
                topMargin = UpdateIfReachBoundLeft(topMargin, plotBounds.Height, verticalSpanBeforeCross,
                                                   verticalAxis.Span, minimumVerticalMargin);
            else
                bottomMargin = UpdateIfReachBoundLeft(bottomMargin, plotBounds.Height, verticalSpanAfterCross,
                                                      verticalAxis.Span, minimumVerticalMargin);
        }

        if (verticalAxis.LabelsNextToAxis)
        {
            if (verticalAxis.IsLabelPositionFlipped)
                leftMargin = UpdateIfReachBoundLeft(leftMargin, plotBounds.Width, horizontalSpanBeforeCross,
                                                    horizontalAxis.Span, GetMinimumSideMargin(true));
            else
                rightMargin = UpdateIfReachBoundLeft(rightMargin, plotBounds.Width, horizontalSpanAfterCross,
                                                     horizontalAxis.Span, GetMinimumSideMargin(false));
        }

        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        leftMargin = Math.Max(leftMargin, minimumHorizontalMargin);
        rightMargin = Math.Max(rightMargin, minimumHorizontalMargin);
        bottomMargin = Math.Max(bottomMargin, minimumVerticalMargin);
        topMargin = Math.Max(topMargin, minimumVerticalMargin);
    }

    /// <summary>
    /// Compares the margin's share of the available size (a) with the share of span beyond the
    /// crossing (b). Example: margin 20 of 200 gives a=0.1; span 3 of 10 gives b=0.3, so a≤b
    /// returns sizeMin. With span 0.5 of 10, b=0.05 and the margin becomes 0.95*20=19.
    /// </summary>
    private static float UpdateIfReachBoundLeft(
        float itemSize, float labelSize, float labelSpace, float parentSize,
        float sizeMin)
    {
        float a = itemSize/labelSize;
        float b = labelSpace/parentSize;
        if (a <= b)
        {
            return sizeMin;
        }

        return (1f - b)*itemSize;
    }

    /// <summary>
    /// Deleted or hidden horizontal labels leave the vertical margins untouched.
    /// </summary>
    private void CalcLabelHeight()
    {
        if (horizontalAxis.IsDeleted || horizontalAxis.HideLabels)
            return;

        float labelSize = horizontalAxisLabelHeight + labelGap;
        // Label space goes on the bottom normally and on the top when flipped; the other side gets
        // the minimum.
        bottomMargin = horizontalAxis.IsLabelPositionFlipped ? minimumVerticalMargin : labelSize;
        topMargin = horizontalAxis.IsLabelPositionFlipped ? labelSize : minimumVerticalMargin;
    }

    /// <summary>
    /// Vertical label widths set the side margins, then edge labels of the horizontal axis may
    /// widen them further.
    /// </summary>
    private void CalcLabelWidth()
    {
        if (!verticalAxis.IsDeleted && !verticalAxis.HideLabels)
        {
            float labelSize = verticalAxisLabelWidth + verticalLabelGap;
            leftMargin = verticalAxis.IsLabelPositionFlipped ? labelSize : minimumHorizontalMargin;
            rightMargin = verticalAxis.IsLabelPositionFlipped ? minimumHorizontalMargin : labelSize;
        }

        float minLeft = GetMinimumSideMargin(true);
        float minRight = GetMinimumSideMargin(false);
        // The minimums are re-read after each raise, and the loop stops only once both margins
        // meet the latest values.
        while (leftMargin < minLeft || rightMargin < minRight)
        {
            leftMargin = Math.Max(leftMargin, minLeft);
            rightMargin = Math.Max(rightMargin, minRight);
            minLeft = GetMinimumSideMargin(true);
            minRight = GetMinimumSideMargin(false);
        }
    }

    /// <summary>
    /// Space an edge horizontal label needs beyond the plot on one side; zero when those labels are
    /// hidden.
    /// </summary>
    private float GetMinimumSideMargin(bool left)
    {
        if (horizontalAxis.IsDeleted || horizontalAxis.HideLabels)
            return 0f;

        // The left side shows the first category unless the axis is reversed.
        bool fromStart = left ? !horizontalAxis.IsOrientationReversed : horizontalAxis.IsOrientationReversed;
        SizeF labelSize = GetEdgeLabelSize(fromStart);

        // Unrotated labels centred on the first or last tick hang out by half their width;
        // cross-between placement keeps them inside.
        if (!horizontalAxisLabelsRotated)
            return horizontalAxis.IsCrossBetween ? 0f : labelSize.Width/2f;

        float rotatedSize = CalcCategoryLabelSize(labelSize);
        // Rotated labels extend only toward one side, set by the flip flag.
        bool overhangs = horizontalAxis.IsLabelPositionFlipped ? left : !left;
        if (!overhangs)
            return 0f;

        return horizontalAxis.IsCrossBetween ? rotatedSize - horizontalAxisCategoryStep/2f : rotatedSize;
    }

    /// <summary>
    /// Finds the first or last category whose label kind is not None, scanning inward from that
    /// end, and measures its label.
    /// </summary>
    private SizeF GetEdgeLabelSize(bool fromStart)
    {
        int index = fromStart ? 0 : horizontalAxis.Categories.Length - 1;
        DmlChartCategory category = horizontalAxis.Categories[index];

        if (fromStart)
        {
            while (category.LabelKind == DmlChartCategoryKind.None && index < horizontalAxis.Categories.Length)
                category = horizontalAxis.Categories[index++];
        }
        else
        {
            while (category.LabelKind == DmlChartCategoryKind.None && index >= 0)
                category = horizontalAxis.Categories[index--];
        }

        DmlChartLabel label = category.CreateLabel(renderContext.Document, horizontalAxis.Font,
                                                   horizontalAxis.Border, renderContext);
        return label.Bounds.Size;
    }

    /// <summary>
    /// Widest width and tallest height taken separately over all labels, so the result may match no
    /// single label.
    /// </summary>
    private SizeF CalcCategoryLabelSize(DmlChartCategory[] categories, DmlChartAxis axis)
    {
        float width = 0;
        float height = 0;
        for (int i = 0; i < categories.Length; i++)
        {
            DmlChartLabel label = categories[i].CreateLabel(renderContext.Document, axis.Font, axis.Border, renderContext);
            width = Math.Max(width, label.Bounds.Width);
            height = Math.Max(height, label.Bounds.Height);
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Extent of a box turned 45 degrees: w/√2 plus h/√2, e.g. 100 by 20 gives about 70.7 + 14.1 =
    /// 84.9.
    /// </summary>
    private static float CalcCategoryLabelSize(SizeF categoryLabelSize)
    {
        float c = (float)Math.Sqrt(categoryLabelSize.Width*categoryLabelSize.Width/2f);
        float c1 = (float)Math.Sqrt(categoryLabelSize.Height*categoryLabelSize.Height/2f);

        return c + c1;
    }
}
