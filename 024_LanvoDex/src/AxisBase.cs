/*
 * Lays out the margins around a cartesian chart's plot area and renders its category and value
 * axes, gridlines, tick marks, tick labels and axis title into shape groups. UpdateLayout fills
 * leftOffset, rightOffset, topOffset and bottomOffset from the measured label sizes, the axis
 * title, any axis crossing inside the plot and the minimum margins. FitCategoryLabels may also
 * change categoryLabelWidth and the category text rotation during that step. TransformPoint then
 * turns axis values into graphics coordinates by scaling them and adding the left and top margins,
 * so rendering reads what the layout step wrote. When isColumnLayout is false, TransformToChart
 * receives its two coordinates in the other order. The widest value label is measured once and
 * cached in valueLabelSize.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Lays out and renders the category and value axes of a cartesian chart plane.
/// </summary>
internal class AxisBase : ChartPlaneBase
{
    /// <summary>
    /// Gets the type of the chart plane.
    /// </summary>
    public override DmlChartPlaneType PlaneType
    {
        get
        {
            // The result is Cartesian regardless of layout or axis settings.
            return DmlChartPlaneType.Cartesian;
        }
    }

    /// <summary>
    /// Gets the point where both axes cross.
    /// </summary>
    /// <returns>Point in graphics coordinate system.</returns>
    public override PointF ComputeOrigin()
    {
        // Both cross values go through TransformPoint without the half-step shift of
        // TransformToChart, so the origin stays on tick positions even when an axis places items
        // between ticks.
        return this.TransformPoint(
            this.categoryAxis.GetScale().GetCrossValue(),
            this.valueAxis.GetScale().GetCrossValue());
    }

    /// <summary>
    /// Transforms a pair of axis coordinates into the graphics coordinate system,
    /// shifted to the middle of the category and value intervals where needed.
    /// </summary>
    /// <param name="firstValue">First coordinate.</param>
    /// <param name="secondValue">Second coordinate.</param>
    /// <returns>Point in graphics coordinate system.</returns>
    public override PointF TransformToChart(float firstValue, float secondValue)
    {
        // In column layout the first coordinate is the category and the second the value;
        // otherwise the value comes first, and this swap puts both back in category/value order.
        float categoryAxisValue = this.isColumnLayout ? firstValue : secondValue;
        float valueAxisValue = this.isColumnLayout ? secondValue : firstValue;

        PointF point = this.TransformPoint(categoryAxisValue, valueAxisValue);
        // X moves right by half a category width and Y moves up by half a value step, because
        // graphics Y grows downward. Each shift is zero unless its axis is between ticks. For
        // example, a plot width of 400 with 5 major ticks gives a category width of 100, so X
        // moves right by 50.
        return new PointF(point.X + this.CategoryHalfStep, point.Y - this.ValueHalfStep);
    }

    /// <summary>
    /// Transforms axis' coordinate from plot area axis' coordinate system to graphic coordinate system.
    /// </summary>
    /// <param name="categoryAxisValue">Coordinate in category-axis coordinate system.</param>
    /// <param name="valueAxisValue">Coordinate in value-axis coordinate system.</param>
    /// <returns>Point in graphics coordinate system.</returns>
    protected PointF TransformPoint(float categoryAxisValue, float valueAxisValue)
    {
        // Values are measured from each axis minimum, so with a minimum of 10 a value of 30
        // becomes 20 before scaling.
        categoryAxisValue -= this.categoryAxis.GetScale().GetMin();
        valueAxisValue -= this.valueAxis.GetScale().GetMin();

        // The scale factor is plot width divided by axis span. With width 400 and span 40 it is
        // 10, so an offset of 10 gives X 100, or 300 on a reversed axis. The left margin is added
        // afterwards.
        float x = this.categoryAxis.IsReversed()
            ? this.GetPlotWidth() - categoryAxisValue * this.CategoryScaleFactor
            : categoryAxisValue * this.CategoryScaleFactor;
        x += this.leftOffset;

        // Graphics Y grows downward, so a normal value axis measures up from the plot bottom. With
        // height 300 and span 60 the factor is 5, and an offset of 20 gives Y 200, or 100 when
        // reversed.
        float y = this.valueAxis.IsReversed()
            ? valueAxisValue * this.ValueScaleFactor
            : this.GetPlotHeight() - valueAxisValue * this.ValueScaleFactor;
        y += this.topOffset;

        return new PointF(x, y);
    }

    /// <summary>
    /// Renders the gridlines of the category axis.
    /// </summary>
    protected override void BuildPrimaryAxisGuides()
    {
        // Category gridlines are vertical and run from the value minimum to the value maximum.
        // DrawGridLine takes only the Y of these two points.
        PointF point1 = this.TransformPoint(
            this.categoryAxis.GetScale().GetCrossValue(),
            this.valueAxis.GetScale().GetMin());
        PointF point2 = this.TransformPoint(
            this.categoryAxis.GetScale().GetCrossValue(),
            this.valueAxis.GetScale().GetMax());

        // Minor lines are added before major ones, so the major lines come later in the output.
        if (this.categoryAxis.GetMinorGridlines() != null)
        {
            this.DrawGridLine(this.categoryAxis, point1, point2, true, false);
        }

        if (this.categoryAxis.GetMajorGridlines() != null)
        {
            this.DrawGridLine(this.categoryAxis, point1, point2, true, true);
        }
    }

    /// <summary>
    /// Renders the gridlines of the value axis.
    /// </summary>
    protected override void BuildSecondaryAxisGuides()
    {
        // Value gridlines are horizontal and run from the category minimum to the category
        // maximum. DrawGridLine takes only the X of these two points.
        PointF point1 = this.TransformPoint(
            this.categoryAxis.GetScale().GetMin(),
            this.valueAxis.GetScale().GetCrossValue());
        PointF point2 = this.TransformPoint(
            this.categoryAxis.GetScale().GetMax(),
            this.valueAxis.GetScale().GetCrossValue());

        if (this.valueAxis.GetMinorGridlines() != null)
        {
            this.DrawGridLine(this.valueAxis, point1, point2, false, false);
        }

        if (this.valueAxis.GetMajorGridlines() != null)
        {
            this.DrawGridLine(this.valueAxis, point1, point2, false, true);
        }
    }

    /// <summary>
    /// Kernel for gridlines rendering.
    /// </summary>
    /// <param name="axis">Desired axis.</param>
    /// <param name="axisPoint1">First end of the gridline span.</param>
    /// <param name="axisPoint2">Second end of the gridline span.</param>
    /// <param name="isVertical">Whether the gridlines are vertical.</param>
    /// <param name="isMajor">Whether major or minor gridlines are rendered.</param>
    protected virtual void DrawGridLine(AxisModel axis, PointF axisPoint1, PointF axisPoint2, bool isVertical, bool isMajor)
    {
        // The isMajor flag chooses both the tick set and the line format, so minor lines use the
        // minor ticks and the minor gridline format.
        AxisTick[] ticks = isMajor
            ? axis.GetScale().GetMajorTicks()
            : axis.GetScale().GetMinorTicks();
        ChartSeriesSet gridlines = isMajor
            ? axis.GetMajorGridlines()
            : axis.GetMinorGridlines();

        for (int index = 0; index < ticks.Length; index++)
        {
            AxisTick tick = ticks[index];
            // The tick value is passed as both coordinates. Vertical lines use only the resulting
            // X and horizontal lines only the resulting Y, so the other coordinate is ignored.
            // TransformPoint adds no half-step shift, so gridlines sit on tick positions.
            PointF location = this.TransformPoint(tick.GetValue(), tick.GetValue());

            // Across the axis, the line takes its ends from the two span points; along the axis,
            // it takes its position from the tick.
            PointF lineStart = isVertical
                ? new PointF(location.X, axisPoint1.Y)
                : new PointF(axisPoint1.X, location.Y);
            PointF lineEnd = isVertical
                ? new PointF(location.X, axisPoint2.Y)
                : new PointF(axisPoint2.X, location.Y);

            this.AddLine(lineStart, lineEnd, gridlines, isMajor);
        }
    }

    /// <summary>
    /// Renders the category axis line, its tick marks and its labels.
    /// </summary>
    /// <returns>The group holding the rendered axis.</returns>
    protected override ShapeGroup CreateTickLayoutX()
    {
        // The category axis line lies along the value axis cross value and runs from the category
        // minimum to the category maximum.
        PointF axisPoint1 = this.TransformPoint(
            this.categoryAxis.GetScale().GetMin(),
            this.valueAxis.GetScale().GetCrossValue());
        PointF axisPoint2 = this.TransformPoint(
            this.categoryAxis.GetScale().GetMax(),
            this.valueAxis.GetScale().GetCrossValue());

        ShapeGroup group = new ShapeGroup();
        // Opening the group before the first AddLine puts the axis line, tick marks and labels
        // into this group. ArrangeLabel adds to CurrentGroup, which is this group until EndGroup.
        this.renderContext.BeginGroup(group);
        this.AddLine(axisPoint1, axisPoint2, this.categoryAxis.GetLineFormat());

        for (int index = 0; index < this.categoryAxis.GetScale().GetMajorTicks().Length; index++)
        {
            AxisTick tick = this.categoryAxis.GetScale().GetMajorTicks()[index];

            // Invisible ticks get neither a mark nor a label, but the index still counts them, so
            // tick-mark skip and label interval apply to positions in the full tick array.
            if (!tick.IsVisible())
            {
                continue;
            }

            // Each tick sits on the line where the value axis crosses, at the tick's category
            // value.
            PointF location = this.TransformPoint(tick.GetValue(), this.valueAxis.GetScale().GetCrossValue());

            if (this.categoryAxis.GetMajorTickMark() != TickMark.None)
            {
                // Category tick marks are vertical. Both ends start on the axis, and the switch
                // moves them by the tick length: Cross spans both sides, and Inside or Outside
                // moves only the start, so the mark reaches one side. With length 5 at Y 300,
                // Cross gives 305 to 295.
                float tickStart = location.Y;
                float tickEnd = location.Y;

                switch (this.categoryAxis.GetMajorTickMark())
                {
                    case TickMark.Cross:
                        tickStart += this.categoryAxis.GetTickLength();
                        tickEnd -= this.categoryAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        // Positive Y points down. An Inside mark on a top axis therefore grows
                        // downward into the plot, and on any other position it grows upward.
                        tickStart += this.categoryAxis.GetPosition() == AxisPosition.Top
                            ? this.categoryAxis.GetTickLength()
                            : -this.categoryAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        // An Outside mark on a bottom axis grows downward, away from the plot; on
                        // any other position it grows upward.
                        tickStart += this.categoryAxis.GetPosition() == AxisPosition.Bottom
                            ? this.categoryAxis.GetTickLength()
                            : -this.categoryAxis.GetTickLength();
                        break;
                }

                // The first tick always gets a mark, and a skip of 0 marks every tick; otherwise
                // only every nth index is marked, so a skip of 3 marks indices 0, 3 and 6.
                if (index == 0
                    || this.categoryAxis.GetTickMarkSkip() == 0
                    || index % this.categoryAxis.GetTickMarkSkip() == 0)
                {
                    this.AddLine(
                        new PointF(location.X, tickStart),
                        new PointF(location.X, tickEnd),
                        this.categoryAxis.GetLineFormat());
                }
            }

            // In column layout with an axis title, category ticks keep their marks but get no
            // labels.
            if (this.axisTitle != null && this.isColumnLayout)
            {
                continue;
            }

            // Labels appear on every CategoryLabelInterval-th index, counted from 0.
            if (index % this.CategoryLabelInterval == 0)
            {
                this.ArrangeLabel(tick, false);
            }
        }

        this.renderContext.EndGroup();
        return group;
    }

    /// <summary>
    /// Renders the value axis line, its tick marks and its labels.
    /// </summary>
    /// <returns>The group holding the rendered axis.</returns>
    protected override ShapeGroup CreateTickLayoutY()
    {
        // The value axis line lies along the category cross value and runs from the value minimum
        // to the value maximum.
        PointF axisPoint1 = this.TransformPoint(
            this.categoryAxis.GetScale().GetCrossValue(),
            this.valueAxis.GetScale().GetMin());
        PointF axisPoint2 = this.TransformPoint(
            this.categoryAxis.GetScale().GetCrossValue(),
            this.valueAxis.GetScale().GetMax());

        ShapeGroup group = new ShapeGroup();
        this.renderContext.BeginGroup(group);
        this.AddLine(axisPoint1, axisPoint2, this.valueAxis.GetLineFormat());

        for (int index = 0; index < this.valueAxis.GetScale().GetMajorTicks().Length; index++)
        {
            AxisTick tick = this.valueAxis.GetScale().GetMajorTicks()[index];

            if (!tick.IsVisible())
            {
                continue;
            }

            PointF location = this.TransformPoint(this.categoryAxis.GetScale().GetCrossValue(), tick.GetValue());

            // Value tick marks are horizontal. Unlike category marks, no tick-mark skip applies,
            // so every visible tick gets a mark.
            if (this.valueAxis.GetMajorTickMark() != TickMark.None)
            {
                float tickStart = location.X;
                float tickEnd = location.X;

                switch (this.valueAxis.GetMajorTickMark())
                {
                    case TickMark.Cross:
                        tickStart += this.valueAxis.GetTickLength();
                        tickEnd -= this.valueAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        // Positive X points right. An Inside mark on a left axis grows rightward
                        // into the plot, and on any other position it grows leftward.
                        tickStart += this.valueAxis.GetPosition() == AxisPosition.Left
                            ? this.valueAxis.GetTickLength()
                            : -this.valueAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        // An Outside mark on a right axis grows rightward, away from the plot; on
                        // any other position it grows leftward.
                        tickStart += this.valueAxis.GetPosition() == AxisPosition.Right
                            ? this.valueAxis.GetTickLength()
                            : -this.valueAxis.GetTickLength();
                        break;
                }

                this.AddLine(
                    new PointF(tickStart, location.Y),
                    new PointF(tickEnd, location.Y),
                    this.valueAxis.GetLineFormat());
            }

            // Value labels appear on every ValueLabelInterval-th index, counted from 0.
            if (index % this.ValueLabelInterval == 0)
            {
                this.ArrangeLabel(tick, true);
            }
        }

        this.renderContext.EndGroup();
        return group;
    }

    /// <summary>
    /// Creates the label of a tick and puts it at its place next to the axis.
    /// </summary>
    /// <param name="tick">The tick to label.</param>
    /// <param name="isValueAxis">Whether the tick belongs to the value axis.</param>
    protected override void ArrangeLabel(AxisTick tick, bool isValueAxis)
    {
        // The anchor takes the tick value along its own axis and the other axis's label position
        // across it. This puts a value label beside the category axis's label line, and a category
        // label beside the value axis's label line.
        float x = isValueAxis
            ? this.categoryAxis.GetScale().GetLabelPosition()
            : tick.GetValue();
        float y = isValueAxis
            ? tick.GetValue()
            : this.valueAxis.GetScale().GetLabelPosition();
        AxisModel axis = isValueAxis ? this.valueAxis : this.categoryAxis;
        PointF anchor = this.TransformPoint(x, y);

        // Category labels are wrapped to the width FitCategoryLabels chose; value labels use
        // ValueLabelMaxWidth.
        float maxWidth = isValueAxis ? this.ValueLabelMaxWidth : this.categoryLabelWidth;
        LabelFormatter label = tick.CreateLabel(maxWidth, axis.GetTextFormat(), axis.GetLineFormat(), this.renderContext);

        PointF location = isValueAxis
            ? this.GetValueLabelLocation(axis, label, anchor)
            : this.GetCategoryLabelLocation(axis, label, anchor);

        // The label is moved to its computed place and added to the group opened by the caller,
        // CreateTickLayoutX or CreateTickLayoutY.
        label.GetShape().GetTransform().Translate(location.X, location.Y);
        this.renderContext.CurrentGroup().Add(label.GetShape());
    }

    /// <summary>
    /// Renders the axis title, if there is one.
    /// </summary>
    protected override void LayoutAxisTitle()
    {
        // axisTitle is set only by CreateAxisTitle during layout, so charts without title text
        // skip this.
        if (this.axisTitle == null)
        {
            return;
        }

        // These margins match those passed to Arrange in CreateAxisTitle, so the shape is built
        // with the same horizontal extent it was measured with.
        float left = this.isColumnLayout ? this.leftOffset : 0f;
        float right = this.isColumnLayout ? this.rightOffset : 0f;
        ShapeGroup title = this.axisTitle.CreateShape(left, right);

        // With manual layout the title starts where the bottom margin begins; otherwise it is
        // aligned to the bottom of the plot bounds.
        float top = this.isManualLayout
            ? this.plotBounds.Height - this.bottomOffset
            : this.plotBounds.Height - this.axisTitle.GetHeight();
        // By default the title ends at the left margin. In automatic layout without column layout
        // it starts at the far left instead.
        float x = this.leftOffset - this.axisTitle.GetWidth();

        if (!this.isManualLayout && !this.isColumnLayout)
        {
            x = 0f;
        }

        // Resetting to identity first makes the translation absolute rather than added to any
        // earlier transform of the shape.
        title.SetTransform(new IdentityMatrix());
        title.GetTransform().Translate(x, top);
        this.renderContext.CurrentGroup().Add(title);
    }

    /// <summary>
    /// Gets the location of a value-axis label.
    /// </summary>
    /// <param name="axis">The axis of the label.</param>
    /// <param name="label">The label.</param>
    /// <param name="anchor">The point of the tick.</param>
    /// <returns>The location of the label.</returns>
    private PointF GetValueLabelLocation(AxisModel axis, LabelFormatter label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        // The label is centred vertically on its tick, and moved up by half a value step when
        // values sit between ticks. On the near side it sits left of the anchor by its width plus
        // the label offset; on the far side it starts one label offset to the right.
        y += -this.ValueHalfStep - label.GetBounds().Height / 2f;
        x += axis.IsNearSide()
            ? -(label.GetBounds().Width + this.valueAxis.GetLabelOffset())
            : this.valueAxis.GetLabelOffset();

        return new PointF(x, y);
    }

    /// <summary>
    /// Gets the location of a category-axis label, taking its rotation into account.
    /// </summary>
    /// <param name="axis">The axis of the label.</param>
    /// <param name="label">The label.</param>
    /// <param name="anchor">The point of the tick.</param>
    /// <returns>The location of the label.</returns>
    private PointF GetCategoryLabelLocation(AxisModel axis, LabelFormatter label, PointF anchor)
    {
        float x = anchor.X;
        float y = anchor.Y;

        // On the near side the label starts one label offset below the anchor; on the far side it
        // ends one label offset above it.
        y += axis.IsNearSide()
            ? this.categoryAxis.GetLabelOffset()
            : -(label.GetBounds().Height + this.categoryAxis.GetLabelOffset());

        double degrees = this.categoryAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees();
        double radians = this.categoryAxis.GetTextFormat().GetBodyProperties().GetRotation().GetRadians();
        float lineHeight = CoordinateMath.MeasureLineHeight(this.categoryAxis.GetTextFormat(), this.renderContext, false);
        // The shift moves a rotated label sideways by half a line height times the sine of the
        // angle. At -45 degrees with a line height of 20 it is about -7.07.
        float shift = (float)(lineHeight / 2f * System.Math.Sin(radians));

        // Between 0 and 90 degrees the label starts at the category middle on the near side and
        // ends there on the far side. The negative range mirrors this. Any other angle, including
        // 0 and exactly ±90, centres the label on the category middle.
        if (degrees > 0d && degrees < 90d)
        {
            x += axis.IsNearSide()
                ? this.CategoryHalfStep + shift
                : this.CategoryHalfStep - label.GetBounds().Width + shift;
        }
        else if (degrees < 0d && degrees > -90d)
        {
            x += axis.IsNearSide()
                ? this.CategoryHalfStep - label.GetBounds().Width + shift
                : this.CategoryHalfStep + shift;
        }
        else
        {
            x += this.CategoryHalfStep - label.GetBounds().Width / 2f;
        }

        return new PointF(x, y);
    }

    /// <summary>
    /// Gets the width available to one series item, given the gap and overlap settings.
    /// </summary>
    /// <param name="seriesCount">Number of series in a category.</param>
    /// <param name="gapWidth">Gap between categories, in percent.</param>
    /// <param name="overlap">Overlap of the series, in percent.</param>
    /// <returns>The width of one item.</returns>
    internal float ComputeStepSize(int seriesCount, int gapWidth, int overlap)
    {
        // The base step is the category width in column layout and the value step otherwise. For
        // example, a category width of 120 with 3 series, gap 150 and overlap 0 gives 120 / 4.5 ≈
        // 26.67 per item, and an overlap of 50 gives 120 / 3.5 ≈ 34.29.
        float step = this.isColumnLayout ? this.GetCategoryWidth() : this.ValueStep;
        return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
    }

    /// <summary>
    /// Computes the margins of the plot area.
    /// </summary>
    protected override void UpdateLayout()
    {
        // The order matters. Value labels set left and right, then category labels set top and
        // bottom and may widen left and right. The title reads the left margin and adds to or
        // replaces the bottom margin. Crossing axes then shrink the margins, and the minimum
        // margins come last so nothing ends up below them.
        this.MeasureHorizontalExtents();
        this.MeasureVerticalExtents();
        this.CreateAxisTitle();
        this.AdjustForCrossingAxes();
        this.EnsureMinimumMargins();
    }

    /// <summary>
    /// Shrinks the margins where an axis crosses inside the plot area.
    /// </summary>
    private void AdjustForCrossingAxes()
    {
        // When the category axis crosses inside the plot, part of its label space already lies
        // within the plot, so the margin on its side can shrink. That margin is bottom on the near
        // side and top otherwise.
        if (this.categoryAxis.CrossesInside())
        {
            if (this.categoryAxis.IsNearSide())
            {
                this.bottomOffset = FitOffset(
                    this.bottomOffset,
                    this.plotBounds.Height,
                    this.ValueNearSpan,
                    this.valueAxis.GetScale().GetSpan(),
                    this.GetMinVerticalMargin());
            }
            else
            {
                this.topOffset = FitOffset(
                    this.topOffset,
                    this.plotBounds.Height,
                    this.ValueFarSpan,
                    this.valueAxis.GetScale().GetSpan(),
                    this.GetMinVerticalMargin());
            }
        }

        // Horizontal margins shrink the same way, but their lower limit is the edge-label overflow
        // rather than the minimum margin, so edge category labels still fit.
        if (this.valueAxis.CrossesInside())
        {
            if (this.valueAxis.IsNearSide())
            {
                this.leftOffset = FitOffset(
                    this.leftOffset,
                    this.plotBounds.Width,
                    this.CategoryNearSpan,
                    this.categoryAxis.GetScale().GetSpan(),
                    this.GetEdgeLabelOverflow(true));
            }
            else
            {
                this.rightOffset = FitOffset(
                    this.rightOffset,
                    this.plotBounds.Width,
                    this.CategoryFarSpan,
                    this.categoryAxis.GetScale().GetSpan(),
                    this.GetEdgeLabelOverflow(false));
            }
        }
    }

    private void EnsureMinimumMargins()
    {
        this.EnsureMinimumHorizontalMargins();
        this.EnsureMinimumVerticalMargins();
    }

    private void EnsureMinimumHorizontalMargins()
    {
        // Each side is raised to the minimum margin, and a larger value is kept.
        this.leftOffset = System.Math.Max(this.leftOffset, this.GetMinHorizontalMargin());
        this.rightOffset = System.Math.Max(this.rightOffset, this.GetMinHorizontalMargin());
    }

    private void EnsureMinimumVerticalMargins()
    {
        this.topOffset = System.Math.Max(this.topOffset, this.GetMinVerticalMargin());
        this.bottomOffset = System.Math.Max(this.bottomOffset, this.GetMinVerticalMargin());
    }

    /// <summary>
    /// Gets the margin that remains when the axis crosses inside the plot area.
    /// </summary>
    private static float FitOffset(float offset, float size, float distance, float span, float minimum)
    {
        // Both values become fractions. An offset of 40 in a size of 400 (0.1) against a distance
        // of 30 in a span of 100 (0.3) gives the minimum. An offset of 80 (0.2) against a distance
        // of 10 (0.1) gives 0.9 × 80 = 72.
        float offsetRatio = offset / size;
        float distanceRatio = distance / span;

        if (offsetRatio <= distanceRatio)
        {
            return minimum;
        }

        return (1f - distanceRatio) * offset;
    }

    /// <summary>
    /// Computes the left and right margins needed by the value-axis labels.
    /// </summary>
    protected virtual void MeasureHorizontalExtents()
    {
        // Visible value labels need their widest width plus the label offset on the axis's side,
        // and the other side gets the minimum margin. Deleted or hidden labels leave both offsets
        // as they were, and the minimum is then applied.
        if (!this.valueAxis.IsDeleted() && !this.valueAxis.AreLabelsHidden())
        {
            float labelExtent = this.ValueLabelWidth + this.valueAxis.GetLabelOffset();

            this.leftOffset = this.valueAxis.IsNearSide() ? labelExtent : this.GetMinHorizontalMargin();
            this.rightOffset = this.valueAxis.IsNearSide() ? this.GetMinHorizontalMargin() : labelExtent;
        }

        this.EnsureMinimumHorizontalMargins();
    }

    /// <summary>
    /// Computes the top and bottom margins needed by the category-axis labels.
    /// </summary>
    protected virtual void MeasureVerticalExtents()
    {
        // Deleted or hidden category labels leave the top and bottom margins untouched.
        if (this.categoryAxis.IsDeleted() || this.categoryAxis.AreLabelsHidden())
        {
            return;
        }

        // Fitting comes first, so the height below is measured at the final label width and
        // rotation.
        this.FitCategoryLabels();

        SizeF labelSize = this.MeasureCategoryLabels(this.categoryLabelWidth);
        float labelExtent = labelSize.Height + this.categoryAxis.GetLabelOffset();

        // On the near side the label space goes to the bottom margin, and the top gets the
        // minimum; on the far side this is reversed.
        this.topOffset = this.categoryAxis.IsNearSide() ? this.GetMinVerticalMargin() : labelExtent;
        this.bottomOffset = this.categoryAxis.IsNearSide() ? labelExtent : this.GetMinVerticalMargin();
    }

    /// <summary>
    /// Creates the axis title and reserves room for it.
    /// </summary>
    private void CreateAxisTitle()
    {
        // Without title text, nothing is created and no room is reserved.
        if (this.chart.GetAxisTitle().GetText() == null)
        {
            return;
        }

        // The title belongs to the category axis in column layout and to the value axis otherwise.
        AxisModel axis = this.isColumnLayout ? this.categoryAxis : this.valueAxis;
        this.axisTitle = new AxisTitleBox(this.chart.GetAxisTitle(), axis, this.renderContext, this.plotBounds, this.isManualLayout);

        if (this.isColumnLayout)
        {
            // In column layout the left margin grows to at least the title width.
            this.leftOffset = System.Math.Max(this.leftOffset, this.axisTitle.GetWidth());
        }

        float left = this.isColumnLayout ? this.leftOffset : 0f;
        float right = this.isColumnLayout ? this.rightOffset : 0f;
        this.axisTitle.Arrange(left, right);

        // Outside column layout the title stacks below the category labels, so the bottom margin
        // grows by its height plus the category label offset.
        if (!this.isColumnLayout)
        {
            this.bottomOffset += this.axisTitle.GetHeight() + this.categoryAxis.GetLabelOffset();
            return;
        }

        // In column layout the top margin returns to the minimum, and the bottom margin becomes
        // the title height, replacing what MeasureVerticalExtents set.
        this.topOffset = this.GetMinVerticalMargin();
        this.bottomOffset = this.axisTitle.GetHeight();
    }

    /// <summary>
    /// Chooses the width and rotation of the category-axis labels so that they fit.
    /// </summary>
    private void FitCategoryLabels()
    {
        // Fitting starts from the full plot width.
        this.categoryLabelWidth = this.GetPlotWidth();

        // An explicit rotation is kept, and the width is limited to the smaller plot dimension
        // with no further fitting.
        if (!MathHelper2.IsZero(this.categoryAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees()))
        {
            this.categoryLabelWidth = System.Math.Min(this.GetPlotWidth(), this.GetPlotHeight());
            return;
        }

        float step = this.GetCategoryStep();
        SizeF labelSize = this.MeasureCategoryLabels(this.categoryLabelWidth);

        // If unwrapped labels fit within one category step, they stay flat and only the edge
        // margins grow.
        if (labelSize.Width <= step)
        {
            this.GrowForEdgeLabels();
            return;
        }

        // Next the labels are wrapped to the step width; if they then fit, they stay flat.
        this.categoryLabelWidth = step;
        SizeF wrappedSize = this.MeasureCategoryLabels(this.categoryLabelWidth);

        if (wrappedSize.Width <= step)
        {
            this.GrowForEdgeLabels();
            return;
        }

        // Both attempts failed, so the width returns to the full plot width before rotating.
        this.categoryLabelWidth = this.GetPlotWidth();

        if (this.isManualLayout)
        {
            float room = this.categoryAxis.IsNearSide()
                ? this.renderContext.GetPageSize().Height - this.plotBounds.Bottom
                : this.plotBounds.Top;
            // A line of width w rotated 45 degrees reaches w/√2 vertically, so a width of 100
            // needs about 70.7. If the room between plot and page edge is smaller, the labels stay
            // unrotated.
            float diagonal = (float)System.Math.Sqrt((double)(labelSize.Width * labelSize.Width / 2f));

            if (room < diagonal)
            {
                return;
            }
        }

        if (labelSize.Width >= step)
        {
            this.categoryAxis.GetTextFormat().GetBodyProperties().SetRotation(new RotationAngle(AngleHelper.FromDegrees(-45d)));
        }

        // The margins are saved before GrowForEdgeLabels, so they can be restored if the labels
        // end up vertical. The step is measured again after the margins change.
        float left = this.leftOffset;
        float right = this.rightOffset;
        this.GrowForEdgeLabels();
        step = this.GetCategoryStep();
        float lineHeight = CoordinateMath.MeasureLineHeight(this.categoryAxis.GetTextFormat(), this.renderContext, false);

        // If even one line of text is as tall as the step, the labels turn to -90 degrees and the
        // saved margins return.
        if (lineHeight >= step)
        {
            this.categoryAxis.GetTextFormat().GetBodyProperties().SetRotation(new RotationAngle(AngleHelper.FromDegrees(-90d)));
            this.leftOffset = left;
            this.rightOffset = right;
        }
    }

    /// <summary>
    /// Widens the left and right margins until the first and last category labels fit.
    /// </summary>
    private void GrowForEdgeLabels()
    {
        // Overflow is measured again after each widening, because it reads category width and
        // label sizes after the margins change. The loop ends once both margins cover the current
        // overflow.
        float leftOverflow = this.GetEdgeLabelOverflow(true);
        float rightOverflow = this.GetEdgeLabelOverflow(false);

        while (this.leftOffset < leftOverflow || this.rightOffset < rightOverflow)
        {
            this.leftOffset = System.Math.Max(this.leftOffset, leftOverflow);
            this.rightOffset = System.Math.Max(this.rightOffset, rightOverflow);
            leftOverflow = this.GetEdgeLabelOverflow(true);
            rightOverflow = this.GetEdgeLabelOverflow(false);
        }
    }

    /// <summary>
    /// Gets the distance between two labelled categories.
    /// </summary>
    private float GetCategoryStep()
    {
        // With a label interval above 1, the count is ticks divided by interval, rounded, so 13
        // ticks at interval 3 give 4. Otherwise it is the gaps between ticks, so 13 ticks give 12.
        int count = this.CategoryLabelInterval > 1
            ? (int)System.Math.Round((double)this.categoryAxis.GetScale().GetTickCount() / (double)this.CategoryLabelInterval)
            : this.categoryAxis.GetScale().GetTickCount() - 1;

        // Manual layout divides the full plot bounds width instead of GetPlotWidth.
        if (this.isManualLayout)
        {
            return this.plotBounds.Width / count;
        }

        return this.GetPlotWidth() / count;
    }

    /// <summary>
    /// Gets the size of the largest category-axis label.
    /// </summary>
    /// <param name="maxWidth">The width available to a label.</param>
    private SizeF MeasureCategoryLabels(float maxWidth)
    {
        float width = 0f;
        float height = 0f;

        // Width and height are maxima taken separately over all major ticks, hidden ones included,
        // so they may come from different labels.
        foreach (AxisTick tick in this.categoryAxis.GetScale().GetMajorTicks())
        {
            LabelFormatter label = tick.CreateLabel(maxWidth, this.categoryAxis.GetTextFormat(), this.categoryAxis.GetLineFormat(), this.renderContext);
            width = System.Math.Max(label.GetBounds().Width, width);
            height = System.Math.Max(label.GetBounds().Height, height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Gets how far the first or last category label reaches beyond the plot area.
    /// </summary>
    /// <param name="isStart">Whether the label at the start of the axis is considered.</param>
    private float GetEdgeLabelOverflow(bool isStart)
    {
        // Deleted or hidden category labels never overflow.
        if (this.categoryAxis.IsDeleted() || this.categoryAxis.AreLabelsHidden())
        {
            return 0f;
        }

        // On a reversed axis the start edge shows the last tick, so the search direction flips.
        bool fromStart = isStart ? !this.categoryAxis.IsReversed() : this.categoryAxis.IsReversed();
        SizeF size = this.MeasureEdgeLabel(fromStart);
        double degrees = this.categoryAxis.GetTextFormat().GetBodyProperties().GetRotation().GetDegrees();

        // A label rotated between 0 and 90 degrees hangs to one side only, so one edge gets no
        // overflow. The other edge gets the full width, less half a category when labels start
        // mid-category: a width of 80 and a category of 60 give 50.
        if (degrees > 0d && degrees < 90d)
        {
            if (this.categoryAxis.IsNearSide() == isStart)
            {
                return 0f;
            }

            return this.categoryAxis.IsBetweenTicks() ? size.Width - this.GetCategoryWidth() / 2f : size.Width;
        }

        if (degrees < 0d && degrees > -90d)
        {
            if (this.categoryAxis.IsNearSide() != isStart)
            {
                return 0f;
            }

            return this.categoryAxis.IsBetweenTicks() ? size.Width - this.GetCategoryWidth() / 2f : size.Width;
        }

        // Flat labels centred within their category stay inside the plot. Labels centred on an
        // edge tick overhang by half their width.
        if (this.categoryAxis.IsBetweenTicks())
        {
            return 0f;
        }

        return size.Width / 2f;
    }

    /// <summary>
    /// Gets the size of the first or last non-empty category label.
    /// </summary>
    /// <param name="fromStart">Whether to search from the start of the axis.</param>
    private SizeF MeasureEdgeLabel(bool fromStart)
    {
        // Starting at the chosen end, the search steps inward past ticks of kind None to find the
        // first labelled tick.
        int index = fromStart ? 0 : this.categoryAxis.GetScale().GetMajorTicks().Length - 1;
        AxisTick tick = this.categoryAxis.GetScale().GetMajorTicks()[index];

        if (fromStart)
        {
            while (tick.GetKind() == AxisTickKind.None && index < this.categoryAxis.GetScale().GetMajorTicks().Length)
            {
                tick = this.categoryAxis.GetScale().GetMajorTicks()[index++];
            }
        }
        else
        {
            while (tick.GetKind() == AxisTickKind.None && index >= 0)
            {
                tick = this.categoryAxis.GetScale().GetMajorTicks()[index--];
            }
        }

        // Measuring uses the current categoryLabelWidth, so results depend on where
        // FitCategoryLabels stands.
        LabelFormatter label = tick.CreateLabel(this.categoryLabelWidth, this.categoryAxis.GetTextFormat(), this.categoryAxis.GetLineFormat(), this.renderContext);
        return label.GetBounds().Size;
    }

    /// <summary>
    /// Gets the size of the largest label of the given ticks.
    /// </summary>
    private SizeF MeasureLabels(AxisTick[] ticks, AxisModel axis)
    {
        float width = 0f;
        float height = 0f;

        for (int index = 0; index < ticks.Length; index++)
        {
            // Every label is wrapped to ValueLabelMaxWidth, whichever axis is passed.
            LabelFormatter label = ticks[index].CreateLabel(this.ValueLabelMaxWidth, axis.GetTextFormat(), axis.GetLineFormat(), this.renderContext);
            width = System.Math.Max(width, label.GetBounds().Width);
            height = System.Math.Max(height, label.GetBounds().Height);
        }

        return new SizeF(width, height);
    }

    /// <summary>
    /// Automatic layout uses the render context default. Manual layout gives near-side labels the
    /// room left of the plot plus the minimum margin, and far-side labels the room from the plot's
    /// right edge to the page edge.
    /// </summary>
    private float ValueLabelMaxWidth
    {
        get
        {
            if (!this.isManualLayout)
            {
                return this.renderContext.GetDefaultLabelWidth();
            }

            if (this.valueAxis.IsNearSide())
            {
                return this.plotBounds.Left + this.GetMinHorizontalMargin();
            }

            return this.renderContext.GetPageSize().Width - this.plotBounds.Right;
        }
    }

    /// <summary>
    /// Both scale factors give graphics units per axis unit, so TransformPoint can multiply an axis
    /// distance by them.
    /// </summary>
    private float ValueScaleFactor
    {
        get
        {
            return this.GetPlotHeight() / this.valueAxis.GetScale().GetSpan();
        }
    }

    private float CategoryScaleFactor
    {
        get
        {
            return this.GetPlotWidth() / this.categoryAxis.GetScale().GetSpan();
        }
    }

    /// <summary>
    /// Gives the distance from the axis start to the cross value, in axis units; a reversed axis
    /// measures from the maximum. With min 0, max 100 and cross 20 it is 20, or 80 when reversed.
    /// </summary>
    private float ValueNearSpan
    {
        get
        {
            float distance = this.valueAxis.IsReversed()
                ? this.valueAxis.GetScale().GetMax() - this.valueAxis.GetScale().GetCrossValue()
                : this.valueAxis.GetScale().GetCrossValue() - this.valueAxis.GetScale().GetMin();
            return System.Math.Abs(distance);
        }
    }

    /// <summary>
    /// The far span is the rest of the axis beyond the cross value, so near and far spans add up to
    /// the full span.
    /// </summary>
    private float ValueFarSpan
    {
        get
        {
            return this.valueAxis.GetScale().GetSpan() - this.ValueNearSpan;
        }
    }

    private float CategoryNearSpan
    {
        get
        {
            float distance = this.categoryAxis.IsReversed()
                ? this.categoryAxis.GetScale().GetMax() - this.categoryAxis.GetScale().GetCrossValue()
                : this.categoryAxis.GetScale().GetCrossValue() - this.categoryAxis.GetScale().GetMin();
            return System.Math.Abs(distance);
        }
    }

    private float CategoryFarSpan
    {
        get
        {
            return this.categoryAxis.GetScale().GetSpan() - this.CategoryNearSpan;
        }
    }

    private float ValueLabelWidth
    {
        get
        {
            return this.ValueLabelSize.Width;
        }
    }

    /// <summary>
    /// Plot height is divided by the gaps between major ticks, with at least one gap. A height of
    /// 300 with 7 ticks gives 50, and a single tick gives 300.
    /// </summary>
    private float ValueStep
    {
        get
        {
            return this.GetPlotHeight() / System.Math.Max(this.valueAxis.GetScale().GetMajorTicks().Length - 1, 1);
        }
    }

    /// <summary>
    /// Unlike ValueStep, this uses the scale's tick count rather than the length of the major tick
    /// array, and has no lower limit on the divisor.
    /// </summary>
    private float ValueTickSpacing
    {
        get
        {
            return this.GetPlotHeight() / (this.valueAxis.GetScale().GetTickCount() - 1);
        }
    }

    private int ValueLabelInterval
    {
        get
        {
            return CoordinateMath.GetLabelInterval(this.ValueTickSpacing, this.valueAxis.GetTextFormat(), this.renderContext);
        }
    }

    /// <summary>
    /// Gets the width of one category.
    /// </summary>
    protected float GetCategoryWidth()
    {
        // Same scheme as ValueStep: a width of 400 with 5 major ticks gives 100, and a single tick
        // gives the whole width.
        return this.GetPlotWidth() / System.Math.Max(this.categoryAxis.GetScale().GetMajorTicks().Length - 1, 1);
    }

    private float CategoryTickSpacing
    {
        get
        {
            return this.GetPlotWidth() / (this.categoryAxis.GetScale().GetTickCount() - 1);
        }
    }

    /// <summary>
    /// A positive tick-label skip is used as given; zero or less lets CoordinateMath derive the
    /// interval from tick spacing and text format.
    /// </summary>
    private int CategoryLabelInterval
    {
        get
        {
            if (this.categoryAxis.GetTickLabelSkip() <= 0)
            {
                return CoordinateMath.GetLabelInterval(this.CategoryTickSpacing, this.categoryAxis.GetTextFormat(), this.renderContext);
            }

            return this.categoryAxis.GetTickLabelSkip();
        }
    }

    /// <summary>
    /// Between-ticks placement centres items within a category, so shifts are half a category
    /// width; on-tick placement shifts nothing.
    /// </summary>
    private float CategoryHalfStep
    {
        get
        {
            if (!this.categoryAxis.IsBetweenTicks())
            {
                return 0f;
            }

            return this.GetCategoryWidth() / 2f;
        }
    }

    private float ValueHalfStep
    {
        get
        {
            if (!this.valueAxis.IsBetweenTicks())
            {
                return 0f;
            }

            return this.ValueStep / 2f;
        }
    }

    /// <summary>
    /// The size is measured on the first read and cached. An empty result is measured again on the
    /// next read, and nothing in this class clears the cache, so later label changes are not picked
    /// up.
    /// </summary>
    private SizeF ValueLabelSize
    {
        get
        {
            if (this.valueLabelSize.IsEmpty)
            {
                this.valueLabelSize = this.MeasureLabels(this.valueAxis.GetScale().GetMajorTicks(), this.valueAxis);
            }

            return this.valueLabelSize;
        }
    }
}
