/*
 * Converts chart values into pixel positions on a flat two-axis plot and draws the axis lines,
 * tick marks, grid lines and value labels, placing each result in the shared chart context.
 * MapToPlane is the common path: GetOrigin, GetPoint, grid, axis and label drawing all go through
 * it, and it adds LeftMargin and TopMargin to every point. CalculateMargins therefore has to
 * settle the margins before any drawing. The margins come from label sizes, which are measured
 * once per axis and cached, and from where each axis crosses the other.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Lays out and draws a plane whose horizontal and vertical positions each grow in a straight line
/// with the value, with either axis possibly reversed.
/// </summary>
internal class CartesianPlaneRenderer : PlaneRenderBase
{
    #region Fields

    /// <summary>
    /// Widest and tallest horizontal-axis label, measured independently. SizeF.Empty marks it as
    /// not yet measured, so a measured size of zero is measured again on every read.
    /// </summary>
    private SizeF cachedHorizontalLabelsSize;
    private SizeF cachedVerticalLabelsSize;

    #endregion

    #region Constructors

    /// <summary>
    /// Both label caches start empty, so the first read of each size property measures it.
    /// </summary>
    internal CartesianPlaneRenderer(AxisData horizontalAxis, AxisData verticalAxis, ChartContext2 context, RectangleF bounds, bool isSecondary)
        : base(horizontalAxis, verticalAxis, context, bounds)
    {
        cachedHorizontalLabelsSize = SizeF.Empty;
        cachedVerticalLabelsSize = SizeF.Empty;
        IsSecondary = isSecondary;
    }

    #endregion

    #region Properties

    public override DmlChartPlaneType CartesianType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    private float VerticalScale
    {
        // Pixels per axis unit. For example, a PlotHeight of 200 over a range of 50 gives 4.
        get { return PlotHeight / VerticalAxis.Range; }
    }

    private float HorizontalScale
    {
        get { return PlotWidth / HorizontalAxis.Range; }
    }

    private float VerticalCrossDistance
    {
        // Axis units from the edge where the vertical axis starts to the point where the other
        // axis crosses it. That edge is the minimum, or the maximum when reversed. For 0..100
        // crossing at 25, this is 25, or 75 if reversed.
        get
        {
            float distance;
            if (VerticalAxis.IsReversed)
            {
                distance = VerticalAxis.Maximum - VerticalAxis.CrossesAt;
            }
            else
            {
                distance = VerticalAxis.CrossesAt - VerticalAxis.Minimum;
            }
            return Math.Abs(distance);
        }
    }

    private float VerticalRemainingDistance
    {
        // The part of the range on the other side of the crossing. For the example above, 100 - 25
        // = 75.
        get { return VerticalAxis.Range - VerticalCrossDistance; }
    }

    private float HorizontalCrossDistance
    {
        get
        {
            float distance;
            if (HorizontalAxis.IsReversed)
            {
                distance = HorizontalAxis.Maximum - HorizontalAxis.CrossesAt;
            }
            else
            {
                distance = HorizontalAxis.CrossesAt - HorizontalAxis.Minimum;
            }
            return Math.Abs(distance);
        }
    }

    private float HorizontalRemainingDistance
    {
        get { return HorizontalAxis.Range - HorizontalCrossDistance; }
    }

    private bool IsHorizontalLabelsRotated
    {
        // Labels are rotated once the widest label no longer fits in the space between drawn
        // labels. With a step of 40 and an interval of 2, the space is 80, so a 90-wide label
        // turns rotation on.
        get { return HorizontalLabelsWidth > HorizontalStep * HorizontalLabelInterval; }
    }

    private float VerticalLabelsWidth
    {
        get { return VerticalLabelsSize.Width; }
    }

    private float HorizontalLabelsWidth
    {
        get { return HorizontalLabelsSize.Width; }
    }

    private float HorizontalLabelsHeight
    {
        get
        {
            // A rotated label takes up vertical space from both its width and its height,
            // projected at 45 degrees.
            if (IsHorizontalLabelsRotated)
            {
                return GetRotatedExtent(HorizontalLabelsSize);
            }
            return HorizontalLabelsSize.Height;
        }
    }

    private float VerticalStep
    {
        // Pixel spacing between adjacent major values. The Max with 1 keeps the divisor at least
        // one when there are zero or one major values, so the step is then the whole plot height.
        get { return PlotHeight / Math.Max(VerticalAxis.MajorValues.Length - 1, 1); }
    }

    private int VerticalLabelInterval
    {
        get { return MathHelper2.GetLabelInterval(VerticalStep, VerticalAxis.TextProperties, Context); }
    }

    private float HorizontalStep
    {
        get { return PlotWidth / Math.Max(HorizontalAxis.MajorValues.Length - 1, 1); }
    }

    private int HorizontalLabelInterval
    {
        get { return MathHelper2.GetLabelInterval(HorizontalStep, HorizontalAxis.TextProperties, Context); }
    }

    private float HorizontalShift
    {
        get
        {
            // In between-tick-marks mode, values sit in the middle of their slot, half a step past
            // the tick.
            if (!HorizontalAxis.IsBetweenTickMarks)
            {
                return 0f;
            }
            return HorizontalStep / 2f;
        }
    }

    private float VerticalShift
    {
        get
        {
            if (!VerticalAxis.IsBetweenTickMarks)
            {
                return 0f;
            }
            return VerticalStep / 2f;
        }
    }

    private SizeF HorizontalLabelsSize
    {
        get
        {
            // Measured lazily on first use and reused afterwards; nothing in this class clears the
            // cache after construction.
            if (cachedHorizontalLabelsSize.IsEmpty)
            {
                cachedHorizontalLabelsSize = MeasureLabels(HorizontalAxis.MajorValues, HorizontalAxis);
            }
            return cachedHorizontalLabelsSize;
        }
    }

    private SizeF VerticalLabelsSize
    {
        get
        {
            if (cachedVerticalLabelsSize.IsEmpty)
            {
                cachedVerticalLabelsSize = MeasureLabels(VerticalAxis.MajorValues, VerticalAxis);
            }
            return cachedVerticalLabelsSize;
        }
    }

    #endregion

    #region Methods

    public override PointF GetOrigin()
    {
        // The pixel where the two axes meet, found from each axis's crossing value.
        return MapToPlane(HorizontalAxis.CrossesAt, VerticalAxis.CrossesAt);
    }

    public override PointF GetPoint(float first, float second)
    {
        // When the axes are not swapped, first is the vertical value and second is the horizontal
        // one; swapping exchanges them.
        float horizontalValue = IsAxesSwapped ? first : second;
        float verticalValue = IsAxesSwapped ? second : first;
        PointF point = MapToPlane(horizontalValue, verticalValue);
        // The shift moves points right and up. Y is subtracted because screen Y grows downward.
        return new PointF(point.X + HorizontalShift, point.Y - VerticalShift);
    }

    private PointF MapToPlane(float horizontalValue, float verticalValue)
    {
        // Values are measured from each axis minimum, so the minimum lands on the plot edge.
        horizontalValue -= HorizontalAxis.Minimum;
        verticalValue -= VerticalAxis.Minimum;

        float x;
        if (HorizontalAxis.IsReversed)
        {
            // A reversed horizontal axis grows leftwards from the right edge of the plot.
            x = PlotWidth - horizontalValue * HorizontalScale;
        }
        else
        {
            x = horizontalValue * HorizontalScale;
        }
        x += LeftMargin;

        float y;
        if (VerticalAxis.IsReversed)
        {
            // Screen Y grows downward. So a reversed vertical axis grows down from the top, while
            // a normal one is mirrored from the bottom. For min 0, a scale of 2, PlotHeight 200
            // and value 25: normal gives 150, reversed gives 50, and TopMargin is added to either.
            y = verticalValue * VerticalScale;
        }
        else
        {
            y = PlotHeight - verticalValue * VerticalScale;
        }
        y += TopMargin;

        return new PointF(x, y);
    }

    protected override void DrawHorizontalGridLines()
    {
        // Horizontal-axis grid lines run the full vertical span from the vertical minimum to the
        // vertical maximum. Only the Y of these points is used.
        PointF start = MapToPlane(HorizontalAxis.CrossesAt, VerticalAxis.Minimum);
        PointF end = MapToPlane(HorizontalAxis.CrossesAt, VerticalAxis.Maximum);
        // Minor lines are drawn before major lines, so major lines are added later and lie over
        // them.
        if (HorizontalAxis.MinorGridLines != null)
        {
            DrawGridLines(HorizontalAxis, start, end, true, false);
        }
        if (HorizontalAxis.MajorGridLines != null)
        {
            DrawGridLines(HorizontalAxis, start, end, true, true);
        }
    }

    protected override void DrawVerticalGridLines()
    {
        // Vertical-axis grid lines run the full horizontal span. Only the X of these points is
        // used.
        PointF start = MapToPlane(HorizontalAxis.Minimum, VerticalAxis.CrossesAt);
        PointF end = MapToPlane(HorizontalAxis.Maximum, VerticalAxis.CrossesAt);
        if (VerticalAxis.MinorGridLines != null)
        {
            DrawGridLines(VerticalAxis, start, end, false, false);
        }
        if (VerticalAxis.MajorGridLines != null)
        {
            DrawGridLines(VerticalAxis, start, end, false, true);
        }
    }

    private void DrawGridLines(AxisData axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
    {
        ChartElement2[] values = isMajor ? axis.MajorValues : axis.MinorValues;
        ElementBounds gridLines = isMajor ? axis.MajorGridLines : axis.MinorGridLines;
        for (int index = 0; index < values.Length; index++)
        {
            ChartElement2 value = values[index];
            // The value is passed as both coordinates. Only X is read for the horizontal axis and
            // only Y for the vertical axis, so the other result is ignored.
            PointF point = MapToPlane(value.Value, value.Value);
            PointF lineStart = isHorizontalAxis ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF lineEnd = isHorizontalAxis ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            DrawLine(lineStart, lineEnd, gridLines, isMajor);
        }
    }

    protected override void DrawHorizontalAxis()
    {
        // The axis line lies at the vertical axis's crossing value, not necessarily at the plot
        // edge.
        PointF start = MapToPlane(HorizontalAxis.Minimum, VerticalAxis.CrossesAt);
        PointF end = MapToPlane(HorizontalAxis.Maximum, VerticalAxis.CrossesAt);
        DrawLine(start, end, HorizontalAxis.ShapeProperties);

        for (int index = 0; index < HorizontalAxis.MajorValues.Length; index++)
        {
            ChartElement2 label = HorizontalAxis.MajorValues[index];
            PointF tickEnd = MapToPlane(label.Value, VerticalAxis.CrossesAt);
            // Ticks point upward when the axis is placed at the top and downward otherwise, ending
            // on the axis line.
            float tickY = HorizontalAxis.Position == AxisPosition.Top
                ? tickEnd.Y - HorizontalTickLength
                : tickEnd.Y + HorizontalTickLength;
            PointF tickStart = new PointF(tickEnd.X, tickY);
            DrawLine(tickStart, tickEnd, HorizontalAxis.ShapeProperties);
            // Only every interval-th major value is labeled, starting with index 0. For example,
            // with an interval of 3, indices 0, 3, 6 get labels and the rest get ticks only.
            if (index % HorizontalLabelInterval == 0)
            {
                DrawLabel(label, false);
            }
        }
    }

    protected override void DrawVerticalAxis()
    {
        PointF start = MapToPlane(HorizontalAxis.CrossesAt, VerticalAxis.Minimum);
        PointF end = MapToPlane(HorizontalAxis.CrossesAt, VerticalAxis.Maximum);
        DrawLine(start, end, VerticalAxis.ShapeProperties);

        for (int index = 0; index < VerticalAxis.MajorValues.Length; index++)
        {
            ChartElement2 label = VerticalAxis.MajorValues[index];
            PointF tickEnd = MapToPlane(HorizontalAxis.CrossesAt, label.Value);
            float tickX = VerticalAxis.Position == AxisPosition.Left
                ? tickEnd.X - VerticalTickLength
                : tickEnd.X + VerticalTickLength;
            PointF tickStart = new PointF(tickX, tickEnd.Y);
            DrawLine(tickStart, tickEnd, VerticalAxis.ShapeProperties);
            if (index % VerticalLabelInterval == 0)
            {
                DrawLabel(label, true);
            }
        }
    }

    protected override void DrawLabel(ChartElement2 label, bool isVertical)
    {
        // Labels line up with LabelCrossValue on the other axis, which can differ from the axis
        // line's own crossing.
        float horizontalValue = isVertical ? HorizontalAxis.LabelCrossValue : label.Value;
        float verticalValue = isVertical ? label.Value : VerticalAxis.LabelCrossValue;
        AxisData axis = isVertical ? VerticalAxis : HorizontalAxis;
        PointF point = MapToPlane(horizontalValue, verticalValue);
        TextFormat text = label.CreateTextFormat(Context.TextMeasurer, axis.TextProperties, axis.ShapeProperties, Context);
        float top = point.Y;
        float left = point.X;

        if (isVertical)
        {
            // Vertical labels are centered on their value, raised by the between-tick shift.
            // Near-side labels sit wholly to the left with a gap; far-side labels start a gap to
            // the right.
            top += -VerticalShift - text.Bounds.Height / 2f;
            left += axis.LabelsAtNearSide ? -(text.Bounds.Width + VerticalLabelOffset) : VerticalLabelOffset;
        }
        else
        {
            // Near-side horizontal labels go below the point; far-side labels go above it by their
            // full height plus the offset.
            top += axis.LabelsAtNearSide ? HorizontalLabelOffset : -(text.Bounds.Height + HorizontalLabelOffset);
            if (!IsHorizontalLabelsRotated)
            {
                left += HorizontalShift - text.Bounds.Width / 2f;
            }
            else
            {
                // Rotated labels are not centered. Near-side labels end at the point and far-side
                // labels start at it, so the rotation pivot falls on the point's side.
                left += axis.LabelsAtNearSide ? HorizontalShift - text.Bounds.Width : HorizontalShift;
            }
        }

        PointF position = new PointF(left, top);
        text.Element.Transform.Translate(position.X, position.Y);
        LabelElement labelElement = new LabelElement();
        labelElement.Add(text.Element);

        // The -45 degree turn pivots on the text's top-right corner for near-side labels and its
        // bottom-left corner for far-side labels.
        if (!isVertical && IsHorizontalLabelsRotated)
        {
            float pivotX = axis.LabelsAtNearSide ? position.X + text.Bounds.Width : position.X;
            float pivotY = axis.LabelsAtNearSide ? position.Y : position.Y + text.Bounds.Height;
            labelElement.Placement = new LabelPlacement();
            labelElement.Transform.RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        Context.Elements.Add(labelElement);
    }

    internal float GetBarWidth(int seriesCount, int gapPercent)
    {
        // Uses the horizontal step when axes are swapped, the vertical step otherwise. For
        // example, a step of 60 with 2 series and a 150 gap gives 60 / 3.5 ≈ 17.1.
        float step = IsAxesSwapped ? HorizontalStep : VerticalStep;
        return step / (seriesCount + gapPercent / 100f);
    }

    protected override void CalculateMargins()
    {
        // Order matters: the vertical pass sets left and right, the horizontal pass sets top and
        // bottom, and the crossing pass then overrides some of them before the floors apply.
        CalculateVerticalAxisMargins();
        CalculateHorizontalAxisMargins();
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing()
    {
        // Only when labels sit beside an axis that crosses inside the plot can part of the label
        // space overlap the plot, letting the margin shrink.
        if (HorizontalAxis.IsLabelNextToAxis)
        {
            if (HorizontalAxis.LabelsAtNearSide)
            {
                // Near-side horizontal labels hang below the axis, into the stretch between the
                // start edge and the crossing.
                BottomMargin = AdjustMargin(BottomMargin, Bounds.Height, VerticalCrossDistance, VerticalAxis.Range, MinVerticalMargin);
            }
            else
            {
                TopMargin = AdjustMargin(TopMargin, Bounds.Height, VerticalRemainingDistance, VerticalAxis.Range, MinVerticalMargin);
            }
        }

        if (VerticalAxis.IsLabelNextToAxis)
        {
            if (VerticalAxis.LabelsAtNearSide)
            {
                // The floor here is the edge-label overhang rather than the plain minimum, so the
                // first or last horizontal label still fits.
                LeftMargin = AdjustMargin(LeftMargin, Bounds.Width, HorizontalCrossDistance, HorizontalAxis.Range, GetLabelOverhang(true));
            }
            else
            {
                RightMargin = AdjustMargin(RightMargin, Bounds.Width, HorizontalRemainingDistance, HorizontalAxis.Range, GetLabelOverhang(false));
            }
        }

        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        // Final floors, applied after all other margin changes so no margin ends below its
        // minimum.
        LeftMargin = Math.Max(LeftMargin, MinHorizontalMargin);
        RightMargin = Math.Max(RightMargin, MinHorizontalMargin);
        TopMargin = Math.Max(TopMargin, MinVerticalMargin);
        BottomMargin = Math.Max(BottomMargin, MinVerticalMargin);
    }

    private static float AdjustMargin(float margin, float size, float distance, float range, float minimum)
    {
        // If the margin's share of the size is no bigger than the crossing's share of the range,
        // the labels fit inside the plot, so the margin drops to the minimum. Otherwise the margin
        // is scaled down. Margin 40 of 400 (0.1) with distance 25 of 100 (0.25) gives the minimum;
        // with distance 5 (0.05) it gives 0.95 × 40 = 38.
        float marginRatio = margin / size;
        float distanceRatio = distance / range;
        if (marginRatio <= distanceRatio)
        {
            return minimum;
        }
        return (1f - distanceRatio) * margin;
    }

    private void CalculateHorizontalAxisMargins()
    {
        // A deleted or hidden horizontal axis leaves the top and bottom margins as they already
        // are.
        if (HorizontalAxis.IsDeleted || HorizontalAxis.IsLabelsHidden)
        {
            return;
        }

        float labelsSpace = HorizontalLabelsHeight + HorizontalLabelOffset;
        // The labels' side gets their height plus the offset, and the opposite side gets the
        // minimum.
        TopMargin = HorizontalAxis.LabelsAtNearSide ? MinVerticalMargin : labelsSpace;
        BottomMargin = HorizontalAxis.LabelsAtNearSide ? labelsSpace : MinVerticalMargin;
    }

    private void CalculateVerticalAxisMargins()
    {
        if (!VerticalAxis.IsDeleted && !VerticalAxis.IsLabelsHidden)
        {
            float labelsSpace = VerticalLabelsWidth + VerticalLabelOffset;
            LeftMargin = VerticalAxis.LabelsAtNearSide ? labelsSpace : MinHorizontalMargin;
            RightMargin = VerticalAxis.LabelsAtNearSide ? MinHorizontalMargin : labelsSpace;
        }

        // Left and right must also hold the first or last horizontal label where it hangs past the
        // plot edge.
        float leftOverhang = GetLabelOverhang(true);
        float rightOverhang = GetLabelOverhang(false);
        // The overhang reads HorizontalStep and the rotation test, so it is measured again after
        // each widening. The loop repeats until both margins cover the latest overhang.
        while (LeftMargin < leftOverhang || RightMargin < rightOverhang)
        {
            LeftMargin = Math.Max(LeftMargin, leftOverhang);
            RightMargin = Math.Max(RightMargin, rightOverhang);
            leftOverhang = GetLabelOverhang(true);
            rightOverhang = GetLabelOverhang(false);
        }
    }

    private float GetLabelOverhang(bool leftSide)
    {
        if (HorizontalAxis.IsDeleted || HorizontalAxis.IsLabelsHidden)
        {
            return 0f;
        }

        // The left edge shows the first major value unless the axis is reversed, in which case it
        // shows the last.
        bool first = leftSide ? !HorizontalAxis.IsReversed : HorizontalAxis.IsReversed;
        SizeF size = MeasureEdgeLabel(first);

        if (IsHorizontalLabelsRotated)
        {
            float extent = GetRotatedExtent(size);
            // Rotated near-side labels extend leftward from their pivot and far-side labels extend
            // rightward, so only one side gets an overhang.
            if (leftSide != HorizontalAxis.LabelsAtNearSide)
            {
                return 0f;
            }
            if (HorizontalAxis.IsBetweenTickMarks)
            {
                // In between-tick-marks mode, half a step of the label's length already lies
                // inside the plot.
                return extent - HorizontalStep / 2f;
            }
            return extent;
        }

        // Centered in its slot, an unrotated between-tick label stays inside the plot. On a tick,
        // half its width hangs past the edge.
        if (HorizontalAxis.IsBetweenTickMarks)
        {
            return 0f;
        }
        return size.Width / 2f;
    }

    private SizeF MeasureEdgeLabel(bool first)
    {
        ChartElement2[] labels = HorizontalAxis.MajorValues;
        int index = first ? 0 : labels.Length - 1;
        ChartElement2 label = labels[index];

        // Moves inward from the chosen end, skipping values whose content type is None, so the
        // overhang comes from a label that has content.
        if (first)
        {
            while (label.ContentType == LabelContentType.None && index < labels.Length)
            {
                label = labels[index++];
            }
        }
        else
        {
            while (label.ContentType == LabelContentType.None && index >= 0)
            {
                label = labels[index--];
            }
        }

        TextFormat text = label.CreateTextFormat(Context.TextMeasurer, HorizontalAxis.TextProperties, HorizontalAxis.ShapeProperties, Context);
        return text.Bounds.Size;
    }

    private SizeF MeasureLabels(ChartElement2[] labels, AxisData axis)
    {
        float width = 0f;
        float height = 0f;
        // Width and height are maxima taken independently, so they may come from different labels.
        // An empty array yields a zero size.
        for (int index = 0; index < labels.Length; index++)
        {
            TextFormat text = labels[index].CreateTextFormat(Context.TextMeasurer, axis.TextProperties, axis.ShapeProperties, Context);
            width = Math.Max(width, text.Bounds.Width);
            height = Math.Max(height, text.Bounds.Height);
        }
        return new SizeF(width, height);
    }

    private static float GetRotatedExtent(SizeF size)
    {
        // Each side projected at 45 degrees contributes its length divided by √2. A 60 × 14 label
        // gives about 42.4 + 9.9 = 52.3.
        float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }

    #endregion
}
