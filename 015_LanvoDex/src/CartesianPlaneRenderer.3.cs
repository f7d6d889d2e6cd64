/*
 * Maps data values to device points on a plane with one horizontal and one vertical axis, sizes
 * the margins around the plot for tick labels, and draws axis lines, ticks, gridlines and labels.
 * LayoutPlane sets the four offsets, and MapPoint adds leftOffset and bottomOffset to every point,
 * so anything drawn reflects the last layout. Label sizes are measured once and kept in the two
 * cached size fields. X labels are rotated when the widest one is wider than the room between
 * labelled ticks; they then turn by -45 degrees and take up the room computed by RotatedExtent.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianPlaneRenderer : ChartPlaneRenderer
{
    internal CartesianPlaneRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, RenderContext2 context, RectangleF bounds, bool reversed)
        : base(horizontalAxis, verticalAxis, context, bounds)
    {
        // Empty sizes mark the label measurements as not yet taken, so the first call to
        // XLabelsSize or YLabelsSize measures them.
        cachedXAxisSize = SizeF.Empty;
        cachedYAxisSize = SizeF.Empty;
        SetReversed(reversed);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Device units per data unit on the vertical axis; a zero axis length gives infinity or NaN
    /// under float division rather than an exception.
    /// </summary>
    private float YScale()
    {
        return PlotHeight() / yAxis.AxisLength();
    }

    private float XScale()
    {
        return PlotWidth() / xAxis.AxisLength();
    }

    /// <summary>
    /// Data distance from where the axis starts (its minimum, or its maximum when reversed) to the
    /// crossing value. With min 0, max 100 and crossing 20 this is 20, or 80 when reversed.
    /// </summary>
    private float YSpanToCrossing()
    {
        float val = 0f;
        switch (yAxis.IsReversedOrientation()) {
            case true:
                val = yAxis.MaxValue() - yAxis.CrossingValue();
                break;
            case false:
                val = yAxis.CrossingValue() - yAxis.MinValue();
                break;
        }

        return Math.Abs(val);
    }

    /// <summary>
    /// The rest of the axis past the crossing; with an axis length of 100 and a span to crossing of
    /// 20 this is 80.
    /// </summary>
    private float YSpanBeyondCrossing()
    {
        return yAxis.AxisLength() - YSpanToCrossing();
    }

    private float XSpanToCrossing()
    {
        float val = 0f;
        switch (xAxis.IsReversedOrientation())
        {
            case true:
                val = xAxis.MaxValue() - xAxis.CrossingValue();
                break;
            case false:
                val = xAxis.CrossingValue() - xAxis.MinValue();
                break;
        }

        return Math.Abs(val);
    }

    private float XSpanBeyondCrossing()
    {
        return xAxis.AxisLength() - XSpanToCrossing();
    }

    /// <summary>
    /// Labels rotate when the widest one does not fit in the gap between labelled ticks: with
    /// spacing 30 and step 2 the room is 60, so a 70-wide label turns on rotation.
    /// </summary>
    private bool AreXLabelsRotated()
    {
        return MaxXLabelWidth() > XTickSpacing() * XLabelStep();
    }

    private float MaxYLabelWidth()
    {
        return YLabelsSize().Width;
    }

    private float MaxXLabelWidth()
    {
        return XLabelsSize().Width;
    }

    /// <summary>
    /// Rotated labels take the height of the widest and tallest box at 45 degrees instead of their
    /// plain height.
    /// </summary>
    private float XLabelsHeight()
    {
        return AreXLabelsRotated() ? RotatedExtent(XLabelsSize()) : XLabelsSize().Height;
    }

    private float YTickSpacing()
    {
        // Divides by the gap count. Fewer than two keep the divisor at one.
        return PlotHeight() / Math.Max(yAxis.DataPoints().Length - 1, 1);
    }

    private int YLabelStep()
    {
        return AxisMath.GetLabelStep(YTickSpacing(), yAxis.TextFormat(), renderContext);
    }

    private float XTickSpacing()
    {
        return PlotWidth() / Math.Max(xAxis.DataPoints().Length - 1, 1);
    }

    private int XLabelStep()
    {
        return AxisMath.GetLabelStep(XTickSpacing(), xAxis.TextFormat(), renderContext);
    }

    /// <summary>
    /// Date and category values sit in the middle of their slot, half a tick spacing past the tick:
    /// spacing 40 gives an offset of 20.
    /// </summary>
    private float XCategoryOffset()
    {
        return xAxis.IsDateOrCategory() ? XTickSpacing() / 2f : 0f;
    }

    private float YCategoryOffset()
    {
        return yAxis.IsDateOrCategory() ? YTickSpacing() / 2f : 0f;
    }

    private SizeF XLabelsSize()
    {
        // SizeF.IsEmpty is true only when both width and height are zero, so an axis whose labels
        // measure as zero is measured again on every call.
        if (cachedXAxisSize.IsEmpty)
        {
            cachedXAxisSize = MeasureLabels(xAxis.DataPoints(), xAxis);
        }
        return cachedXAxisSize;
    }

    private SizeF YLabelsSize()
    {
        if (cachedYAxisSize.IsEmpty)
        {
            cachedYAxisSize = MeasureLabels(yAxis.DataPoints(), yAxis);
        }
        return cachedYAxisSize;
    }

    public override PointF GetOrigin()
    {
        return MapPoint(xAxis.CrossingValue(), yAxis.CrossingValue());
    }

    /// <summary>
    /// When isReversed is false the two arguments are swapped, the first becoming the vertical
    /// value. The category offsets then move the point right and up toward higher values.
    /// </summary>
    public override PointF ToDevicePoint(float first, float second)
    {
        float x, y;
        switch (isReversed)
        {
            case false:
                x = second;
                y = first;
                break;
            default:
                x = first;
                y = second;
                break;
        }

        PointF pointf = MapPoint(x, y);
        return new PointF(pointf.X + XCategoryOffset(), pointf.Y - YCategoryOffset());
    }

    /// <summary>
    /// Shifts each value by its axis minimum, scales it, flips it for reversed axes and adds the
    /// offsets. With PlotWidth 200 and axis length 100 the scale is 2; x 30 with min 10 gives 40,
    /// plus leftOffset 50 gives 90, or 210 when reversed.
    /// </summary>
    private PointF MapPoint(float xValue, float yValue)
    {
        float val1, val2;
        xValue -= xAxis.MinValue();
        yValue -= yAxis.MinValue();

        if (xAxis.IsReversedOrientation())
            val1 = PlotWidth() - xValue * XScale();
        else
            val1 = xValue * XScale();
        val1 += leftOffset;

        // Device Y grows downward, so a normal vertical axis subtracts from PlotHeight to put
        // larger values higher.
        if (yAxis.IsReversedOrientation())
            val2 = yValue * YScale();
        else
            val2 = PlotHeight() - yValue * YScale();
        val2 += bottomOffset;

        return new PointF(val1, val2);
    }

    /// <summary>
    /// Draws the X axis gridlines from the bottom to the top of the vertical axis range. Minor
    /// lines come first, so major lines are drawn over them.
    /// </summary>
    protected override void LayoutXAxisLabels()
    {
        PointF Begin = MapPoint(xAxis.CrossingValue(), yAxis.MinValue()),
            End = MapPoint(xAxis.CrossingValue(), yAxis.MaxValue());
        if (xAxis.MinorGridlines() != null)
        {
            DrawGridLines(xAxis, Begin, End, true, false);
        }
        if (xAxis.MajorGridlines() != null)
        {
            DrawGridLines(xAxis, Begin, End, true, true);
        }
    }

    protected override void LayoutYAxisLabels()
    {
        PointF Begin = MapPoint(xAxis.MinValue(), yAxis.CrossingValue()),
            End = MapPoint(xAxis.MaxValue(), yAxis.CrossingValue());
        if (yAxis.MinorGridlines() != null)
        {
            DrawGridLines(yAxis, Begin, End, false, false);
        }
        if (yAxis.MajorGridlines() != null)
        {
            DrawGridLines(yAxis, Begin, End, false, true);
        }
    }

    /// <summary>
    /// Major lines use the axis data points and minor lines use its ticks. Each value is mapped as
    /// both coordinates; only X is kept for vertical lines and only Y for horizontal ones, and the
    /// other end coordinates come from begin and end.
    /// </summary>
    private void DrawGridLines(ChartAxis axis,
        PointF    begin,
        PointF    end,
        bool      vertical,
        bool      major)
    {
        ChartValueBase[] values;
        GdiObjectPair format;
        if (major)
        {
            values = axis.DataPoints();
            format = axis.MajorGridlines();
        }
        else
        {
            values = axis.Ticks();
            format = axis.MinorGridlines();
        }
        for (int I = 0; I < values.Length; I++)
        {
            ChartValueBase Value = values[I];
            PointF pointf = MapPoint(Value.GetValue(), Value.GetValue());
            PointF start, finish;
            if (vertical)
            {
                start = new PointF(pointf.X, begin.Y);
                finish = new PointF(pointf.X, end.Y);
            }
            else
            {
                start = new PointF(begin.X, pointf.Y);
                finish = new PointF(end.X, pointf.Y);
            }

            DrawLine(start, finish, format, major);
        }
    }

    /// <summary>
    /// Draws the X axis line through the vertical crossing value, then one tick per data point, and
    /// labels every XLabelStep-th point from index 0: with step 3 that is indices 0, 3, 6.
    /// </summary>
    protected override void DrawXGridLines()
    {
        PointF Begin = MapPoint(xAxis.MinValue(), yAxis.CrossingValue()),
            End = MapPoint(xAxis.MaxValue(), yAxis.CrossingValue());
        DrawLine(Begin, End, xAxis.ShapeFormat());
        for (int I = 0; I < xAxis.DataPoints().Length; I++)
        {
            ChartValueBase value = xAxis.DataPoints()[I];
            PointF B = MapPoint(value.GetValue(), yAxis.CrossingValue());
            // A top axis extends its ticks upward, any other position downward.
            float num1 = xAxis.Position() == AxisPosition.Top ? B.Y - tickLength : B.Y + tickLength;
            PointF E = new PointF(B.X, num1);
            DrawLine(E, B, xAxis.ShapeFormat());
            if (I % XLabelStep() != 0)
                continue;
            DrawLabel(value, false);
        }
    }

    protected override void DrawYGridLines()
    {
        PointF Begin = MapPoint(xAxis.CrossingValue(), yAxis.MinValue()),
            End = MapPoint(xAxis.CrossingValue(), yAxis.MaxValue());
        DrawLine(Begin, End, yAxis.ShapeFormat());
        for (int I = 0; I < yAxis.DataPoints().Length; I++)
        {
            ChartValueBase value = yAxis.DataPoints()[I];
            PointF B = MapPoint(xAxis.CrossingValue(), value.GetValue());
            // A left axis extends its ticks to the left, any other position to the right.
            float num1 = yAxis.Position() == AxisPosition.Left ? B.X - tickLength : B.X + tickLength;
            PointF E = new PointF(num1, B.Y);
            DrawLine(E, B, yAxis.ShapeFormat());
            if (I % YLabelStep() != 0)
                continue;
            DrawLabel(value, true);
        }
    }

    /// <summary>
    /// Places a label at the value on its own axis and at the other axis's LabelAnchor, then
    /// offsets it from that point by label size and gap.
    /// </summary>
    protected override void DrawAxisLabel(ChartValueBase value, bool vertical)
    {
        float xCoordinate = vertical ? xAxis.LabelAnchor() : value.GetValue();
        float yCoordinate = vertical ? value.GetValue() : yAxis.LabelAnchor();
        ChartAxis axis = vertical ? yAxis : xAxis;

        PointF pt = MapPoint(xCoordinate, yCoordinate);

        TransformedShape labelContainer = value.CreateLabel(renderContext.GetGraphics(),
            axis.TextFormat(), axis.ShapeFormat(), renderContext);

        float x, y;
        y = pt.Y;
        x = pt.X;

        // Y labels are centred vertically on the value and moved by the category offset; outside
        // labels start labelGap to the right of the anchor, inside labels end labelGap to its
        // left.
        if (vertical) {
            y += -YCategoryOffset() - labelContainer.Bounds().Height / 2f;

            if (!axis.AreLabelsInside())
                x += labelGap;
            else
                x += -(labelContainer.Bounds().Width + labelGap);
        }
        else {
            // X labels outside the plot sit their height plus tickGap above the anchor, inside
            // labels tickGap below it.
            if (!axis.AreLabelsInside())
                y += -(labelContainer.Bounds().Height + tickGap);
            else
                y += tickGap;

            // Rotated labels hang from one edge at the slot centre (left edge outside, right edge
            // inside); unrotated ones are centred on it.
            if (AreXLabelsRotated()) {
                if (!axis.AreLabelsInside())
                    x += XCategoryOffset();
                else
                    x += XCategoryOffset() - labelContainer.Bounds().Width;
            }
            else
                x += XCategoryOffset() - labelContainer.Bounds().Width / 2f;
        }

        PointF labelPt = new PointF(x, y);
        labelContainer.Drawing().Source().Translate(labelPt.X, labelPt.Y);

        var textGraphic = new DrawingElement();
        textGraphic.Add((IDrawable)labelContainer.Drawing());

        // The pivot is the label corner that stays at the tick: top right for inside labels,
        // bottom left for outside ones.
        if (!vertical && AreXLabelsRotated())
        {
            float maxX;
            if (axis.AreLabelsInside())
                maxX = labelPt.X + labelContainer.Bounds().Width;
            else
                maxX = labelPt.X;

            float maxY;
            if (!axis.AreLabelsInside())
                maxY = labelPt.Y + labelContainer.Bounds().Height;
            else
                maxY = labelPt.Y;

            textGraphic.Next(new TransformMatrix());
            textGraphic.Source().RotateAt(-45f, new PointF(maxX, maxY));
        }

        renderContext.GetRoot().Add((IDrawable)textGraphic);
    }

    /// <summary>
    /// Divides the tick spacing of the vertical axis, or of the horizontal one when isReversed is
    /// true, among count items plus a gap given in percent: spacing 60, count 2 and gap 50 give 60
    /// / 2.5 = 24.
    /// </summary>
    internal float ComputeScaledSpan(int count, int percentGap)
    {
        float val;
        switch (isReversed)
        {
            case false:
                val = YTickSpacing();
                break;
            default:
                val = XTickSpacing();
                break;
        }

        return val / (count + percentGap / 100f);
    }

    /// <summary>
    /// Left and right margins are set before the X label height, since that height depends on
    /// rotation, which reads XTickSpacing and so PlotWidth; fitting to the crossing then trims
    /// margins already set.
    /// </summary>
    protected override void LayoutPlane()
    {
        LayoutYLabelMargins();
        LayoutXLabelMargins();
        FitToCrossing();
    }

    /// <summary>
    /// When labels sit next to the axis line rather than at the plot edge, the margin on the
    /// labelled side shrinks in proportion to how far the crossing lies from that edge.
    /// </summary>
    private void FitToCrossing()
    {
        if (xAxis.LabelsNextToAxis())
        {
            if (xAxis.AreLabelsInside())
                topOffset = FitOffset(topOffset, innerBounds.Height, YSpanToCrossing(),
                    yAxis.AxisLength(), minOffset);
            else
                bottomOffset = FitOffset(bottomOffset, innerBounds.Height, YSpanBeyondCrossing(),
                    yAxis.AxisLength(), minOffset);
        }

        if (yAxis.LabelsNextToAxis())
        {
            if (yAxis.AreLabelsInside())
                leftOffset = FitOffset(leftOffset, innerBounds.Width, XSpanToCrossing(),
                    xAxis.AxisLength(), GetLabelOverhang(true));
            else
                rightOffset = FitOffset(rightOffset, innerBounds.Width, XSpanBeyondCrossing(),
                    xAxis.AxisLength(), GetLabelOverhang(false));
        }

        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        leftOffset = Math.Max(leftOffset, minimumMargin);
        rightOffset = Math.Max(rightOffset, minimumMargin);
        bottomOffset = Math.Max(bottomOffset, minOffset);
        topOffset = Math.Max(topOffset, minOffset);
    }

    /// <summary>
    /// If offset / length is at most span / axisLength the fallback is returned, else the offset is
    /// scaled by 1 - span / axisLength. Offset 40 over length 200 gives 0.2; span 10 over 100 gives
    /// 0.1, so the result is 0.9 * 40 = 36, while span 50 gives the fallback.
    /// </summary>
    private static float FitOffset(float offset, float length, float span, float axisLength, float fallback)
    {
        return !(offset / length <= span / axisLength) ? (1f - span / axisLength) * offset : fallback;
    }

    /// <summary>
    /// Room for X labels goes to the top when they are inside and to the bottom otherwise; a
    /// deleted or label-free axis leaves both offsets unchanged.
    /// </summary>
    private void LayoutXLabelMargins()
    {
        if (!xAxis.IsDeleted() && !xAxis.HasNoTickLabels())
        {
            float num = XLabelsHeight() + tickGap;
            bottomOffset = xAxis.AreLabelsInside() ? minOffset : num;
            topOffset = xAxis.AreLabelsInside() ? num : minOffset;
        }
    }

    private void LayoutYLabelMargins()
    {
        if (!yAxis.IsDeleted() && !yAxis.HasNoTickLabels())
        {
            float num = MaxYLabelWidth() + labelGap;
            leftOffset = yAxis.AreLabelsInside() ? num : minimumMargin;
            rightOffset = yAxis.AreLabelsInside() ? minimumMargin : num;
        }

        // Horizontal labels at the two ends can stick out past the plot, so the side margins grow
        // until both cover the overhang measured with the current offsets.
        float left = GetLabelOverhang(true);
        float right = GetLabelOverhang(false);
        while (leftOffset < left || rightOffset < right)
        {
            leftOffset = Math.Max(leftOffset, left);
            rightOffset = Math.Max(rightOffset, right);
            left = GetLabelOverhang(true);
            right = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// Unrotated value labels are centred on the edge tick and overhang by half their width;
    /// category labels sit inside their slot and do not. Rotated labels overhang only on the side
    /// matching AreLabelsInside, less half a slot for categories.
    /// </summary>
    private float GetLabelOverhang(bool left)
    {
        if (xAxis.IsDeleted() || xAxis.HasNoTickLabels())
            return 0f;

        bool fromStart = left ? !xAxis.IsReversedOrientation() : xAxis.IsReversedOrientation();
        SizeF sizeF = GetEdgeLabelSize(fromStart);

        if (!AreXLabelsRotated())
            return xAxis.IsDateOrCategory() ? 0f : sizeF.Width / 2f;

        float extent = RotatedExtent(sizeF);
        if (xAxis.AreLabelsInside() != left)
            return 0f;

        return xAxis.IsDateOrCategory() ? extent - XTickSpacing() / 2f : extent;
    }

    /// <summary>
    /// Finds the first or last value whose type is not None. The first loop pass reads the starting
    /// element again; if every value is None, the last element read (the far end) is used.
    /// </summary>
    private SizeF GetEdgeLabelSize(bool fromStart)
    {
        ChartValueBase[] values = xAxis.DataPoints();
        int num = fromStart ? 0 : values.Length - 1;
        ChartValueBase value = values[num];
        if (fromStart)
        {
            while (value.get_ValueType() == ChartValueType.None && num < values.Length)
            {
                value = values[num++];
            }
        }
        else
        {
            while (value.get_ValueType() == ChartValueType.None && num >= 0)
            {
                value = values[num--];
            }
        }

        TransformedShape labelContainer = value.CreateLabel(renderContext.GetGraphics(), xAxis.TextFormat(),
            xAxis.ShapeFormat(), renderContext);
        return labelContainer.Bounds().Size;
    }

    /// <summary>
    /// Width and height maxima are taken separately, so they can come from different labels; an
    /// empty array gives SizeF.Empty.
    /// </summary>
    private SizeF MeasureLabels(ChartValueBase[] values, ChartAxis axis)
    {
        float val1 = 0f, val2 = 0f;
        for (int I = 0; I < values.Length; ++I) {
            TransformedShape labelContainer = values[I].CreateLabel(renderContext.GetGraphics(),
                axis.TextFormat(), axis.ShapeFormat(), renderContext);
            val1 = Math.Max(val1, labelContainer.Bounds().Width);
            val2 = Math.Max(val2, labelContainer.Bounds().Height);
        }

        return new SizeF(val1, val2);
    }

    /// <summary>
    /// A box turned 45 degrees spans w/√2 + h/√2 along either axis: width 40 and height 10 give
    /// about 35.4.
    /// </summary>
    private static float RotatedExtent(SizeF size)
    {
        return (float)Math.Sqrt(size.Width * size.Width / 2f) +
               (float)Math.Sqrt(size.Height * size.Height / 2f);
    }
}
