/*
 * Lays out a Cartesian chart plane. It turns axis values into drawing coordinates, sizes the four
 * margins around the plot from measured label sizes, and draws axis lines, ticks, gridlines and
 * tick labels. GetUnitPosition is the one mapping from value space to drawing space, and the
 * origin, reference points, gridlines, axes and labels all go through it. Positions read the
 * current margins, so they match the final layout only after ArrangeAxes has set those margins.
 * Label sizes are measured once and cached in two fields. X labels are rotated by 45 degrees when
 * the widest one does not fit between drawn labels, and that choice drives both margin sizing and
 * label placement.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartAxisLayout : ChartPlaneBase
{
    /// <summary>
    /// Largest X label width and height, filled lazily by XLabelSize; SizeF.Empty means not
    /// measured yet, and yLabelSizeCache works the same way for the Y axis.
    /// </summary>
    private SizeF xLabelSizeCache;

    private SizeF yLabelSizeCache;

    internal ChartAxisLayout(ChartAxis x, ChartAxis y, ChartContext context, RectangleF rectangle, bool flipUV) : base(x, y, context, rectangle)
    {
        // Empty caches make the first read of XLabelSize or YLabelSize measure the labels.
        xLabelSizeCache = SizeF.Empty;
        yLabelSizeCache = SizeF.Empty;

        FlipUV = flipUV;
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    /// <summary>
    /// Drawing units per axis value unit. Example: DrawableHeight 200 over a range of 100 gives 2.
    /// </summary>
    private float YAxisScale
    {
        get { return DrawableHeight / YAxis.GetValueRange(); }
    }

    private float XAxisScale
    {
        get { return DrawableWidth / XAxis.GetValueRange(); }
    }

    /// <summary>
    /// Value distance from the axis end on the low side of the crossing to the cross value,
    /// allowing for reversal. Example: min 0, max 100, cross 30 gives 30 when not reversed and 70
    /// when reversed; the upper part is the rest of the range.
    /// </summary>
    private float YAxisLowerPart
    {
        get
        {
            float distance;
            if (YAxis.IsReversed)
                distance = YAxis.GetValueMax() - YAxis.GetCrossValue();
            else
                distance = YAxis.GetCrossValue() - YAxis.GetValueMin();
            return Math.Abs(distance);
        }
    }

    private float YAxisUpperPart
    {
        get { return YAxis.GetValueRange() - YAxisLowerPart; }
    }

    private float XAxisLowerPart
    {
        get
        {
            float distance;
            if (XAxis.IsReversed)
                distance = XAxis.GetValueMax() - XAxis.GetCrossValue();
            else
                distance = XAxis.GetCrossValue() - XAxis.GetValueMin();
            return Math.Abs(distance);
        }
    }

    private float XAxisUpperPart
    {
        get { return XAxis.GetValueRange() - XAxisLowerPart; }
    }

    /// <summary>
    /// True when the widest X label is wider than the gap between the labels actually drawn, which
    /// is every XLabelStep-th one. Example: width 60, spacing 25, step 2 gives 50 &lt; 60, so
    /// labels rotate.
    /// </summary>
    private bool RotateXLabels
    {
        get { return XLabelWidth > XLabelSpacing * XLabelStep; }
    }

    private float YLabelWidth
    {
        get { return YLabelSize.Width; }
    }

    private float XLabelWidth
    {
        get { return XLabelSize.Width; }
    }

    /// <summary>
    /// Height taken by the X label band: the plain label height, or the vertical extent of the
    /// 45-degree rotated box.
    /// </summary>
    private float XLabelBandHeight
    {
        get
        {
            if (!RotateXLabels)
                return XLabelSize.Height;
            return GetRotatedExtent(XLabelSize);
        }
    }

    private float YLabelSpacing
    {
        // Spacing between adjacent labels across the drawable height. Fewer than two keep the
        // divisor at one.
        get { return DrawableHeight / Math.Max(YAxis.GetLabels().Length - 1, 1); }
    }

    private int YLabelStep
    {
        get { return LabelLayout.GetLabelStep(YLabelSpacing, YAxis.TextProperties, Context); }
    }

    private float XLabelSpacing
    {
        get { return DrawableWidth / Math.Max(XAxis.GetLabels().Length - 1, 1); }
    }

    private int XLabelStep
    {
        get { return LabelLayout.GetLabelStep(XLabelSpacing, XAxis.TextProperties, Context); }
    }

    /// <summary>
    /// With cross-between, labels and reference points sit midway between ticks, so they shift by
    /// half a label spacing; otherwise they sit on the tick.
    /// </summary>
    private float GetCenterOffsetX()
    {
        if (!XAxis.IsCrossBetween)
            return 0f;
        return XLabelSpacing / 2f;
    }

    private float GetCenterOffsetY()
    {
        if (!YAxis.IsCrossBetween)
            return 0f;
        return YLabelSpacing / 2f;
    }

    private SizeF XLabelSize
    {
        get
        {
            if (xLabelSizeCache.IsEmpty)
            {
                xLabelSizeCache = MeasureLabels(XAxis.GetLabels(), XAxis);
            }
            return xLabelSizeCache;
        }
    }

    private SizeF YLabelSize
    {
        get
        {
            if (yLabelSizeCache.IsEmpty)
            {
                yLabelSizeCache = MeasureLabels(YAxis.GetLabels(), YAxis);
            }
            return yLabelSizeCache;
        }
    }

    /// <summary>
    /// Drawing point where the two axes cross.
    /// </summary>
    public override PointF Origin()
    {
        return GetUnitPosition(XAxis.GetCrossValue(), YAxis.GetCrossValue());
    }

    /// <summary>
    /// Without FlipUV the y argument is laid out along the X axis and x along the Y axis; with
    /// FlipUV they pass straight through. The result then moves right and up by the cross-between
    /// offsets.
    /// </summary>
    public override PointF GetStandardReferencePoint(float x, float y)
    {
        float o, s;
        if (!FlipUV)
        {
            o = y;
            s = x;
        }
        else
        {
            o = x;
            s = y;
        }
        PointF position = GetUnitPosition(o, s);

        return new PointF(position.X + GetCenterOffsetX(), position.Y - GetCenterOffsetY());
    }

    /// <summary>
    /// Shifts each value by its axis minimum, scales it, and flips Y because drawing Y grows
    /// downward. Example: Y range 0..100, DrawableHeight 200, not reversed: value 25 maps to 200 -
    /// 25*2 = 150, then TopMargin is added. Reversed axes count from the opposite edge.
    /// </summary>
    private PointF GetUnitPosition(float o, float s)
    {
        o -= XAxis.GetValueMin();
        s -= YAxis.GetValueMin();

        float x;
        if (XAxis.IsReversed)
            x = DrawableWidth - o * XAxisScale;
        else
            x = o * XAxisScale;
        x += LeftMargin;

        float y;
        if (YAxis.IsReversed)
            y = s * YAxisScale;
        else
            y = DrawableHeight - s * YAxisScale;
        y += TopMargin;

        return new PointF(x, y);
    }

    protected override void DrawHorizontalGridlines()
    {
        // Lines span the full Y range at each X label's position; minor lines go first so major
        // lines are drawn over them.
        PointF start = GetUnitPosition(XAxis.GetCrossValue(), YAxis.GetValueMin());
        PointF end = GetUnitPosition(XAxis.GetCrossValue(), YAxis.GetValueMax());
        if (XAxis.MinorGridlines != null)
            RenderGridlines(XAxis, start, end, true, false);
        if (XAxis.MajorGridlines != null)
            RenderGridlines(XAxis, start, end, true, true);
    }

    protected override void DrawVerticalGridlines()
    {
        // Lines span the full X range at each Y label's position, minor before major.
        PointF start = GetUnitPosition(XAxis.GetValueMin(), YAxis.GetCrossValue());
        PointF end = GetUnitPosition(XAxis.GetValueMax(), YAxis.GetCrossValue());
        if (YAxis.MinorGridlines != null)
            RenderGridlines(YAxis, start, end, false, false);
        if (YAxis.MajorGridlines != null)
            RenderGridlines(YAxis, start, end, false, true);
    }

    private void RenderGridlines(ChartAxis axis, PointF start, PointF end, bool isVertical, bool isMajor)
    {
        AxisLabel[] labels = isMajor ? axis.GetLabels() : axis.GetMinorLabels();
        LabelFont format = isMajor ? axis.MajorGridlines : axis.MinorGridlines;
        foreach (AxisLabel label in labels)
        {
            // Both coordinates get the label value; only the component along the axis is kept, and
            // the other end points come from start and end.
            PointF position = GetUnitPosition(label.GetValue(), label.GetValue());
            PointF lineStart = isVertical ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF lineEnd = isVertical ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            RenderLine(lineStart, lineEnd, format, isMajor);
        }
    }

    protected override void DrawHorizontalAxis()
    {
        PointF start = GetUnitPosition(XAxis.GetValueMin(), YAxis.GetCrossValue());
        PointF end = GetUnitPosition(XAxis.GetValueMax(), YAxis.GetCrossValue());
        RenderLine(start, end, XAxis.ShapeProperties);
        for (int i = 0; i < XAxis.GetLabels().Length; i++)
        {
            AxisLabel label = XAxis.GetLabels()[i];
            PointF tick = GetUnitPosition(label.GetValue(), YAxis.GetCrossValue());
            // Ticks point up from the axis line when the X axis is positioned at the top, since
            // smaller Y is higher, and down otherwise.
            float tickY = XAxis.Position == AxisPosition.Top ? tick.Y - XTickLength : tick.Y + XTickLength;
            RenderLine(new PointF(tick.X, tickY), tick, XAxis.ShapeProperties);
            // Every tick is drawn, but only every XLabelStep-th one gets a label.
            if (i % XLabelStep == 0)
                RenderTickLabel(label, false);
        }
    }

    protected override void DrawVerticalAxis()
    {
        PointF start = GetUnitPosition(XAxis.GetCrossValue(), YAxis.GetValueMin());
        PointF end = GetUnitPosition(XAxis.GetCrossValue(), YAxis.GetValueMax());
        RenderLine(start, end, YAxis.ShapeProperties);
        for (int i = 0; i < YAxis.GetLabels().Length; i++)
        {
            AxisLabel label = YAxis.GetLabels()[i];
            PointF tick = GetUnitPosition(XAxis.GetCrossValue(), label.GetValue());
            // Ticks extend to the left of the line for a left-positioned Y axis and to the right
            // otherwise.
            float tickX = YAxis.Position == AxisPosition.Left ? tick.X - YTickLength : tick.X + YTickLength;
            RenderLine(new PointF(tickX, tick.Y), tick, YAxis.ShapeProperties);
            if (i % YLabelStep == 0)
                RenderTickLabel(label, true);
        }
    }

    protected override void DrawTickLabel(AxisLabel label, bool isVertical)
    {
        // Labels are anchored at the other axis's label cross value, which can differ from its
        // axis cross value.
        float x = isVertical ? XAxis.GetLabelCrossValue() : label.GetValue();
        float y = isVertical ? label.GetValue() : YAxis.GetLabelCrossValue();
        ChartAxis axis = isVertical ? YAxis : XAxis;
        PointF anchor = GetUnitPosition(x, y);
        TextBlock2 text = label.CreateTextBlock(Context.GetGraphics(), axis.TextProperties, axis.ShapeProperties, Context);
        float top = anchor.Y;
        float left = anchor.X;
        if (isVertical)
        {
            // Y labels are centered on their tick, moved up by the cross-between offset; low
            // labels sit left of the anchor by their width plus gap, others right of it by the
            // gap.
            top += -GetCenterOffsetY() - text.Bounds.Height / 2f;
            left += axis.IsLabelLow ? -(text.Bounds.Width + YLabelGap) : YLabelGap;
        }
        else
        {
            // Low X labels go below the anchor by the gap, others above by their height plus gap.
            // Unrotated labels are centered on the anchor; rotated ones end at it when low and
            // start at it otherwise.
            top += axis.IsLabelLow ? XLabelGap : -(text.Bounds.Height + XLabelGap);
            if (!RotateXLabels)
                left += GetCenterOffsetX() - text.Bounds.Width / 2f;
            else
                left += axis.IsLabelLow ? GetCenterOffsetX() - text.Bounds.Width : GetCenterOffsetX();
        }

        PointF position = new PointF(left, top);
        text.Shape.Transform.Translate(position.X, position.Y);
        ShapeGroup group = new ShapeGroup();
        group.Add(text.Shape);
        // Rotated labels turn by 45 degrees about the corner nearest the anchor: the top-right
        // corner for low labels, the bottom-left otherwise.
        if (!isVertical && RotateXLabels)
        {
            float pivotX = axis.IsLabelLow ? position.X + text.Bounds.Width : position.X;
            float pivotY = axis.IsLabelLow ? position.Y : position.Y + text.Bounds.Height;
            group.ApplyOffset(new LabelOffset());
            group.Transform.RotateAt(-45f, new PointF(pivotX, pivotY));
        }
        Context.GetShapes().Add(group);
    }

    /// <summary>
    /// Divides the label spacing of the axis FlipUV selects by count plus percent as a fraction.
    /// Example: spacing 60, count 3, percent 150 gives 60 / 4.5 = 13.33.
    /// </summary>
    internal float ComputeScale(int count, int percent)
    {
        float spacing = FlipUV ? XLabelSpacing : YLabelSpacing;
        return spacing / (count + percent / 100f);
    }

    /// <summary>
    /// Left and right margins are set first, then top and bottom, then both pairs are fitted to the
    /// crossing point and clamped to their minimums.
    /// </summary>
    protected override void ArrangeAxes()
    {
        ArrangeVerticalLabelMargins();
        ArrangeHorizontalLabelMargins();
        FitMarginsToCrossing();
    }

    /// <summary>
    /// Only when labels sit next to the axis is the label-side margin adjusted, against the share
    /// of the range lying on that side of the crossing.
    /// </summary>
    private void FitMarginsToCrossing()
    {
        if (XAxis.IsLabelsNextToAxis)
        {
            if (XAxis.IsLabelLow)
                BottomMargin = AdjustMargin(BottomMargin, rectangle.Height, YAxisLowerPart, YAxis.GetValueRange(), MinMarginY);
            else
                TopMargin = AdjustMargin(TopMargin, rectangle.Height, YAxisUpperPart, YAxis.GetValueRange(), MinMarginY);
        }
        if (YAxis.IsLabelsNextToAxis)
        {
            if (YAxis.IsLabelLow)
                LeftMargin = AdjustMargin(LeftMargin, rectangle.Width, XAxisLowerPart, XAxis.GetValueRange(), GetLabelOverhang(true));
            else
                RightMargin = AdjustMargin(RightMargin, rectangle.Width, XAxisUpperPart, XAxis.GetValueRange(), GetLabelOverhang(false));
        }
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        LeftMargin = Math.Max(LeftMargin, MinMarginX);
        RightMargin = Math.Max(RightMargin, MinMarginX);
        TopMargin = Math.Max(TopMargin, MinMarginY);
        BottomMargin = Math.Max(BottomMargin, MinMarginY);
    }

    /// <summary>
    /// Returns the minimum when the margin's share of the plot size is no larger than the part's
    /// share of the range; otherwise scales the margin by one minus the part's share. Example:
    /// margin 40 of 400 is 0.1 and part 30 of 100 is 0.3, so the minimum is returned; with part 0
    /// the margin stays 40.
    /// </summary>
    private static float AdjustMargin(float margin, float size, float part, float range, float minimum)
    {
        float marginRatio = margin / size;
        float partRatio = part / range;
        if (!(marginRatio <= partRatio))
            return (1f - partRatio) * margin;
        return minimum;
    }

    private void ArrangeHorizontalLabelMargins()
    {
        if (XAxis.IsHidden || XAxis.IsLabelsHidden)
            return;
        // The label side gets the band height plus gap, the opposite side the minimum.
        float size = XLabelBandHeight + XLabelGap;
        TopMargin = XAxis.IsLabelLow ? MinMarginY : size;
        BottomMargin = XAxis.IsLabelLow ? size : MinMarginY;
    }

    private void ArrangeVerticalLabelMargins()
    {
        if (!YAxis.IsHidden && !YAxis.IsLabelsHidden)
        {
            // Room for the widest Y label plus the gap on the label side.
            float size = YLabelWidth + YLabelGap;
            LeftMargin = YAxis.IsLabelLow ? size : MinMarginX;
            RightMargin = YAxis.IsLabelLow ? MinMarginX : size;
        }

        // Overhangs are read again after each widening, and the loop ends only when both margins
        // cover the latest values.
        float left = GetLabelOverhang(true);
        float right = GetLabelOverhang(false);
        while (LeftMargin < left || RightMargin < right)
        {
            LeftMargin = Math.Max(LeftMargin, left);
            RightMargin = Math.Max(RightMargin, right);
            left = GetLabelOverhang(true);
            right = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// How far the outermost X label reaches past the plot's left or right edge. Unrotated labels
    /// are centered on edge ticks, so half their width sticks out, and nothing with cross-between.
    /// Rotated labels stick out only on the label side, left when low, by their rotated extent less
    /// half a spacing with cross-between.
    /// </summary>
    private float GetLabelOverhang(bool leftSide)
    {
        if (XAxis.IsHidden || XAxis.IsLabelsHidden)
            return 0f;
        // The left edge holds the first label unless the X axis is reversed.
        bool fromStart = leftSide ? !XAxis.IsReversed : XAxis.IsReversed;
        SizeF size = GetEdgeLabelSize(fromStart);
        if (RotateXLabels)
        {
            float extent = GetRotatedExtent(size);
            if (leftSide != XAxis.IsLabelLow)
                return 0f;
            return XAxis.IsCrossBetween ? extent - XLabelSpacing / 2f : extent;
        }
        if (XAxis.IsCrossBetween)
            return 0f;
        return size.Width / 2f;
    }

    private SizeF GetEdgeLabelSize(bool fromStart)
    {
        // Steps inward past labels whose Kind is None and measures the first other one; if all are
        // None, the last label read is measured.
        int index = fromStart ? 0 : XAxis.GetLabels().Length - 1;
        AxisLabel label = XAxis.GetLabels()[index];
        if (fromStart)
        {
            while (label.Kind == LabelKind.None && index < XAxis.GetLabels().Length)
                label = XAxis.GetLabels()[index++];
        }
        else
        {
            while (label.Kind == LabelKind.None && index >= 0)
                label = XAxis.GetLabels()[index--];
        }
        TextBlock2 text = label.CreateTextBlock(Context.GetGraphics(), XAxis.TextProperties, XAxis.ShapeProperties, Context);
        return text.Bounds.Size;
    }

    /// <summary>
    /// Width and height maxima are taken independently and may come from different labels. With no
    /// labels the result equals SizeF.Empty, so the caching properties measure again on each read.
    /// </summary>
    private SizeF MeasureLabels(AxisLabel[] labels, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            TextBlock2 text = labels[i].CreateTextBlock(Context.GetGraphics(), axis.TextProperties, axis.ShapeProperties, Context);
            width = Math.Max(width, text.Bounds.Width);
            height = Math.Max(height, text.Bounds.Height);
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// A box rotated 45 degrees spans w/√2 + h/√2 in each direction, and sqrt(w*w/2) is w/√2.
    /// Example: 60 by 20 gives 42.43 + 14.14 = 56.57.
    /// </summary>
    private static float GetRotatedExtent(SizeF size)
    {
        float width = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float height = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return width + height;
    }
}
