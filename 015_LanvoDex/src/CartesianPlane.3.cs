/*
 * Lays out and draws a two-dimensional Cartesian chart plane: it turns axis values into page
 * points and draws gridlines, axis lines, tick marks and rotated or upright axis labels. Layout
 * fills the four plane gaps in a set order: vertical-label widths first, then horizontal-label
 * heights, then a reduction where an axis crosses inside the plot, and finally a floor at the
 * minimum gaps. MapToPlane then uses the left and top gaps, so every drawing method depends on
 * Layout having run. The widest and tallest label sizes are measured once and cached in two fields
 * shared by the spacing, rotation and overhang calculations.
 */
#region Usings

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;
#endregion

#region CartesianPlane
internal class CartesianPlane : ChartPlane
{
    #region Fields

    /// <summary>
    /// Cache for the largest horizontal label size, filled on first read. SizeF.Empty means "not
    /// measured", so a measured result of 0 by 0 is measured again on every read.
    /// </summary>
    private SizeF cachedHorizontalSize;
    private SizeF cachedVerticalSize;

    #endregion

    #region Constructors and Destructors

    internal CartesianPlane(
        ChartAxis horizontalAxis,
        ChartAxis verticalAxis,
        PlaneData planeData,
        RectangleF rectangle,
        bool is3d)
        : base(
        horizontalAxis, verticalAxis, planeData, rectangle)
    {
        // The caches are cleared before Init runs, so any label size read from then on is measured
        // fresh.
        cachedHorizontalSize = SizeF.Empty;
        cachedVerticalSize = SizeF.Empty;

        Init(is3d);
    }

    #endregion

