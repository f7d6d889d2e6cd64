/*
 * Maps axis-scale values to page coordinates for a two-axis chart plane, then uses that mapping to
 * emit gridlines, axis lines, tick marks, axis labels and an optional data table. LayoutChart sets
 * the four margins first, and in a fixed order: value label width, category label fitting (which
 * may wrap or rotate labels), data table space, shifts for axes that cross inside the plot, and
 * finally minimum floors. ValueToPoint reads those margins and the plot size, so layout has to run
 * before any drawing or shape building. The shape builders open a group on the shared context, add
 * lines and labels to the context's current group, and then close it.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// The margins, the orientation flag, tableLayout, categoryLabelWidth and valueLabelSize are
/// assigned by the layout methods and read by every coordinate conversion. Changing any of them
/// after layout moves everything drawn afterwards.
/// </summary>
internal class CartesianAxisRenderer : ChartPlane
{
    public override PointF GetOrigin()
    {
        // The origin is the point where the two axes cross, so each axis's crossesAt value is
        // converted rather than its minimum.
        return ValueToPoint(horizontalAxis.GetScale().GetCrossesAt(), verticalAxis.GetScale().GetCrossesAt());
    }

    public override PointF GetDataPoint(float value, float category)
    {
        // In horizontal orientation the value runs along the x axis and the category along y.
        // Otherwise the roles are swapped.
        float x = isHorizontal ? value : category;
        float y = isHorizontal ? category : value;
        PointF point = ValueToPoint(x, y);
        // Category offsets move a point to the middle of its category slot when an axis places
        // items between categories. Y is subtracted because page Y grows downward.
        return new PointF(point.X + GetHorizontalCategoryOffset(), point.Y - GetVerticalCategoryOffset());
    }

    protected PointF ValueToPoint(float x, float y)
    {
        // Subtracting the scale minimum makes the minimum land on the plot edge. Example: minimum
        // 10, span 40 and plot width 200 give 5 units per value, so x = 30 maps to (30 - 10) * 5 =
        // 100, plus leftMargin.
        x -= horizontalAxis.GetScale().GetMinimum();
        y -= verticalAxis.GetScale().GetMinimum();

        float pointX = horizontalAxis.IsReversed()
            ? GetPlotWidth() - x * GetHorizontalUnitSize()
            : x * GetHorizontalUnitSize();
        pointX += leftMargin;

        // Page Y grows downward, so a normal vertical axis measures up from the plot bottom.
        // Example: height 100, span 10 and y 3 give 100 - 30 = 70, plus topMargin. A reversed axis
        // measures down from the top instead.
        float pointY = verticalAxis.IsReversed()
            ? y * GetVerticalUnitSize()
            : GetPlotHeight() - y * GetVerticalUnitSize();
        pointY += topMargin;

        return new PointF(pointX, pointY);
    }

    protected override void DrawPrimaryAxis()
    {
        // Gridlines for the horizontal axis run vertically across the whole vertical scale. Only
        // the Y values of start and end are used for them. Minor gridlines are added before major
        // ones.
        PointF start = ValueToPoint(horizontalAxis.GetScale().GetCrossesAt(), verticalAxis.GetScale().GetMinimum());
        PointF end = ValueToPoint(horizontalAxis.GetScale().GetCrossesAt(), verticalAxis.GetScale().GetMaximum());

        if (horizontalAxis.GetMinorGridlines() != null)
            DrawAxisSegment(horizontalAxis, start, end, true, false);

        if (horizontalAxis.GetMajorGridlines() != null)
            DrawAxisSegment(horizontalAxis, start, end, true, true);
    }

    protected override void DrawSecondaryAxis()
    {
        PointF start = ValueToPoint(horizontalAxis.GetScale().GetMinimum(), verticalAxis.GetScale().GetCrossesAt());
        PointF end = ValueToPoint(horizontalAxis.GetScale().GetMaximum(), verticalAxis.GetScale().GetCrossesAt());

        if (verticalAxis.GetMinorGridlines() != null)
            DrawAxisSegment(verticalAxis, start, end, false, false);

        if (verticalAxis.GetMajorGridlines() != null)
            DrawAxisSegment(verticalAxis, start, end, false, true);
    }

    protected virtual void DrawAxisSegment(AxisLine axis, PointF start, PointF end, bool horizontal, bool major)
    {
        // Major gridlines follow the major labels and minor gridlines the minor labels. Each set
        // takes its format from the matching gridline setting.
        AxisLabel[] labels = major ? axis.GetScale().GetMajorLabels() : axis.GetScale().GetMinorLabels();
        DataValue gridlines = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();

        for (int i = 0; i < labels.Length; i++)
        {
            AxisLabel label = labels[i];
            // The same value is passed as both coordinates. Only the coordinate along this axis is
            // kept, and the other one comes from start or end.
            PointF point = ValueToPoint(label.GetValue(), label.GetValue());
            PointF lineStart = horizontal ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF lineEnd = horizontal ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            AddGridLine(lineStart, lineEnd, gridlines, major);
        }
    }

    protected override TreeNode BuildPrimaryAxisShapes()
    {
        // The axis line spans the full horizontal scale at the height where the vertical axis
        // crosses.
        PointF start = ValueToPoint(horizontalAxis.GetScale().GetMinimum(), verticalAxis.GetScale().GetCrossesAt());
        PointF end = ValueToPoint(horizontalAxis.GetScale().GetMaximum(), verticalAxis.GetScale().GetCrossesAt());
        TreeNode group = new TreeNode();
        // Everything added until EndGroup lands in this group, so BeginGroup and EndGroup have to
        // stay paired.
        context.BeginGroup(group);
        AddLine(start, end, horizontalAxis.GetLineFormat());

        for (int i = 0; i < horizontalAxis.GetScale().GetMajorLabels().Length; i++)
        {
            AxisLabel label = horizontalAxis.GetScale().GetMajorLabels()[i];
            if (!label.IsVisible())
                continue;

            PointF point = ValueToPoint(label.GetValue(), verticalAxis.GetScale().GetCrossesAt());
            if (horizontalAxis.GetMajorTickMark() != TickMark.None)
            {
                // Page Y grows downward. Cross extends the tick both ways. Inside moves the start
                // down when the axis is at the top and up otherwise. Outside moves it down when
                // the axis is at the bottom. For Inside and Outside, tickEnd stays on the axis.
                float tickStart = point.Y;
                float tickEnd = point.Y;
                switch (horizontalAxis.GetMajorTickMark())
                {
                    case TickMark.Cross:
                        tickStart += horizontalAxis.GetTickLength();
                        tickEnd -= horizontalAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        tickStart += horizontalAxis.GetPosition() == AxisPosition.Top
                            ? horizontalAxis.GetTickLength()
                            : -horizontalAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        tickStart += horizontalAxis.GetPosition() == AxisPosition.Bottom
                            ? horizontalAxis.GetTickLength()
                            : -horizontalAxis.GetTickLength();
                        break;
                }

                // A skip of 0 draws every tick. Otherwise only index 0 and every n-th index get a
                // tick: a skip of 3 keeps 0, 3 and 6. Hidden labels still count toward i.
                if (i == 0 || horizontalAxis.GetTickMarkSkip() == 0 || i % horizontalAxis.GetTickMarkSkip() == 0)
                    AddLine(new PointF(point.X, tickStart), new PointF(point.X, tickEnd), horizontalAxis.GetLineFormat());
            }

            // Category labels are drawn here unless a data table exists in horizontal orientation.
            // The interval thins them out, so an interval of 2 keeps labels 0, 2 and 4.
            if ((tableLayout == null || !isHorizontal) && i % GetHorizontalLabelInterval() == 0)
                AddAxisLabel(label, false);
        }

        context.EndGroup();
        return group;
    }

    protected override TreeNode BuildSecondaryAxisShapes()
    {
        // The vertical axis line spans the full vertical scale at the x where the horizontal axis
        // crosses.
        PointF start = ValueToPoint(horizontalAxis.GetScale().GetCrossesAt(), verticalAxis.GetScale().GetMinimum());
        PointF end = ValueToPoint(horizontalAxis.GetScale().GetCrossesAt(), verticalAxis.GetScale().GetMaximum());
        TreeNode group = new TreeNode();
        context.BeginGroup(group);
        AddLine(start, end, verticalAxis.GetLineFormat());

        for (int i = 0; i < verticalAxis.GetScale().GetMajorLabels().Length; i++)
        {
            AxisLabel label = verticalAxis.GetScale().GetMajorLabels()[i];
            if (!label.IsVisible())
                continue;

            PointF point = ValueToPoint(horizontalAxis.GetScale().GetCrossesAt(), label.GetValue());
            if (verticalAxis.GetMajorTickMark() != TickMark.None)
            {
                float tickStart = point.X;
                float tickEnd = point.X;
                switch (verticalAxis.GetMajorTickMark())
                {
                    case TickMark.Cross:
                        tickStart += verticalAxis.GetTickLength();
                        tickEnd -= verticalAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        // Adding to X moves a tick right. Inside therefore points right for a
                        // left-positioned axis, and Outside points right for a right-positioned
                        // one.
                        tickStart += verticalAxis.GetPosition() == AxisPosition.Left
                            ? verticalAxis.GetTickLength()
                            : -verticalAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        tickStart += verticalAxis.GetPosition() == AxisPosition.Right
                            ? verticalAxis.GetTickLength()
                            : -verticalAxis.GetTickLength();
                        break;
                }

                // Unlike the horizontal axis, no tick skip is applied, so every visible major
                // label gets a tick.
                AddLine(new PointF(tickStart, point.Y), new PointF(tickEnd, point.Y), verticalAxis.GetLineFormat());
            }

            if (i % GetVerticalLabelInterval() == 0)
                AddAxisLabel(label, true);
        }

        context.EndGroup();
        return group;
    }

    protected override void DrawAxisLabel(AxisLabel label, bool vertical)
    {
        // A value label sits at the horizontal scale's label position and at its own value. A
        // category label uses its own value and the vertical scale's label position.
        float x = vertical ? horizontalAxis.GetScale().GetLabelPosition() : label.GetValue();
        float y = vertical ? label.GetValue() : verticalAxis.GetScale().GetLabelPosition();
        AxisLine axis = vertical ? verticalAxis : horizontalAxis;
        PointF anchor = ValueToPoint(x, y);
        // Value labels are limited by the value-label width rule, and category labels by the width
        // chosen in FitCategoryLabels.
        float maxWidth = vertical ? GetValueLabelMaxWidth() : categoryLabelWidth;
        LabelBox box = label.CreateLabelBox(maxWidth, axis.GetTextFormat(), axis.GetLineFormat(), context);
        PointF position = vertical
            ? GetVerticalLabelPosition(axis, box, anchor)
            : GetHorizontalLabelPosition(axis, box, anchor);
        // The label node's parent transform is translated to the computed position before the node
        // joins the group that is currently open.
        box.GetNode().Parent().Translate(position.X, position.Y);
        context.GetCurrentGroup().Add((ChartComponent)box.GetNode());
    }

    protected override void LayoutAxisLabels()
    {
        // Without a data table there is nothing to place.
        if (tableLayout == null)
            return;

        // These are the same offsets LayoutDataTable passes to Measure, so layout and measurement
        // agree.
        float x = isHorizontal ? leftMargin : 0f;
        float y = isHorizontal ? rightMargin : 0f;
        TreeNode node = tableLayout.Layout(x, y);

        // With a fixed size the table starts at the bottom margin line. Otherwise it is pushed to
        // the bottom of the chart bounds.
        float top = hasFixedSize
            ? chartBounds.Height - bottomMargin
            : chartBounds.Height - tableLayout.GetHeight();
        // The table is placed so that its right edge meets the left margin. For charts that are
        // neither fixed-size nor horizontal it starts at 0 instead.
        float left = leftMargin - tableLayout.GetWidth();
        if (!hasFixedSize && !isHorizontal)
            left = 0f;

        node.Parent(new Matrix2());
        node.Parent().Translate(left, top);
        context.GetCurrentGroup().Add((ChartComponent)node);
    }

    private PointF GetVerticalLabelPosition(AxisLine axis, LabelBox box, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        // Centres the box on the tick by raising it half its height. The category offset raises it
        // further when items sit between categories.
        y += -GetVerticalCategoryOffset() - box.GetBounds().Height / 2f;
        // A near-origin axis puts the label to the left of the anchor, by its width plus the
        // offset. Otherwise the label goes right of the anchor by the offset alone.
        x += axis.IsNearOrigin()
            ? -(box.GetBounds().Width + verticalAxis.GetLabelOffset())
            : verticalAxis.GetLabelOffset();
        return new PointF(x, y);
    }

    private PointF GetHorizontalLabelPosition(AxisLine axis, LabelBox box, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        y += axis.IsNearOrigin()
            ? horizontalAxis.GetLabelOffset()
            : -(box.GetBounds().Height + horizontalAxis.GetLabelOffset());

        double degrees = horizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees();
        double radians = horizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetRadians();
        float textHeight = ChartMath.GetTextHeight(horizontalAxis.GetTextFormat(), context, false);
        // Rotation shifts the text sideways by half its height times the sine of the angle.
        // Example: height 12 at -45° gives about -4.24.
        float shift = (float)(textHeight / 2f * Math.Sin(radians));

        // For positive angles a near-origin label starts at the anchor and a far one ends there.
        // Negative angles mirror this. Any other angle centres the box on the anchor.
        if (degrees > 0d && degrees < 90d)
        {
            x += axis.IsNearOrigin()
                ? GetHorizontalCategoryOffset() + shift
                : GetHorizontalCategoryOffset() - box.GetBounds().Width + shift;
        }
        else if (degrees < 0d && degrees > -90d)
        {
            x += axis.IsNearOrigin()
                ? GetHorizontalCategoryOffset() - box.GetBounds().Width + shift
                : GetHorizontalCategoryOffset() + shift;
        }
        else
        {
            x += GetHorizontalCategoryOffset() - box.GetBounds().Width / 2f;
        }

        return new PointF(x, y);
    }

    internal float ComputeTickSpacing(int count, int gapWidth, int overlap)
    {
        float segment = isHorizontal ? GetSegmentWidth() : GetVerticalSegmentWidth();
        // Divides the segment among the items plus the gap, less the overlap between neighbours.
        // Example: segment 100, count 3 and gap 150 give 100 / 4.5 ≈ 22.2. Adding overlap 50 gives
        // 100 / (4.5 - 1) ≈ 28.6.
        return segment / (count + gapWidth / 100f - overlap / 100f * (count - 1));
    }

    protected override void LayoutChart()
    {
        // Order matters here. Category label fitting reads the plot width, which depends on the
        // left and right margins set just before. The data table may overwrite the top and bottom
        // margins. The minimum floors are applied last, so no earlier step can leave a margin
        // below them.
        ComputeAxisBounds();
        ComputeTitleBounds();
        LayoutDataTable();
        AdjustMarginsForCrossing();
        ApplyMinimumMargins();
    }

    private void AdjustMarginsForCrossing()
    {
        // When labels follow the axis, the margin on the labels' side is resized according to
        // where the axis crosses the other scale.
        if (horizontalAxis.LabelsFollowAxis())
        {
            if (horizontalAxis.IsNearOrigin())
                bottomMargin = AdjustMargin(bottomMargin, chartBounds.Height, GetVerticalCrossDistance(),
                    verticalAxis.GetScale().GetSpan(), GetMinVerticalMargin());
            else
                topMargin = AdjustMargin(topMargin, chartBounds.Height, GetVerticalCrossRemainder(),
                    verticalAxis.GetScale().GetSpan(), GetMinVerticalMargin());
        }

        if (verticalAxis.LabelsFollowAxis())
        {
            if (verticalAxis.IsNearOrigin())
                leftMargin = AdjustMargin(leftMargin, chartBounds.Width, GetHorizontalCrossDistance(),
                    horizontalAxis.GetScale().GetSpan(), GetLabelOverhang(true));
            else
                rightMargin = AdjustMargin(rightMargin, chartBounds.Width, GetHorizontalCrossRemainder(),
                    horizontalAxis.GetScale().GetSpan(), GetLabelOverhang(false));
        }
    }

    private void ApplyMinimumMargins()
    {
        ApplyMinimumHorizontalMargins();
        ApplyMinimumVerticalMargins();
    }

    private void ApplyMinimumHorizontalMargins()
    {
        leftMargin = Math.Max(leftMargin, GetMinHorizontalMargin());
        rightMargin = Math.Max(rightMargin, GetMinHorizontalMargin());
    }

    private void ApplyMinimumVerticalMargins()
    {
        topMargin = Math.Max(topMargin, GetMinVerticalMargin());
        bottomMargin = Math.Max(bottomMargin, GetMinVerticalMargin());
    }

    private static float AdjustMargin(float margin, float size, float distance, float span, float minimum)
    {
        // If the margin's share of the size exceeds the crossing's share of the span, the margin
        // shrinks by that crossing share. Otherwise it drops to the minimum. Example: margin 200
        // of 400 (0.5) against crossing 2 of 10 (0.2) gives 0.8 * 200 = 160. A NaN ratio also
        // takes the shrinking branch.
        float marginRatio = margin / size;
        float distanceRatio = distance / span;
        if (!(marginRatio <= distanceRatio))
            return (1f - distanceRatio) * margin;
        return minimum;
    }

    protected virtual void ComputeAxisBounds()
    {
        // Value labels reserve their width plus the offset on the side where the vertical axis
        // sits. The opposite side gets the minimum. A deleted axis, or one with hidden labels,
        // leaves both margins as they were before the floor.
        if (!verticalAxis.IsDeleted() && !verticalAxis.AreLabelsHidden())
        {
            float width = GetValueLabelWidth() + verticalAxis.GetLabelOffset();
            leftMargin = verticalAxis.IsNearOrigin() ? width : GetMinHorizontalMargin();
            rightMargin = verticalAxis.IsNearOrigin() ? GetMinHorizontalMargin() : width;
        }
        ApplyMinimumHorizontalMargins();
    }

    protected virtual void ComputeTitleBounds()
    {
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
            return;

        // Fitting may change the left and right margins, the label width and the rotation, so
        // measuring has to come after it.
        FitCategoryLabels();
        SizeF size = MeasureCategoryLabels(categoryLabelWidth);
        float height = size.Height + horizontalAxis.GetLabelOffset();
        topMargin = horizontalAxis.IsNearOrigin() ? GetMinVerticalMargin() : height;
        bottomMargin = horizontalAxis.IsNearOrigin() ? height : GetMinVerticalMargin();
    }

    private void LayoutDataTable()
    {
        // Without a data table the margins stay as set by the earlier steps.
        if (chart.GetPlotArea().GetDataTable() == null)
            return;

        AxisLine axis = isHorizontal ? horizontalAxis : verticalAxis;
        tableLayout = new AxisTitleLayout(chart.GetPlotArea(), axis, context, chartBounds, hasFixedSize);
        // In horizontal orientation the table occupies the left side, so the left margin must be
        // at least as wide as the table.
        if (isHorizontal)
            leftMargin = Math.Max(leftMargin, tableLayout.GetWidth());

        float x = isHorizontal ? leftMargin : 0f;
        float y = isHorizontal ? rightMargin : 0f;
        tableLayout.Measure(x, y);

        // When not horizontal, the table stacks below the category labels, adding its height plus
        // the label offset to the bottom margin. In horizontal orientation the bottom margin is
        // replaced by the table height.
        if (!isHorizontal)
        {
            bottomMargin += tableLayout.GetHeight() + horizontalAxis.GetLabelOffset();
            return;
        }

        topMargin = GetMinVerticalMargin();
        bottomMargin = tableLayout.GetHeight();
    }

    private void FitCategoryLabels()
    {
        // Steps are tried in turn: fit unwrapped labels in a slot, then wrap them to the slot
        // width, then rotate to -45°, then to -90°. A label that is already rotated skips all of
        // these and is limited to the smaller plot dimension.
        categoryLabelWidth = GetPlotWidth();
        if (!AngleMath.IsZero(horizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees()))
        {
            categoryLabelWidth = Math.Min(GetPlotWidth(), GetPlotHeight());
            return;
        }

        float slotWidth = GetCategoryLabelSlotWidth();
        SizeF size = MeasureCategoryLabels(categoryLabelWidth);
        if (size.Width <= slotWidth)
        {
            GrowMarginsForOverhang();
            return;
        }

        categoryLabelWidth = slotWidth;
        SizeF wrappedSize = MeasureCategoryLabels(categoryLabelWidth);
        if (wrappedSize.Width <= slotWidth)
        {
            GrowMarginsForOverhang();
            return;
        }

        categoryLabelWidth = GetPlotWidth();
        // With a fixed size, rotation is skipped when the page space beyond the chart is shorter
        // than the label's 45° diagonal. Example: width 100 gives √5000 ≈ 70.7.
        if (hasFixedSize)
        {
            float space = horizontalAxis.IsNearOrigin()
                ? context.GetPageSize().Height - chartBounds.Bottom
                : chartBounds.Top;
            float diagonal = (float)Math.Sqrt(size.Width * size.Width / 2f);
            if (space < diagonal)
                return;
        }

        if (size.Width >= slotWidth)
            horizontalAxis.GetTextFormat().GetBodyProperties().SetRotation(new RotationTransform(AngleFactory.FromDegrees(-45d)));

        // The margins are saved so that they can be restored if rotation escalates to -90°, where
        // overhang growth no longer applies.
        float left = leftMargin;
        float right = rightMargin;
        GrowMarginsForOverhang();
        slotWidth = GetCategoryLabelSlotWidth();
        float textHeight = ChartMath.GetTextHeight(horizontalAxis.GetTextFormat(), context, false);
        // At -90° each label takes roughly its text height across the axis. That is used when even
        // this height does not fit a slot.
        if (textHeight >= slotWidth)
        {
            horizontalAxis.GetTextFormat().GetBodyProperties().SetRotation(new RotationTransform(AngleFactory.FromDegrees(-90d)));
            leftMargin = left;
            rightMargin = right;
        }
    }

    private void GrowMarginsForOverhang()
    {
        float left = GetLabelOverhang(true);
        float right = GetLabelOverhang(false);
        // Overhang depends on the margins through the plot and slot widths, so it is recomputed
        // until both margins cover it. Margins only grow inside this loop.
        while (leftMargin < left || rightMargin < right)
        {
            leftMargin = Math.Max(leftMargin, left);
            rightMargin = Math.Max(rightMargin, right);
            left = GetLabelOverhang(true);
            right = GetLabelOverhang(false);
        }
    }

    private float GetCategoryLabelSlotWidth()
    {
        // With an interval above 1, the slot count is the tick count over the interval, rounded by
        // Math.Round, which rounds halves to even: 11 ticks at interval 2 give 6 slots. Without an
        // interval it is the number of gaps between ticks.
        int slots = GetHorizontalLabelInterval() > 1
            ? (int)Math.Round((double)horizontalAxis.GetScale().GetTickCount() / GetHorizontalLabelInterval())
            : horizontalAxis.GetScale().GetTickCount() - 1;

        // Fixed-size charts spread the slots over the whole chart width rather than the plot
        // width.
        if (hasFixedSize)
            return chartBounds.Width / slots;
        return GetPlotWidth() / slots;
    }

    private SizeF MeasureCategoryLabels(float maxWidth)
    {
        float width = 0f;
        float height = 0f;
        // Width and height are maxima taken separately, so they may come from different labels.
        foreach (AxisLabel label in horizontalAxis.GetScale().GetMajorLabels())
        {
            LabelBox box = label.CreateLabelBox(maxWidth, horizontalAxis.GetTextFormat(), horizontalAxis.GetLineFormat(), context);
            width = Math.Max(box.GetBounds().Width, width);
            height = Math.Max(box.GetBounds().Height, height);
        }
        return new SizeF(width, height);
    }

    private float GetLabelOverhang(bool atStart)
    {
        if (horizontalAxis.IsDeleted() || horizontalAxis.AreLabelsHidden())
            return 0f;

        // Which label sits at the requested edge depends on whether the axis is reversed.
        bool first = atStart ? !horizontalAxis.IsReversed() : horizontalAxis.IsReversed();
        SizeF size = MeasureEdgeLabel(first);
        double degrees = horizontalAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees();

        // Rotated labels overhang only one side. With positive angles that is the side opposite
        // the near-origin match, and negative angles flip it.
        if (degrees > 0d && degrees < 90d)
        {
            if (horizontalAxis.IsNearOrigin() == atStart)
                return 0f;
        }
        else if (degrees < 0d && degrees > -90d)
        {
            if (horizontalAxis.IsNearOrigin() != atStart)
                return 0f;
        }
        else
        {
            // Unrotated labels centre on their tick and overhang by half their width. Between
            // categories they overhang by nothing.
            return horizontalAxis.IsBetweenCategories() ? 0f : size.Width / 2f;
        }

        // Rotated labels overhang by their full width. Between categories, half a segment of that
        // width falls inside the plot.
        return horizontalAxis.IsBetweenCategories() ? size.Width - GetSegmentWidth() / 2f : size.Width;
    }

    private SizeF MeasureEdgeLabel(bool first)
    {
        AxisLabel[] labels = horizontalAxis.GetScale().GetMajorLabels();
        int index = first ? 0 : labels.Length - 1;
        AxisLabel label = labels[index];

        // The search moves inward from the edge past labels of kind None, so that the first or
        // last label with content is the one measured.
        if (first)
        {
            while (label.GetKind() == AxisLabelKind.None && index < labels.Length)
                label = labels[index++];
        }
        else
        {
            while (label.GetKind() == AxisLabelKind.None && index >= 0)
                label = labels[index--];
        }

        LabelBox box = label.CreateLabelBox(categoryLabelWidth, horizontalAxis.GetTextFormat(), horizontalAxis.GetLineFormat(), context);
        return box.GetBounds().Size;
    }

    private SizeF MeasureLabels(AxisLabel[] labels, AxisLine axis)
    {
        float width = 0f;
        float height = 0f;
        for (int i = 0; i < labels.Length; i++)
        {
            LabelBox box = labels[i].CreateLabelBox(GetValueLabelMaxWidth(), axis.GetTextFormat(), axis.GetLineFormat(), context);
            width = Math.Max(width, box.GetBounds().Width);
            height = Math.Max(height, box.GetBounds().Height);
        }
        return new SizeF(width, height);
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    private float GetValueLabelMaxWidth()
    {
        // Without a fixed size the context limit applies. Otherwise the limit is the page space on
        // the axis side: the chart's left offset plus the minimum margin, or the space to the
        // right of the chart.
        if (!hasFixedSize)
            return context.GetMaxLabelWidth();
        if (verticalAxis.IsNearOrigin())
            return chartBounds.Left + GetMinHorizontalMargin();
        return context.GetPageSize().Width - chartBounds.Right;
    }

    private float GetVerticalUnitSize()
    {
        // Converts scale units to page units: a plot height of 200 over a span of 50 gives 4 per
        // unit.
        return GetPlotHeight() / verticalAxis.GetScale().GetSpan();
    }

    private float GetHorizontalUnitSize()
    {
        return GetPlotWidth() / horizontalAxis.GetScale().GetSpan();
    }

    private float GetVerticalCrossDistance()
    {
        // Measures the crossing from the scale end that is drawn at the plot bottom, which is the
        // maximum when the axis is reversed.
        float distance = verticalAxis.IsReversed()
            ? verticalAxis.GetScale().GetMaximum() - verticalAxis.GetScale().GetCrossesAt()
            : verticalAxis.GetScale().GetCrossesAt() - verticalAxis.GetScale().GetMinimum();
        return Math.Abs(distance);
    }

    private float GetVerticalCrossRemainder()
    {
        // This is the part of the span lying beyond the crossing, toward the top.
        return verticalAxis.GetScale().GetSpan() - GetVerticalCrossDistance();
    }

    private float GetHorizontalCrossDistance()
    {
        // Measured from the scale end drawn at the left, which is the maximum when the axis is
        // reversed.
        float distance = horizontalAxis.IsReversed()
            ? horizontalAxis.GetScale().GetMaximum() - horizontalAxis.GetScale().GetCrossesAt()
            : horizontalAxis.GetScale().GetCrossesAt() - horizontalAxis.GetScale().GetMinimum();
        return Math.Abs(distance);
    }

    private float GetHorizontalCrossRemainder()
    {
        return horizontalAxis.GetScale().GetSpan() - GetHorizontalCrossDistance();
    }

    private float GetValueLabelWidth()
    {
        return GetValueLabelSize().Width;
    }

    private float GetVerticalSegmentWidth()
    {
        // Segment width is the plot length over the gaps between major labels. Fewer than two keep
        // the divisor at one.
        return GetPlotHeight() / Math.Max(verticalAxis.GetScale().GetMajorLabels().Length - 1, 1);
    }

    private float GetVerticalTickSpacing()
    {
        // The plot height divided by the gaps between ticks: 11 ticks over 200 give 20.
        return GetPlotHeight() / (verticalAxis.GetScale().GetTickCount() - 1);
    }

    private int GetVerticalLabelInterval()
    {
        return ChartMath.GetLabelInterval(GetVerticalTickSpacing(), verticalAxis.GetTextFormat(), context);
    }

    protected float GetSegmentWidth()
    {
        return GetPlotWidth() / Math.Max(horizontalAxis.GetScale().GetMajorLabels().Length - 1, 1);
    }

    private float GetHorizontalTickSpacing()
    {
        return GetPlotWidth() / (horizontalAxis.GetScale().GetTickCount() - 1);
    }

    private int GetHorizontalLabelInterval()
    {
        // A positive label skip overrides the interval computed from the tick spacing and text
        // size.
        if (horizontalAxis.GetLabelSkip() <= 0)
            return ChartMath.GetLabelInterval(GetHorizontalTickSpacing(), horizontalAxis.GetTextFormat(), context);
        return horizontalAxis.GetLabelSkip();
    }

    private float GetHorizontalCategoryOffset()
    {
        // Between categories, points move by half a segment to the slot centre.
        if (!horizontalAxis.IsBetweenCategories())
            return 0f;
        return GetSegmentWidth() / 2f;
    }

    private float GetVerticalCategoryOffset()
    {
        if (!verticalAxis.IsBetweenCategories())
            return 0f;
        return GetVerticalSegmentWidth() / 2f;
    }

    private SizeF GetValueLabelSize()
    {
        // Measured once and cached. Because SizeF.IsEmpty is true only for a zero size, a zero
        // measurement is repeated on each call.
        if (valueLabelSize.IsEmpty)
            valueLabelSize = MeasureLabels(verticalAxis.GetScale().GetMajorLabels(), verticalAxis);
        return valueLabelSize;
    }
}
