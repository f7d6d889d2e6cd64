/*
 * Maps chart values onto a rectangular plot with a horizontal and a vertical axis, and draws that
 * plot's gridlines, axis lines, tick marks and tick labels. Every drawing method turns axis values
 * into canvas points through GetPlotPoint, which scales by the plot size and shifts by the right
 * and bottom margins that LayoutElements computes from measured label sizes. The widest and
 * tallest label sizes of each axis are measured once and kept in two fields. Whether horizontal
 * labels are slanted depends on those sizes and the tick spacing, and that choice feeds both label
 * placement and margins.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartPlaneBase
{
    /// <summary>
    /// Largest horizontal-axis label size; SizeF.Empty means it has not been measured yet.
    /// </summary>
    private SizeF cachedLabelsSize;
    /// <summary>
    /// Largest vertical-axis label size, filled lazily by VerticalLabelsSize.
    /// </summary>
    private SizeF cachedTitleSize;

    internal CartesianPlaneRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, ChartContext context,
        RectangleF bounds, bool isReversed)
        : base(horizontalAxis, verticalAxis, context, bounds)
    {
        // Both start empty so the first read of each size property measures the labels.
        this.cachedLabelsSize = SizeF.Empty;
        this.cachedTitleSize = SizeF.Empty;

        Initialize(isReversed);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Pixels per axis unit along the plot height, e.g. a plot 200 high over a span of 50 gives 4.
    /// </summary>
    private float VerticalScale
    {
        get
        {
            return GetPlotHeight() / verticalAxis.GetSpan();
        }
    }

    private float HorizontalScale
    {
        get
        {
            return GetPlotWidth() / horizontalAxis.GetSpan();
        }
    }

    /// <summary>
    /// Distance in axis units from where the vertical axis starts (its minimum, or its maximum when
    /// reversed) to its cross value; for min 0, max 100 and cross 30 this is 30, or 70 when
    /// reversed.
    /// </summary>
    private float VerticalCrossOffset
    {
        get
        {
            float distance = verticalAxis.IsReversed()
                ? verticalAxis.GetMaximum() - verticalAxis.GetCrossValue()
                : verticalAxis.GetCrossValue() - verticalAxis.GetMinimum();
            return Math.Abs(distance);
        }
    }

    /// <summary>
    /// The part of the span beyond the crossing, 70 in the unreversed example above when the span
    /// is 100.
    /// </summary>
    private float VerticalCrossRemainder
    {
        get
        {
            return verticalAxis.GetSpan() - VerticalCrossOffset;
        }
    }

    /// <summary>
    /// Same measure for the horizontal axis, used when rescaling the right and left margins.
    /// </summary>
    private float HorizontalCrossOffset
    {
        get
        {
            float distance = horizontalAxis.IsReversed()
                ? horizontalAxis.GetMaximum() - horizontalAxis.GetCrossValue()
                : horizontalAxis.GetCrossValue() - horizontalAxis.GetMinimum();
            return Math.Abs(distance);
        }
    }

    private float HorizontalCrossRemainder
    {
        get
        {
            return horizontalAxis.GetSpan() - HorizontalCrossOffset;
        }
    }

    //labels of the horizontal axis are slanted when they do not fit side by side
    private bool AreLabelsRotated
    {
        // Compares the widest label with the room one shown label gets, i.e. the tick gap times
        // the label interval; a 90-wide label against spacing 30 and interval 2 (60) is slanted.
        get
        {
            return HorizontalLabelsWidth > HorizontalSpacing * HorizontalLabelInterval;
        }
    }

    private float VerticalLabelsWidth
    {
        get
        {
            return VerticalLabelsSize.Width;
        }
    }

    private float HorizontalLabelsWidth
    {
        get
        {
            return HorizontalLabelsSize.Width;
        }
    }

    /// <summary>
    /// A slanted label occupies the 45 degree extent of its box rather than its plain height.
    /// </summary>
    private float HorizontalLabelsHeight
    {
        get
        {
            if (!AreLabelsRotated)
            {
                return HorizontalLabelsSize.Height;
            }
            return GetRotatedExtent(HorizontalLabelsSize);
        }
    }

    private float VerticalSpacing
    {
        get
        {
            // A span of n labels has n - 1 gaps. Fewer than two keep the divisor at one.
            return GetPlotHeight() / Math.Max(verticalAxis.GetMajorLabels().Length - 1, 1);
        }
    }

    private int VerticalLabelInterval
    {
        get
        {
            return LabelStyler.GetLabelInterval(VerticalSpacing, verticalAxis.GetTextFormat(), renderContext);
        }
    }

    private float HorizontalSpacing
    {
        get
        {
            return GetPlotWidth() / Math.Max(horizontalAxis.GetMajorLabels().Length - 1, 1);
        }
    }

    private int HorizontalLabelInterval
    {
        get
        {
            return LabelStyler.GetLabelInterval(HorizontalSpacing, horizontalAxis.GetTextFormat(), renderContext);
        }
    }

    /// <summary>
    /// On a between-tick axis, values sit in the middle of each slot, so points and labels move
    /// half a tick gap along the axis.
    /// </summary>
    private float HorizontalOffset
    {
        get
        {
            if (!horizontalAxis.IsBetweenTicks())
            {
                return 0f;
            }
            return HorizontalSpacing / 2f;
        }
    }

    private float VerticalOffset
    {
        get
        {
            if (!verticalAxis.IsBetweenTicks())
            {
                return 0f;
            }
            return VerticalSpacing / 2f;
        }
    }

    /// <summary>
    /// Measured on first use. Because SizeF.IsEmpty holds for a 0 by 0 size, labels that measure to
    /// nothing, or no labels at all, are measured again on every read.
    /// </summary>
    private SizeF HorizontalLabelsSize
    {
        get
        {
            if (cachedLabelsSize.IsEmpty)
            {
                cachedLabelsSize = MeasureLabels(horizontalAxis.GetMajorLabels(), horizontalAxis);
            }
            return cachedLabelsSize;
        }
    }

    private SizeF VerticalLabelsSize
    {
        get
        {
            if (cachedTitleSize.IsEmpty)
            {
                cachedTitleSize = MeasureLabels(verticalAxis.GetMajorLabels(), verticalAxis);
            }
            return cachedTitleSize;
        }
    }

    /// <summary>
    /// Canvas point where the two axes cross, built from each axis's cross value.
    /// </summary>
    public override PointF GetOrigin()
    {
        return GetPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetCrossValue());
    }

    /// <summary>
    /// With isReversed set, values run along the horizontal axis and categories along the vertical
    /// one. The vertical offset is subtracted because larger values on an unreversed vertical axis
    /// have smaller Y.
    /// </summary>
    public override PointF ValueToPoint(float value, float category)
    {
        float horizontalValue = isReversed ? value : category;
        float verticalValue = isReversed ? category : value;
        PointF point = GetPlotPoint(horizontalValue, verticalValue);
        return new PointF(point.X + HorizontalOffset, point.Y - VerticalOffset);
    }

    /// <summary>
    /// Each value is taken relative to its axis minimum and scaled; a reversed horizontal axis
    /// counts from the far end and an unreversed vertical axis counts up from the plot bottom.
    /// Example: width 200 over span 10 gives 20 per unit, so 3 maps to x 60, or 140 reversed,
    /// before rightMargin is added; height 100 over span 10 maps 3 to y 70, or 30 reversed, before
    /// bottomMargin.
    /// </summary>
    private PointF GetPlotPoint(float horizontalValue, float verticalValue)
    {
        horizontalValue -= horizontalAxis.GetMinimum();
        verticalValue -= verticalAxis.GetMinimum();

        float x = horizontalAxis.IsReversed()
            ? GetPlotWidth() - horizontalValue * HorizontalScale
            : horizontalValue * HorizontalScale;
        x += rightMargin;

        float y = verticalAxis.IsReversed()
            ? verticalValue * VerticalScale
            : GetPlotHeight() - verticalValue * VerticalScale;
        y += bottomMargin;

        return new PointF(x, y);
    }

    /// <summary>
    /// Lines across the horizontal axis, each running from the vertical minimum to maximum at the
    /// horizontal cross value; minor lines come first so major ones are added after them.
    /// </summary>
    protected override void DrawFirstAxisLines()
    {
        PointF start = GetPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        PointF end = GetPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());

        if (horizontalAxis.GetMinorGridlines() != null)
        {
            DrawGridlines(horizontalAxis, start, end, true, false);
        }

        if (horizontalAxis.GetMajorGridlines() != null)
        {
            DrawGridlines(horizontalAxis, start, end, true, true);
        }
    }

    /// <summary>
    /// Lines across the vertical axis, each spanning the horizontal minimum to maximum at the
    /// vertical cross value.
    /// </summary>
    protected override void DrawSecondAxisLines()
    {
        PointF start = GetPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        PointF end = GetPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());

        if (verticalAxis.GetMinorGridlines() != null)
        {
            DrawGridlines(verticalAxis, start, end, false, false);
        }

        if (verticalAxis.GetMajorGridlines() != null)
        {
            DrawGridlines(verticalAxis, start, end, false, true);
        }
    }

    private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isHorizontalAxis, bool major)
    {
        AxisLabel[] labels = major ? axis.GetMajorLabels() : axis.GetMinorLabels();
        LabelFormat gridlines = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();

        for (int i = 0; i < labels.Length; i++)
        {
            AxisLabel label = labels[i];
            // The label value is passed as both coordinates; only X is kept for a horizontal axis
            // and only Y for a vertical one, the other coordinate coming from start and end.
            PointF point = GetPlotPoint(label.GetValue(), label.GetValue());

            PointF lineStart = isHorizontalAxis
                ? new PointF(point.X, start.Y)
                : new PointF(start.X, point.Y);
            PointF lineEnd = isHorizontalAxis
                ? new PointF(point.X, end.Y)
                : new PointF(end.X, point.Y);

            DrawLine(lineStart, lineEnd, gridlines, major);
        }
    }

    /// <summary>
    /// Draws the horizontal axis line at the vertical cross value, a tick at each major label, and
    /// only every HorizontalLabelInterval-th label, e.g. indices 0, 3 and 6 for an interval of 3.
    /// </summary>
    protected override void DrawAxisTicks()
    {
        PointF start = GetPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossValue());
        PointF end = GetPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossValue());
        DrawLine(start, end, horizontalAxis.GetLineFormat());

        for (int i = 0; i < horizontalAxis.GetMajorLabels().Length; i++)
        {
            AxisLabel label = horizontalAxis.GetMajorLabels()[i];
            PointF tickEnd = GetPlotPoint(label.GetValue(), verticalAxis.GetCrossValue());

            // Ticks reach toward smaller Y for an axis placed at the top and toward larger Y
            // otherwise.
            float tickY = horizontalAxis.GetPosition() == AxisPosition.Top
                ? tickEnd.Y - tickLength
                : tickEnd.Y + tickLength;
            DrawLine(new PointF(tickEnd.X, tickY), tickEnd, horizontalAxis.GetLineFormat());

            if (i % HorizontalLabelInterval == 0)
            {
                RenderLabel(label, false);
            }
        }
    }

    /// <summary>
    /// Same steps for the vertical axis at the horizontal cross value, with tickLengthX and ticks
    /// reaching toward smaller X for an axis on the left.
    /// </summary>
    protected override void DrawYAxisTicks()
    {
        PointF start = GetPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMinimum());
        PointF end = GetPlotPoint(horizontalAxis.GetCrossValue(), verticalAxis.GetMaximum());
        DrawLine(start, end, verticalAxis.GetLineFormat());

        for (int i = 0; i < verticalAxis.GetMajorLabels().Length; i++)
        {
            AxisLabel label = verticalAxis.GetMajorLabels()[i];
            PointF tickEnd = GetPlotPoint(horizontalAxis.GetCrossValue(), label.GetValue());

            float tickX = verticalAxis.GetPosition() == AxisPosition.Left
                ? tickEnd.X - tickLengthX
                : tickEnd.X + tickLengthX;
            DrawLine(new PointF(tickX, tickEnd.Y), tickEnd, verticalAxis.GetLineFormat());

            if (i % VerticalLabelInterval == 0)
            {
                RenderLabel(label, true);
            }
        }
    }

    /// <summary>
    /// Positions one tick label at the other axis's label anchor value, optionally slants it, and
    /// adds it to the canvas.
    /// </summary>
    protected override void DrawAxisLabel(AxisLabel label, bool isVertical)
    {
        float horizontalValue = isVertical ? horizontalAxis.GetLabelAnchor() : label.GetValue();
        float verticalValue = isVertical ? label.GetValue() : verticalAxis.GetLabelAnchor();
        ChartAxis axis = isVertical ? verticalAxis : horizontalAxis;

        PointF anchor = GetPlotPoint(horizontalValue, verticalValue);
        TextBlock textBlock = label.CreateTextBlock(renderContext.GetGraphics(), axis.GetTextFormat(),
            axis.GetLineFormat(), renderContext);
        RectangleF bounds = textBlock.GetBounds();
        float y = anchor.Y;
        float x = anchor.X;

        if (isVertical)
        {
            // Vertical labels are centred on their value, shifted by the slot offset, and placed
            // width plus labelGap toward smaller X for opposite labels, otherwise labelGap toward
            // larger X.
            y += -VerticalOffset - bounds.Height / 2f;
            x += axis.HasOppositeLabels() ? -(bounds.Width + labelGap) : labelGap;
        }
        else
        {
            // Horizontal labels go labelPadding toward larger Y for opposite labels, or their full
            // height plus padding toward smaller Y otherwise.
            y += axis.HasOppositeLabels() ? labelPadding : -(bounds.Height + labelPadding);

            // Upright labels are centred on the slot; slanted ones end at it for opposite labels
            // or start at it otherwise, so the rotation pivot lands on the tick.
            if (!AreLabelsRotated)
            {
                x += HorizontalOffset - bounds.Width / 2f;
            }
            else
            {
                x += axis.HasOppositeLabels() ? HorizontalOffset - bounds.Width : HorizontalOffset;
            }
        }

        PointF position = new PointF(x, y);
        textBlock.GetContent().GetTransform().Translate(position.X, position.Y);

        ChartLabel chartLabel = new ChartLabel();
        chartLabel.Add(textBlock.GetContent());

        // Slanted labels turn by -45 degrees about the corner next to the tick: (X + width, Y) for
        // opposite labels, or (X, Y + height) otherwise.
        if (!isVertical && AreLabelsRotated)
        {
            float pivotX = axis.HasOppositeLabels()
                ? position.X + textBlock.GetBounds().Width
                : position.X;
            float pivotY = axis.HasOppositeLabels()
                ? position.Y
                : position.Y + textBlock.GetBounds().Height;

            chartLabel.SetPosition(new LabelPosition());
            chartLabel.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        renderContext.GetCanvas().Add(chartLabel);
    }

    /// <summary>
    /// Room per item in one category slot: the category gap divided by count plus percent as a
    /// fraction, e.g. spacing 60, count 2 and percent 50 give 60 / 2.5 = 24.
    /// </summary>
    internal float GetScaledSpacing(int count, int percent)
    {
        float spacing = isReversed ? HorizontalSpacing : VerticalSpacing;
        return spacing / (count + percent / 100f);
    }

    /// <summary>
    /// The crossing step reads the margins set by the two steps before it, so it has to run last.
    /// </summary>
    protected override void LayoutElements()
    {
        ApplyVerticalAxisMargins();
        ApplyHorizontalAxisMargins();
        AdjustMarginsForCrossing();
    }

    /// <summary>
    /// When an axis crosses inside the plot its labels sit at the crossing line rather than at the
    /// plot edge, so the margin on the label side is rescaled by where the crossing lies within the
    /// span.
    /// </summary>
    private void AdjustMarginsForCrossing()
    {
        if (horizontalAxis.CrossesInside())
        {
            if (horizontalAxis.HasOppositeLabels())
            {
                topMargin = ComputeMargin(topMargin, availableSize.Height, VerticalCrossOffset,
                    verticalAxis.GetSpan(), minMargin);
            }
            else
            {
                bottomMargin = ComputeMargin(bottomMargin, availableSize.Height, VerticalCrossRemainder,
                    verticalAxis.GetSpan(), minMargin);
            }
        }

        if (verticalAxis.CrossesInside())
        {
            if (verticalAxis.HasOppositeLabels())
            {
                // Side margins fall back to the overhang of the edge horizontal label instead of
                // minMargin.
                rightMargin = ComputeMargin(rightMargin, availableSize.Width, HorizontalCrossOffset,
                    horizontalAxis.GetSpan(), GetLabelOverhang(true));
            }
            else
            {
                leftMargin = ComputeMargin(leftMargin, availableSize.Width, HorizontalCrossRemainder,
                    horizontalAxis.GetSpan(), GetLabelOverhang(false));
            }
        }

        ClampMargins();
    }

    /// <summary>
    /// Left and right margins stay at least defaultMargin, top and bottom at least minMargin.
    /// </summary>
    private void ClampMargins()
    {
        rightMargin = Math.Max(rightMargin, defaultMargin);
        leftMargin = Math.Max(leftMargin, defaultMargin);
        bottomMargin = Math.Max(bottomMargin, minMargin);
        topMargin = Math.Max(topMargin, minMargin);
    }

    /// <summary>
    /// If the margin's share of the total exceeds the crossing's share of the span, the margin is
    /// scaled by the rest of the span; otherwise minimum is returned. E.g. margin 60 of 300 (0.2)
    /// against distance 10 of 100 (0.1) gives 0.9 * 60 = 54, while margin 40 of 400 against 0.3
    /// gives minimum.
    /// </summary>
    private static float ComputeMargin(float margin, float total, float distance, float span, float minimum)
    {
        float marginRatio = margin / total;
        float distanceRatio = distance / span;
        if (marginRatio > distanceRatio)
        {
            return (1f - distanceRatio) * margin;
        }
        return minimum;
    }

    private void ApplyHorizontalAxisMargins()
    {
        // Deleted or hidden labels leave the top and bottom margins as they were.
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
        {
            return;
        }

        // The label side gets the label height, slanted if needed, plus labelPadding; the other
        // side gets minMargin.
        float labelsMargin = HorizontalLabelsHeight + labelPadding;
        bottomMargin = horizontalAxis.HasOppositeLabels() ? minMargin : labelsMargin;
        topMargin = horizontalAxis.HasOppositeLabels() ? labelsMargin : minMargin;
    }

    private void ApplyVerticalAxisMargins()
    {
        if (!verticalAxis.IsDeleted() && !verticalAxis.AreLabelsHidden())
        {
            // The label side gets the widest vertical label plus labelGap; the other side gets
            // defaultMargin.
            float labelsMargin = VerticalLabelsWidth + labelGap;
            rightMargin = verticalAxis.HasOppositeLabels() ? labelsMargin : defaultMargin;
            leftMargin = verticalAxis.HasOppositeLabels() ? defaultMargin : labelsMargin;
        }

        // rightMargin is the X offset GetPlotPoint adds before the axis start, so it must cover
        // the start-side overhang and leftMargin the end side. Overhangs are measured again after
        // each raise, and the loop repeats until both margins cover them.
        float startOverhang = GetLabelOverhang(true);
        float endOverhang = GetLabelOverhang(false);
        while (rightMargin < startOverhang || leftMargin < endOverhang)
        {
            rightMargin = Math.Max(rightMargin, startOverhang);
            leftMargin = Math.Max(leftMargin, endOverhang);
            startOverhang = GetLabelOverhang(true);
            endOverhang = GetLabelOverhang(false);
        }
    }

    //how far the outermost horizontal axis label reaches beyond the plot on one side
    private float GetLabelOverhang(bool isStartSide)
    {
        // No overhang when horizontal labels are deleted or hidden.
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
        {
            return 0f;
        }

        // The start side shows the first label unless the axis is reversed, in which case it shows
        // the last.
        bool fromFirst = isStartSide ? !horizontalAxis.IsReversed() : horizontalAxis.IsReversed();
        SizeF edgeSize = MeasureEdgeLabel(fromFirst);

        if (!AreLabelsRotated)
        {
            // An upright label centred on the edge tick sticks out by half its width; between
            // ticks it sits inside its slot and sticks out by nothing.
            if (horizontalAxis.IsBetweenTicks())
            {
                return 0f;
            }
            return edgeSize.Width / 2f;
        }

        float extent = GetRotatedExtent(edgeSize);
        // Slanted labels stick out on one side only: the start side for opposite labels, the end
        // side otherwise.
        if (horizontalAxis.HasOppositeLabels() != isStartSide)
        {
            return 0f;
        }

        // Between ticks the label starts half a gap inside, e.g. extent 50 with spacing 40
        // overhangs by 30.
        if (horizontalAxis.IsBetweenTicks())
        {
            return extent - HorizontalSpacing / 2f;
        }
        return extent;
    }

    private SizeF MeasureEdgeLabel(bool fromFirst)
    {
        // Starts at the first or last major label and steps inward past hidden ones, then measures
        // the label it stops on.
        AxisLabel[] labels = horizontalAxis.GetMajorLabels();
        int index = fromFirst ? 0 : labels.Length - 1;
        AxisLabel label = labels[index];

        if (fromFirst)
        {
            while (label.GetVisibility() == LabelVisibility.Hidden && index < labels.Length)
            {
                label = labels[index++];
            }
        }
        else
        {
            while (label.GetVisibility() == LabelVisibility.Hidden && index >= 0)
            {
                label = labels[index--];
            }
        }

        TextBlock textBlock = label.CreateTextBlock(renderContext.GetGraphics(), horizontalAxis.GetTextFormat(),
            horizontalAxis.GetLineFormat(), renderContext);
        return textBlock.GetBounds().Size;
    }

    private SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
    {
        // Width and height maxima are kept separately, so they can come from different labels; an
        // empty array yields 0 by 0.
        float width = 0f;
        float height = 0f;

        for (int i = 0; i < labels.Length; i++)
        {
            TextBlock textBlock = labels[i].CreateTextBlock(renderContext.GetGraphics(), axis.GetTextFormat(),
                axis.GetLineFormat(), renderContext);
            width = Math.Max(width, textBlock.GetBounds().Width);
            height = Math.Max(height, textBlock.GetBounds().Height);
        }

        return new SizeF(width, height);
    }

    //extent of a box turned by 45 degrees
    private static float GetRotatedExtent(SizeF size)
    {
        // Each side contributes its length divided by the square root of two, giving (w + h) / √2;
        // a 40 by 10 box yields about 28.28 + 7.07 = 35.36.
        float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }
}