    #region Properties

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Cartesian; }
    }

    private float VerticalScale
    {
        // Page units per axis unit. For example, a plot height of 200 over a span of 50 gives 4.
        get { return PlotHeight() / _verticalAxis.Span(); }
    }

    private float HorizontalScale
    {
        get { return PlotWidth() / _horizontalAxis.Span(); }
    }

    /// <summary>
    /// Axis units between the vertical crossing value and the end of the axis drawn at the bottom,
    /// which is the maximum when the axis is reversed. With minimum 0, maximum 100 and crossing 25,
    /// not reversed, this is 25, and the span above is Span minus 25.
    /// </summary>
    private float VerticalSpanBelowCrossing
    {
        get
        {
            float span;
            if (_verticalAxis.IsReversed())
            {
                span = _verticalAxis.Maximum() - _verticalAxis.CrossingValue();
            }
            else
            {
                span = _verticalAxis.CrossingValue() - _verticalAxis.Minimum();
            }
            return Math.Abs(span);
        }
    }

    private float VerticalSpanAboveCrossing
    {
        get { return _verticalAxis.Span() - VerticalSpanBelowCrossing; }
    }

    /// <summary>
    /// Same as the vertical case: reversed axes put the maximum on the left, so the distance is
    /// measured from the maximum.
    /// </summary>
    private float HorizontalSpanLeftOfCrossing
    {
        get
        {
            float span;
            if (_horizontalAxis.IsReversed())
            {
                span = _horizontalAxis.Maximum() - _horizontalAxis.CrossingValue();
            }
            else
            {
                span = _horizontalAxis.CrossingValue() - _horizontalAxis.Minimum();
            }
            return Math.Abs(span);
        }
    }

    private float HorizontalSpanRightOfCrossing
    {
        get { return _horizontalAxis.Span() - HorizontalSpanLeftOfCrossing; }
    }

    /// <summary>
    /// Labels rotate when the widest one does not fit the room between two drawn labels. With
    /// spacing 30 and interval 2 there are 60 units, so a 70-wide label turns rotation on.
    /// </summary>
    private bool AreHorizontalLabelsRotated
    {
        get { return MaxHorizontalLabelWidth > HorizontalLabelSpacing * HorizontalLabelInterval; }
    }

    private float MaxVerticalLabelWidth
    {
        get { return MaxVerticalLabelSize.Width; }
    }

    private float MaxHorizontalLabelWidth
    {
        get { return MaxHorizontalLabelSize.Width; }
    }

    private float HorizontalLabelsHeight
    {
        get
        {
            if (AreHorizontalLabelsRotated)
            {
                // A rotated label takes up the height of its box turned by 45 degrees rather than
                // its own height.
                return RotatedExtent(MaxHorizontalLabelSize);
            }
            return MaxHorizontalLabelSize.Height;
        }
    }

    private float VerticalLabelSpacing
    {
        // Plot height divided by the number of gaps between labels. Five labels over 200 give 50.
        // Max(...,1) keeps zero or one label from dividing by zero or a negative count.
        get { return PlotHeight() / Math.Max(_verticalAxis.Labels().Length - 1, 1); }
    }

    private int VerticalLabelInterval
    {
        // Used as a modulus in the drawing loops, so only every Nth vertical label is drawn.
        get { return LayoutMath.LabelInterval(VerticalLabelSpacing, _verticalAxis.TextProperties(), _planeData); }
    }

    private float HorizontalLabelSpacing
    {
        get { return PlotWidth() / Math.Max(_horizontalAxis.Labels().Length - 1, 1); }
    }

    private int HorizontalLabelInterval
    {
        get { return LayoutMath.LabelInterval(HorizontalLabelSpacing, _horizontalAxis.TextProperties(), _planeData); }
    }

    private float HorizontalCategoryOffset
    {
        get
        {
            if (_horizontalAxis.IsBetweenCategories())
            {
                // With between-category axes a point sits in the middle of its category slot, half
                // a label spacing past the tick.
                return HorizontalLabelSpacing / 2f;
            }
            return 0f;
        }
    }

    private float VerticalCategoryOffset
    {
        get
        {
            if (_verticalAxis.IsBetweenCategories())
            {
                return VerticalLabelSpacing / 2f;
            }
            return 0f;
        }
    }

    private SizeF MaxHorizontalLabelSize
    {
        get
        {
            if (cachedHorizontalSize.IsEmpty)
            {
                cachedHorizontalSize = MeasureMaxLabelSize(_horizontalAxis.Labels(), _horizontalAxis);
            }
            return cachedHorizontalSize;
        }
    }

    private SizeF MaxVerticalLabelSize
    {
        get
        {
            if (cachedVerticalSize.IsEmpty)
            {
                cachedVerticalSize = MeasureMaxLabelSize(_verticalAxis.Labels(), _verticalAxis);
            }
            return cachedVerticalSize;
        }
    }

    #endregion

    #region Others

    public override PointF Origin()
    {
        return MapToPlane(_horizontalAxis.CrossingValue(), _verticalAxis.CrossingValue());
    }

    public override PointF ToPlanePoint(float category, float value)
    {
        // When categories run on the vertical axis, category and value swap places before mapping.
        float x = _categoriesOnHorizontal ? category : value;
        float y = _categoriesOnHorizontal ? value : category;

        PointF point = MapToPlane(x, y);

        // The vertical offset is subtracted because page Y grows downward, so moving up the axis
        // means a smaller Y.
        return new PointF(
            point.X + HorizontalCategoryOffset,
            point.Y - VerticalCategoryOffset);
    }

    internal float ComputeScale(int pointCount, int gapPercent)
    {
        float spacing = _categoriesOnHorizontal ? HorizontalLabelSpacing : VerticalLabelSpacing;
        // Width per data point within one category slot, with the gap given as a percentage of a
        // point. Spacing 60, 3 points and gap 150 give 60 / 4.5 ≈ 13.33.
        return spacing / (pointCount + gapPercent / 100f);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Values are first made relative to the axis minimum and scaled; then the Y direction is
    /// flipped, because a non-reversed vertical axis grows upward while page Y grows downward. With
    /// minimum 0, maximum 100, height 200 and y 25, top is 200 − 50 = 150 plus the top gap.
    /// </summary>
    private PointF MapToPlane(float x, float y)
    {
        x -= _horizontalAxis.Minimum();
        y -= _verticalAxis.Minimum();

        float left;
        if (_horizontalAxis.IsReversed())
        {
            left = PlotWidth() - x * HorizontalScale;
        }
        else
        {
            left = x * HorizontalScale;
        }
        left += _planeLeftGap;

        float top;
        if (_verticalAxis.IsReversed())
        {
            top = y * VerticalScale;
        }
        else
        {
            top = PlotHeight() - y * VerticalScale;
        }
        top += _planeTopGap;

        return new PointF(left, top);
    }

    protected override void DrawHorizontalAxis()
    {
        // Both points share an X, so they span the plot vertically at the horizontal crossing
        // value. DrawGridlines keeps only their Y values.
        PointF from = MapToPlane(_horizontalAxis.CrossingValue(), _verticalAxis.Minimum());
        PointF to = MapToPlane(_horizontalAxis.CrossingValue(), _verticalAxis.Maximum());

        // Minor lines are drawn first so major lines, added later, lie on top.
        if (_horizontalAxis.MinorGridlines() != null)
        {
            DrawGridlines(_horizontalAxis, from, to, true, false);
        }
        if (_horizontalAxis.MajorGridlines() != null)
        {
            DrawGridlines(_horizontalAxis, from, to, true, true);
        }
    }

    protected override void DrawVerticalAxis()
    {
        PointF from = MapToPlane(_horizontalAxis.Minimum(), _verticalAxis.CrossingValue());
        PointF to = MapToPlane(_horizontalAxis.Maximum(), _verticalAxis.CrossingValue());

        if (_verticalAxis.MinorGridlines() != null)
        {
            DrawGridlines(_verticalAxis, from, to, false, false);
        }
        if (_verticalAxis.MajorGridlines() != null)
        {
            DrawGridlines(_verticalAxis, from, to, false, true);
        }
    }

    private void DrawGridlines(ChartAxis axis, PointF from, PointF to, bool isHorizontalAxis, bool isMajor)
    {
        AxisLabel[] ticks = isMajor ? axis.Labels() : axis.MinorTicks();
        LineFormat format = isMajor ? axis.MajorGridlines : axis.MinorGridlines;

        for (int i = 0; i < ticks.Length; i++)
        {
            AxisLabel tick = ticks[i];
            // Passing the coordinate for both axes is harmless: only X is kept for horizontal-axis
            // lines and only Y for vertical-axis lines. The other end points come from from and
            // to.
            PointF point = MapToPlane(tick.Coordinate(), tick.Coordinate());

            PointF start = isHorizontalAxis
                ? new PointF(point.X, from.Y)
                : new PointF(from.X, point.Y);
            PointF end = isHorizontalAxis
                ? new PointF(point.X, to.Y)
                : new PointF(to.X, point.Y);

            DrawGridline(start, end, format, isMajor);
        }
    }

    protected override void DrawHorizontalGridlines()
    {
        // Draws the horizontal axis line itself at the vertical crossing value, then a tick per
        // label.
        PointF from = MapToPlane(_horizontalAxis.Minimum(), _verticalAxis.CrossingValue());
        PointF to = MapToPlane(_horizontalAxis.Maximum(), _verticalAxis.CrossingValue());
        DrawLine(from, to, _horizontalAxis.ShapeProperties());

        for (int i = 0; i < _horizontalAxis.Labels().Length; i++)
        {
            AxisLabel label = _horizontalAxis.Labels()[i];
            PointF point = MapToPlane(label.Coordinate(), _verticalAxis.CrossingValue());

            float tickY;
            // Ticks point away from the plot: upward when the axis sits at the top, downward
            // otherwise.
            if (_horizontalAxis.Position() == AxisPosition.Top)
            {
                tickY = point.Y - _horizontalTickLength;
            }
            else
            {
                tickY = point.Y + _horizontalTickLength;
            }

            PointF tickEnd = new PointF(point.X, tickY);
            DrawLine(tickEnd, point, _horizontalAxis.ShapeProperties());

            // Every label gets a tick, but only every HorizontalLabelInterval-th one gets text,
            // starting with the first.
            if (i % HorizontalLabelInterval == 0)
            {
                DrawLabel(label, false);
            }
        }
    }

    protected override void DrawVerticalGridlines()
    {
        PointF from = MapToPlane(_horizontalAxis.CrossingValue(), _verticalAxis.Minimum());
        PointF to = MapToPlane(_horizontalAxis.CrossingValue(), _verticalAxis.Maximum());
        DrawLine(from, to, _verticalAxis.ShapeProperties());

        for (int i = 0; i < _verticalAxis.Labels().Length; i++)
        {
            AxisLabel label = _verticalAxis.Labels()[i];
            PointF point = MapToPlane(_horizontalAxis.CrossingValue(), label.Coordinate());

            float tickX;
            // Ticks point left for a left-hand axis and right otherwise, so they stay outside the
            // plot.
            if (_verticalAxis.Position() == AxisPosition.Left)
            {
                tickX = point.X - _verticalTickLength;
            }
            else
            {
                tickX = point.X + _verticalTickLength;
            }

            PointF tickEnd = new PointF(tickX, point.Y);
            DrawLine(tickEnd, point, _verticalAxis.ShapeProperties());

            if (i % VerticalLabelInterval == 0)
            {
                DrawLabel(label, true);
            }
        }
    }

    protected override void DrawAxisLabel(AxisLabel label, bool isVertical)
    {
        // The label sits on the other axis's label crossing value and on its own coordinate along
        // its own axis.
        float x = isVertical ? _horizontalAxis.LabelCrossingValue() : label.Coordinate();
        float y = isVertical ? label.Coordinate() : _verticalAxis.LabelCrossingValue();
        ChartAxis axis = isVertical ? _verticalAxis : _horizontalAxis;

        PointF anchor = MapToPlane(x, y);
        TextLayout layout = label.CreateLayout(
            _planeData.MeasureContext(), axis.TextProperties, axis.ShapeProperties, _planeData);

        float top = anchor.Y;
        float left = anchor.X;

        if (isVertical)
        {
            // Vertical labels are centred on the tick, moved up by the category offset to match
            // ToPlanePoint.
            top += -VerticalCategoryOffset - layout.Bounds().Height / 2f;
            if (axis.LabelsOnNearSide())
            {
                // On the near side the label ends one gap to the left of the anchor; on the far
                // side it starts one gap to the right.
                left += -(layout.Bounds().Width + _verticalLabelGap);
            }
            else
            {
                left += _verticalLabelGap;
            }
        }
        else
        {
            if (axis.LabelsOnNearSide())
            {
                // Near-side horizontal labels hang below the axis; far-side labels are raised by
                // their full height so they sit above it.
                top += _horizontalLabelGap;
            }
            else
            {
                top += -(layout.Bounds().Height + _horizontalLabelGap);
            }

            if (!AreHorizontalLabelsRotated)
            {
                // Upright labels are centred on the category. Rotated near-side labels end at the
                // anchor so they can swing down-left around their top-right corner. Rotated
                // far-side labels start at the anchor.
                left += HorizontalCategoryOffset - layout.Bounds().Width / 2f;
            }
            else if (axis.LabelsOnNearSide())
            {
                left += HorizontalCategoryOffset - layout.Bounds().Width;
            }
            else
            {
                left += HorizontalCategoryOffset;
            }
        }

        PointF location = new PointF(left, top);
        // The translation is applied before the shape's rotation is set, which is why the pivot
        // below is in page coordinates.
        layout.Command().Transform().Translate(location.X, location.Y);

        TextShape shape = new TextShape();
        shape.Add(layout.Command());

        // The pivot is the label's top-right corner on the near side and its bottom-left corner
        // otherwise. The rotation happens after the translation, so the pivot is in page
        // coordinates.
        if (!isVertical && AreHorizontalLabelsRotated)
        {
            float pivotX = axis.LabelsOnNearSide()
                ? location.X + layout.Bounds().Width
                : location.X;
            float pivotY = axis.LabelsOnNearSide()
                ? location.Y
                : location.Y + layout.Bounds().Height;

            shape.SetRotation(new RotationOptions());
            shape.Rotation().RotateAt(-45f, new PointF(pivotX, pivotY));
        }

        _planeData.Commands().Add(shape);
    }

    protected override void Layout()
    {
        // Vertical labels come first because their pass also widens the left and right gaps to
        // hold overhanging horizontal labels. The crossing adjustment must follow both passes,
        // since it scales the gaps they set.
        LayoutVerticalLabels();
        LayoutHorizontalLabels();
        AdjustForCrossingAxes();
    }

    private void AdjustForCrossingAxes()
    {
        // When an axis crosses inside the plot, its labels sit at the crossing rather than at the
        // plot edge, so the gap reserved for them may be partly covered by plot area on that side.
        if (_horizontalAxis.CrossesWithinPlot())
        {
            if (_horizontalAxis.LabelsOnNearSide())
            {
                _planeBottomGap = AdjustMargin(
                    _planeBottomGap, _bounds.Height, VerticalSpanBelowCrossing,
                    _verticalAxis.Span(), _minVerticalGap);
            }
            else
            {
                _planeTopGap = AdjustMargin(
                    _planeTopGap, _bounds.Height, VerticalSpanAboveCrossing,
                    _verticalAxis.Span(), _minVerticalGap);
            }
        }

        if (_verticalAxis.CrossesWithinPlot())
        {
            if (_verticalAxis.LabelsOnNearSide())
            {
                _planeLeftGap = AdjustMargin(
                    _planeLeftGap, _bounds.Width, HorizontalSpanLeftOfCrossing,
                    _horizontalAxis.Span(), HorizontalLabelOverhang(true));
            }
            else
            {
                _planeRightGap = AdjustMargin(
                    _planeRightGap, _bounds.Width, HorizontalSpanRightOfCrossing,
                    _horizontalAxis.Span(), HorizontalLabelOverhang(false));
            }
        }

        // Clamping runs last so no adjustment can push a gap below its floor.
        ClampMargins();
    }

    private void ClampMargins()
    {
        _planeLeftGap = Math.Max(_planeLeftGap, _minHorizontalGap);
        _planeRightGap = Math.Max(_planeRightGap, _minHorizontalGap);
        _planeTopGap = Math.Max(_planeTopGap, _minVerticalGap);
        _planeBottomGap = Math.Max(_planeBottomGap, _minVerticalGap);
    }

    /// <summary>
    /// Compares the gap's share of the whole length with the share of the axis lying beyond the
    /// crossing. If the plot part is at least as large, the labels fit inside it and only the
    /// minimum is kept. Gap 40 of 400 (0.1) against part 25 of 100 (0.25) gives the minimum.
    /// Against part 5 (0.05) it gives 0.95 × 40 = 38.
    /// </summary>
    private static float AdjustMargin(float margin, float totalLength, float part, float span, float minimum)
    {
        float marginRatio = margin / totalLength;
        float partRatio = part / span;
        if (marginRatio <= partRatio)
        {
            return minimum;
        }
        return (1f - partRatio) * margin;
    }

    private void LayoutHorizontalLabels()
    {
        // With no horizontal labels, the top and bottom gaps are left as they were.
        if (_horizontalAxis.IsDeleted() || _horizontalAxis.HidesLabels())
        {
            return;
        }

        float height = HorizontalLabelsHeight + _horizontalLabelGap;
        // Near-side horizontal labels reserve room at the bottom; far-side labels reserve it at
        // the top.
        _planeTopGap = _horizontalAxis.LabelsOnNearSide() ? _minVerticalGap : height;
        _planeBottomGap = _horizontalAxis.LabelsOnNearSide() ? height : _minVerticalGap;
    }

    private void LayoutVerticalLabels()
    {
        if (!_verticalAxis.IsDeleted() && !_verticalAxis.HidesLabels())
        {
            float width = MaxVerticalLabelWidth + _verticalLabelGap;
            // Near-side vertical labels reserve room on the left; far-side labels reserve it on
            // the right.
            _planeLeftGap = _verticalAxis.LabelsOnNearSide() ? width : _minHorizontalGap;
            _planeRightGap = _verticalAxis.LabelsOnNearSide() ? _minHorizontalGap : width;
        }

        float leftOverhang = HorizontalLabelOverhang(true);
        float rightOverhang = HorizontalLabelOverhang(false);
        // Overhangs are read again after each widening because they depend on label spacing and
        // rotation, which are recomputed on every read. The loop stops once both gaps cover their
        // overhangs.
        while (_planeLeftGap < leftOverhang || _planeRightGap < rightOverhang)
        {
            _planeLeftGap = Math.Max(_planeLeftGap, leftOverhang);
            _planeRightGap = Math.Max(_planeRightGap, rightOverhang);
            leftOverhang = HorizontalLabelOverhang(true);
            rightOverhang = HorizontalLabelOverhang(false);
        }
    }

    private float HorizontalLabelOverhang(bool isLeft)
    {
        if (_horizontalAxis.IsDeleted() || _horizontalAxis.HidesLabels())
        {
            return 0f;
        }

        // The left edge shows the first label unless the axis is reversed, and the right edge the
        // last.
        bool fromStart = isLeft ? !_horizontalAxis.IsReversed() : _horizontalAxis.IsReversed();
        SizeF size = MeasureEdgeHorizontalLabel(fromStart);

        if (AreHorizontalLabelsRotated)
        {
            float extent = RotatedExtent(size);
            // Rotated labels extend only toward one side, left when on the near side and right
            // otherwise, so the other edge has no overhang.
            if (_horizontalAxis.LabelsOnNearSide() != isLeft)
            {
                return 0f;
            }
            if (_horizontalAxis.IsBetweenCategories())
            {
                // A between-categories label is anchored half a spacing inside the edge, which
                // covers part of its reach.
                return extent - HorizontalLabelSpacing / 2f;
            }
            return extent;
        }

        // Upright labels are centred, so half their width reaches past the edge unless they sit
        // half a slot inside it.
        if (_horizontalAxis.IsBetweenCategories())
        {
            return 0f;
        }
        return size.Width / 2f;
    }

    private SizeF MeasureEdgeHorizontalLabel(bool fromStart)
    {
        // The label array must not be empty, since the first lookup indexes it directly.
        int index = fromStart ? 0 : _horizontalAxis.Labels().Length - 1;
        AxisLabel label = _horizontalAxis.Labels()[index];

        if (fromStart)
        {
            // Walks inward from the chosen end past labels of kind None, so the measured label is
            // one that has text.
            while (label.Kind() == AxisLabelKind.None && index < _horizontalAxis.Labels().Length)
            {
                label = _horizontalAxis.Labels()[index++];
            }
        }
        else
        {
            while (label.Kind() == AxisLabelKind.None && index >= 0)
            {
                label = _horizontalAxis.Labels()[index--];
            }
        }

        TextLayout layout = label.CreateLayout(
            _planeData.MeasureContext(), _horizontalAxis.TextProperties(),
            _horizontalAxis.ShapeProperties(), _planeData);
        return layout.Bounds().Size;
    }

    private SizeF MeasureMaxLabelSize(AxisLabel[] labels, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;
        // Width and height maxima are taken separately, so they may come from different labels. An
        // empty array yields 0 by 0.
        for (int i = 0; i < labels.Length; i++)
        {
            TextLayout layout = labels[i].CreateLayout(
                _planeData.MeasureContext(), axis.TextProperties, axis.ShapeProperties, _planeData);
            width = Math.Max(width, layout.Bounds().Width);
            height = Math.Max(height, layout.Bounds().Height);
        }
        return new SizeF(width, height);
    }

    private static float RotatedExtent(SizeF size)
    {
        // Each term is a side times the cosine of 45 degrees, and their sum is the horizontal or
        // vertical reach of a box turned 45 degrees. A 60 by 20 label gives about 42.43 + 14.14 =
        // 56.57.
        float horizontalPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
        float verticalPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
        return horizontalPart + verticalPart;
    }

    #endregion
}
#endregion
