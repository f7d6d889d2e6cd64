/*
 * Maps category and value pairs onto a rectangular plot, draws axis lines, ticks, gridlines and
 * tick labels, and sizes the plot margins so labels fit. ArrangeElements must run before drawing:
 * it sets the value-axis margins, then the category-axis margins, then shrinks them where an axis
 * crosses inside the plot, and finally applies the minimums. ValueToCoordsLocal is the single
 * conversion from axis values to canvas points, and every drawing and labeling method depends on
 * it and on those margins. Label sizes are measured once and cached, and many derived properties
 * rebuild labels or re-measure on each access.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartRenderer
{
    /// <summary>
    /// Widest and tallest category label, measured lazily by CategoryAxisSize; while it is
    /// SizeF.Empty it gets measured again.
    /// </summary>
    private SizeF categoryLabelSizeCache;
    /// <summary>
    /// Same lazy measurement for value-axis labels, filled by ValueAxisSize.
    /// </summary>
    private SizeF valueLabelSizeCache;

    internal CartesianPlaneRenderer(ChartArea plot, ChartArea associatedPlot, ChartLayoutContext chart, RectangleF layout, bool rotated)
        : base(plot, associatedPlot, chart, layout)
    {
        // Empty caches make the first read of CategoryAxisSize or ValueAxisSize measure the
        // labels.
        categoryLabelSizeCache = SizeF.Empty;
        valueLabelSizeCache = SizeF.Empty;

        ToggleRotation(rotated);
    }
    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }
    /// <summary>
    /// Points per value unit vertically, for example a PlotHeight of 200 over a span of 10 gives
    /// 20.
    /// </summary>
    private float VerticalValueScaleInPoints
    {
        get
        {
            return PlotHeight / _primaryValueAxis.Span;
        }
    }
    private float HorizontalValueScaleInPoints
    {
        get
        {
            return PlotWidth / _primaryCategoryAxis.Span;
        }
    }
    /// <summary>
    /// Value distance from the crossing point to the visual bottom of the plot; when reversed,
    /// Maximum sits at the bottom. With min 0, max 10 and crossing at 4, this is 4 and the span
    /// above is 6.
    /// </summary>
    private float ValueSpanBelowCrossing
    {
        get
        {
            if (!_primaryValueAxis.IsReversed)
            {
                return Math.Abs(_primaryValueAxis.CrossesAt - _primaryValueAxis.Minimum);
            }

            return Math.Abs(_primaryValueAxis.Maximum - _primaryValueAxis.CrossesAt);
        }
    }
    private float ValueSpanAboveCrossing
    {
        get
        {
            return _primaryValueAxis.Span - ValueSpanBelowCrossing;
        }
    }
    /// <summary>
    /// Category distance from the crossing point to the visual left edge, where Maximum is when the
    /// axis is reversed.
    /// </summary>
    private float CategorySpanBeforeCrossing
    {
        get
        {
            if (!_primaryCategoryAxis.IsReversed)
            {
                return Math.Abs(_primaryCategoryAxis.CrossesAt - _primaryCategoryAxis.Minimum);
            }

            return Math.Abs(_primaryCategoryAxis.Maximum - _primaryCategoryAxis.CrossesAt);
        }
    }
    private float CategorySpanAfterCrossing
    {
        get
        {
            return _primaryCategoryAxis.Span - CategorySpanBeforeCrossing;
        }
    }
    /// <summary>
    /// True when the widest category label is wider than the space between two shown labels (major
    /// unit times skip). Those labels are then rotated by -45 degrees and measured by their
    /// diagonal.
    /// </summary>
    private bool NeedScale
    {
        get
        {
            return CategoryLabelWidth > HorizontalMajorUnitInPoints * categoryTickLabelSkip;
        }
    }
    private float TotalLabelWidth
    {
        get
        {
            return ValueAxisSize.Width;
        }
    }
    private float CategoryLabelWidth
    {
        get
        {
            return CategoryAxisSize.Width;
        }
    }
    /// <summary>
    /// Vertical room the category labels need: their plain height, or the rotated extent when
    /// NeedScale is true.
    /// </summary>
    private float CategoryLabelHeight
    {
        get
        {
            if (!NeedScale)
            {
                return CategoryAxisSize.Height;
            }

            return ComputeDiagonalLength(CategoryAxisSize);
        }
    }
    /// <summary>
    /// Distance between adjacent major value ticks, with PlotHeight split into one gap fewer than
    /// the tick count. Max(...,1) keeps one or zero ticks from dividing by zero or a negative
    /// number. 5 ticks over 200 points gives 50.
    /// </summary>
    private float VerticalMajorUnitInPoints
    {
        get
        {
            return PlotHeight / Math.Max(_primaryValueAxis.Ticks.Length - 1, 1);
        }
    }
    private int valueTickLabelSkip
    {
        get
        {
            return CategoryMath.CalculateLabelSkip(VerticalMajorUnitInPoints, _primaryValueAxis.TextFormat, _layoutContext);
        }
    }
    private float HorizontalMajorUnitInPoints
    {
        get
        {
            return PlotWidth / Math.Max(_primaryCategoryAxis.Ticks.Length - 1, 1);
        }
    }
    private int categoryTickLabelSkip
    {
        get
        {
            return CategoryMath.CalculateLabelSkip(HorizontalMajorUnitInPoints, _primaryCategoryAxis.TextFormat, _layoutContext);
        }
    }
    /// <summary>
    /// Half a major unit when labels sit between ticks, so points and labels center in their
    /// category slot rather than on the tick.
    /// </summary>
    private float HorizontalLabelOffset
    {
        get
        {
            if (!_primaryCategoryAxis.LabelsBetweenTicks)
            {
                return 0f;
            }

            return HorizontalMajorUnitInPoints / 2f;
        }
    }
    private float VerticalLabelOffset
    {
        get
        {
            if (!_primaryValueAxis.LabelsBetweenTicks)
            {
                return 0f;
            }

            return VerticalMajorUnitInPoints / 2f;
        }
    }
    /// <summary>
    /// Each axis measures its labels only once, unless every label has zero size, which leaves the
    /// cache empty.
    /// </summary>
    private SizeF CategoryAxisSize
    {
        get
        {
            if (categoryLabelSizeCache.IsEmpty)
            {
                categoryLabelSizeCache = GetLabelSizes(_primaryCategoryAxis.Ticks, _primaryCategoryAxis);
            }

            return categoryLabelSizeCache;
        }
    }
    private SizeF ValueAxisSize
    {
        get
        {
            if (valueLabelSizeCache.IsEmpty)
            {
                valueLabelSizeCache = GetLabelSizes(_primaryValueAxis.Ticks, _primaryValueAxis);
            }

            return valueLabelSizeCache;
        }
    }
    public override PointF GetOrigin()
    {
        return ValueToCoordsLocal(_primaryCategoryAxis.CrossesAt, _primaryValueAxis.CrossesAt);
    }
    /// <summary>
    /// With rotated true, primary is placed along the horizontal (category) axis and secondary
    /// along the vertical one. Otherwise the two swap. The between-ticks offsets then move the
    /// point right and up.
    /// </summary>
    public override PointF MapPoint(float primary, float secondary)
    {
        float horizontal;
        float vertical;
        if (rotated)
        {
            horizontal = primary;
            vertical = secondary;
        }
        else
        {
            horizontal = secondary;
            vertical = primary;
        }
        PointF local = ValueToCoordsLocal(horizontal, vertical);
        return new PointF(local.X + HorizontalLabelOffset, local.Y - VerticalLabelOffset);
    }
    /// <summary>
    /// Subtracts each axis minimum, scales to points, then adds the left and top margins. Canvas y
    /// grows downward, so an unreversed value axis measures from PlotHeight upward. Example:
    /// category min 0, scale 20, value 3 gives x 60, or 200 - 60 = 140 on a reversed axis with
    /// PlotWidth 200.
    /// </summary>
    private PointF ValueToCoordsLocal(float horizontal, float vertical)
    {
        horizontal -= _primaryCategoryAxis.Minimum;
        vertical -= _primaryValueAxis.Minimum;

        float x;
        float y;
        if (_primaryCategoryAxis.IsReversed)
        {
            x = PlotWidth - horizontal * HorizontalValueScaleInPoints;
        }
        else
        {
            x = horizontal * HorizontalValueScaleInPoints;
        }
        x += _leftMargin;

        if (_primaryValueAxis.IsReversed)
        {
            y = vertical * VerticalValueScaleInPoints;
        }
        else
        {
            y = PlotHeight - vertical * VerticalValueScaleInPoints;
        }
        y += _topMargin;

        return new PointF(x, y);
    }
    /// <summary>
    /// Category gridlines run vertically at the category crossing, from the value minimum to the
    /// value maximum. Minor gridlines are drawn before major ones, so major ones end up on top.
    /// </summary>
    protected override void LayoutCategoryAxis()
    {
        PointF start = ValueToCoordsLocal(_primaryCategoryAxis.CrossesAt, _primaryValueAxis.Minimum);
        PointF end = ValueToCoordsLocal(_primaryCategoryAxis.CrossesAt, _primaryValueAxis.Maximum);

        if (_primaryCategoryAxis.MinorGridlines != null)
        {
            DrawGridlines(_primaryCategoryAxis, start, end, true, false);
        }

        if (_primaryCategoryAxis.MajorGridlines != null)
        {
            DrawGridlines(_primaryCategoryAxis, start, end, true, true);
        }
    }

    protected override void LayoutValueAxis()
    {
        PointF start = ValueToCoordsLocal(_primaryCategoryAxis.Minimum, _primaryValueAxis.CrossesAt);
        PointF end = ValueToCoordsLocal(_primaryCategoryAxis.Maximum, _primaryValueAxis.CrossesAt);

        if (_primaryValueAxis.MinorGridlines != null)
        {
            DrawGridlines(_primaryValueAxis, start, end, false, false);
        }

        if (_primaryValueAxis.MajorGridlines != null)
        {
            DrawGridlines(_primaryValueAxis, start, end, false, true);
        }
    }

    /// <summary>
    /// The tick value is passed for both coordinates, and only the component along the gridded axis
    /// is used. The other end of each line comes from start and end.
    /// </summary>
    private void DrawGridlines(ChartArea axis, PointF start, PointF end, bool vertical, bool major)
    {
        ChartTick[] ticks = major ? axis.Ticks : axis.MinorTicks;
        ChartLineFormat format = major ? axis.MajorGridlines : axis.MinorGridlines;

        for (int i = 0; i < ticks.Length; i++)
        {
            ChartTick tick = ticks[i];
            PointF position = ValueToCoordsLocal(tick.Value, tick.Value);
            PointF from = vertical ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF to = vertical ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            DrawGridline(from, to, format, major);
        }
    }

    /// <summary>
    /// Draws the category axis line at the value crossing, then a tick mark at every tick. The mark
    /// points up when the axis is at the top and down otherwise. Labels appear only on indices that
    /// are multiples of the skip, starting at 0.
    /// </summary>
    protected override void DrawCategoryTicks()
    {
        PointF start = ValueToCoordsLocal(_primaryCategoryAxis.Minimum, _primaryValueAxis.CrossesAt);
        PointF end = ValueToCoordsLocal(_primaryCategoryAxis.Maximum, _primaryValueAxis.CrossesAt);
        DrawLine(start, end, _primaryCategoryAxis.LineFormat);

        for (int idx = 0; idx < _primaryCategoryAxis.Ticks.Length; idx++)
        {
            ChartTick tick = _primaryCategoryAxis.Ticks[idx];
            PointF curPosition = ValueToCoordsLocal(tick.Value, _primaryValueAxis.CrossesAt);

            float tickEndY;
            if (_primaryCategoryAxis.Position == AxisPosition.Top)
            {
                tickEndY = curPosition.Y - _verticalTickLength;
            }
            else
            {
                tickEndY = curPosition.Y + _verticalTickLength;
            }

            DrawLine(new PointF(curPosition.X, tickEndY), curPosition, _primaryCategoryAxis.LineFormat);

            // For example, a skip of 3 labels ticks 0, 3, 6, and so on.
            if ((idx % categoryTickLabelSkip) != 0)
            {
                continue;
            }

            DrawTickLabel(tick, false);
        }
    }

    /// <summary>
    /// Mirror of DrawCategoryTicks: a vertical line at the category crossing, with ticks pointing
    /// left when the axis is on the left.
    /// </summary>
    protected override void DrawValueTicks()
    {
        PointF start = ValueToCoordsLocal(_primaryCategoryAxis.CrossesAt, _primaryValueAxis.Minimum);
        PointF end = ValueToCoordsLocal(_primaryCategoryAxis.CrossesAt, _primaryValueAxis.Maximum);
        DrawLine(start, end, _primaryValueAxis.LineFormat);

        for (int idx = 0; idx < _primaryValueAxis.Ticks.Length; idx++)
        {
            ChartTick tick = _primaryValueAxis.Ticks[idx];
            PointF curPosition = ValueToCoordsLocal(_primaryCategoryAxis.CrossesAt, tick.Value);

            float tickEndX;
            if (_primaryValueAxis.Position == AxisPosition.Left)
            {
                tickEndX = curPosition.X - _horizontalTickLength;
            }
            else
            {
                tickEndX = curPosition.X + _horizontalTickLength;
            }

            DrawLine(new PointF(tickEndX, curPosition.Y), curPosition, _primaryValueAxis.LineFormat);

            if ((idx % valueTickLabelSkip) != 0)
            {
                continue;
            }

            DrawTickLabel(tick, true);
        }
    }

    /// <summary>
    /// Value labels are placed at the category LabelAnchor and category labels at the value
    /// LabelAnchor, so they can sit apart from the crossing line.
    /// </summary>
    protected override void ArrangeLabel(ChartTick tick, bool isValueLabel)
    {
        float horizontal = isValueLabel ? _primaryCategoryAxis.LabelAnchor : tick.Value;
        float vertical = isValueLabel ? tick.Value : _primaryValueAxis.LabelAnchor;
        ChartArea axis = isValueLabel ? _primaryValueAxis : _primaryCategoryAxis;

        PointF anchor = ValueToCoordsLocal(horizontal, vertical);
        TickLabel label = tick.CreateLabel(_layoutContext.Graphics, axis.TextFormat, axis.LineFormat, _layoutContext);
        float labelY = anchor.Y;
        float labelX = anchor.X;

        if (isValueLabel)
        {
            // Centers the value label vertically on its tick, then puts it left of the anchor (low
            // side) or right of it, with a gap either way.
            labelY += -VerticalLabelOffset - label.Bounds.Height / 2f;
            labelX += axis.LabelsOnLowSide ? -(label.Bounds.Width + _labelGapX) : _labelGapX;
        }
        else
        {
            labelY += axis.LabelsOnLowSide ? _labelGapY : -(label.Bounds.Height + _labelGapY);
            if (NeedScale)
            {
                // Rotated labels on the low side end at the anchor, so they can turn about their
                // right end. On the high side they start at it.
                labelX += axis.LabelsOnLowSide ? HorizontalLabelOffset - label.Bounds.Width : HorizontalLabelOffset;
            }
            else
            {
                // Unrotated category labels are centered horizontally on the tick, or on the slot
                // center when labels sit between ticks.
                labelX += HorizontalLabelOffset - label.Bounds.Width / 2f;
            }
        }

        PointF labelPos = new PointF(labelX, labelY);
        label.Shape.Transform.Translate(labelPos.X, labelPos.Y);
        ShapeBuilder builder = new ShapeBuilder();
        builder.Add((Drawable)label.Shape);

        // The pivot is the label corner nearest the axis, which keeps rotated text attached to its
        // tick.
        if (!isValueLabel && NeedScale)
        {
            float pivotX = axis.LabelsOnLowSide ? labelPos.X + label.Bounds.Width : labelPos.X;
            float pivotY = axis.LabelsOnLowSide ? labelPos.Y : labelPos.Y + label.Bounds.Height;
            builder.Transform = new TransformMatrix();
            builder.Transform.RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        _layoutContext.Canvas.Add((Drawable)builder);
    }
    /// <summary>
    /// Splits one major unit along the category direction among count items plus a gap given as a
    /// percentage of one item. A slot of 60 with count 2 and gap 150 gives 60 / 3.5, about 17.1.
    /// </summary>
    internal float ComputeSlotWidth(int count, int gapPercent)
    {
        float slot;
        if (rotated)
        {
            slot = HorizontalMajorUnitInPoints;
        }
        else
        {
            slot = VerticalMajorUnitInPoints;
        }

        return slot / (count + gapPercent / 100f);
    }
    /// <summary>
    /// The order matters: the category pass overwrites the top and bottom margins, and
    /// ArrangeAxesPositions only adjusts what the first two passes set.
    /// </summary>
    protected override void ArrangeElements()
    {
        ArrangeValueAxis();
        ArrangeCategoryAxis();
        ArrangeAxesPositions();
    }
    /// <summary>
    /// When labels sit next to an axis that crosses inside the plot, part of the plot already lies
    /// between the axis and the edge, so the reserved label margin can shrink.
    /// </summary>
    private void ArrangeAxesPositions()
    {
        if (_primaryCategoryAxis.LabelsNextToAxis)
        {
            if (_primaryCategoryAxis.LabelsOnLowSide)
            {
                _bottomMargin = AdjustMargin(_bottomMargin, _planeBounds.Height, ValueSpanBelowCrossing, _primaryValueAxis.Span, _minVerticalMargin);
            }
            else
            {
                _topMargin = AdjustMargin(_topMargin, _planeBounds.Height, ValueSpanAboveCrossing, _primaryValueAxis.Span, _minVerticalMargin);
            }
        }

        if (_primaryValueAxis.LabelsNextToAxis)
        {
            if (_primaryValueAxis.LabelsOnLowSide)
            {
                _leftMargin = AdjustMargin(_leftMargin, _planeBounds.Width, CategorySpanBeforeCrossing, _primaryCategoryAxis.Span, GetCategoryOverhang(true));
            }
            else
            {
                _rightMargin = AdjustMargin(_rightMargin, _planeBounds.Width, CategorySpanAfterCrossing, _primaryCategoryAxis.Span, GetCategoryOverhang(false));
            }
        }

        // Applied last, so no adjustment can push a margin below its minimum.
        ApplyMinimumMargins();
    }
    private void ApplyMinimumMargins()
    {
        _leftMargin = Math.Max(_leftMargin, _minHorizontalMargin);
        _rightMargin = Math.Max(_rightMargin, _minHorizontalMargin);
        _topMargin = Math.Max(_topMargin, _minVerticalMargin);
        _bottomMargin = Math.Max(_bottomMargin, _minVerticalMargin);
    }
    /// <summary>
    /// When the margin's share of the extent does not exceed the plot share beyond the crossing,
    /// the labels fit inside the plot and the minimum is returned. Otherwise the margin scales by 1
    /// - partRatio. For example, margin 90 of 300 (0.3) against part 2 of span 10 (0.2) gives 0.8 *
    /// 90 = 72.
    /// </summary>
    private static float AdjustMargin(float margin, float extent, float part, float span, float minimum)
    {
        float marginRatio = margin / extent;
        float partRatio = part / span;
        if (marginRatio <= partRatio)
        {
            return minimum;
        }

        return (1f - partRatio) * margin;
    }
    /// <summary>
    /// Reserves the label height plus a gap on the side where the labels go, and the minimum margin
    /// on the other side. Nothing changes if the axis is deleted or its labels are hidden.
    /// </summary>
    private void ArrangeCategoryAxis()
    {
        if (_primaryCategoryAxis.IsDeleted || _primaryCategoryAxis.LabelsHidden)
        {
            return;
        }

        float labelArea = CategoryLabelHeight + _labelGapY;
        _topMargin = _primaryCategoryAxis.LabelsOnLowSide ? _minVerticalMargin : labelArea;
        _bottomMargin = _primaryCategoryAxis.LabelsOnLowSide ? labelArea : _minVerticalMargin;
    }
    private void ArrangeValueAxis()
    {
        if (!_primaryValueAxis.IsDeleted && !_primaryValueAxis.LabelsHidden)
        {
            float labelArea = TotalLabelWidth + _labelGapX;
            _leftMargin = _primaryValueAxis.LabelsOnLowSide ? labelArea : _minHorizontalMargin;
            _rightMargin = _primaryValueAxis.LabelsOnLowSide ? _minHorizontalMargin : labelArea;
        }

        // The edge category labels can stick out past the plot sides. The margins are widened to
        // cover them, and the overhangs are measured again after each widening until both margins
        // hold.
        float leftOverhang = GetCategoryOverhang(true);
        float rightOverhang = GetCategoryOverhang(false);
        while (_leftMargin < leftOverhang || _rightMargin < rightOverhang)
        {
            _leftMargin = Math.Max(_leftMargin, leftOverhang);
            _rightMargin = Math.Max(_rightMargin, rightOverhang);
            leftOverhang = GetCategoryOverhang(true);
            rightOverhang = GetCategoryOverhang(false);
        }
    }
    /// <summary>
    /// How far the outermost category label reaches past the plot edge. For an unrotated label
    /// centered on an edge tick this is half its width, and zero when labels sit between ticks.
    /// Rotated labels hang out on one side only, toward the end they are anchored by: left when on
    /// the low side, right otherwise. Their diagonal is reduced by half a slot when labels sit
    /// between ticks.
    /// </summary>
    private float GetCategoryOverhang(bool leftSide)
    {
        if (_primaryCategoryAxis.IsDeleted || _primaryCategoryAxis.LabelsHidden)
        {
            return 0f;
        }

        // The left edge holds the first tick unless the category axis is reversed.
        bool fromStart = leftSide ? !_primaryCategoryAxis.IsReversed : _primaryCategoryAxis.IsReversed;
        SizeF size = GetEdgeCategoryLabelSize(fromStart);

        if (NeedScale)
        {
            float diagonal = ComputeDiagonalLength(size);
            if (leftSide != _primaryCategoryAxis.LabelsOnLowSide)
            {
                return 0f;
            }

            if (_primaryCategoryAxis.LabelsBetweenTicks)
            {
                return diagonal - HorizontalMajorUnitInPoints / 2f;
            }

            return diagonal;
        }

        if (_primaryCategoryAxis.LabelsBetweenTicks)
        {
            return 0f;
        }

        return size.Width / 2f;
    }
    /// <summary>
    /// Starts at the chosen end of the tick list and moves inward past ticks whose LabelKind is
    /// None. It measures the first tick that carries a label.
    /// </summary>
    private SizeF GetEdgeCategoryLabelSize(bool fromStart)
    {
        int idx = fromStart ? 0 : _primaryCategoryAxis.Ticks.Length - 1;
        ChartTick tick = _primaryCategoryAxis.Ticks[idx];

        if (fromStart)
        {
            while (tick.LabelKind == TickLabelKind.None && idx < _primaryCategoryAxis.Ticks.Length)
            {
                tick = _primaryCategoryAxis.Ticks[idx++];
            }
        }
        else
        {
            while (tick.LabelKind == TickLabelKind.None && idx >= 0)
            {
                tick = _primaryCategoryAxis.Ticks[idx--];
            }
        }

        TickLabel label = tick.CreateLabel(_layoutContext.Graphics, _primaryCategoryAxis.TextFormat, _primaryCategoryAxis.LineFormat, _layoutContext);
        return label.Bounds.Size;
    }

    /// <summary>
    /// Width and height are maxima taken separately, so they can come from different labels.
    /// </summary>
    private SizeF GetLabelSizes(ChartTick[] ticks, ChartArea axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < ticks.Length; i++)
        {
            TickLabel label = ticks[i].CreateLabel(_layoutContext.Graphics, axis.TextFormat, axis.LineFormat, _layoutContext);
            width = Math.Max(width, label.Bounds.Width);
            height = Math.Max(height, label.Bounds.Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Height of a box rotated by 45 degrees: each side adds its length divided by the square root
    /// of 2. A 40 by 10 label gives about 28.3 + 7.1 = 35.4.
    /// </summary>
    private static float ComputeDiagonalLength(SizeF size)
    {
        float widthPart = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
        return widthPart + heightPart;
    }
}
