/*
 * Maps axis values to pixel positions inside a rectangular plot area and draws the axis lines,
 * tick marks, gridlines and tick labels of a two-axis chart. Layout runs first: UpdateLayout sets
 * the left and right margins from the widest vertical label and the overhang of the edge
 * horizontal labels, then the top and bottom margins from the horizontal label height, and finally
 * shrinks margins when an axis crosses at a custom value. Every drawing method places things
 * through ValueToPoint, which reads leftMargin and topMargin, so points computed before layout
 * finishes use stale margins. The largest label sizes are measured once and cached in two fields
 * shared by layout and drawing.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// 直角坐标系
/// </summary>
internal class CartesianChartRenderer : PlaneRenderer
{
    /// <summary>
    /// Cached size of the largest horizontal-axis label; SizeF.Empty means "not measured yet" and
    /// triggers measurement in MaxHorizontalLabelSize.
    /// </summary>
    private SizeF cachedHorizontalSize;
    private SizeF cachedVerticalSize;

    #region 构造函数
    /// <summary>
    /// 直角坐标系构造函数
    /// </summary>
    internal CartesianChartRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis,
        ChartContext context, RectangleF dataArea, bool swapAxis)
        : base(horizontalAxis, verticalAxis, context, dataArea)
    {
        // Start both caches empty so the first read measures the labels.
        cachedHorizontalSize = SizeF.Empty;
        cachedVerticalSize = SizeF.Empty;

        this.SwapAxis = swapAxis;
    }
    #endregion

    #region 属性

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Cartesian;
        }
    }

    /// <summary>
    /// y轴每个单位的距离
    /// </summary>
    private float VerticalUnitSize
    {
        // Pixels per axis unit, e.g. a plot 300 high over a range of 60 gives 5 per unit.
        get { return PlotHeight / vertAxis.Range; }
    }

    /// <summary>
    /// x轴每个单位的距离
    /// </summary>
    private float HorizontalUnitSize
    {
        get { return PlotWidth / horizAxis.Range; }
    }

    /// <summary>
    /// Distance in axis units from the start of the vertical axis (Minimum, or Maximum when
    /// reversed) to the crossing value, e.g. minimum 0 and CrossesAt 20 give 20.
    /// </summary>
    private float VerticalCrossingOffset
    {
        get
        {
            float distance;
            if (!vertAxis.IsReversed)
                distance = vertAxis.CrossesAt - vertAxis.Minimum;
            else
                distance = vertAxis.Maximum - vertAxis.CrossesAt;
            return Math.Abs(distance);
        }
    }

    /// <summary>
    /// The rest of the range past the crossing, e.g. range 100 with offset 20 gives 80.
    /// </summary>
    private float VerticalCrossingRemainder
    {
        get { return vertAxis.Range - VerticalCrossingOffset; }
    }

    /// <summary>
    /// Same measure as VerticalCrossingOffset, taken along the horizontal axis.
    /// </summary>
    private float HorizontalCrossingOffset
    {
        get
        {
            float distance;
            if (!horizAxis.IsReversed)
                distance = horizAxis.CrossesAt - horizAxis.Minimum;
            else
                distance = horizAxis.Maximum - horizAxis.CrossesAt;
            return Math.Abs(distance);
        }
    }

    private float HorizontalCrossingRemainder
    {
        get { return horizAxis.Range - HorizontalCrossingOffset; }
    }

    /// <summary>
    /// 横轴标签放不下时旋转
    /// </summary>
    private bool AreHorizontalLabelsRotated
    {
        // Labels rotate when the widest one is wider than the room each drawn label gets, e.g. a
        // step of 40 with interval 2 gives 80, so a 90-wide label triggers rotation.
        get { return MaxHorizontalLabelWidth > HorizontalStepSize * HorizontalLabelInterval; }
    }

    private float MaxVerticalLabelWidth
    {
        get { return MaxVerticalLabelSize.Width; }
    }

    private float MaxHorizontalLabelWidth
    {
        get { return MaxHorizontalLabelSize.Width; }
    }

    private float HorizontalLabelHeight
    {
        get
        {
            if (!AreHorizontalLabelsRotated)
                return MaxHorizontalLabelSize.Height;
            // Rotated labels stand 45 degrees off, so their height is the vertical extent of the
            // tilted box.
            return GetRotatedExtent(MaxHorizontalLabelSize);
        }
    }

    /// <summary>
    /// y轴步长
    /// </summary>
    private float VerticalStepSize
    {
        // Fewer than two keep the divisor at one.
        get { return PlotHeight / Math.Max(vertAxis.MajorPoints.Length - 1, 1); }
    }

    /// <summary>
    /// How many major steps separate drawn labels; DrawVerticalLabels labels only indices divisible
    /// by it.
    /// </summary>
    private int VerticalLabelInterval
    {
        get { return PlaneMath.GetLabelInterval(VerticalStepSize, vertAxis.TextProperties, context); }
    }

    /// <summary>
    /// x轴步长
    /// </summary>
    private float HorizontalStepSize
    {
        get { return PlotWidth / Math.Max(horizAxis.MajorPoints.Length - 1, 1); }
    }

    private int HorizontalLabelInterval
    {
        get { return PlaneMath.GetLabelInterval(HorizontalStepSize, horizAxis.TextProperties, context); }
    }

    /// <summary>
    /// When CrossesBetween is set, values sit midway between ticks, so positions shift by half a
    /// step; otherwise there is no shift.
    /// </summary>
    private float HorizontalHalfStep
    {
        get
        {
            if (!horizAxis.CrossesBetween)
                return 0f;
            return HorizontalStepSize / 2f;
        }
    }

    private float VerticalHalfStep
    {
        get
        {
            if (!vertAxis.CrossesBetween)
                return 0f;
            return VerticalStepSize / 2f;
        }
    }

    /// <summary>
    /// 横轴的标签最大矩形大小
    /// </summary>
    private SizeF MaxHorizontalLabelSize
    {
        get
        {
            // An all-zero measurement also reads as empty, so in that case the labels are measured
            // again on every read.
            if (cachedHorizontalSize.IsEmpty)
                cachedHorizontalSize = this.GetMaxAxisLabelSize(horizAxis.MajorPoints, horizAxis);
            return cachedHorizontalSize;
        }
    }

    private SizeF MaxVerticalLabelSize
    {
        get
        {
            if (cachedVerticalSize.IsEmpty)
                cachedVerticalSize = this.GetMaxAxisLabelSize(vertAxis.MajorPoints, vertAxis);
            return cachedVerticalSize;
        }
    }

    #endregion

    #region 重写函数

    /// <summary>
    /// The origin is where the two axes cross, not the plot corner.
    /// </summary>
    public override PointF Origin()
    {
        return ValueToPoint(horizAxis.CrossesAt, vertAxis.CrossesAt);
    }

    /// <summary>
    /// The value pair is assigned to the axes according to axesSwapped, then moved right by the
    /// horizontal half step and up by the vertical half step, since screen Y grows downward.
    /// </summary>
    public override PointF ComputeOffsetPoint(float x, float y)
    {
        float valueX = axesSwapped ? x : y;
        float valueY = axesSwapped ? y : x;

        PointF p = ValueToPoint(valueX, valueY);
        return new PointF(p.X + HorizontalHalfStep, p.Y - VerticalHalfStep);
    }

    /// <summary>
    /// Subtracts each axis minimum, scales by pixels per unit, then adds the margin. Horizontal
    /// values grow rightward unless reversed; vertical values grow upward from the bottom unless
    /// reversed. Example: minimum 0, range 10, PlotWidth 200, leftMargin 30, x 4 gives 4*20+30 =
    /// 110, or 200-80+30 = 150 when reversed.
    /// </summary>
    private PointF ValueToPoint(float x, float y)
    {
        x -= horizAxis.Minimum;
        y -= vertAxis.Minimum;

        float dx;
        float dy;

        if (horizAxis.IsReversed)
            dx = PlotWidth - x * HorizontalUnitSize;
        else
            dx = x * HorizontalUnitSize;
        dx += leftMargin;

        if (vertAxis.IsReversed)
            dy = y * VerticalUnitSize;
        else
            dy = PlotHeight - y * VerticalUnitSize;
        dy += topMargin;

        return new PointF(dx, dy);
    }

    protected override void DrawHorizontalTicks()
    {
        // The two ends span the full vertical range, so gridlines cross the whole plot height.
        PointF start = ValueToPoint(horizAxis.CrossesAt, vertAxis.Minimum);
        PointF end = ValueToPoint(horizAxis.CrossesAt, vertAxis.Maximum);

        // Minor gridlines are drawn before major ones, so major lines end up on top.
        if (horizAxis.MinorGridlines != null)
            DrawGridlines(horizAxis, start, end, true, false);

        if (horizAxis.MajorGridlines != null)
            DrawGridlines(horizAxis, start, end, true, true);
    }

    protected override void DrawVerticalTicks()
    {
        // The two ends span the full horizontal range, so gridlines cross the whole plot width.
        PointF start = ValueToPoint(horizAxis.Minimum, vertAxis.CrossesAt);
        PointF end = ValueToPoint(horizAxis.Maximum, vertAxis.CrossesAt);

        if (vertAxis.MinorGridlines != null)
            DrawGridlines(vertAxis, start, end, false, false);

        if (vertAxis.MajorGridlines != null)
            DrawGridlines(vertAxis, start, end, false, true);
    }

    private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool horizontal, bool major)
    {
        DataPoint[] points = major ? axis.MajorPoints : axis.MinorPoints;
        SeriesGroup gridlines = major ? axis.MajorGridlines : axis.MinorGridlines;

        for (int i = 0; i < points.Length; i++)
        {
            DataPoint point = points[i];
            // Only one coordinate of this point is used, X for horizontal and Y for vertical, so
            // the same value serves both arguments.
            PointF position = ValueToPoint(point.Value, point.Value);

            // The other coordinate comes from start and end, so each line runs the full length
            // between them.
            PointF lineStart = horizontal
                ? new PointF(position.X, start.Y)
                : new PointF(start.X, position.Y);
            PointF lineEnd = horizontal
                ? new PointF(position.X, end.Y)
                : new PointF(end.X, position.Y);

            DrawGridline(lineStart, lineEnd, gridlines, major);
        }
    }

    /// <summary>
    /// 横轴标签绘制
    /// </summary>
    protected override void DrawHorizontalLabels()
    {
        // The horizontal axis line lies at the vertical axis's crossing value.
        PointF start = ValueToPoint(horizAxis.Minimum, vertAxis.CrossesAt);
        PointF end = ValueToPoint(horizAxis.Maximum, vertAxis.CrossesAt);
        DrawLine(start, end, horizAxis.ShapeProperties);

        for (int i = 0; i < horizAxis.MajorPoints.Length; i++)
        {
            DataPoint point = horizAxis.MajorPoints[i];
            PointF position = ValueToPoint(point.Value, vertAxis.CrossesAt);

            // Ticks point away from the plot: upward when the axis is at the top, downward
            // otherwise.
            float tickY = horizAxis.Position == AxisPosition.Top
                ? position.Y - horizontalTickLength
                : position.Y + horizontalTickLength;
            DrawLine(new PointF(position.X, tickY), position, horizAxis.ShapeProperties);

            // Only every HorizontalLabelInterval-th tick gets a label, starting with the first,
            // e.g. interval 3 labels indices 0, 3 and 6.
            if (i % HorizontalLabelInterval == 0)
                DrawTickLabel(point, false);
        }
    }

    /// <summary>
    /// 纵轴标签绘制
    /// </summary>
    protected override void DrawVerticalLabels()
    {
        // The vertical axis line lies at the horizontal axis's crossing value.
        PointF start = ValueToPoint(horizAxis.CrossesAt, vertAxis.Minimum);
        PointF end = ValueToPoint(horizAxis.CrossesAt, vertAxis.Maximum);
        DrawLine(start, end, vertAxis.ShapeProperties);

        for (int i = 0; i < vertAxis.MajorPoints.Length; i++)
        {
            DataPoint point = vertAxis.MajorPoints[i];
            PointF position = ValueToPoint(horizAxis.CrossesAt, point.Value);

            // Ticks extend left when the axis is on the left, right otherwise.
            float tickX = vertAxis.Position == AxisPosition.Left
                ? position.X - verticalTickLength
                : position.X + verticalTickLength;
            DrawLine(new PointF(tickX, position.Y), position, vertAxis.ShapeProperties);

            if (i % VerticalLabelInterval == 0)
                DrawTickLabel(point, true);
        }
    }

    /// <summary>
    /// Anchors the label at the other axis's LabelPosition and at the point's value, then offsets
    /// it by its own size and the label spacing.
    /// </summary>
    protected override void DrawLabel(DataPoint point, bool vertical)
    {
        float valueX = vertical ? horizAxis.LabelPosition : point.Value;
        float valueY = vertical ? point.Value : vertAxis.LabelPosition;
        ChartAxis axis = vertical ? vertAxis : horizAxis;

        PointF position = ValueToPoint(valueX, valueY);
        TextLabel label = point.CreateLabel(context.Graphics, axis.TextProperties, axis.ShapeProperties, context);

        float top = position.Y;
        float left = position.X;

        if (vertical)
        {
            // Vertical labels are centred on the tick height, shifted by the vertical half step.
            top += -VerticalHalfStep - label.Bounds.Height / 2f;
            // Low labels sit left of the axis, so the whole width plus spacing is subtracted;
            // otherwise they start just right of it.
            left += axis.HasLowLabels
                ? -(label.Bounds.Width + verticalLabelSpacing)
                : verticalLabelSpacing;
        }
        else
        {
            // Low labels go below the axis; otherwise the label height plus spacing lifts them
            // above.
            top += axis.HasLowLabels
                ? horizontalLabelSpacing
                : -(label.Bounds.Height + horizontalLabelSpacing);

            // Unrotated labels centre on the tick; rotated ones put their right edge (low labels)
            // or left edge at the tick so the rotation pivot lands there.
            if (!AreHorizontalLabelsRotated)
                left += HorizontalHalfStep - label.Bounds.Width / 2f;
            else
                left += axis.HasLowLabels ? HorizontalHalfStep - label.Bounds.Width : HorizontalHalfStep;
        }

        PointF location = new PointF(left, top);
        label.Sprite.Transform.Translate(location.X, location.Y);

        LayoutOptions group = new LayoutOptions();
        group.Add(label.Sprite);

        if (!vertical && AreHorizontalLabelsRotated)
        {
            // The pivot is the label corner nearest the tick: top-right for low labels,
            // bottom-left otherwise.
            float pivotX = axis.HasLowLabels ? location.X + label.Bounds.Width : location.X;
            float pivotY = axis.HasLowLabels ? location.Y : location.Y + label.Bounds.Height;

            group.Transform = new TransformMatrix();
            group.Transform.RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        context.Layer.Add(group);
    }

    /// <summary>
    /// Pixels per step divided by major steps plus the minor fraction, e.g. step 50, major 2,
    /// minorPercent 50 gives 50 / 2.5 = 20.
    /// </summary>
    internal float ComputeScale(int major, int minorPercent)
    {
        float step = axesSwapped ? HorizontalStepSize : VerticalStepSize;
        return step / (major + minorPercent / 100f);
    }

    protected override void UpdateLayout()
    {
        // Vertical labels set left and right first, horizontal labels set top and bottom, and the
        // crossing adjustment runs last because it scales the margins just set.
        LayoutVerticalLabels();
        LayoutHorizontalLabels();
        AdjustMarginsForCrossing();
    }

    #endregion

    #region 相关函数

    /// <summary>
    /// With a custom crossing the labels sit at the crossing rather than the plot edge, so the
    /// margin reserved at that edge can shrink.
    /// </summary>
    private void AdjustMarginsForCrossing()
    {
        if (horizAxis.HasCustomCrossing)
        {
            if (horizAxis.HasLowLabels)
                bottomMargin = AdjustMargin(bottomMargin, plotBounds.Height, VerticalCrossingOffset, vertAxis.Range, minVerticalMargin);
            else
                topMargin = AdjustMargin(topMargin, plotBounds.Height, VerticalCrossingRemainder, vertAxis.Range, minVerticalMargin);
        }

        if (vertAxis.HasCustomCrossing)
        {
            if (vertAxis.HasLowLabels)
                leftMargin = AdjustMargin(leftMargin, plotBounds.Width, HorizontalCrossingOffset, horizAxis.Range, GetLabelOverhang(true));
            else
                rightMargin = AdjustMargin(rightMargin, plotBounds.Width, HorizontalCrossingRemainder, horizAxis.Range, GetLabelOverhang(false));
        }

        // Whatever the adjustments gave, no margin may fall below its minimum.
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        leftMargin = Math.Max(leftMargin, minHorizontalMargin);
        rightMargin = Math.Max(rightMargin, minHorizontalMargin);
        topMargin = Math.Max(topMargin, minVerticalMargin);
        bottomMargin = Math.Max(bottomMargin, minVerticalMargin);
    }

    /// <summary>
    /// If the margin's share of the plot size is no more than the share of the range between edge
    /// and crossing, the labels fit inside the plot and the margin drops to minimum; otherwise it
    /// is scaled by (1 - distanceRatio). Example: margin 40 of 400 is 0.1, distance 20 of 100 is
    /// 0.2, so minimum; distance 5 gives 0.95 * 40 = 38.
    /// </summary>
    private static float AdjustMargin(float margin, float size, float distance, float range, float minimum)
    {
        float marginRatio = margin / size;
        float distanceRatio = distance / range;
        if (marginRatio <= distanceRatio)
            return minimum;
        return (1f - distanceRatio) * margin;
    }

    private void LayoutHorizontalLabels()
    {
        if (horizAxis.IsDeleted)
            return;
        if (horizAxis.HideLabels)
            return;

        // Space goes on the side the labels are drawn: bottom for low labels, top otherwise.
        float height = HorizontalLabelHeight + horizontalLabelSpacing;
        topMargin = horizAxis.HasLowLabels ? minVerticalMargin : height;
        bottomMargin = horizAxis.HasLowLabels ? height : minVerticalMargin;
    }

    private void LayoutVerticalLabels()
    {
        if (!vertAxis.IsDeleted && !vertAxis.HideLabels)
        {
            // The widest vertical label plus spacing is reserved on the side the labels are drawn.
            float width = MaxVerticalLabelWidth + verticalLabelSpacing;
            leftMargin = vertAxis.HasLowLabels ? width : minHorizontalMargin;
            rightMargin = vertAxis.HasLowLabels ? minHorizontalMargin : width;
        }

        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        // Raises each margin to cover its overhang, then reads both overhangs again, since they go
        // through HorizontalStepSize and rotation, which use the plot width; the loop ends once
        // both margins cover them.
        while (leftMargin < leftOverhang || rightMargin < rightOverhang)
        {
            leftMargin = Math.Max(leftMargin, leftOverhang);
            rightMargin = Math.Max(rightMargin, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// How far the edge horizontal label reaches past the plot side. Unrotated labels centred on
    /// the edge tick stick out by half their width, or not at all when CrossesBetween centres them
    /// inside the first step. Rotated labels reach out only on the side they lean toward, less half
    /// a step when between.
    /// </summary>
    private float GetLabelOverhang(bool left)
    {
        if (horizAxis.IsDeleted)
            return 0f;
        if (horizAxis.HideLabels)
            return 0f;

        // The left edge holds the first major point unless the axis is reversed.
        bool first = left ? !horizAxis.IsReversed : horizAxis.IsReversed;
        SizeF size = MeasureEdgeLabel(first);

        if (!AreHorizontalLabelsRotated)
        {
            if (horizAxis.CrossesBetween)
                return 0f;
            return size.Width / 2f;
        }

        float extent = GetRotatedExtent(size);
        if (horizAxis.HasLowLabels != left)
            return 0f;
        if (horizAxis.CrossesBetween)
            return extent - HorizontalStepSize / 2f;
        return extent;
    }

    private SizeF MeasureEdgeLabel(bool first)
    {
        DataPoint[] labels = horizAxis.MajorPoints;
        int index = first ? 0 : labels.Length - 1;
        DataPoint point = labels[index];

        // Walks inward past points whose Kind is None to measure a labelled point.
        if (first)
        {
            while (point.Kind == DataPointKind.None && index < labels.Length)
                point = labels[index++];
        }
        else
        {
            while (point.Kind == DataPointKind.None && index >= 0)
                point = labels[index--];
        }

        TextLabel label = point.CreateLabel(context.Graphics, horizAxis.TextProperties, horizAxis.ShapeProperties, context);
        return label.Bounds.Size;
    }

    /// <summary>
    /// 获取最大的标签矩形大小
    /// </summary>
    private SizeF GetMaxAxisLabelSize(DataPoint[] label, ChartAxis axis)
    {
        TextLabel labelInfo;
        float maxLabelWidth = 0;
        float maxLabelHeight = 0;
        // Width and height maxima are kept separately, so they may come from different labels.
        for (int i = 0; i < label.Length; i++)
        {
            labelInfo = label[i].CreateLabel(context.Graphics, axis.TextProperties, axis.ShapeProperties, context);
            maxLabelWidth = Math.Max(maxLabelWidth, labelInfo.Bounds.Width);
            maxLabelHeight = Math.Max(maxLabelHeight, labelInfo.Bounds.Height);
        }
        return new SizeF(maxLabelWidth, maxLabelHeight);
    }

    /// <summary>
    /// 旋转45度后的高度
    /// </summary>
    private static float GetRotatedExtent(SizeF size)
    {
        // A 45-degree turn makes each side contribute its length over the square root of two, e.g.
        // 40 by 10 gives 28.28 + 7.07 = 35.36.
        float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }

    #endregion
}
