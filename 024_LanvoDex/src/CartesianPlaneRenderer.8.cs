/*
 * Lays out and draws a two-axis chart plane. It turns data values into pixel positions, reserves
 * margins for axis labels, and draws gridlines, axis lines, tick marks and labels. Layout writes
 * the shared planeMargin fields in a fixed order: horizontal margins, then vertical margins, then
 * adjustment to where the axes cross. RealPositionConvert reads those margins, so every drawn
 * position reflects whatever margins Layout last set. X and y label sizes are measured once and
 * cached, and the choice to tilt x labels by 45 degrees drives both the margins and where each
 * label is placed.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer :
    ChartPlaneBase
{
    internal CartesianPlaneRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, ChartPlaneModel model, RectangleF bounds, bool isXYScatterChart)
        : base(horizontalAxis, verticalAxis, model, bounds)
    {
        // The size caches are reset to Empty before InitDiagram, so the first read of XLabelSize
        // or YLabelSize measures the labels.
        xPointSize = SizeF.Empty;
        yPointSize = SizeF.Empty;

        InitDiagram(isXYScatterChart);
    }
    #region 公共属性

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }
    #endregion

    #region 私有属性
    private float PointHeightScale
    {
        get
        {
            // Pixels per data unit vertically. For example, a PlaneHeight of 200 over a Range of
            // 50 gives 4.
            return PlaneHeight / yAxis.Range;
        }
    }

    private float PointWidthScale
    {
        get
        {
            return PlaneWidth / xAxis.Range;
        }
    }

    /// <summary>
    /// Data distance from the cross value to whichever end of the y axis sits at the bottom of the
    /// plane. That end is MinValue normally and MaxValue when the order is reversed, and Abs keeps
    /// the span non-negative.
    /// </summary>
    private float YAxisLowerSpan
    {
        get
        {
            float result;
            if (!yAxis.IsReverseOrder)
            {
                result = yAxis.CrossValue - yAxis.MinValue;
            }
            else
            {
                result = yAxis.MaxValue - yAxis.CrossValue;
            }
            return System.Math.Abs(result);
        }
    }

    private float YAxisUpperSpan
    {
        get
        {
            // The rest of the range, measured from the cross value to the end at the top of the
            // plane.
            return yAxis.Range - YAxisLowerSpan;
        }
    }

    /// <summary>
    /// Data distance from the cross value to whichever x end sits at the left of the plane, chosen
    /// the same way as YAxisLowerSpan.
    /// </summary>
    private float XAxisLowerSpan
    {
        get
        {
            float result;
            if (!xAxis.IsReverseOrder)
            {
                result = xAxis.CrossValue - xAxis.MinValue;
            }
            else
            {
                result = xAxis.MaxValue - xAxis.CrossValue;
            }
            return System.Math.Abs(result);
        }
    }

    private float XAxisUpperSpan
    {
        get
        {
            return xAxis.Range - XAxisLowerSpan;
        }
    }

    private bool RotateXLabels
    {
        get
        {
            // Tilts the x labels when the widest label is wider than the space between shown
            // labels. For example, a step of 40 with every second tick labelled gives 80, so a
            // label 90 wide triggers rotation.
            return XLabelWidth > AxisXStepSize * XLabelInterval;
        }
    }

    private float YLabelWidth
    {
        get
        {
            return YLabelSize.Width;
        }
    }

    private float XLabelWidth
    {
        get
        {
            return XLabelSize.Width;
        }
    }

    private float XLabelHeight
    {
        get
        {
            // A rotated label takes up its tilted bounding height rather than its text height.
            if (RotateXLabels)
            {
                return GetRotatedHeight(XLabelSize);
            }
            return XLabelSize.Height;
        }
    }

    private float AxisYStepSize
    {
        get
        {
            // Fewer than two keep the divisor at one.
            return PlaneHeight / System.Math.Max(yAxis.MajorTicks.Length - 1, 1);
        }
    }

    private int YLabelInterval
    {
        get
        {
            return AxisTickCalculator.GetLabelInterval(AxisYStepSize, yAxis.TextFormat, context);
        }
    }

    private float AxisXStepSize
    {
        get
        {
            return PlaneWidth / System.Math.Max(xAxis.MajorTicks.Length - 1, 1);
        }
    }

    private int XLabelInterval
    {
        get
        {
            return AxisTickCalculator.GetLabelInterval(AxisXStepSize, xAxis.TextFormat, context);
        }
    }

    /// <summary>
    /// Between-categories axes place points and labels half a step past each tick, centering them
    /// in their category.
    /// </summary>
    private float XCategoryOffset
    {
        get
        {
            if (!xAxis.IsBetweenCategories)
            {
                return 0f;
            }
            return AxisXStepSize / 2f;
        }
    }

    private float YCategoryOffset
    {
        get
        {
            if (!yAxis.IsBetweenCategories)
            {
                return 0f;
            }
            return AxisYStepSize / 2f;
        }
    }

    private SizeF XLabelSize
    {
        get
        {
            // Empty marks an unmeasured size. If every label measures zero, the cache stays Empty
            // and the labels are measured again on each read.
            if (xPointSize.IsEmpty)
            {
                xPointSize = MeasureLabels(xAxis.MajorTicks, xAxis);
            }
            return xPointSize;
        }
    }

    private SizeF YLabelSize
    {
        get
        {
            if (yPointSize.IsEmpty)
            {
                yPointSize = MeasureLabels(yAxis.MajorTicks, yAxis);
            }
            return yPointSize;
        }
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// Pixel position where the two axes cross.
    /// </summary>
    public override PointF Origin()
    {
        return RealPositionConvert(xAxis.CrossValue, yAxis.CrossValue);
    }

    public override PointF TransformPoint(float xValue, float yValue)
    {
        float xValueRes;
        float yValueRes;
        // When the layout is not horizontal, the value pair is swapped, so the first value runs
        // along the vertical axis.
        if (isHorizontalLayout)
        {
            xValueRes = xValue;
            yValueRes = yValue;
        }
        else
        {
            xValueRes = yValue;
            yValueRes = xValue;
        }
        PointF point = RealPositionConvert(xValueRes, yValueRes);
        // Y is reduced by YCategoryOffset because the pixel y grows downward.
        return new PointF(point.X + XCategoryOffset, point.Y - YCategoryOffset);
    }

    internal float ComputeScale(int attemptNum, int maxValue)
    {
        float step;
        if (isHorizontalLayout)
        {
            step = AxisXStepSize;
        }
        else
        {
            step = AxisYStepSize;
        }
        // Divides the step along the category axis by the attempt number plus maxValue as a
        // percentage. For example, a step of 50 with attemptNum 2 and maxValue 50 gives 50 / 2.5 =
        // 20.
        return step / (attemptNum + maxValue / 100f);
    }
    #endregion

    #region 绘画函数
    protected override void DrawAxisLines()
    {
        // Gridlines for x ticks run vertically from the y minimum to the y maximum. Only the y
        // coordinates of these two points are used, and minor lines are drawn before major ones.
        PointF pointA = RealPositionConvert(xAxis.CrossValue, yAxis.MinValue);
        PointF pointB = RealPositionConvert(xAxis.CrossValue, yAxis.MaxValue);
        if (xAxis.MinorGridlines != null)
        {
            DrawGridLines(xAxis, pointA, pointB, true, false);
        }
        if (xAxis.MajorGridlines != null)
        {
            DrawGridLines(xAxis, pointA, pointB, true, true);
        }
    }

    protected override void DrawCrossAxisLines()
    {
        // Gridlines for y ticks run horizontally across the full x range.
        PointF pointA = RealPositionConvert(xAxis.MinValue, yAxis.CrossValue);
        PointF pointB = RealPositionConvert(xAxis.MaxValue, yAxis.CrossValue);
        if (yAxis.MinorGridlines != null)
        {
            DrawGridLines(yAxis, pointA, pointB, false, false);
        }
        if (yAxis.MajorGridlines != null)
        {
            DrawGridLines(yAxis, pointA, pointB, false, true);
        }
    }

    protected override void LayoutHorizontalLabels()
    {
        // The x axis line is drawn at the y cross value, spanning the whole x range.
        PointF start = RealPositionConvert(xAxis.MinValue, yAxis.CrossValue);
        PointF end = RealPositionConvert(xAxis.MaxValue, yAxis.CrossValue);
        DrawLine(start, end, xAxis.LineFormat);
        for (int i = 0; i < xAxis.MajorTicks.Length; i++)
        {
            AxisLabel label = xAxis.MajorTicks[i];
            PointF point = RealPositionConvert(label.Value, yAxis.CrossValue);
            float tickY;
            // Ticks point away from the plane, upward for a top axis and downward otherwise.
            if (xAxis.Position == AxisPosition.Top)
            {
                tickY = point.Y - xTickLength;
            }
            else
            {
                tickY = point.Y + xTickLength;
            }
            DrawLine(new PointF(point.X, tickY), point, xAxis.LineFormat);
            // Every tick gets a mark, but only every XLabelInterval-th tick, starting with the
            // first, gets a label.
            if (i % XLabelInterval == 0)
            {
                DrawAxisLabel(label, false);
            }
        }
    }

    protected override void LayoutVerticalLabels()
    {
        PointF start = RealPositionConvert(xAxis.CrossValue, yAxis.MinValue);
        PointF end = RealPositionConvert(xAxis.CrossValue, yAxis.MaxValue);
        DrawLine(start, end, yAxis.LineFormat);
        for (int i = 0; i < yAxis.MajorTicks.Length; i++)
        {
            AxisLabel label = yAxis.MajorTicks[i];
            PointF point = RealPositionConvert(xAxis.CrossValue, label.Value);
            float tickX;
            // Ticks point left for a left-positioned axis and right otherwise.
            if (yAxis.Position == AxisPosition.Left)
            {
                tickX = point.X - yTickLength;
            }
            else
            {
                tickX = point.X + yTickLength;
            }
            DrawLine(new PointF(tickX, point.Y), point, yAxis.LineFormat);
            if (i % YLabelInterval == 0)
            {
                DrawAxisLabel(label, true);
            }
        }
    }

    protected override void DrawSeriesLabel(AxisLabel label, bool isVertical)
    {
        // Each label sits at its own value along its axis and at the other axis's
        // LabelAnchorValue.
        float xValue = isVertical ? xAxis.LabelAnchorValue : label.Value;
        float yValue = isVertical ? label.Value : yAxis.LabelAnchorValue;
        ChartAxis axis = isVertical ? yAxis : xAxis;
        PointF point = RealPositionConvert(xValue, yValue);
        TextMeasurer2 text = label.Measure(context.Graphics, axis.TextFormat, axis.LineFormat, context);
        float y = point.Y;
        float x = point.X;
        if (isVertical)
        {
            // Vertical labels are centered on their tick and lifted by YCategoryOffset. With
            // LabelsLow the label goes left of the anchor, so its full width plus the gap is
            // subtracted.
            y += -YCategoryOffset - text.Bounds.Height / 2f;
            if (!axis.LabelsLow)
            {
                x += yLabelGap;
            }
            else
            {
                x += -(text.Bounds.Width + yLabelGap);
            }
        }
        else
        {
            // Horizontal labels sit above the anchor unless LabelsLow, in which case they sit
            // below it, with xLabelGap as the spacing.
            if (!axis.LabelsLow)
            {
                y += -(text.Bounds.Height + xLabelGap);
            }
            else
            {
                y += xLabelGap;
            }
            // Unrotated labels are centered on the tick. Rotated labels start at the tick when
            // placed above, and end at it when placed low.
            if (!RotateXLabels)
            {
                x += XCategoryOffset - text.Bounds.Width / 2f;
            }
            else if (!axis.LabelsLow)
            {
                x += XCategoryOffset;
            }
            else
            {
                x += XCategoryOffset - text.Bounds.Width;
            }
        }
        PointF location = new PointF(x, y);
        // The text is moved into place first, then wrapped in a group so any rotation applies to
        // the already placed text.
        text.Entity.Transform.Translate(location.X, location.Y);
        EntityGroup group = new EntityGroup();
        ((IEntityList)group).Add((AppearanceReference)text.Entity);
        if (!isVertical && RotateXLabels)
        {
            // The text is pivoted at its bottom-left or top-right corner, so the tilted label
            // stays anchored at the tick on its side of the axis.
            float pivotX = axis.LabelsLow ? location.X + text.Bounds.Width : location.X;
            float pivotY = axis.LabelsLow ? location.Y : location.Y + text.Bounds.Height;
            group.SetTransform(new EntityTransform());
            // A -45 degree turn about the pivot tilts the label.
            group.Transform.RotateAt(-45f, new PointF(pivotX, pivotY));
        }
        ((IEntityList)context.Entities).Add((AppearanceReference)group);
    }

    protected override void Layout()
    {
        // Horizontal margins come first because XLabelHeight, used by CalcVerticalMargins, depends
        // on RotateXLabels, which reads the x step size.
        CalcHorizontalMargins();
        CalcVerticalMargins();
        FitMarginsToCross();
    }
    #endregion

    #region 私有方法
    private PointF RealPositionConvert(float xValue, float yValue)
    {
        // Values are made relative to each axis minimum, then scaled. For example, with MinValue
        // 0, a Range of 10 and a PlaneWidth of 200, an x of 3 maps to 60 plus planeMarginLeft. If
        // reversed, it maps to 140 plus planeMarginLeft.
        xValue -= xAxis.MinValue;
        yValue -= yAxis.MinValue;
        float xPosition;
        if (xAxis.IsReverseOrder)
        {
            xPosition = PlaneWidth - xValue * PointWidthScale;
        }
        else
        {
            xPosition = xValue * PointWidthScale;
        }
        xPosition += planeMarginLeft;
        float yPosition;
        if (yAxis.IsReverseOrder)
        {
            // Pixel y grows downward, so the normal order measures from the bottom edge
            // (PlaneHeight minus the offset). The reversed order measures from the top.
            yPosition = yValue * PointHeightScale;
        }
        else
        {
            yPosition = PlaneHeight - yValue * PointHeightScale;
        }
        yPosition += planeMarginTop;
        return new PointF(xPosition, yPosition);
    }

    private void DrawGridLines(ChartAxis axis, PointF start, PointF end, bool isVertical, bool isMajor)
    {
        AxisLabel[] ticks = isMajor ? axis.MajorTicks : axis.MinorTicks;
        LinePath line = isMajor ? axis.MajorGridlines : axis.MinorGridlines;
        for (int i = 0; i < ticks.Length; i++)
        {
            AxisLabel tick = ticks[i];
            // The tick value is converted as both x and y. Only X is used for vertical lines and
            // only Y for horizontal ones.
            PointF point = RealPositionConvert(tick.Value, tick.Value);
            PointF lineStart;
            PointF lineEnd;
            if (isVertical)
            {
                lineStart = new PointF(point.X, start.Y);
                lineEnd = new PointF(point.X, end.Y);
            }
            else
            {
                lineStart = new PointF(start.X, point.Y);
                lineEnd = new PointF(end.X, point.Y);
            }
            DrawGridLine(lineStart, lineEnd, line, isMajor);
        }
    }

    private void FitMarginsToCross()
    {
        // When an axis crosses inside the plane, its labels can spill into the plane part beyond
        // the cross, so the margin reserved for them may shrink.
        if (xAxis.CrossesInside)
        {
            if (!xAxis.LabelsLow)
            {
                planeMarginTop = FitMargin(planeMarginTop, bounds.Height, YAxisUpperSpan, yAxis.Range, minVerticalMargin);
            }
            else
            {
                planeMarginBottom = FitMargin(planeMarginBottom, bounds.Height, YAxisLowerSpan, yAxis.Range, minVerticalMargin);
            }
        }
        if (yAxis.CrossesInside)
        {
            if (!yAxis.LabelsLow)
            {
                planeMarginRight = FitMargin(planeMarginRight, bounds.Width, XAxisUpperSpan, xAxis.Range, GetLabelOverhang(false));
            }
            else
            {
                planeMarginLeft = FitMargin(planeMarginLeft, bounds.Width, XAxisLowerSpan, xAxis.Range, GetLabelOverhang(true));
            }
        }
        // Minimums are enforced last, so no fitted margin ends below minHorizontalMargin or
        // minVerticalMargin.
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        planeMarginLeft = System.Math.Max(planeMarginLeft, minHorizontalMargin);
        planeMarginRight = System.Math.Max(planeMarginRight, minHorizontalMargin);
        planeMarginTop = System.Math.Max(planeMarginTop, minVerticalMargin);
        planeMarginBottom = System.Math.Max(planeMarginBottom, minVerticalMargin);
    }

    private static float FitMargin(float margin, float size, float span, float range, float minimum)
    {
        // If the margin's share of the bounds is no larger than the span's share of the range, the
        // labels fit in the plane beyond the cross and only the minimum is kept. For example, a
        // margin of 30 in 300 is 0.1, and a span of 20 in 100 is 0.2, so the minimum is returned.
        // With a span of 5 the result is 0.95 * 30 = 28.5.
        float marginRatio = margin / size;
        float spanRatio = span / range;
        if (marginRatio <= spanRatio)
        {
            return minimum;
        }
        return (1f - spanRatio) * margin;
    }

    private void CalcVerticalMargins()
    {
        // Hidden or deleted x labels leave the vertical margins as they were.
        if (xAxis.IsDeleted || xAxis.LabelsHidden)
        {
            return;
        }
        // The label height plus the gap is reserved on the side the labels are drawn. The opposite
        // side gets only the minimum.
        float margin = XLabelHeight + xLabelGap;
        planeMarginTop = xAxis.LabelsLow ? minVerticalMargin : margin;
        planeMarginBottom = xAxis.LabelsLow ? margin : minVerticalMargin;
    }

    private void CalcHorizontalMargins()
    {
        if (!yAxis.IsDeleted && !yAxis.LabelsHidden)
        {
            // The widest y label plus the gap is reserved on the side the y labels are drawn.
            float margin = YLabelWidth + yLabelGap;
            planeMarginLeft = yAxis.LabelsLow ? margin : minHorizontalMargin;
            planeMarginRight = yAxis.LabelsLow ? minHorizontalMargin : margin;
        }
        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        // The edge x labels may overhang the plane's sides. The overhangs are recomputed after
        // each widening because they read AxisXStepSize and RotateXLabels, and the loop ends once
        // both margins cover them.
        while (planeMarginLeft < leftOverhang || planeMarginRight < rightOverhang)
        {
            planeMarginLeft = System.Math.Max(planeMarginLeft, leftOverhang);
            planeMarginRight = System.Math.Max(planeMarginRight, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    private float GetLabelOverhang(bool leftSide)
    {
        if (xAxis.IsDeleted || xAxis.LabelsHidden)
        {
            return 0f;
        }
        // The left edge holds the first tick unless the axis is reversed.
        bool fromStart = leftSide ? !xAxis.IsReverseOrder : xAxis.IsReverseOrder;
        SizeF size = MeasureEdgeLabel(fromStart);
        if (RotateXLabels)
        {
            float rotatedHeight = GetRotatedHeight(size);
            // A rotated label extends toward one side only: the left when LabelsLow, the right
            // otherwise. The other side has no overhang.
            if (xAxis.LabelsLow != leftSide)
            {
                return 0f;
            }
            if (xAxis.IsBetweenCategories)
            {
                // On a between-categories axis the label already sits half a step inside the
                // plane, which reduces the overhang by that amount.
                return rotatedHeight - AxisXStepSize / 2f;
            }
            return rotatedHeight;
        }
        if (xAxis.IsBetweenCategories)
        {
            return 0f;
        }
        // A centered label at the edge tick sticks out by half its width.
        return size.Width / 2f;
    }

    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        // Starts at the requested end and walks inward past labels whose content is Empty, so the
        // measured edge label is the outermost one with content.
        int index = fromStart ? 0 : xAxis.MajorTicks.Length - 1;
        AxisLabel label = xAxis.MajorTicks[index];
        if (fromStart)
        {
            while (label.Content == LabelContent.Empty && index < xAxis.MajorTicks.Length)
            {
                label = xAxis.MajorTicks[index++];
            }
        }
        else
        {
            while (label.Content == LabelContent.Empty && index >= 0)
            {
                label = xAxis.MajorTicks[index--];
            }
        }
        TextMeasurer2 text = label.Measure(context.Graphics, xAxis.TextFormat, xAxis.LineFormat, context);
        return text.Bounds.Size;
    }

    private SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            TextMeasurer2 text = labels[i].Measure(context.Graphics, axis.TextFormat, axis.LineFormat, context);
            // Width and height are maximized separately, so the result can combine the widest
            // label with the tallest one.
            width = System.Math.Max(width, text.Bounds.Width);
            height = System.Math.Max(height, text.Bounds.Height);
        }
        return new SizeF(width, height);
    }

    private static float GetRotatedHeight(SizeF size)
    {
        // Vertical extent of a box turned 45 degrees, which is (width + height) / sqrt 2. For
        // example, 40 by 10 gives 28.28 + 7.07 = 35.36.
        float widthPart = (float)System.Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)System.Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
    #endregion

    #region 私有变量
    private SizeF xPointSize;
    private SizeF yPointSize;
    #endregion
}
