/*
 * Maps data values on two linear axes to page coordinates inside the plot area, and uses that
 * mapping to draw grid lines, axis lines, tick marks, tick labels and a display-units label.
 * LayoutPlane runs first: it sizes the left and right margins from Y label widths, fits the X
 * labels by wrapping or rotating them, reserves room for display units, trims margins where labels
 * sit beside a crossing axis, and then enforces minimum margins. ValueToPoint subtracts each axis
 * minimum, scales by plot size over range, honours reversed axes and adds the left and top
 * margins, so every drawing method depends on the margins that layout leaves behind. The fields
 * xLabelWidth and displayUnitsGroup and the cached Y label size carry layout results into drawing,
 * and FitXLabels may rotate the shared X text format, which later placement and overhang math read
 * back.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// IsTransposed swaps which argument of TransformWithOffset feeds which axis, picks the axis that
/// carries display units, and picks the step that ComputeStepSize divides.
/// </summary>
internal class CartesianChartPlane : ChartPlaneBase
{
    /// <summary>
    /// Cache filled on the first read of YLabelSize; an all-zero size counts as not yet measured.
    /// </summary>
    private SizeF yLabelSize;
    /// <summary>
    /// Widest an X label may wrap to; set by FitXLabels and read by MeasureEdgeLabel and
    /// DrawAxisLabel.
    /// </summary>
    private float xLabelWidth;
    /// <summary>
    /// Built by LayoutDisplayUnits only when the display units have a label; while null,
    /// DrawAxisTitle draws nothing and the X tick-label test ignores IsTransposed.
    /// </summary>
    private AxisLayoutGroup displayUnitsGroup;

    /// <summary>
    /// Page point where the axes cross, taken from each axis's CrossesAt value.
    /// </summary>
    public override PointF GetOrigin()
    {
        return this.ValueToPoint(XAxis.Scale.CrossesAt, YAxis.Scale.CrossesAt);
    }

    /// <summary>
    /// When not transposed, second is the X value and first the Y value. OffsetY is subtracted
    /// because page Y grows downward, so both offsets move the point toward the middle of its
    /// category band.
    /// </summary>
    public override PointF TransformWithOffset(float first, float second)
    {
        float x = IsTransposed ? first : second;
        float y = IsTransposed ? second : first;
        PointF point = this.ValueToPoint(x, y);
        return new PointF(point.X + OffsetX, point.Y - OffsetY);
    }

    /// <summary>
    /// Example: Y minimum 0, range 100, PlotHeight 200 gives YScale 2, so yValue 25 maps to 200 -
    /// 50 = 150 plus TopMargin; a reversed Y axis gives 50 instead.
    /// </summary>
    protected PointF ValueToPoint(float xValue, float yValue)
    {
        xValue -= XAxis.Scale.Minimum;
        yValue -= YAxis.Scale.Minimum;
        float x = XAxis.IsReversed ? PlotWidth() - xValue * XScale : xValue * XScale;
        x += LeftMargin;
        float y = YAxis.IsReversed ? yValue * YScale : PlotHeight() - yValue * YScale;
        y += TopMargin;
        return new PointF(x, y);
    }

    /// <summary>
    /// Vertical grid lines at each X tick, spanning the Y axis from minimum to maximum; the minor
    /// pass runs first, so major lines are drawn after them.
    /// </summary>
    protected override void DrawAxisLinesX()
    {
        PointF start = this.ValueToPoint(XAxis.Scale.CrossesAt, YAxis.Scale.Minimum);
        PointF end = this.ValueToPoint(XAxis.Scale.CrossesAt, YAxis.Scale.Maximum);
        if (XAxis.MinorGridLines != null)
        {
            this.DrawAxisSegment(XAxis, start, end, true, false);
        }
        if (XAxis.MajorGridLines != null)
        {
            this.DrawAxisSegment(XAxis, start, end, true, true);
        }
    }

    /// <summary>
    /// Horizontal grid lines at each Y tick, spanning the X axis from minimum to maximum.
    /// </summary>
    protected override void DrawAxisLinesY()
    {
        PointF start = this.ValueToPoint(XAxis.Scale.Minimum, YAxis.Scale.CrossesAt);
        PointF end = this.ValueToPoint(XAxis.Scale.Maximum, YAxis.Scale.CrossesAt);
        if (YAxis.MinorGridLines != null)
        {
            this.DrawAxisSegment(YAxis, start, end, false, false);
        }
        if (YAxis.MajorGridLines != null)
        {
            this.DrawAxisSegment(YAxis, start, end, false, true);
        }
    }

    /// <summary>
    /// Both coordinates get tick.Value because only one component of the mapped point is kept, X
    /// for vertical lines and Y otherwise; the other component comes from start and end.
    /// </summary>
    protected virtual void DrawAxisSegment(AxisModel axis, PointF start, PointF end, bool vertical, bool major)
    {
        ChartSeries[] ticks = major ? axis.Scale.MajorTicks : axis.Scale.MinorTicks;
        AxisSeries gridLines = major ? axis.MajorGridLines : axis.MinorGridLines;
        foreach (ChartSeries tick in ticks)
        {
            PointF point = this.ValueToPoint(tick.Value, tick.Value);
            PointF from = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF to = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            this.DrawGridLine(from, to, gridLines, major);
        }
    }

    /// <summary>
    /// Draws the axis line at Y CrossesAt, then a mark and possibly a label for each visible major
    /// tick. All of it lands in one group, begun here and ended before returning.
    /// </summary>
    protected override AxisLabel CreateXTickMarks()
    {
        PointF start = this.ValueToPoint(XAxis.Scale.Minimum, YAxis.Scale.CrossesAt);
        PointF end = this.ValueToPoint(XAxis.Scale.Maximum, YAxis.Scale.CrossesAt);
        AxisLabel group = new AxisLabel();
        Context.BeginGroup(group);
        this.DrawLine(start, end, XAxis.LineFormat);
        for (int i = 0; i < XAxis.Scale.MajorTicks.Length; i++)
        {
            ChartSeries tick = XAxis.Scale.MajorTicks[i];
            // A hidden tick gets neither mark nor label, but it still advances i, so the skip and
            // interval counts include it.
            if (!tick.IsVisible)
            {
                continue;
            }
            PointF point = this.ValueToPoint(tick.Value, YAxis.Scale.CrossesAt);
            if (XAxis.MajorTickMark != TickMark.None)
            {
                float from = point.Y;
                float to = point.Y;
                // Page Y grows downward, so adding TickLength points down. Cross spans both sides.
                // Inside points down for a top axis and up otherwise. Outside points down for a
                // bottom axis.
                switch (XAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        from += XAxis.TickLength;
                        to -= XAxis.TickLength;
                        break;
                    case TickMark.Inside:
                        from += XAxis.Position == AxisPosition.Top ? XAxis.TickLength : -XAxis.TickLength;
                        break;
                    case TickMark.Outside:
                        from += XAxis.Position == AxisPosition.Bottom ? XAxis.TickLength : -XAxis.TickLength;
                        break;
                }
                // A zero skip is tested before the modulo, so it is never divided by; a skip of 3
                // draws marks at i = 0, 3, 6.
                if (i == 0 || XAxis.TickMarkSkip == 0 || i % XAxis.TickMarkSkip == 0)
                {
                    this.DrawLine(new PointF(point.X, from), new PointF(point.X, to), XAxis.LineFormat);
                }
            }
            // With display units present and a transposed plane, no X tick labels are added here.
            if ((displayUnitsGroup == null || !IsTransposed) && i % XLabelInterval == 0)
            {
                AddTickLabel(tick, false);
            }
        }
        Context.EndGroup();
        return group;
    }

    /// <summary>
    /// Y counterpart of CreateXTickMarks: the axis line runs along X CrossesAt, and TickMarkSkip is
    /// not applied.
    /// </summary>
    protected override AxisLabel CreateYTickMarks()
    {
        PointF start = this.ValueToPoint(XAxis.Scale.CrossesAt, YAxis.Scale.Minimum);
        PointF end = this.ValueToPoint(XAxis.Scale.CrossesAt, YAxis.Scale.Maximum);
        AxisLabel group = new AxisLabel();
        Context.BeginGroup(group);
        this.DrawLine(start, end, YAxis.LineFormat);
        for (int i = 0; i < YAxis.Scale.MajorTicks.Length; i++)
        {
            ChartSeries tick = YAxis.Scale.MajorTicks[i];
            if (!tick.IsVisible)
            {
                continue;
            }
            PointF point = this.ValueToPoint(XAxis.Scale.CrossesAt, tick.Value);
            if (YAxis.MajorTickMark != TickMark.None)
            {
                float from = point.X;
                float to = point.X;
                // Adding TickLength points right. Inside points right for a left axis, and Outside
                // points right for a right axis.
                switch (YAxis.MajorTickMark)
                {
                    case TickMark.Cross:
                        from += YAxis.TickLength;
                        to -= YAxis.TickLength;
                        break;
                    case TickMark.Inside:
                        from += YAxis.Position == AxisPosition.Left ? YAxis.TickLength : -YAxis.TickLength;
                        break;
                    case TickMark.Outside:
                        from += YAxis.Position == AxisPosition.Right ? YAxis.TickLength : -YAxis.TickLength;
                        break;
                }
                this.DrawLine(new PointF(from, point.Y), new PointF(to, point.Y), YAxis.LineFormat);
            }
            // Labels go on every YLabelInterval-th tick, counted over all major ticks.
            if (i % YLabelInterval == 0)
            {
                AddTickLabel(tick, true);
            }
        }
        Context.EndGroup();
        return group;
    }

    /// <summary>
    /// isValueAxis true means the Y axis: the anchor sits at the tick value on Y and at the X axis
    /// LabelValue. The label is added to Context.CurrentGroup, so it joins whichever group is open
    /// at call time.
    /// </summary>
    protected override void DrawAxisLabel(ChartSeries tick, bool isValueAxis)
    {
        float x = isValueAxis ? XAxis.Scale.LabelValue : tick.Value;
        float y = isValueAxis ? tick.Value : YAxis.Scale.LabelValue;
        AxisModel axis = isValueAxis ? YAxis : XAxis;
        PointF anchor = this.ValueToPoint(x, y);
        float maxWidth = isValueAxis ? YLabelMaxWidth : xLabelWidth;
        TextElement label = tick.CreateLabel(maxWidth, axis.TextFormat, axis.LineFormat, Context);
        PointF position = isValueAxis ? PlaceYLabel(axis, label, anchor) : this.PlaceXLabel(axis, label, anchor);
        label.Shape.Transform.Translate(position.X, position.Y);
        Context.CurrentGroup.Add(label.Shape);
    }

    /// <summary>
    /// Places the display-units group built during layout; it needs LayoutDisplayUnits to have run.
    /// </summary>
    protected override void DrawAxisTitle()
    {
        if (displayUnitsGroup == null)
        {
            return;
        }
        float left = IsTransposed ? LeftMargin : 0f;
        float right = IsTransposed ? RightMargin : 0f;
        AxisLabel group = displayUnitsGroup.CreateGroup(left, right);
        // With manual layout the group's top sits at the bottom margin line; otherwise the group
        // is aligned to the bottom of the area.
        float y = IsManualLayout ? AreaBounds.Height - BottomMargin : AreaBounds.Height - displayUnitsGroup.Height;
        float x = LeftMargin - displayUnitsGroup.Width;
        // Automatic, non-transposed layout pins the group to the left edge of the area.
        if (!IsManualLayout && !IsTransposed)
        {
            x = 0f;
        }
        group.SetTransform(new AxisTransform());
        group.Transform.Translate(x, y);
        Context.CurrentGroup.Add(group);
    }

    /// <summary>
    /// Centres the label vertically on the tick. Subtracting OffsetY matches the shift
    /// TransformWithOffset gives points. Low-side labels end one gap left of the anchor; others
    /// start one gap right of it.
    /// </summary>
    private PointF PlaceYLabel(AxisModel axis, TextElement label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        y += -OffsetY - label.Bounds.Height / 2f;
        x += axis.IsLowSide ? -(label.Bounds.Width + YAxis.LabelGap) : YAxis.LabelGap;
        return new PointF(x, y);
    }

    /// <summary>
    /// Low-side labels hang one gap below the anchor; others sit one gap above it.
    /// </summary>
    private PointF PlaceXLabel(AxisModel axis, TextElement label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        y += axis.IsLowSide ? XAxis.LabelGap : -(label.Bounds.Height + XAxis.LabelGap);
        double degrees = XAxis.TextFormat.BodyProperties.Rotation.Degrees;
        double radians = XAxis.TextFormat.BodyProperties.Rotation.Radians;
        float lineHeight = ChartMath.GetLineHeight(XAxis.TextFormat, Context, false);
        // Moves rotated text by half a line along the rotation; at -45 degrees with line height
        // 10, shift = 5 * sin(-0.785) ≈ -3.54.
        float shift = (float)(lineHeight / 2f * Math.Sin(radians));
        // Positive angles start the text at the anchor on the low side and end it there otherwise,
        // negative angles do the reverse, and any other angle centres the label on the anchor.
        if (degrees > 0d && degrees < 90d)
        {
            x += axis.IsLowSide ? OffsetX + shift : OffsetX - label.Bounds.Width + shift;
        }
        else if (degrees < 0d && degrees > -90d)
        {
            x += axis.IsLowSide ? OffsetX - label.Bounds.Width + shift : OffsetX + shift;
        }
        else
        {
            x += OffsetX - label.Bounds.Width / 2f;
        }
        return new PointF(x, y);
    }

    /// <summary>
    /// Example: step 60, 3 series, gap 150, overlap 0 gives 60 / (3 + 1.5) ≈ 13.3. With overlap 100
    /// the divisor is 3 + 1.5 - 2 = 2.5, giving 24.
    /// </summary>
    internal float ComputeStepSize(int seriesCount, int gapWidth, int overlap)
    {
        float step = IsTransposed ? GetStepX() : YMajorStep;
        return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
    }

    /// <summary>
    /// Order matters: MeasureAxisLabels assigns BottomMargin outright, so LayoutDisplayUnits must
    /// come after it or its addition would be lost. The minimum margins are applied last, after any
    /// trimming for crossing axes.
    /// </summary>
    protected override void LayoutPlane()
    {
        LayoutSecondaryAxis();
        MeasureAxisLabels();
        LayoutDisplayUnits();
        AdjustMarginsForCrossing();
        EnsureMinimumMargins();
    }

    /// <summary>
    /// When labels sit beside an axis that crosses inside the plot, the margin on the labels' side
    /// is trimmed by how far the crossing point lies from that edge.
    /// </summary>
    private void AdjustMarginsForCrossing()
    {
        if (XAxis.HasLabelsNextToAxis)
        {
            if (XAxis.IsLowSide)
            {
                BottomMargin = FitMargin(BottomMargin, AreaBounds.Height, YCrossOffset, YAxis.Scale.Range, MinVerticalMargin());
            }
            else
            {
                TopMargin = FitMargin(TopMargin, AreaBounds.Height, YCrossRemainder, YAxis.Scale.Range, MinVerticalMargin());
            }
        }
        if (YAxis.HasLabelsNextToAxis)
        {
            if (YAxis.IsLowSide)
            {
                LeftMargin = FitMargin(LeftMargin, AreaBounds.Width, XCrossOffset, XAxis.Scale.Range, LabelOverhang(true));
            }
            else
            {
                RightMargin = FitMargin(RightMargin, AreaBounds.Width, XCrossRemainder, XAxis.Scale.Range, LabelOverhang(false));
            }
        }
    }

    private void EnsureMinimumMargins()
    {
        EnsureHorizontalMargins();
        EnsureVerticalMargins();
    }

    private void EnsureHorizontalMargins()
    {
        LeftMargin = Math.Max(LeftMargin, MinHorizontalMargin());
        RightMargin = Math.Max(RightMargin, MinHorizontalMargin());
    }

    private void EnsureVerticalMargins()
    {
        TopMargin = Math.Max(TopMargin, MinVerticalMargin());
        BottomMargin = Math.Max(BottomMargin, MinVerticalMargin());
    }

    /// <summary>
    /// Example: margin 40 of size 400 is 0.1. An offset of 30 in range 100 is 0.3, so the minimum
    /// is returned. An offset of 5 is 0.05, so the result is 0.95 * 40 = 38.
    /// </summary>
    private static float FitMargin(float margin, float size, float offset, float range, float minimum)
    {
        float marginRatio = margin / size;
        float offsetRatio = offset / range;
        if (marginRatio <= offsetRatio)
        {
            return minimum;
        }
        return (1f - offsetRatio) * margin;
    }

    /// <summary>
    /// Reserves the Y label width plus gap on the side the Y axis is on and the minimum on the
    /// other side; the horizontal minimums apply even when Y labels are absent.
    /// </summary>
    protected virtual void LayoutSecondaryAxis()
    {
        if (!YAxis.IsDeleted && !YAxis.TickLabelsHidden)
        {
            float width = YLabelWidth + YAxis.LabelGap;
            LeftMargin = YAxis.IsLowSide ? width : MinHorizontalMargin();
            RightMargin = YAxis.IsLowSide ? MinHorizontalMargin() : width;
        }
        EnsureHorizontalMargins();
    }

    /// <summary>
    /// Hidden X labels leave the top and bottom margins untouched. Otherwise the label height is
    /// measured at the width FitXLabels chose and reserved on the axis side.
    /// </summary>
    protected virtual void MeasureAxisLabels()
    {
        if (XAxis.IsDeleted || XAxis.TickLabelsHidden)
        {
            return;
        }
        FitXLabels();
        SizeF size = this.MeasureXLabels(xLabelWidth);
        float height = size.Height + XAxis.LabelGap;
        TopMargin = XAxis.IsLowSide ? MinVerticalMargin() : height;
        BottomMargin = XAxis.IsLowSide ? height : MinVerticalMargin();
    }

    /// <summary>
    /// With no display-units label this returns before creating the group, so displayUnitsGroup
    /// stays as it was.
    /// </summary>
    private void LayoutDisplayUnits()
    {
        if (Chart.DisplayUnits.Label == null)
        {
            return;
        }
        AxisModel axis = IsTransposed ? XAxis : YAxis;
        displayUnitsGroup = new AxisLayoutGroup(Chart.DisplayUnits, axis, Context, AreaBounds, IsManualLayout);
        if (IsTransposed)
        {
            LeftMargin = Math.Max(LeftMargin, displayUnitsGroup.Width);
        }
        float left = IsTransposed ? LeftMargin : 0f;
        float right = IsTransposed ? RightMargin : 0f;
        displayUnitsGroup.Arrange(left, right);
        // Non-transposed units go below the X labels, adding their height and a gap to the bottom
        // margin.
        if (!IsTransposed)
        {
            BottomMargin += displayUnitsGroup.Height + XAxis.LabelGap;
            return;
        }
        // Transposed units replace the vertical margins, reserving only the group height at the
        // bottom.
        TopMargin = MinVerticalMargin();
        BottomMargin = displayUnitsGroup.Height;
    }

    /// <summary>
    /// Tries in order: the labels as they are, then wrapped to one slot, then rotation to -45
    /// degrees, then -90 degrees. A rotation already set on the axis bypasses this, only capping
    /// the width at the smaller plot dimension.
    /// </summary>
    private void FitXLabels()
    {
        xLabelWidth = PlotWidth();
        if (!AngleHelper.IsDefaultRotation(XAxis.TextFormat.BodyProperties.Rotation.Degrees))
        {
            xLabelWidth = Math.Min(PlotWidth(), PlotHeight());
            return;
        }
        float slotWidth = XLabelSlotWidth();
        SizeF size = this.MeasureXLabels(xLabelWidth);
        if (size.Width <= slotWidth)
        {
            ExpandMarginsForLabels();
            return;
        }
        xLabelWidth = slotWidth;
        SizeF wrappedSize = this.MeasureXLabels(xLabelWidth);
        if (wrappedSize.Width <= slotWidth)
        {
            ExpandMarginsForLabels();
            return;
        }
        xLabelWidth = PlotWidth();
        if (IsManualLayout)
        {
            float space = XAxis.IsLowSide ? Context.PageSize.Height - AreaBounds.Bottom : AreaBounds.Top;
            // A label of width w rotated 45 degrees rises w / √2; width 100 needs about 70.7 of
            // free page space outside the area, or no rotation is applied.
            float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
            if (space < diagonal)
            {
                return;
            }
        }
        // This writes the rotation into the shared X text format, so PlaceXLabel and LabelOverhang
        // see it afterwards.
        if (size.Width >= slotWidth)
        {
            XAxis.TextFormat.BodyProperties.SetRotation(new RotationTransform(AngleMath.FromDegrees(-45d)));
        }
        // The margins are saved so that they can be restored if the labels end up vertical, where
        // edge overhang no longer applies.
        float left = LeftMargin;
        float right = RightMargin;
        ExpandMarginsForLabels();
        slotWidth = XLabelSlotWidth();
        float lineHeight = ChartMath.GetLineHeight(XAxis.TextFormat, Context, false);
        if (lineHeight >= slotWidth)
        {
            XAxis.TextFormat.BodyProperties.SetRotation(new RotationTransform(AngleMath.FromDegrees(-90d)));
            LeftMargin = left;
            RightMargin = right;
        }
    }

    /// <summary>
    /// Margins only ever grow here. The overhang is recomputed after each widening, and the loop
    /// stops once both margins cover it.
    /// </summary>
    private void ExpandMarginsForLabels()
    {
        float left = LabelOverhang(true);
        float right = LabelOverhang(false);
        while (LeftMargin < left || RightMargin < right)
        {
            LeftMargin = Math.Max(LeftMargin, left);
            RightMargin = Math.Max(RightMargin, right);
            left = LabelOverhang(true);
            right = LabelOverhang(false);
        }
    }

    /// <summary>
    /// Example: 12 categories with interval 3 give round(4) = 4 slots, so a plot width of 400
    /// yields 100; interval 1 divides by 11.
    /// </summary>
    private float XLabelSlotWidth()
    {
        int count;
        if (XLabelInterval > 1)
        {
            count = (int)Math.Round((double)XAxis.Scale.CategoryCount / (double)XLabelInterval);
        }
        else
        {
            count = XAxis.Scale.CategoryCount - 1;
        }
        if (IsManualLayout)
        {
            return AreaBounds.Width / count;
        }
        return PlotWidth() / count;
    }

    /// <summary>
    /// Width and height are separate maxima over all major ticks, hidden ones included, so they may
    /// come from different labels.
    /// </summary>
    private SizeF MeasureXLabels(float maxWidth)
    {
        float width = 0f;
        float height = 0f;
        foreach (ChartSeries tick in XAxis.Scale.MajorTicks)
        {
            TextElement label = tick.CreateLabel(maxWidth, XAxis.TextFormat, XAxis.LineFormat, Context);
            width = Math.Max(label.Bounds.Width, width);
            height = Math.Max(label.Bounds.Height, height);
        }
        return new SizeF(width, height);
    }

    /// <summary>
    /// Room the outermost X label needs beyond the plot edge: half its width when unrotated, its
    /// full width when rotated toward that edge, and zero when rotated away.
    /// </summary>
    private float LabelOverhang(bool start)
    {
        if (XAxis.IsDeleted || XAxis.TickLabelsHidden)
        {
            return 0f;
        }
        // The left edge holds the first tick unless the axis is reversed.
        bool first = start ? !XAxis.IsReversed : XAxis.IsReversed;
        SizeF size = this.MeasureEdgeLabel(first);
        double angle = XAxis.TextFormat.BodyProperties.Rotation.Degrees;
        if (angle > 0d && angle < 90d)
        {
            if (start == XAxis.IsLowSide)
            {
                return 0f;
            }
        }
        else if (angle < 0d && angle > -90d)
        {
            if (start != XAxis.IsLowSide)
            {
                return 0f;
            }
        }
        else
        {
            return XAxis.IsBetweenCategories ? 0f : size.Width / 2f;
        }
        // Example: width 80 and step 60 between categories give 80 - 30 = 50.
        return XAxis.IsBetweenCategories ? size.Width - GetStepX() / 2f : size.Width;
    }

    /// <summary>
    /// Walks inward from the edge past ticks whose LabelType is None and measures at xLabelWidth,
    /// so the result follows whatever width FitXLabels last set.
    /// </summary>
    private SizeF MeasureEdgeLabel(bool first)
    {
        int index = first ? 0 : XAxis.Scale.MajorTicks.Length - 1;
        ChartSeries tick = XAxis.Scale.MajorTicks[index];
        if (first)
        {
            while (tick.LabelType == TickLabelType.None && index < XAxis.Scale.MajorTicks.Length)
            {
                tick = XAxis.Scale.MajorTicks[index++];
            }
        }
        else
        {
            while (tick.LabelType == TickLabelType.None && index >= 0)
            {
                tick = XAxis.Scale.MajorTicks[index--];
            }
        }
        TextElement label = tick.CreateLabel(xLabelWidth, XAxis.TextFormat, XAxis.LineFormat, Context);
        return label.Bounds.Size;
    }

    /// <summary>
    /// Independent maxima of width and height over the given ticks, each label wrapped at
    /// YLabelMaxWidth.
    /// </summary>
    private SizeF MeasureTickLabels(ChartSeries[] ticks, AxisModel axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < ticks.Length; i++)
        {
            TextElement label = ticks[i].CreateLabel(YLabelMaxWidth, axis.TextFormat, axis.LineFormat, Context);
            width = Math.Max(width, label.Bounds.Width);
            height = Math.Max(height, label.Bounds.Height);
        }
        return new SizeF(width, height);
    }

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    /// <summary>
    /// Automatic layout uses the context default. Manual layout allows the page space beside the
    /// area on the Y axis side, plus the minimum margin on the low side.
    /// </summary>
    private float YLabelMaxWidth
    {
        get
        {
            if (!IsManualLayout)
            {
                return Context.DefaultLabelWidth;
            }
            if (YAxis.IsLowSide)
            {
                return AreaBounds.Left + MinHorizontalMargin();
            }
            return Context.PageSize.Width - AreaBounds.Right;
        }
    }

    /// <summary>
    /// Page units per data unit along Y; ValueToPoint multiplies by it.
    /// </summary>
    private float YScale
    {
        get
        {
            return PlotHeight() / YAxis.Scale.Range;
        }
    }

    private float XScale
    {
        get
        {
            return PlotWidth() / XAxis.Scale.Range;
        }
    }

    /// <summary>
    /// Distance from the low end of the plot to the crossing point: 20 when the minimum is 0 and
    /// CrossesAt is 20, or 80 from a maximum of 100 when reversed.
    /// </summary>
    private float YCrossOffset
    {
        get
        {
            float distance;
            if (!YAxis.IsReversed)
            {
                distance = YAxis.Scale.CrossesAt - YAxis.Scale.Minimum;
            }
            else
            {
                distance = YAxis.Scale.Maximum - YAxis.Scale.CrossesAt;
            }
            return Math.Abs(distance);
        }
    }

    /// <summary>
    /// The rest of the range, from the crossing point to the far edge.
    /// </summary>
    private float YCrossRemainder
    {
        get
        {
            return YAxis.Scale.Range - YCrossOffset;
        }
    }

    private float XCrossOffset
    {
        get
        {
            float distance;
            if (!XAxis.IsReversed)
            {
                distance = XAxis.Scale.CrossesAt - XAxis.Scale.Minimum;
            }
            else
            {
                distance = XAxis.Scale.Maximum - XAxis.Scale.CrossesAt;
            }
            return Math.Abs(distance);
        }
    }

    private float XCrossRemainder
    {
        get
        {
            return XAxis.Scale.Range - XCrossOffset;
        }
    }

    private float YLabelWidth
    {
        get
        {
            return YLabelSize.Width;
        }
    }

    /// <summary>
    /// Plot height per major interval: 5 ticks over 200 give 50.
    /// </summary>
    private float YMajorStep
    {
        get
        {
            // Fewer than two keep the divisor at one.
            return PlotHeight() / Math.Max(YAxis.Scale.MajorTicks.Length - 1, 1);
        }
    }

    /// <summary>
    /// Plot height per gap between categories: 5 categories over 200 give 50.
    /// </summary>
    private float YCategoryStep
    {
        get
        {
            return PlotHeight() / (YAxis.Scale.CategoryCount - 1);
        }
    }

    private int YLabelInterval
    {
        get
        {
            return ChartMath.ComputeLabelInterval(YCategoryStep, YAxis.TextFormat, Context);
        }
    }

    /// <summary>
    /// Plot width per major interval; it feeds OffsetX, the overhang and the bar step.
    /// </summary>
    protected float GetStepX()
    {
        return PlotWidth() / Math.Max(XAxis.Scale.MajorTicks.Length - 1, 1);
    }

    private float XCategoryStep
    {
        get
        {
            return PlotWidth() / (XAxis.Scale.CategoryCount - 1);
        }
    }

    /// <summary>
    /// A positive TickLabelSkip is used as given; zero or below falls back to a spacing computed
    /// from the category step and the text format.
    /// </summary>
    private int XLabelInterval
    {
        get
        {
            if (XAxis.TickLabelSkip <= 0)
            {
                return ChartMath.ComputeLabelInterval(XCategoryStep, XAxis.TextFormat, Context);
            }
            return XAxis.TickLabelSkip;
        }
    }

    /// <summary>
    /// Half a step when points sit between categories: a step of 60 moves each point 30 to the
    /// right.
    /// </summary>
    private float OffsetX
    {
        get
        {
            if (!XAxis.IsBetweenCategories)
            {
                return 0f;
            }
            return GetStepX() / 2f;
        }
    }

    private float OffsetY
    {
        get
        {
            if (!YAxis.IsBetweenCategories)
            {
                return 0f;
            }
            return YMajorStep / 2f;
        }
    }

    /// <summary>
    /// Measured once, then reused until the cached value is replaced.
    /// </summary>
    private SizeF YLabelSize
    {
        get
        {
            if (yLabelSize.IsEmpty)
            {
                yLabelSize = this.MeasureTickLabels(YAxis.Scale.MajorTicks, YAxis);
            }
            return yLabelSize;
        }
    }
}
