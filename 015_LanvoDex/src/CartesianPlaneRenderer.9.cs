/*
 * Maps chart values to positions in a rectangular plot area and draws the axis lines, ticks,
 * gridlines and tick labels for one horizontal and one vertical axis. LayoutPlane first reserves
 * margins (the content offsets) for each axis's labels and then trims them according to where the
 * axes cross. GetPoint turns axis values into coordinates from those margins and the content size,
 * and every drawing method places its lines and labels through it. Label sizes are cached in two
 * fields once measured, and horizontal labels are rotated 45 degrees when the widest one does not
 * fit in the space given to it.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal partial class CartesianPlaneRenderer : DmlChartPlaneRenderer
{
    /// <summary>
    /// Largest label width and height on the horizontal axis, filled by GetMaxLabelSizeHorzAxis;
    /// SizeF.Empty means not yet measured, so a result of zero by zero is measured again on every
    /// call.
    /// </summary>
    private SizeF m_maxLabelSizeHorzAxis;
    private SizeF m_maxLabelSizeVertAxis;

    /// <summary>
    /// Both caches start empty so the first size query measures the labels.
    /// </summary>
    internal CartesianPlaneRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, ChartRenderContext layout, RectangleF rect, bool useManualLayout) : base(horizontalAxis, verticalAxis, layout, rect)
    {
        m_maxLabelSizeHorzAxis = SizeF.Empty;
        m_maxLabelSizeVertAxis = SizeF.Empty;
        HandleManualLayout(useManualLayout);
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Screen units per unit of vertical axis value; a content height of 200 over a span of 50
    /// gives 4.
    /// </summary>
    private float HeightFactor
    {
        get { return ContentHeight() / VerticalAxisRenderer.Span; }
    }

    private float WidthFactor
    {
        get { return ContentWidth() / HorizontalAxisRenderer.Span; }
    }

    /// <summary>
    /// Axis-value distance from the crossing point to the top of the plot: the maximum is at the
    /// top normally and the minimum when reversed. With min 0, max 100 and cross 25 this gives 75.
    /// </summary>
    private float GetVertAxisLabelsOffsetBand()
    {
        float w;
        if (!VerticalAxisRenderer.IsReversedOrientation)
        {
            w = VerticalAxisRenderer.MaxValue - VerticalAxisRenderer.CrossPoint;
        }
        else
        {
            w = VerticalAxisRenderer.CrossPoint - VerticalAxisRenderer.MinValue;
        }
        return Math.Abs(w);
    }

    /// <summary>
    /// The rest of the span, the part below the crossing point (25 in the example above).
    /// </summary>
    private float GetVertAxisLabelsOffsetCenter()
    {
        return VerticalAxisRenderer.Span - GetVertAxisLabelsOffsetBand();
    }

    /// <summary>
    /// Distance from the crossing point to the right edge, since the right end holds the maximum
    /// unless the axis is reversed.
    /// </summary>
    private float GetHorzAxisLabelsOffsetBand()
    {
        float w;
        if (!HorizontalAxisRenderer.IsReversedOrientation)
        {
            w = HorizontalAxisRenderer.MaxValue - HorizontalAxisRenderer.CrossPoint;
        }
        else
        {
            w = HorizontalAxisRenderer.CrossPoint - HorizontalAxisRenderer.MinValue;
        }
        return Math.Abs(w);
    }

    private float GetHorzAxisLabelsOffsetCenter()
    {
        return HorizontalAxisRenderer.Span - GetHorzAxisLabelsOffsetBand();
    }

    /// <summary>
    /// Compares the widest label to the room one drawn label gets: spacing times skip step. A width
    /// of 200 with 5 labels gives a spacing of 50, and a skip of 2 makes 100, so a 120-wide label
    /// is rotated.
    /// </summary>
    private bool AreHorzAxisLabelsRotated()
    {
        return GetMaxHorzAxisLabelWidth() > GetContentHorzAxisLabelsOffsetFactor() * GetTickLblSkipHorzAxis();
    }

    private float GetMaxVertAxisLabelWidth()
    {
        return GetMaxLabelSizeVertAxis().Width;
    }

    private float GetMaxHorzAxisLabelWidth()
    {
        return GetMaxLabelSizeHorzAxis().Width;
    }

    /// <summary>
    /// Rotated labels take the vertical extent of a box turned 45 degrees, not their plain height.
    /// </summary>
    private float GetHorzAxisLabelsHeight()
    {
        if (!AreHorzAxisLabelsRotated())
        {
            return GetMaxLabelSizeHorzAxis().Height;
        }
        return CalcLabelContainerSize(GetMaxLabelSizeHorzAxis());
    }

    /// <summary>
    /// The tick count minus one gives the number of gaps between ticks. A single tick label counts
    /// as one gap, so the spacing stays finite.
    /// </summary>
    private float GetContentVertAxisLabelsOffsetFactor()
    {
        return ContentHeight() / Math.Max(VerticalAxisRenderer.LabelValues.Length - 1, 1);
    }

    /// <summary>
    /// The returned count is used as a step: only every n-th label of the vertical axis is drawn.
    /// </summary>
    private int GetTickLblSkipVertAxis()
    {
        return TextLayoutHelper.CalculatePageCount(GetContentVertAxisLabelsOffsetFactor(), VerticalAxisRenderer.TextProperties, RenderContext);
    }

    private float GetContentHorzAxisLabelsOffsetFactor()
    {
        return ContentWidth() / Math.Max(HorizontalAxisRenderer.LabelValues.Length - 1, 1);
    }

    private int GetTickLblSkipHorzAxis()
    {
        return TextLayoutHelper.CalculatePageCount(GetContentHorzAxisLabelsOffsetFactor(), HorizontalAxisRenderer.TextProperties, RenderContext);
    }

    /// <summary>
    /// Category axes draw labels in the middle of each band, half a spacing past the tick; value
    /// axes draw them on the tick itself.
    /// </summary>
    private float GetContentHorzAxisLabelsOffset()
    {
        if (!HorizontalAxisRenderer.UsesCategoryLayout)
        {
            return 0f;
        }
        return GetContentHorzAxisLabelsOffsetFactor() / 2f;
    }

    private float GetContentVertAxisLabelsOffset()
    {
        if (!VerticalAxisRenderer.UsesCategoryLayout)
        {
            return 0f;
        }
        return GetContentVertAxisLabelsOffsetFactor() / 2f;
    }

    /// <summary>
    /// Measures all horizontal labels on first use and reuses the result afterwards.
    /// </summary>
    private SizeF GetMaxLabelSizeHorzAxis()
    {
        if (m_maxLabelSizeHorzAxis.IsEmpty)
        {
            SizeF size = MeasureAxisLabels(HorizontalAxisRenderer.LabelValues, HorizontalAxisRenderer);
            m_maxLabelSizeHorzAxis = size;
        }
        return m_maxLabelSizeHorzAxis;
    }

    private SizeF GetMaxLabelSizeVertAxis()
    {
        if (m_maxLabelSizeVertAxis.IsEmpty)
        {
            SizeF size = MeasureAxisLabels(VerticalAxisRenderer.LabelValues, VerticalAxisRenderer);
            m_maxLabelSizeVertAxis = size;
        }

        return m_maxLabelSizeVertAxis;
    }

    /// <summary>
    /// The axis crossing point, without the half-band shift that ToPoint adds.
    /// </summary>
    public override PointF Origin()
    {
        return GetPoint(HorizontalAxisRenderer.CrossPoint,
            VerticalAxisRenderer.CrossPoint);
    }

    /// <summary>
    /// The category and value arguments are swapped onto x and y by IsCategoryHorizontal. The
    /// vertical band shift is subtracted because screen y grows downward.
    /// </summary>
    public override PointF ToPoint(float category, float value)
    {
        float x = IsCategoryHorizontal ? category : value;
        float y = IsCategoryHorizontal ? value : category;
        PointF pointF = GetPoint(x, y);
        return new PointF(pointF.X + GetContentHorzAxisLabelsOffset(), pointF.Y - GetContentVertAxisLabelsOffset());
    }

    /// <summary>
    /// Example: horizontal min 0, max 10, content width 500 and ContentOffset 40 map the value 4 to
    /// 4*50+40 = 240, or 500-200+40 = 340 when reversed. Vertically, a height of 300 over a span of
    /// 10 maps 4 to 300-120 = 180 plus the top margin ContentOffsetVertical, since the maximum is
    /// at the top unless reversed.
    /// </summary>
    private PointF GetPoint(float valueX, float valueY)
    {
        valueX -= HorizontalAxisRenderer.MinValue;
        valueY -= VerticalAxisRenderer.MinValue;
        float y;
        float x;
        if (HorizontalAxisRenderer.IsReversedOrientation)
        {
            x = ContentWidth() - valueX * WidthFactor;
        }
        else
        {
            x = valueX * WidthFactor;
        }
        x += ContentOffset;
        if (VerticalAxisRenderer.IsReversedOrientation)
        {
            y = valueY * HeightFactor;
        }
        else
        {
            y = ContentHeight() - valueY * HeightFactor;
        }
        y += ContentOffsetVertical;
        return new PointF(x, y);
    }

    /// <summary>
    /// Gridlines of the horizontal axis run vertically from the vertical minimum to its maximum.
    /// Minor lines go first so the major ones are drawn over them.
    /// </summary>
    protected override void DrawHorizontalAxis()
    {
        PointF pointA = GetPoint(HorizontalAxisRenderer.CrossPoint, VerticalAxisRenderer.MinValue);
        PointF pointB = GetPoint(HorizontalAxisRenderer.CrossPoint, VerticalAxisRenderer.MaxValue);
        if (HorizontalAxisRenderer.MinorGridlines != null)
        {
            RenderAxisGridlines(HorizontalAxisRenderer, pointA, pointB, true, false);
        }
        if (HorizontalAxisRenderer.MajorGridlines != null)
        {
            RenderAxisGridlines(HorizontalAxisRenderer, pointA, pointB, true, true);
        }
    }

    protected override void DrawVerticalAxis()
    {
        PointF pointA = GetPoint(HorizontalAxisRenderer.MinValue, VerticalAxisRenderer.CrossPoint);
        PointF pointB = GetPoint(HorizontalAxisRenderer.MaxValue, VerticalAxisRenderer.CrossPoint);
        if (VerticalAxisRenderer.MinorGridlines != null)
        {
            RenderAxisGridlines(VerticalAxisRenderer, pointA, pointB, false, false);
        }
        if (VerticalAxisRenderer.MajorGridlines != null)
        {
            RenderAxisGridlines(VerticalAxisRenderer, pointA, pointB, false, true);
        }
    }

    /// <summary>
    /// Major lines sit at the label values and minor ones at the tick values. GetPoint gets the
    /// same value for both coordinates, but only the coordinate along this axis is kept; the other
    /// end points come from start and end.
    /// </summary>
    private void RenderAxisGridlines(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
    {
        DataPoint2[] points = major ? axis.LabelValues : axis.TickValues;
        ElementConfig lineFormat = major ? axis.MajorGridlines : axis.MinorGridlines;
        for (int x = 0; x < points.Length; ++x)
        {
            DataPoint2 point = points[x];
            PointF location = GetPoint(point.Value, point.Value);
            PointF lineStart = vertical ? new PointF(location.X, start.Y) : new PointF(start.X, location.Y);
            PointF lineEnd = vertical ? new PointF(location.X, end.Y) : new PointF(end.X, location.Y);
            DrawGridline(lineStart, lineEnd, lineFormat, major);
        }
    }

    /// <summary>
    /// Draws the axis line through the vertical crossing point, a tick at each label value, and
    /// every skip-th label starting with the first.
    /// </summary>
    protected override void DrawHorizontalTicks()
    {
        PointF pointA = GetPoint(HorizontalAxisRenderer.MinValue, VerticalAxisRenderer.CrossPoint);
        PointF pointB = GetPoint(HorizontalAxisRenderer.MaxValue, VerticalAxisRenderer.CrossPoint);
        DrawLine(pointA, pointB, HorizontalAxisRenderer.ShapeProperties);
        for (int x = 0; x < HorizontalAxisRenderer.LabelValues.Length; ++x)
        {
            DataPoint2 label = HorizontalAxisRenderer.LabelValues[x];
            PointF point = GetPoint(label.Value, VerticalAxisRenderer.CrossPoint);
            float posY;
            // Ticks of a top axis point upward, to smaller y; otherwise they point downward.
            if (HorizontalAxisRenderer.AxisPosition == AxisPosition.Top)
            {
                posY = point.Y - HorzAxisTickLength;
            }
            else
            {
                posY = point.Y + HorzAxisTickLength;
            }
            PointF tickStart = new PointF(point.X, posY);
            DrawLine(tickStart, point, HorizontalAxisRenderer.ShapeProperties);
            if (x % GetTickLblSkipHorzAxis() == 0)
            {
                RenderTickLabel(label, false);
            }
        }
    }

    protected override void DrawVerticalTicks()
    {
        PointF pointA = GetPoint(HorizontalAxisRenderer.CrossPoint, VerticalAxisRenderer.MinValue);
        PointF pointB = GetPoint(HorizontalAxisRenderer.CrossPoint, VerticalAxisRenderer.MaxValue);
        DrawLine(pointA, pointB, VerticalAxisRenderer.ShapeProperties);
        // Ticks of a left axis point left; otherwise they point right.
        for (int x = 0; x < VerticalAxisRenderer.LabelValues.Length; ++x)
        {
            DataPoint2 label = VerticalAxisRenderer.LabelValues[x];
            PointF point = GetPoint(HorizontalAxisRenderer.CrossPoint, label.Value);
            float posX;
            if (VerticalAxisRenderer.AxisPosition == AxisPosition.Left)
            {
                posX = point.X - VertAxisTickLength;
            }
            else
            {
                posX = point.X + VertAxisTickLength;
            }
            PointF tickStart = new PointF(posX, point.Y);
            DrawLine(tickStart, point, VerticalAxisRenderer.ShapeProperties);
            if (x % GetTickLblSkipVertAxis() == 0)
            {
                RenderTickLabel(label, true);
            }
        }
    }

    /// <summary>
    /// Builds one tick label and places it by its top-left corner. Horizontal labels sit at
    /// vertical value TickLabelOffset, and vertical labels sit on the horizontal crossing point.
    /// </summary>
    protected override void DrawSeriesLabel(DataPoint2 label, bool isVertical)
    {
        float valueX = isVertical ? HorizontalAxisRenderer.CrossPoint : label.Value;
        float valueY = isVertical ? label.Value : VerticalAxisRenderer.TickLabelOffset;
        ChartAxis axis = isVertical ? VerticalAxisRenderer : HorizontalAxisRenderer;
        PointF point = GetPoint(valueX, valueY);
        ChartTextElement text = label.CreateLabel(RenderContext.GapWidth(), axis.TextProperties, axis.ShapeProperties, RenderContext);
        float posY = point.Y;
        float posX = point.X;
        if (isVertical)
        {
            // Vertical labels are centred on their value, moved up by the band offset, and placed
            // left of the axis when outside or just right of it otherwise.
            posY += -GetContentVertAxisLabelsOffset() - text.GetBounds().Height / 2f;
            posX += axis.IsLabelPlacementOutside ? -(text.GetBounds().Width + VertAxisLabelGap) : VertAxisLabelGap;
        }
        else
        {
            // Outside labels go below the point by the gap; inside labels go above it by their
            // height plus the gap.
            posY += axis.IsLabelPlacementOutside ? HorzAxisLabelGap : -(text.GetBounds().Height + HorzAxisLabelGap);
            // Unrotated labels are centred on the tick plus the band offset. Rotated labels put
            // their right edge there when outside and their left edge otherwise, so that corner
            // stays on the tick after rotation.
            if (!AreHorzAxisLabelsRotated())
            {
                posX += GetContentHorzAxisLabelsOffset() - text.GetBounds().Width / 2f;
            }
            else
            {
                posX += axis.IsLabelPlacementOutside ? GetContentHorzAxisLabelsOffset() - text.GetBounds().Width : GetContentHorzAxisLabelsOffset();
            }
        }

        PointF location = new PointF(posX, posY);
        text.GetShape().GetTransform().Translate(location.X, location.Y);
        ChartSeriesElement builder = new ChartSeriesElement();
        builder.AddChild(text.GetShape());
        // The pivot is the top-right corner for outside labels and the bottom-left one for inside
        // labels, the corner anchored above; rotating by -45 degrees turns the text about it.
        if (!isVertical && AreHorzAxisLabelsRotated())
        {
            float pivotX = axis.IsLabelPlacementOutside ? location.X + text.GetBounds().Width : location.X;
            float pivotY = axis.IsLabelPlacementOutside ? location.Y : location.Y + text.GetBounds().Height;
            builder.SetParent(new TransformMatrix());
            builder.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
        }
        RenderContext.CurrentState().Add(builder);
    }

    /// <summary>
    /// Spacing along the category axis split into count parts plus the gap as a fraction of one
    /// part: a spacing of 100 with count 3 and gap 150 gives 100/4.5, about 22.2.
    /// </summary>
    internal float ComputeScaledSpan(int count, int gapPercent)
    {
        float spacing = IsCategoryHorizontal ? GetContentHorzAxisLabelsOffsetFactor() : GetContentVertAxisLabelsOffsetFactor();
        return spacing / (count + gapPercent / 100f);
    }

    /// <summary>
    /// Left and right margins come first because they decide the content width, which the
    /// horizontal label spacing, the rotation choice and so the label height all depend on.
    /// </summary>
    protected override void LayoutPlane()
    {
        LayoutVertAxisLabels();
        LayoutHorzAxisLabels();
        AdjustOffsetsToCrossing();
    }

    /// <summary>
    /// When labels sit next to their axis, the margin reserved on their side is scaled down by how
    /// much of the plot lies beyond the crossing point.
    /// </summary>
    private void AdjustOffsetsToCrossing()
    {
        if (HorizontalAxisRenderer.IsLabelNextTo)
        {
            if (HorizontalAxisRenderer.IsLabelPlacementOutside)
            {
                ContentOffsetBottom = AdjustOffset(ContentOffsetBottom, PlaneBounds.Height, GetVertAxisLabelsOffsetBand(), VerticalAxisRenderer.Span, MinVerticalOffset);
            }
            else
            {
                ContentOffsetVertical = AdjustOffset(ContentOffsetVertical, PlaneBounds.Height, GetVertAxisLabelsOffsetCenter(), VerticalAxisRenderer.Span, MinVerticalOffset);
            }
        }
        if (VerticalAxisRenderer.IsLabelNextTo)
        {
            if (VerticalAxisRenderer.IsLabelPlacementOutside)
            {
                ContentOffset = AdjustOffset(ContentOffset, PlaneBounds.Width, GetHorzAxisLabelsOffsetBand(), HorizontalAxisRenderer.Span, GetHorzAxisLabelOverflow(true));
            }
            else
            {
                ContentOffsetRight = AdjustOffset(ContentOffsetRight, PlaneBounds.Width, GetHorzAxisLabelsOffsetCenter(), HorizontalAxisRenderer.Span, GetHorzAxisLabelOverflow(false));
            }
        }
        ApplyMinimumOffsets();
    }

    private void ApplyMinimumOffsets()
    {
        // Puts every margin back to at least its floor after AdjustOffset.
        ContentOffset = Math.Max(ContentOffset, MinHorizontalOffset);
        ContentOffsetRight = Math.Max(ContentOffsetRight, MinHorizontalOffset);
        ContentOffsetVertical = Math.Max(ContentOffsetVertical, MinVerticalOffset);
        ContentOffsetBottom = Math.Max(ContentOffsetBottom, MinVerticalOffset);
    }

    /// <summary>
    /// Example: offset 40 in size 400 is 0.1 and span 75 of range 100 is 0.75; as 0.1 &lt;= 0.75
    /// the minimum is returned. An offset of 360 (0.9) instead returns 0.25*360 = 90.
    /// </summary>
    private static float AdjustOffset(float offset, float size, float span, float range, float minimum)
    {
        float offsetRatio = offset / size;
        float spanRatio = span / range;
        if (offsetRatio <= spanRatio)
        {
            return minimum;
        }
        return (1f - spanRatio) * offset;
    }

    /// <summary>
    /// With no drawn labels the top and bottom margins are left as they were. Otherwise outside
    /// labels reserve their height plus gap at the bottom and inside labels reserve it at the top.
    /// </summary>
    private void LayoutHorzAxisLabels()
    {
        if (HorizontalAxisRenderer.Delete || HorizontalAxisRenderer.HasNoTickLabels)
        {
            return;
        }
        float height = GetHorzAxisLabelsHeight() + HorzAxisLabelGap;
        ContentOffsetVertical = HorizontalAxisRenderer.IsLabelPlacementOutside ? MinVerticalOffset : height;
        ContentOffsetBottom = HorizontalAxisRenderer.IsLabelPlacementOutside ? height : MinVerticalOffset;
    }

    /// <summary>
    /// Outside labels take their width plus gap as the left margin; inside labels take it as the
    /// right margin.
    /// </summary>
    private void LayoutVertAxisLabels()
    {
        if (!VerticalAxisRenderer.Delete && !VerticalAxisRenderer.HasNoTickLabels)
        {
            float width = GetMaxVertAxisLabelWidth() + VertAxisLabelGap;
            ContentOffset = VerticalAxisRenderer.IsLabelPlacementOutside ? width : MinHorizontalOffset;
            ContentOffsetRight = VerticalAxisRenderer.IsLabelPlacementOutside ? MinHorizontalOffset : width;
        }
        float left = GetHorzAxisLabelOverflow(true);
        float right = GetHorzAxisLabelOverflow(false);
        // Widening a margin narrows the content, which changes label spacing and perhaps rotation,
        // so overflow is measured again until neither margin has to grow.
        while (ContentOffset < left || ContentOffsetRight < right)
        {
            ContentOffset = Math.Max(ContentOffset, left);
            ContentOffsetRight = Math.Max(ContentOffsetRight, right);
            left = GetHorzAxisLabelOverflow(true);
            right = GetHorzAxisLabelOverflow(false);
        }
    }

    /// <summary>
    /// How far the edge horizontal label reaches past the left or right plot edge. The left edge
    /// shows the first label unless the axis is reversed.
    /// </summary>
    private float GetHorzAxisLabelOverflow(bool leftSide)
    {
        if (HorizontalAxisRenderer.Delete || HorizontalAxisRenderer.HasNoTickLabels)
        {
            return 0f;
        }
        bool first = leftSide ? !HorizontalAxisRenderer.IsReversedOrientation : HorizontalAxisRenderer.IsReversedOrientation;
        SizeF size = MeasureEdgeHorzAxisLabel(first);
        // Rotated labels run from their anchor to one side only: to the left when outside and to
        // the right when inside, so the other side needs nothing.
        if (AreHorzAxisLabelsRotated())
        {
            float containerSize = CalcLabelContainerSize(size);
            if (HorizontalAxisRenderer.IsLabelPlacementOutside != leftSide)
            {
                return 0f;
            }
            if (HorizontalAxisRenderer.UsesCategoryLayout)
            {
                // A category label is anchored half a band inside the edge, so that half band is
                // taken off its overflow.
                return containerSize - GetContentHorzAxisLabelsOffsetFactor() / 2f;
            }
            return containerSize;
        }
        // Unrotated category labels stay within their bands, while a value label centred on the
        // edge tick overflows by half its width.
        if (HorizontalAxisRenderer.UsesCategoryLayout)
        {
            return 0f;
        }
        return size.Width / 2f;
    }

    /// <summary>
    /// Starts at the chosen end and moves inward past empty labels to find the one that is drawn.
    /// </summary>
    private SizeF MeasureEdgeHorzAxisLabel(bool first)
    {
        int index = first ? 0 : HorizontalAxisRenderer.LabelValues.Length - 1;
        DataPoint2 label = HorizontalAxisRenderer.LabelValues[index];
        if (first)
        {
            while (label.IsEmpty() && index < HorizontalAxisRenderer.LabelValues.Length)
            {
                label = HorizontalAxisRenderer.LabelValues[index++];
            }
        }
        else
        {
            while (label.IsEmpty() && index >= 0)
            {
                label = HorizontalAxisRenderer.LabelValues[index--];
            }
        }
        ChartTextElement text = label.CreateLabel(RenderContext.GapWidth(), HorizontalAxisRenderer.TextProperties, HorizontalAxisRenderer.ShapeProperties, RenderContext);
        return text.GetBounds().Size;
    }

    /// <summary>
    /// Width and height are maxima taken separately, so they may come from different labels; an
    /// empty array gives zero by zero.
    /// </summary>
    private SizeF MeasureAxisLabels(DataPoint2[] labels, ChartAxis axis)
    {
        SizeF size = new SizeF(0f, 0f);
        for (int x = 0; x < labels.Length; ++x)
        {
            ChartTextElement text = labels[x].CreateLabel(RenderContext.GapWidth(), axis.TextProperties, axis.ShapeProperties, RenderContext);
            size.Width = Math.Max(size.Width, text.GetBounds().Width);
            size.Height = Math.Max(size.Height, text.GetBounds().Height);
        }
        return new SizeF(size.Width, size.Height);
    }

    /// <summary>
    /// At 45 degrees each side adds its length divided by the square root of two to the extent: 100
    /// by 20 gives about 70.7 + 14.1 = 84.9.
    /// </summary>
    private static float CalcLabelContainerSize(SizeF size)
    {
        float num = (float)Math.Sqrt(size.Width*size.Width / 2f);
        float num2 = (float)Math.Sqrt(size.Height*size.Height / 2f);
        return num + num2;
    }
}
