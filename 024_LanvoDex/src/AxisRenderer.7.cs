/*
 * Maps values from two axis scales to pixel positions inside a rectangular plot area, and draws
 * gridlines, axis lines, tick marks and labels at those positions. Layout runs first. It sets the
 * four margins from the measured value labels, the category labels and an optional title block,
 * and it may rotate auto-angled category labels to -45 or -90 degrees. It then shrinks the margins
 * on labelled sides toward the axis origin and raises every margin to its minimum. ScalePoint
 * reads those margins together with the axis ranges, so the drawing methods rely on Layout having
 * run. The categoriesOnX flag chooses which axis carries categories, and value label sizes are
 * measured once and cached in valueLabelsSize.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class AxisRenderer : ChartPlaneRenderer
{

    /// <summary>
    /// The point where both axes cross: each scale's origin value is run through ScalePoint.
    /// </summary>
    public override System.Drawing.PointF GetOrigin()
    {
        return ScalePoint(xAxis.Scale().Origin(), yAxis.Scale().Origin());
    }

    /// <summary>
    /// The category and value are swapped into x and y by categoriesOnX. The result is then nudged
    /// right by half an item step and up by half a vertical step when the matching axis places data
    /// between categories, so the label sits at the centre of its slot.
    /// </summary>
    public override System.Drawing.PointF GetLabelPosition(float category, float value)
    {
        float x = categoriesOnX ? category : value;
        float y = categoriesOnX ? value : category;
        PointF point = ScalePoint(x, y);
        return new PointF(point.X + HorizontalCenterOffset, point.Y - VerticalCenterOffset);
    }

    /// <summary>
    /// Maps a value pair to pixels: offset from the scale minimum, times pixels per unit, then
    /// mirrored if needed and shifted by the margin. Example: x minimum 0, range 10 and plot width
    /// 200 give 20 px per unit, so x = 3 lands at 60 + leftMargin, or 140 + leftMargin when
    /// reversed. Y is flipped unless reversed because screen y grows downward: plot height 100 with
    /// range 50 maps y = 10 to 100 - 20 = 80 + topMargin.
    /// </summary>
    protected PointF ScalePoint(float x, float y)
    {
        x -= xAxis.Scale().Minimum();
        y -= yAxis.Scale().Minimum();

        float left = 0;
        if (xAxis.IsReversed())
        {
            left = PlotWidth() - x * HorizontalScale;
        }
        else
        {
            left = x * HorizontalScale;
        }

        // The margin is added after any mirroring, so reversal happens within the plot width and
        // never moves points into the margin.
        left += leftMargin;

        float top = 0;
        if (yAxis.IsReversed())
        {
            top = y * VerticalScale;
        }
        else
        {
            top = PlotHeight() - y * VerticalScale;
        }

        top += topMargin;

        return new PointF(left, top);
    }

    /// <summary>
    /// Vertical gridlines for the x axis. Only the Y of start and end is used, which spans the y
    /// scale from minimum to maximum. Minor lines are emitted before major ones.
    /// </summary>
    protected override void DrawGridLines()
    {
        PointF start = ScalePoint(xAxis.Scale().Origin(), yAxis.Scale().Minimum());
        PointF end = ScalePoint(xAxis.Scale().Origin(), yAxis.Scale().Maximum());
        if (xAxis.MinorGridlines() != null)
        {
            DrawGridLine(xAxis, start, end, true, false);
        }

        if (xAxis.MajorGridlines() != null)
        {
            DrawGridLine(xAxis, start, end, true, true);
        }

    }

    /// <summary>
    /// Horizontal gridlines for the y axis, spanning the x scale from minimum to maximum. Only the
    /// X of start and end is used.
    /// </summary>
    protected override void DrawSecondaryGridLines()
    {
        PointF start = ScalePoint(xAxis.Scale().Minimum(), yAxis.Scale().Origin());
        PointF end = ScalePoint(xAxis.Scale().Maximum(), yAxis.Scale().Origin());
        if (yAxis.MinorGridlines() != null)
        {
            DrawGridLine(yAxis, start, end, false, false);
        }

        if (yAxis.MajorGridlines() != null)
        {
            DrawGridLine(yAxis, start, end, false, true);
        }

    }

    /// <summary>
    /// The same point value is passed for both coordinates, but only the coordinate along this axis
    /// is kept. A vertical line takes position.X, a horizontal one takes position.Y, and the other
    /// coordinate comes from start and end.
    /// </summary>
    protected virtual void DrawGridLine(AxisData axis, PointF start, PointF end, bool vertical, bool major)
    {
        PathSegment[] points = major ? axis.Scale().MajorPoints() : axis.Scale().MinorPoints();
        AxisGuide guide = major ? axis.MajorGridlines() : axis.MinorGridlines();
        for (int index = 0; index < points.Length; index++)
        {
            PathSegment point = points[index];
            PointF position = ScalePoint(point.Value(), point.Value());
            PointF from = vertical ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF to = vertical ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            DrawGuideLine(from, to, guide, major);
        }

    }

    /// <summary>
    /// Opens a group in context, draws the x axis line at the y origin, then adds a tick and a
    /// label for each visible major point, and closes the group before returning it. BeginGroup and
    /// EndGroup must stay paired around every drawing call in between.
    /// </summary>
    protected override AxisTitle BuildTickMarks()
    {
        PointF start = ScalePoint(xAxis.Scale().Minimum(), yAxis.Scale().Origin());
        PointF end = ScalePoint(xAxis.Scale().Maximum(), yAxis.Scale().Origin());
        AxisTitle group = new AxisTitle();
        context.BeginGroup(group);
        DrawLine(start, end, xAxis.LineFormat());
        for (int index = 0; index < xAxis.Scale().MajorPoints().Length; index++)
        {
            PathSegment point = xAxis.Scale().MajorPoints()[index];
            if (!point.IsVisible())
            {
                continue;
            }

            PointF position = ScalePoint(point.Value(), yAxis.Scale().Origin());
            if (xAxis.MajorTickMark() != TickMark.None)
            {
                float from = position.Y;
                float to = position.Y;
                // Cross extends both ends by TickLength, while Inside and Outside move only from.
                // Example: position.Y 300 with TickLength 5, Outside and a Bottom axis gives from
                // 305 and to 300, so the tick reaches 5 px below the line.
                switch (xAxis.MajorTickMark())
                {
                    case TickMark.Cross:
                        from += xAxis.TickLength();
                        to -= xAxis.TickLength();
                        break;
                    case TickMark.Inside:
                        from += xAxis.Position() == AxisPosition.Top ? xAxis.TickLength() : -xAxis.TickLength();
                        break;
                    case TickMark.Outside:
                        from += xAxis.Position() == AxisPosition.Bottom ? xAxis.TickLength() : -xAxis.TickLength();
                        break;
                }

                // Ticks go on index 0, on every index when the interval is 0, and otherwise on
                // each interval-th index: an interval of 3 marks 0, 3, 6. The index also counts
                // hidden points that were skipped.
                if (index == 0 || xAxis.TickMarkInterval() == 0 || index % xAxis.TickMarkInterval() == 0)
                {
                    DrawLine(new PointF(position.X, from), new PointF(position.X, to), xAxis.LineFormat());
                }
            }

            // With a title block and categories along x, the loop moves to the next point after
            // the tick, and no label is rendered here.
            if (titleBlock != null && categoriesOnX)
            {
                continue;
            }

            // A skip of 2 renders labels at indices 0, 2, 4, and a skip of 1 labels every visible
            // point.
            if (index % HorizontalLabelSkip == 0)
            {
                RenderLabel(point, false);
            }
        }

        context.EndGroup();
        return group;
    }

    /// <summary>
    /// Mirrors BuildTickMarks for the y axis, but every visible point gets a tick because no tick
    /// interval is applied.
    /// </summary>
    protected override AxisTitle BuildVerticalTickMarks()
    {
        PointF start = ScalePoint(xAxis.Scale().Origin(), yAxis.Scale().Minimum());
        PointF end = ScalePoint(xAxis.Scale().Origin(), yAxis.Scale().Maximum());
        AxisTitle group = new AxisTitle();
        context.BeginGroup(group);
        DrawLine(start, end, yAxis.LineFormat());
        for (int index = 0; index < yAxis.Scale().MajorPoints().Length; index++)
        {
            PathSegment point = yAxis.Scale().MajorPoints()[index];
            if (!point.IsVisible())
            {
                continue;
            }

            PointF position = ScalePoint(xAxis.Scale().Origin(), point.Value());
            if (yAxis.MajorTickMark() != TickMark.None)
            {
                float from = position.X;
                float to = position.X;
                switch (yAxis.MajorTickMark())
                {
                    case TickMark.Cross:
                        from += yAxis.TickLength();
                        to -= yAxis.TickLength();
                        break;
                    case TickMark.Inside:
                        // For a Left axis, Inside adds TickLength, so the tick points right into
                        // the plot. Outside on a Right axis adds it the other way.
                        from += yAxis.Position() == AxisPosition.Left ? yAxis.TickLength() : -yAxis.TickLength();
                        break;
                    case TickMark.Outside:
                        from += yAxis.Position() == AxisPosition.Right ? yAxis.TickLength() : -yAxis.TickLength();
                        break;
                }

                DrawLine(new PointF(from, position.Y), new PointF(to, position.Y), yAxis.LineFormat());
            }

            if (index % VerticalLabelSkip == 0)
            {
                RenderLabel(point, true);
            }
        }

        context.EndGroup();
        return group;
    }

    /// <summary>
    /// Anchors the label where its point crosses the other axis's origin, builds it with the wrap
    /// width for its axis, positions it and adds it to context.CurrentGroup(). It therefore expects
    /// a group to be open, as in the tick builders.
    /// </summary>
    protected override void DrawDataLabel(PathSegment point, bool vertical)
    {
        float x = vertical ? xAxis.Scale().Origin() : point.Value();
        float y = vertical ? point.Value() : yAxis.Scale().Origin();
        AxisData axis = vertical ? yAxis : xAxis;
        PointF anchor = ScalePoint(x, y);
        float wrapWidth = vertical ? ValueLabelWrapWidth : labelWrapWidth;
        LabelItem label = point.CreateLabel(wrapWidth, axis.TextStyle(), axis.LineFormat(), context);
        PointF position = vertical ? PlaceValueLabel(axis, label, anchor) : PlaceCategoryLabel(axis, label, anchor);
        label.Shape().Offset().MoveTo(position.X, position.Y);
        context.CurrentGroup().Add((ShapeList)label.Shape());
    }

    /// <summary>
    /// Does nothing unless LayoutTitle created titleBlock. The block is built between the margins
    /// only when categories run along x.
    /// </summary>
    protected override void LayoutAxisTitle()
    {
        if (titleBlock == null)
        {
            return;
        }

        float left = categoriesOnX ? leftMargin : 0f;
        float right = categoriesOnX ? rightMargin : 0f;
        AxisTitle title = titleBlock.Build(left, right);
        // With manual layout the title starts at the bottom margin line. Otherwise it is pinned so
        // that its own height ends at the chart bottom.
        float top = hasManualLayout ? chartBounds.Height - bottomMargin : chartBounds.Height - titleBlock.Height();
        float offsetX = leftMargin - titleBlock.Width();
        // In automatic layout with categories not on x, the title starts at the left chart edge
        // instead of left of the plot.
        if (!hasManualLayout && !categoriesOnX)
        {
            offsetX = 0f;
        }

        title.SetOffset(new PointOffset());
        title.Offset().MoveTo(offsetX, top);
        context.CurrentGroup().Add((ShapeList)title);
    }

    /// <summary>
    /// Centres the label vertically on the anchor, raised by VerticalCenterOffset. On the primary
    /// side its right edge ends LabelGap left of the axis. Example: anchor x 100, width 40 and gap
    /// 4 give x 56. Otherwise it starts LabelGap to the right.
    /// </summary>
    private PointF PlaceValueLabel(AxisData axis, LabelItem label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        y += -VerticalCenterOffset - label.Bounds().Height / 2f;
        if (axis.IsPrimarySide())
        {
            x += -(label.Bounds().Width + yAxis.LabelGap());
        }
        else
        {
            x += yAxis.LabelGap();
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// A primary-side label hangs LabelGap below the axis, and a secondary one sits its height plus
    /// the gap above it. Horizontal placement then depends on the rotation.
    /// </summary>
    private PointF PlaceCategoryLabel(AxisData axis, LabelItem label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;
        if (axis.IsPrimarySide())
        {
            y += xAxis.LabelGap();
        }
        else
        {
            y += -(label.Bounds().Height + xAxis.LabelGap());
        }

        double angle = xAxis.TextStyle().BodyProperties().Rotation().Degrees();
        double radians = xAxis.TextStyle().BodyProperties().Rotation().Radians();
        float lineHeight = ChartMath.LineHeight(xAxis.TextStyle(), context, false);
        // Half the line height times the sine of the angle. Example: line height 12 at 30 degrees
        // gives 6 × 0.5 = 3. A negative angle makes the shift negative.
        float shift = (float)(lineHeight / 2f * Math.Sin(radians));

        // Angles strictly between 0 and 90, and between -90 and 0, anchor one edge of the label at
        // the point, with the edge chosen by sign and side. Exactly 0, ±90 or anything outside
        // that range falls to the centred branch.
        if (angle > 0d && angle < 90d)
        {
            if (axis.IsPrimarySide())
            {
                x += HorizontalCenterOffset + shift;
            }
            else
            {
                x += HorizontalCenterOffset - label.Bounds().Width + shift;
            }
        }
        else if (angle < 0d && angle > -90d)
        {
            if (axis.IsPrimarySide())
            {
                x += HorizontalCenterOffset - label.Bounds().Width + shift;
            }
            else
            {
                x += HorizontalCenterOffset + shift;
            }
        }
        else
        {
            x += HorizontalCenterOffset - label.Bounds().Width / 2f;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// Width per series within one category step, with gap and overlap given as percentages.
    /// Example: step 60, 3 series, gap 150 and overlap 0 give 60 / 4.5 = 13.33. Overlap 50 gives 60
    /// / (3 + 1.5 - 0.5 × 2) = 17.14.
    /// </summary>
    internal float ComputeSeriesSpacing(int seriesCount, int gapWidth, int overlap)
    {
        float step = categoriesOnX ? GetItemStep() : VerticalItemStep;
        return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
    }

    /// <summary>
    /// Order matters. Horizontal margins are set first, ComputeHeights then fits and measures
    /// category labels and sets the vertical margins, and LayoutTitle may replace the top and
    /// bottom margins. FitMargins adjusts margins toward the origin, and minimums are applied last
    /// so that no margin ends below them.
    /// </summary>
    protected override void Layout()
    {
        this.ComputeAxisBounds();
        this.ComputeHeights();
        this.LayoutTitle();
        FitMargins();
        EnsureMinimumMargins();
    }

    /// <summary>
    /// Adjusts only a margin that holds labels drawn next to their axis. The origin's distance from
    /// that edge, as a share of the axis range, decides the result through ShrinkMargin.
    /// </summary>
    private void FitMargins()
    {
        if (xAxis.LabelsNextToAxis())
        {
            if (xAxis.IsPrimarySide())
            {
                bottomMargin = ShrinkMargin(bottomMargin, chartBounds.Height, OriginOffsetY, yAxis.Scale().Range(), MinVerticalMargin());
            }
            else
            {
                topMargin = ShrinkMargin(topMargin, chartBounds.Height, OriginRemainderY, yAxis.Scale().Range(), MinVerticalMargin());
            }
        }

        if (yAxis.LabelsNextToAxis())
        {
            if (yAxis.IsPrimarySide())
            {
                leftMargin = ShrinkMargin(leftMargin, chartBounds.Width, OriginOffsetX, xAxis.Scale().Range(), GetLabelOverhang(true));
            }
            else
            {
                rightMargin = ShrinkMargin(rightMargin, chartBounds.Width, OriginRemainderX, xAxis.Scale().Range(), GetLabelOverhang(false));
            }
        }
    }

    private void EnsureMinimumMargins()
    {
        EnsureMinimumHorizontalMargins();
        EnsureMinimumVerticalMargins();
    }

    private void EnsureMinimumHorizontalMargins()
    {
        leftMargin = Math.Max(leftMargin, MinHorizontalMargin());
        rightMargin = Math.Max(rightMargin, MinHorizontalMargin());
    }

    private void EnsureMinimumVerticalMargins()
    {
        topMargin = Math.Max(topMargin, MinVerticalMargin());
        bottomMargin = Math.Max(bottomMargin, MinVerticalMargin());
    }

    /// <summary>
    /// If the margin's share of the total is at most the origin's share of the range, the minimum
    /// is returned. Otherwise the margin is scaled by one minus the origin's share. Example: margin
    /// 40 of 400 (0.1) against offset 2 of 10 (0.2) returns the minimum, while offset 0.5 of 10
    /// returns 0.95 × 40 = 38. A NaN ratio makes the comparison false, so the scaled branch is
    /// taken.
    /// </summary>
    private static float ShrinkMargin(float margin, float total, float offset, float range, float minimum)
    {
        float marginRatio = margin / total;
        float offsetRatio = offset / range;
        if (!(marginRatio <= offsetRatio))
        {
            return (1f - offsetRatio) * margin;
        }

        return minimum;
    }

    /// <summary>
    /// Reserves value label width plus gap on whichever side the y axis is, and the minimum on the
    /// other side. A deleted or unlabelled y axis leaves the margins as they were before the
    /// minimums are applied.
    /// </summary>
    protected virtual void ComputeAxisBounds()
    {
        if (!yAxis.IsDeleted() && !yAxis.HasNoLabels())
        {
            float labelSpace = ValueLabelsWidth + yAxis.LabelGap();
            leftMargin = yAxis.IsPrimarySide() ? labelSpace : MinHorizontalMargin();
            rightMargin = yAxis.IsPrimarySide() ? MinHorizontalMargin() : labelSpace;
        }

        EnsureMinimumHorizontalMargins();
    }

    /// <summary>
    /// FitCategoryLabels runs before measuring because it may change labelWrapWidth and the
    /// rotation, so the measured height matches how the labels will be drawn.
    /// </summary>
    protected virtual void ComputeHeights()
    {
        if (xAxis.IsDeleted() || xAxis.HasNoLabels())
        {
            return;
        }

        FitCategoryLabels();
        SizeF size = MeasureCategoryLabels(labelWrapWidth);
        float labelSpace = size.Height + xAxis.LabelGap();
        topMargin = xAxis.IsPrimarySide() ? MinVerticalMargin() : labelSpace;
        bottomMargin = xAxis.IsPrimarySide() ? labelSpace : MinVerticalMargin();
    }

    /// <summary>
    /// No title content means titleBlock stays null. This is what LayoutAxisTitle and
    /// BuildTickMarks test for.
    /// </summary>
    private void LayoutTitle()
    {
        if (chart.TitleOptions().Content() == null)
        {
            return;
        }

        AxisData axis = categoriesOnX ? xAxis : yAxis;
        titleBlock = new TitleBlock(chart.TitleOptions(), axis, context, chartBounds, hasManualLayout);
        // The left margin is widened to fit the title block before it is arranged, so arranging
        // uses the final margin.
        if (categoriesOnX)
        {
            leftMargin = Math.Max(leftMargin, titleBlock.Width());
        }

        float left = categoriesOnX ? leftMargin : 0f;
        float right = categoriesOnX ? rightMargin : 0f;
        titleBlock.Arrange(left, right);
        // With categories not on x, the title stacks under the existing bottom margin plus a gap.
        // Otherwise the vertical margins are replaced: the minimum on top and the title height at
        // the bottom.
        if (!categoriesOnX)
        {
            bottomMargin += titleBlock.Height() + xAxis.LabelGap();
            return;
        }

        topMargin = MinVerticalMargin();
        bottomMargin = titleBlock.Height();
    }

    /// <summary>
    /// An explicit rotation only sets the wrap width. For auto rotation the steps are: keep
    /// unwrapped labels if the widest fits a slot, else try wrapping to the slot width, else
    /// restore full width and rotate to -45 degrees. If a single line is still at least as tall as
    /// a slot, it rotates to -90 degrees and restores the margins.
    /// </summary>
    private void FitCategoryLabels()
    {
        labelWrapWidth = PlotWidth();
        if (!AngleHelper.IsAuto(xAxis.TextStyle().BodyProperties().Rotation().Degrees()))
        {
            labelWrapWidth = Math.Min(PlotWidth(), PlotHeight());
            return;
        }

        float slotWidth = GetCategoryLabelSlotWidth();
        SizeF size = MeasureCategoryLabels(labelWrapWidth);
        if (size.Width <= slotWidth)
        {
            ReserveLabelOverhang();
            return;
        }

        labelWrapWidth = slotWidth;
        SizeF wrappedSize = MeasureCategoryLabels(labelWrapWidth);
        if (wrappedSize.Width <= slotWidth)
        {
            ReserveLabelOverhang();
            return;
        }

        labelWrapWidth = PlotWidth();
        // With manual layout, rotation is skipped when the space below (primary) or above the
        // chart is less than the widest label's 45-degree drop, width / √2. Example: width 100
        // needs about 70.7.
        if (hasManualLayout)
        {
            float space = xAxis.IsPrimarySide() ? context.PageSize().Height - chartBounds.Bottom : chartBounds.Top;
            float diagonal = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
            if (space < diagonal)
            {
                return;
            }
        }

        if (size.Width >= slotWidth)
        {
            xAxis.TextStyle().BodyProperties().SetRotation(new TextRotation(AngleUnits.FromDegrees(-45d)));
        }

        // The margins are saved because ReserveLabelOverhang can widen them for the -45 degree
        // labels. At -90 degrees that widening is undone.
        float savedLeft = leftMargin;
        float savedRight = rightMargin;
        ReserveLabelOverhang();
        slotWidth = GetCategoryLabelSlotWidth();
        float lineHeight = ChartMath.LineHeight(xAxis.TextStyle(), context, false);
        if (lineHeight >= slotWidth)
        {
            xAxis.TextStyle().BodyProperties().SetRotation(new TextRotation(AngleUnits.FromDegrees(-90d)));
            leftMargin = savedLeft;
            rightMargin = savedRight;
        }
    }

    /// <summary>
    /// Repeats because widening a margin can change the overhang it must cover, since
    /// GetLabelOverhang uses GetItemStep. Margins only grow here, and the loop ends once both cover
    /// the latest measured values.
    /// </summary>
    private void ReserveLabelOverhang()
    {
        float leading = GetLabelOverhang(true);
        float trailing = GetLabelOverhang(false);
        while (leftMargin < leading || rightMargin < trailing)
        {
            leftMargin = Math.Max(leftMargin, leading);
            rightMargin = Math.Max(rightMargin, trailing);
            leading = GetLabelOverhang(true);
            trailing = GetLabelOverhang(false);
        }
    }

    /// <summary>
    /// Counts label slots. With a skip above 1, it is the tick count divided by the skip, rounded:
    /// 10 ticks with skip 3 give 3. Otherwise it is the gaps between ticks, so 10 ticks give 9.
    /// Manual layout divides the whole chart width instead of the plot width.
    /// </summary>
    private float GetCategoryLabelSlotWidth()
    {
        int slots;
        if (HorizontalLabelSkip > 1)
        {
            slots = (int)Math.Round((double)xAxis.Scale().TickCount() / (double)HorizontalLabelSkip);
        }
        else
        {
            slots = xAxis.Scale().TickCount() - 1;
        }

        if (hasManualLayout)
        {
            return chartBounds.Width / slots;
        }

        return PlotWidth() / slots;
    }

    /// <summary>
    /// Width and height are maxima taken separately, so they may come from different labels.
    /// </summary>
    private System.Drawing.SizeF MeasureCategoryLabels(float wrapWidth)
    {
        float width = 0f;
        float height = 0f;
        PathSegment[] points = xAxis.Scale().MajorPoints();
        for (int index = 0; index < points.Length; index++)
        {
            LabelItem label = points[index].CreateLabel(wrapWidth, xAxis.TextStyle(), xAxis.LineFormat(), context);
            width = Math.Max(label.Bounds().Width, width);
            height = Math.Max(label.Bounds().Height, height);
        }

        return new System.Drawing.SizeF(width, height);
    }

    /// <summary>
    /// Leading means the left margin. The label nearest that edge is the first one, or the last
    /// when the axis is reversed. Unrotated labels hang out by half their width, or not at all
    /// between categories. A rotated label hangs out only on one side, by its full width, less half
    /// an item step between categories. Example: width 50 and step 40 give 30.
    /// </summary>
    private float GetLabelOverhang(bool leading)
    {
        if (xAxis.IsDeleted() || xAxis.HasNoLabels())
        {
            return 0f;
        }

        bool fromStart = leading ? !xAxis.IsReversed() : xAxis.IsReversed();
        System.Drawing.SizeF size = MeasureEdgeLabel(fromStart);
        double angle = xAxis.TextStyle().BodyProperties().Rotation().Degrees();
        if (angle > 0d && angle < 90d)
        {
            if (xAxis.IsPrimarySide() == leading)
            {
                return 0f;
            }
        }
        else if (angle < 0d && angle > -90d)
        {
            if (xAxis.IsPrimarySide() != leading)
            {
                return 0f;
            }
        }
        else
        {
            return xAxis.IsBetweenCategories() ? 0f : size.Width / 2f;
        }

        return xAxis.IsBetweenCategories() ? size.Width - GetItemStep() / 2f : size.Width;
    }

    /// <summary>
    /// Starting at the chosen end, walks inward while the current segment's ContentKind is 0, then
    /// measures that label at the current labelWrapWidth.
    /// </summary>
    private System.Drawing.SizeF MeasureEdgeLabel(bool fromStart)
    {
        PathSegment[] labels = xAxis.Scale().MajorPoints();
        int index = fromStart ? 0 : labels.Length - 1;
        PathSegment segment = labels[index];
        if (fromStart)
        {
            while (segment.ContentKind() == 0 && index < labels.Length)
            {
                segment = labels[index++];
            }
        }
        else
        {
            while (segment.ContentKind() == 0 && index >= 0)
            {
                segment = labels[index--];
            }
        }

        LabelItem label = segment.CreateLabel(labelWrapWidth, xAxis.TextStyle(), xAxis.LineFormat(), context);
        return label.Bounds().Size;
    }

    /// <summary>
    /// Widest and tallest of the given labels, each wrapped at the value label wrap width for the
    /// given axis.
    /// </summary>
    private System.Drawing.SizeF MeasureLabels(PathSegment[] labels, AxisData axis)
    {
        float width = 0f;
        float height = 0f;
        for (int index = 0; index < labels.Length; index++)
        {
            LabelItem label = labels[index].CreateLabel(ValueLabelWrapWidth, axis.TextStyle(), axis.LineFormat(), context);
            width = Math.Max(width, label.Bounds().Width);
            height = Math.Max(height, label.Bounds().Height);
        }

        return new System.Drawing.SizeF(width, height);
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    /// <summary>
    /// Automatic layout uses the context default. Manual layout uses the page space left of the
    /// chart plus the minimum margin for a primary y axis, or the space right of the chart to the
    /// page edge.
    /// </summary>
    private float ValueLabelWrapWidth
    {
        get
        {
            if (!hasManualLayout)
            {
                return context.DefaultWrapWidth();
            }

            if (yAxis.IsPrimarySide())
            {
                return chartBounds.Left + MinHorizontalMargin();
            }

            return context.PageSize().Width - chartBounds.Right;
        }
    }

    /// <summary>
    /// Pixels per value unit along y, which ScalePoint multiplies by the offset from the minimum.
    /// </summary>
    private float VerticalScale
    {
        get { return PlotHeight() / yAxis.Scale().Range(); }
    }

    private float HorizontalScale
    {
        get { return PlotWidth() / xAxis.Scale().Range(); }
    }

    /// <summary>
    /// Distance from the value drawn at the bottom edge to the origin: origin minus minimum, or
    /// maximum minus origin when reversed. Example: 0 to 10 with origin 2 gives 2, or 8 when
    /// reversed.
    /// </summary>
    private float OriginOffsetY
    {
        get
        {
            float distance = yAxis.IsReversed()
                ? yAxis.Scale().Maximum() - yAxis.Scale().Origin()
                : yAxis.Scale().Origin() - yAxis.Scale().Minimum();
            return Math.Abs(distance);
        }
    }

    /// <summary>
    /// The rest of the y range above the origin, which pairs with a top margin in FitMargins.
    /// </summary>
    private float OriginRemainderY
    {
        get { return yAxis.Scale().Range() - OriginOffsetY; }
    }

    /// <summary>
    /// Distance from the value drawn at the left edge to the x origin, following the same reversal
    /// rule as OriginOffsetY.
    /// </summary>
    private float OriginOffsetX
    {
        get
        {
            float distance = xAxis.IsReversed()
                ? xAxis.Scale().Maximum() - xAxis.Scale().Origin()
                : xAxis.Scale().Origin() - xAxis.Scale().Minimum();
            return Math.Abs(distance);
        }
    }

    private float OriginRemainderX
    {
        get { return xAxis.Scale().Range() - OriginOffsetX; }
    }

    private float ValueLabelsWidth
    {
        get { return ValueLabelsSize.Width; }
    }

    private float VerticalItemStep
    {
        // Fewer than two keep the divisor at one.
        get { return PlotHeight() / Math.Max(yAxis.Scale().MajorPoints().Length - 1, 1); }
    }

    /// <summary>
    /// Pixels between adjacent y ticks, which drives ChartMath.LabelSkip for value labels.
    /// </summary>
    private float VerticalTickStep
    {
        get { return PlotHeight() / (yAxis.Scale().TickCount() - 1); }
    }

    private int VerticalLabelSkip
    {
        get { return ChartMath.LabelSkip(VerticalTickStep, yAxis.TextStyle(), context); }
    }

    /// <summary>
    /// Pixels between adjacent x category points. Example: 5 points across 200 px give 50.
    /// </summary>
    protected float GetItemStep()
    {
        return PlotWidth() / Math.Max(xAxis.Scale().MajorPoints().Length - 1, 1);
    }

    private float HorizontalTickStep
    {
        get { return PlotWidth() / (xAxis.Scale().TickCount() - 1); }
    }

    /// <summary>
    /// A positive LabelInterval is used as given. Zero or negative lets ChartMath.LabelSkip pick a
    /// skip from the tick spacing and text style.
    /// </summary>
    private int HorizontalLabelSkip
    {
        get
        {
            if (xAxis.LabelInterval() <= 0)
            {
                return ChartMath.LabelSkip(HorizontalTickStep, xAxis.TextStyle(), context);
            }

            return xAxis.LabelInterval();
        }
    }

    /// <summary>
    /// Half an item step when data sits between categories, which moves labels and points to the
    /// middle of a slot.
    /// </summary>
    private float HorizontalCenterOffset
    {
        get { return xAxis.IsBetweenCategories() ? GetItemStep() / 2f : 0f; }
    }

    private float VerticalCenterOffset
    {
        get { return yAxis.IsBetweenCategories() ? VerticalItemStep / 2f : 0f; }
    }

    /// <summary>
    /// Measured on first use and cached in valueLabelsSize. A measured size of zero width and
    /// height counts as empty, so it is measured again on each read.
    /// </summary>
    private System.Drawing.SizeF ValueLabelsSize
    {
        get
        {
            if (valueLabelsSize.IsEmpty)
            {
                valueLabelsSize = MeasureLabels(yAxis.Scale().MajorPoints(), yAxis);
            }

            return valueLabelsSize;
        }
    }
}
