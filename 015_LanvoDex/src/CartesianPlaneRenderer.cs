/*
 * Lays out a two-axis chart plane: it turns axis values into pixel positions inside the bounds
 * minus four paddings, and draws gridlines, both axis lines with their tick marks, and the tick
 * labels. The paddings are sized from measured label sizes: UpdateHorizontalPaddings, then
 * UpdateVerticalPaddings, then AdjustForCrossingLabels. Horizontal-axis labels are turned by -45
 * degrees when the widest one is wider than the room each shown label has. Label sizes are
 * measured lazily and cached in two fields shared by the layout and drawing code.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartPlaneLayout
{
    //Fields
    private SizeF _horizontalLabelSize;

    /// <summary>
    /// Both label-size fields cache the largest width and height over an axis's labels. SizeF.Empty
    /// marks them as not yet measured.
    /// </summary>
    private SizeF _verticalLabelSize;

    //Constructors
    internal CartesianPlaneRenderer(ChartAxis horizontal, ChartAxis vertical, ChartRenderContext context, RectangleF bounds, bool isPrecalculation) :
        base(horizontal, vertical, context, bounds)
    {
        // Clearing the caches before AdjustPadding means any measuring done during that call
        // starts fresh.
        _horizontalLabelSize = SizeF.Empty;
        _verticalLabelSize = SizeF.Empty;

        AdjustPadding(isPrecalculation);
    }

    //Properties
    private float VerticalUnitSize
    {
        get
        {
            // Pixels per axis unit. For example, a content height of 200 and a span of 10 give 20
            // pixels per unit.
            return this.ContentHeight() / verticalAxis.Span();
        }
    }

    private float HorizontalUnitSize
    {
        get
        {
            return this.ContentWidth() / horizontalAxis.Span();
        }
    }

    private float VerticalCrossDistance
    {
        get
        {
            // Axis units from the start of the vertical axis to its crossing point. The start is
            // the minimum, or the maximum when reversed. With min 0, max 10 and cross 3, this
            // gives 3, or 7 when reversed.
            float distance = verticalAxis.IsReversedOrientation()
                ? verticalAxis.MaxValue() - verticalAxis.CrossPoint()
                : verticalAxis.CrossPoint() - verticalAxis.MinValue();

            return Math.Abs(distance);
        }
    }

    private float VerticalRemainingDistance
    {
        get
        {
            // The part of the span on the far side of the crossing point, for example 10 - 3 = 7.
            return verticalAxis.Span() - this.VerticalCrossDistance;
        }
    }

    private float HorizontalCrossDistance
    {
        get
        {
            float distance = horizontalAxis.IsReversedOrientation()
                ? horizontalAxis.MaxValue() - horizontalAxis.CrossPoint()
                : horizontalAxis.CrossPoint() - horizontalAxis.MinValue();

            return Math.Abs(distance);
        }
    }

    private float HorizontalRemainingDistance
    {
        get
        {
            return horizontalAxis.Span() - this.HorizontalCrossDistance;
        }
    }

    private bool AreHorizontalLabelsRotated
    {
        get
        {
            // Labels turn when the widest one is wider than the room given to each shown label,
            // which is the spacing times the step.
            return this.MaxHorizontalLabelWidth > this.HorizontalLabelSpacing * this.HorizontalLabelStep;
        }
    }

    private float MaxVerticalLabelWidth
    {
        get
        {
            return this.VerticalLabelMaxSize.Width;
        }
    }

    private float MaxHorizontalLabelWidth
    {
        get
        {
            return this.HorizontalLabelMaxSize.Width;
        }
    }

    private float HorizontalLabelHeight
    {
        get
        {
            if (!this.AreHorizontalLabelsRotated)
            {
                return this.HorizontalLabelMaxSize.Height;
            }

            // A label turned by 45 degrees is as tall as its rotated extent, not its plain height.
            return GetRotatedExtent(this.HorizontalLabelMaxSize);
        }
    }

    private float VerticalLabelSpacing
    {
        get
        {
            // Spacing between adjacent labels across the content height. Fewer than two keep the
            // divisor at one.
            return this.ContentHeight() / Math.Max(verticalAxis.LabelValues().Length - 1, 1);
        }
    }

    private int VerticalLabelStep
    {
        get
        {
            // The step works as a modulus when labels are drawn: only every step-th label is
            // rendered.
            return TextLayoutHelper.CalculatePageCount(this.VerticalLabelSpacing, verticalAxis.TextProperties(), renderContext);
        }
    }

    private float HorizontalLabelSpacing
    {
        get
        {
            // Spacing between adjacent labels across the content width. Fewer than two keep the
            // divisor at one.
            return this.ContentWidth() / Math.Max(horizontalAxis.LabelValues().Length - 1, 1);
        }
    }

    private int HorizontalLabelStep
    {
        get
        {
            return TextLayoutHelper.CalculatePageCount(this.HorizontalLabelSpacing, horizontalAxis.TextProperties(), renderContext);
        }
    }

    private float HorizontalCategoryOffset
    {
        get
        {
            // Value axes put points on the ticks, while category axes centre them half a label
            // spacing past the tick.
            if (!horizontalAxis.UsesCategoryLayout())
            {
                return 0f;
            }

            return this.HorizontalLabelSpacing / 2f;
        }
    }

    private float VerticalCategoryOffset
    {
        get
        {
            if (!verticalAxis.UsesCategoryLayout())
            {
                return 0f;
            }

            return this.VerticalLabelSpacing / 2f;
        }
    }

    private SizeF HorizontalLabelMaxSize
    {
        get
        {
            // A measured size of zero looks the same as an unmeasured one, so an axis with no
            // labels, or only zero-size labels, is measured again on each access.
            if (_horizontalLabelSize.IsEmpty)
            {
                _horizontalLabelSize = this.MeasureLabels(horizontalAxis.LabelValues(), horizontalAxis);
            }

            return _horizontalLabelSize;
        }
    }

    private SizeF VerticalLabelMaxSize
    {
        get
        {
            if (_verticalLabelSize.IsEmpty)
            {
                _verticalLabelSize = this.MeasureLabels(verticalAxis.LabelValues(), verticalAxis);
            }

            return _verticalLabelSize;
        }
    }

    //Methods
    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    public override PointF GetOriginPoint()
    {
        // The origin is where the two axes cross, in pixels.
        return this.GetPlanePoint(horizontalAxis.CrossPoint(), verticalAxis.CrossPoint());
    }

    public override PointF GetPointLocation(float value, float category)
    {
        // When isRotated is set, values run along the horizontal axis and categories along the
        // vertical one.
        float x = isRotated ? value : category;
        float y = isRotated ? category : value;

        PointF location = this.GetPlanePoint(x, y);

        // The category offset moves right along X, but up along Y, because screen Y grows
        // downward.
        return new PointF(location.X + this.HorizontalCategoryOffset, location.Y - this.VerticalCategoryOffset);
    }

    private PointF GetPlanePoint(float x, float y)
    {
        // Values are made relative to each axis minimum before scaling.
        x -= horizontalAxis.MinValue();
        y -= verticalAxis.MinValue();

        // For example, with width 400, span 10 and x = 3, this gives 120, or 400 - 120 = 280 when
        // reversed, before leftPadding is added.
        float locationX = horizontalAxis.IsReversedOrientation()
            ? this.ContentWidth() - x * this.HorizontalUnitSize
            : x * this.HorizontalUnitSize;
        locationX += leftPadding;

        // An axis that is not reversed is flipped so larger values sit higher. With height 200,
        // span 10 and y = 3, this gives 200 - 60 = 140 before topPadding.
        float locationY = verticalAxis.IsReversedOrientation()
            ? y * this.VerticalUnitSize
            : this.ContentHeight() - y * this.VerticalUnitSize;
        locationY += topPadding;

        return new PointF(locationX, locationY);
    }

    protected override void DrawThirdLayer()
    {
        // Only the Y values of these points are used. They bound the vertical gridlines from the
        // vertical axis minimum to its maximum.
        PointF start = this.GetPlanePoint(horizontalAxis.CrossPoint(), verticalAxis.MinValue());
        PointF end = this.GetPlanePoint(horizontalAxis.CrossPoint(), verticalAxis.MaxValue());

        // Minor gridlines are drawn before major ones, so the major lines end up on top.
        if (horizontalAxis.MinorGridlines() != null)
        {
            this.DrawGridlines(horizontalAxis, start, end, true, false);
        }

        if (horizontalAxis.MajorGridlines() != null)
        {
            this.DrawGridlines(horizontalAxis, start, end, true, true);
        }
    }

    protected override void DrawFourthLayer()
    {
        // Only the X values are used here. They bound the horizontal gridlines across the full
        // horizontal range.
        PointF start = this.GetPlanePoint(horizontalAxis.MinValue(), verticalAxis.CrossPoint());
        PointF end = this.GetPlanePoint(horizontalAxis.MaxValue(), verticalAxis.CrossPoint());

        if (verticalAxis.MinorGridlines() != null)
        {
            this.DrawGridlines(verticalAxis, start, end, false, false);
        }

        if (verticalAxis.MajorGridlines() != null)
        {
            this.DrawGridlines(verticalAxis, start, end, false, true);
        }
    }

    private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
    {
        // Major gridlines sit at label values, and minor gridlines sit at tick values.
        DataPoint2[] values = isMajor ? axis.LabelValues() : axis.TickValues();
        ElementConfig lineFormat = isMajor ? axis.MajorGridlines() : axis.MinorGridlines();

        for (int i = 0; i < values.Length; i++)
        {
            DataPoint2 value = values[i];
            // The same coordinate goes in as both x and y. Only the component that belongs to this
            // axis is kept below.
            PointF location = this.GetPlanePoint(value.GetCoordinate(), value.GetCoordinate());

            PointF lineStart = isHorizontalAxis
                ? new PointF(location.X, start.Y)
                : new PointF(start.X, location.Y);

            PointF lineEnd = isHorizontalAxis
                ? new PointF(location.X, end.Y)
                : new PointF(end.X, location.Y);

            this.DrawLineWithOptions(lineStart, lineEnd, lineFormat, isMajor);
        }
    }

    protected override void DrawYAxisLabels()
    {
        // The horizontal axis line is drawn at the height where the vertical axis crosses.
        PointF start = this.GetPlanePoint(horizontalAxis.MinValue(), verticalAxis.CrossPoint());
        PointF end = this.GetPlanePoint(horizontalAxis.MaxValue(), verticalAxis.CrossPoint());

        this.DrawLine(start, end, horizontalAxis.ShapeProperties());

        for (int i = 0; i < horizontalAxis.LabelValues().Length; i++)
        {
            DataPoint2 point = horizontalAxis.LabelValues()[i];
            PointF location = this.GetPlanePoint(point.GetCoordinate(), verticalAxis.CrossPoint());

            // Tick marks are primaryInset long. They point up when the axis is at the top, and
            // down otherwise.
            float tickY = horizontalAxis.AxisPosition() == AxisPosition.Top
                ? location.Y - primaryInset
                : location.Y + primaryInset;

            PointF tickStart = new PointF(location.X, tickY);
            this.DrawLine(tickStart, location, horizontalAxis.ShapeProperties());

            // Every tick gets a mark, but only every HorizontalLabelStep-th one gets a label.
            if (i % this.HorizontalLabelStep == 0)
            {
                this.RenderDataPoint(point, false);
            }
        }
    }

    protected override void DrawSecondLayer()
    {
        PointF start = this.GetPlanePoint(horizontalAxis.CrossPoint(), verticalAxis.MinValue());
        PointF end = this.GetPlanePoint(horizontalAxis.CrossPoint(), verticalAxis.MaxValue());

        this.DrawLine(start, end, verticalAxis.ShapeProperties());

        for (int i = 0; i < verticalAxis.LabelValues().Length; i++)
        {
            DataPoint2 point = verticalAxis.LabelValues()[i];
            PointF location = this.GetPlanePoint(horizontalAxis.CrossPoint(), point.GetCoordinate());

            // Vertical ticks are secondaryInset long. They point left for a left-hand axis, and
            // right otherwise.
            float tickX = verticalAxis.AxisPosition() == AxisPosition.Left
                ? location.X - secondaryInset
                : location.X + secondaryInset;

            PointF tickStart = new PointF(tickX, location.Y);
            this.DrawLine(tickStart, location, verticalAxis.ShapeProperties());

            if (i % this.VerticalLabelStep == 0)
            {
                this.RenderDataPoint(point, true);
            }
        }
    }

    protected override void DrawDataLabel(DataPoint2 point, bool isVertical)
    {
        // A vertical label sits at the horizontal axis's TickLabelOffset value, and a horizontal
        // label at the vertical one's. Each uses its own value for the other coordinate.
        float x = isVertical ? horizontalAxis.TickLabelOffset() : point.GetCoordinate();
        float y = isVertical ? point.GetCoordinate() : verticalAxis.TickLabelOffset();
        ChartAxis axis = isVertical ? verticalAxis : horizontalAxis;

        PointF location = this.GetPlanePoint(x, y);
        ChartLabel label = point.CreateLabel(renderContext.GapWidth(), axis.TextProperties(), axis.ShapeProperties(), renderContext);

        float top = location.Y;
        float left = location.X;

        if (isVertical)
        {
            // The label is centred on its tick by half its height, and raised by the category
            // offset.
            top += -this.VerticalCategoryOffset - label.GetBounds().Height / 2f;
            // Inside placement starts secondaryOrigin to the right of the anchor. Outside
            // placement ends secondaryOrigin to its left.
            left += !axis.IsLabelPlacementOutside()
                ? secondaryOrigin
                : -(label.GetBounds().Width + secondaryOrigin);
        }
        else
        {
            // Inside placement puts the label above the anchor by its height plus primaryOrigin.
            // Outside placement starts primaryOrigin below it.
            top += !axis.IsLabelPlacementOutside()
                ? -(label.GetBounds().Height + primaryOrigin)
                : primaryOrigin;

            if (this.AreHorizontalLabelsRotated)
            {
                // A rotated label starts at the tick for inside placement, or ends at it for
                // outside placement. This matches the pivot corners used below.
                left += !axis.IsLabelPlacementOutside()
                    ? this.HorizontalCategoryOffset
                    : this.HorizontalCategoryOffset - label.GetBounds().Width;
            }
            else
            {
                // A label that is not rotated is centred under its tick or category slot.
                left += this.HorizontalCategoryOffset - label.GetBounds().Width / 2f;
            }
        }

        PointF position = new PointF(left, top);
        label.GetElement().Effect().Translate(position.X, position.Y);

        ChartSeriesElement element = new ChartSeriesElement();
        element.Add((PathElement2)label.GetElement());

        // Rotation is applied to the wrapper element around a corner of the label. Outside
        // placement pivots on the top-right corner, so the text runs down-left, ending under its
        // tick. Inside placement pivots on the bottom-left corner.
        if (!isVertical && this.AreHorizontalLabelsRotated)
        {
            float pivotX = axis.IsLabelPlacementOutside()
                ? position.X + label.GetBounds().Width
                : position.X;

            float pivotY = axis.IsLabelPlacementOutside()
                ? position.Y
                : position.Y + label.GetBounds().Height;

            // The wrapper gets a new TransformMatrix before RotateAt. The rotation therefore
            // applies to the wrapper, on top of the translation already set on the label element.
            element.Data(new TransformMatrix());
            element.Effect().RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        renderContext.CurrentShape().Add((PathElement2)element);
    }

    internal float GetAxisScale(int count, int percent)
    {
        float spacing = isRotated ? this.HorizontalLabelSpacing : this.VerticalLabelSpacing;

        // For example, a spacing of 60, a count of 3 and a percent of 50 give 60 / 3.5 ≈ 17.14.
        // The spacing comes from the axis that runs across the categories.
        return spacing / (count + percent / 100f);
    }

    protected override void Reset()
    {
        // The order matters. AdjustForCrossingLabels scales paddings that the two update methods
        // have just set, and then applies the minimums last.
        this.UpdateHorizontalPaddings();
        this.UpdateVerticalPaddings();
        this.AdjustForCrossingLabels();
    }

    private void AdjustForCrossingLabels()
    {
        // When labels sit next to an axis that crosses inside the plot, the labels can use the
        // space between the crossing point and the edge. The padding on that side is then scaled
        // down.
        if (horizontalAxis.IsLabelNextTo())
        {
            if (horizontalAxis.IsLabelPlacementOutside())
            {
                // Outside labels hang below the crossing, so they compare against the span below
                // it. Inside labels compare against the span above it.
                bottomPadding = ScalePadding(bottomPadding, plotBounds.Height, this.VerticalCrossDistance, verticalAxis.Span(), minVerticalPadding);
            }
            else
            {
                topPadding = ScalePadding(topPadding, plotBounds.Height, this.VerticalRemainingDistance, verticalAxis.Span(), minVerticalPadding);
            }
        }

        if (verticalAxis.IsLabelNextTo())
        {
            if (verticalAxis.IsLabelPlacementOutside())
            {
                // For horizontal padding, the fallback is the edge-label overhang on that side,
                // not a fixed minimum.
                leftPadding = ScalePadding(leftPadding, plotBounds.Width, this.HorizontalCrossDistance, horizontalAxis.Span(), this.GetLabelOverhang(true));
            }
            else
            {
                rightPadding = ScalePadding(rightPadding, plotBounds.Width, this.HorizontalRemainingDistance, horizontalAxis.Span(), this.GetLabelOverhang(false));
            }
        }

        // Clamping last keeps every padding at or above its minimum, whatever the scaling
        // returned.
        this.ApplyMinimumPaddings();
    }

    private void ApplyMinimumPaddings()
    {
        leftPadding = Math.Max(leftPadding, minHorizontalPadding);
        rightPadding = Math.Max(rightPadding, minHorizontalPadding);
        topPadding = Math.Max(topPadding, minVerticalPadding);
        bottomPadding = Math.Max(bottomPadding, minVerticalPadding);
    }

    private static float ScalePadding(float padding, float size, float distance, float span, float defaultPadding)
    {
        // The padding fraction of the plot size is compared with the fraction of the span between
        // the edge and the crossing.
        float paddingRatio = padding / size;
        float distanceRatio = distance / span;

        // If the padding fits inside that gap, only the fallback padding is needed. For example,
        // 40 of 400 is 0.1, which is within 0.3 of the span.
        if (paddingRatio <= distanceRatio)
        {
            return defaultPadding;
        }

        // Otherwise the padding shrinks by the gap fraction. With a gap of 0.05, 40 becomes 38,
        // and a gap of 0 leaves the padding unchanged.
        return (1f - distanceRatio) * padding;
    }

    private void UpdateVerticalPaddings()
    {
        // With no horizontal-axis labels, the top and bottom paddings keep their current values.
        if (horizontalAxis.Delete() || horizontalAxis.HasNoTickLabels())
        {
            return;
        }

        float labelHeight = this.HorizontalLabelHeight + primaryOrigin;

        // Outside labels take the bottom, inside labels take the top, and the other side gets the
        // minimum. Label height includes the primaryOrigin gap.
        topPadding = horizontalAxis.IsLabelPlacementOutside() ? minVerticalPadding : labelHeight;
        bottomPadding = horizontalAxis.IsLabelPlacementOutside() ? labelHeight : minVerticalPadding;
    }

    private void UpdateHorizontalPaddings()
    {
        // Left and right are set from the widest vertical label plus the secondaryOrigin gap.
        // Outside placement uses the left, and inside placement uses the right.
        if (!verticalAxis.Delete() && !verticalAxis.HasNoTickLabels())
        {
            float labelWidth = this.MaxVerticalLabelWidth + secondaryOrigin;

            leftPadding = verticalAxis.IsLabelPlacementOutside() ? labelWidth : minHorizontalPadding;
            rightPadding = verticalAxis.IsLabelPlacementOutside() ? minHorizontalPadding : labelWidth;
        }

        float leftOverhang = this.GetLabelOverhang(true);
        float rightOverhang = this.GetLabelOverhang(false);

        // Overhang comes from HorizontalLabelSpacing, which uses ContentWidth, so it is measured
        // again after each change. The loop repeats until both paddings cover it.
        while (leftPadding < leftOverhang || rightPadding < rightOverhang)
        {
            leftPadding = Math.Max(leftPadding, leftOverhang);
            rightPadding = Math.Max(rightPadding, rightOverhang);

            leftOverhang = this.GetLabelOverhang(true);
            rightOverhang = this.GetLabelOverhang(false);
        }
    }

    private float GetLabelOverhang(bool isStart)
    {
        if (horizontalAxis.Delete() || horizontalAxis.HasNoTickLabels())
        {
            return 0f;
        }

        // The label at the left edge is the first one, unless the horizontal axis is reversed.
        bool first = isStart
            ? !horizontalAxis.IsReversedOrientation()
            : horizontalAxis.IsReversedOrientation();

        SizeF size = this.GetEdgeLabelSize(first);

        if (this.AreHorizontalLabelsRotated)
        {
            float extent = GetRotatedExtent(size);

            // A rotated label runs to one side only. Outside placement runs left, because of the
            // top-right pivot, and inside placement runs right.
            if (horizontalAxis.IsLabelPlacementOutside() != isStart)
            {
                return 0f;
            }

            if (horizontalAxis.UsesCategoryLayout())
            {
                // Category labels start half a spacing in from the edge, which removes that much
                // of the overhang.
                return extent - this.HorizontalLabelSpacing / 2f;
            }

            return extent;
        }

        // Unrotated category labels are centred inside their slot, so they do not overhang.
        if (horizontalAxis.UsesCategoryLayout())
        {
            return 0f;
        }

        // An unrotated value label is centred on the edge tick, so half its width hangs past the
        // edge. For example, a width of 60 gives 30.
        return size.Width / 2f;
    }

    private SizeF GetEdgeLabelSize(bool first)
    {
        // At least one label value is expected. The search moves inward from the chosen end and
        // skips points whose ValueType is None.
        int index = first ? 0 : horizontalAxis.LabelValues().Length - 1;
        DataPoint2 point = horizontalAxis.LabelValues()[index];

        if (first)
        {
            while (point.ValueType == DataPointValueType.None && index < horizontalAxis.LabelValues().Length)
            {
                point = horizontalAxis.LabelValues()[index++];
            }
        }
        else
        {
            while (point.ValueType == DataPointValueType.None && index >= 0)
            {
                point = horizontalAxis.LabelValues()[index--];
            }
        }

        ChartLabel label = point.CreateLabel(renderContext.GapWidth(), horizontalAxis.TextProperties(), horizontalAxis.ShapeProperties(), renderContext);

        return label.GetBounds().Size;
    }

    private SizeF MeasureLabels(DataPoint2[] values, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;

        for (int i = 0; i < values.Length; i++)
        {
            ChartLabel label = values[i].CreateLabel(renderContext.GapWidth(), axis.TextProperties(), axis.ShapeProperties(), renderContext);

            // Width and height are maxima taken on their own, so they can come from different
            // labels. With no values, the result is (0, 0).
            width = Math.Max(width, label.GetBounds().Width);
            height = Math.Max(height, label.GetBounds().Height);
        }

        return new SizeF(width, height);
    }

    private static float GetRotatedExtent(SizeF size)
    {
        // Each side times cos 45° is its projection once the box is turned 45 degrees. For
        // example, 100×20 gives 70.71 + 14.14 ≈ 84.85.
        float widthPart = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
        float heightPart = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));

        return widthPart + heightPart;
    }
}
