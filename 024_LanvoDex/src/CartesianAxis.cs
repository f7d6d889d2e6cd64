/*
 * Lays out and draws the depth (series) axis of a 3D chart on top of the base ChartLayout.
 * Rotation angles from the chart settings become a per-series screen offset (_tickSpaceX,
 * _tickSpaceY). That offset then drives the margins, the bounds, the walls and floor, the depth
 * gridlines, and the series tick marks and labels. The layout overrides call UpdateScale before
 * they widen the margins by the whole depth. MeasureTitleArea first takes back the widening made
 * with the old offset, so it is not counted twice. Positive Y spacing means "up", which is why
 * every translation negates Y for the downward screen axis.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// 三维图表的系列（深度）轴
/// </summary>
internal class CartesianAxis : ChartLayout
{
    #region 属性

    /// <summary>
    /// Horizontal screen offset between two neighbouring series. ApplyScale sets it from the sine
    /// of EndIndex, so its sign tells whether depth recedes to the right or to the left.
    /// </summary>
    float _tickSpaceX;
    /// <summary>
    /// x坐标轴方向上的深度间距
    /// </summary>
    internal float OffsetX
    {
        get
        {
            return _tickSpaceX;
        }
    }

    /// <summary>
    /// Vertical offset per series, set from the sine of StartIndex. Positive values move toward the
    /// top of the screen.
    /// </summary>
    float _tickSpaceY;
    /// <summary>
    /// y坐标轴方向上的深度间距
    /// </summary>
    internal float OffsetY
    {
        get
        {
            return _tickSpaceY;
        }
    }

    /// <summary>
    /// 系列轴
    /// </summary>
    internal AxisBase Axis
    {
        get
        {
            // The axis id is read from the group's AxIdZ attribute. The lookup may return null,
            // and callers such as SeriesCount and AreLabelsVisible check for that.
            return ParentChart.Axes.FindAxis((int)SeriesGroup.Attributes.GetValue(DmlChartAttrs.AxIdZ));
        }
    }

    IPaint _depthTranslation;
    /// <summary>
    /// 整个深度方向上的平移
    /// </summary>
    IPaint DepthTranslation
    {
        get
        {
            // Built once from the spacing at first use and reused afterwards. It shifts a
            // front-plane point by the full depth of all series, onto the back plane.
            if (_depthTranslation == null)
            {
                _depthTranslation = new IPaint();
                _depthTranslation.Translate(_tickSpaceX * SeriesCount, -_tickSpaceY * SeriesCount);
            }
            return _depthTranslation;
        }
    }

    protected virtual int SeriesCount
    {
        get
        {
            // With a depth axis there is one slot per series label. Without one the chart is
            // treated as a single slot deep.
            if (Axis != null)
                return SeriesGroup.Labels.Count;
            return 1;
        }
    }

    protected virtual bool IsDateAxis
    {
        get
        {
            return false;
        }
    }

    protected virtual int StartIndex
    {
        get
        {
            return ChartLayout2.RotationX;
        }
    }

    protected virtual int EndIndex
    {
        get
        {
            return ChartLayout2.RotationY;
        }
    }

    protected ChartSettings ChartLayout2
    {
        get
        {
            return ParentChart.Settings;
        }
    }

    float MaxDepthStep
    {
        get
        {
            // Caps the per-series vertical step so the whole depth uses at most three quarters of
            // the plot height. For example, a height of 200 with 4 series allows 37.5 per series.
            return Height * 3f / 4f / SeriesCount;
        }
    }

    float RequiredLeftMargin
    {
        get
        {
            // When depth recedes to the right, the left side only needs the minimum margin.
            // Otherwise it needs the full depth extent, e.g. spacing -5 over 4 series needs 20.
            if (_tickSpaceX > 0f)
                return MinMarginX;
            return Math.Abs(_tickSpaceX * SeriesCount);
        }
    }

    float RequiredRightMargin
    {
        get
        {
            if (_tickSpaceX < 0f)
                return MinMarginX;
            return Math.Abs(_tickSpaceX * SeriesCount);
        }
    }

    float RequiredTopMargin
    {
        get
        {
            // The four Required* properties follow the same rule. The side the depth grows toward
            // needs the full extent, and the opposite side needs only the minimum.
            if (_tickSpaceY < 0f)
                return MinMarginY;
            return Math.Abs(_tickSpaceY * SeriesCount);
        }
    }

    float RequiredBottomMargin
    {
        get
        {
            if (_tickSpaceY > 0f)
                return MinMarginY;
            return Math.Abs(_tickSpaceY * SeriesCount);
        }
    }

    AxisOptions Floor
    {
        get
        {
            return ParentChart.Floor;
        }
    }

    AxisOptions BackWall
    {
        get
        {
            return ParentChart.BackWall;
        }
    }

    AxisOptions SideWall
    {
        get
        {
            return ParentChart.SideWall;
        }
    }

    /// <summary>
    /// 标签是否位于右侧
    /// </summary>
    bool LabelsOnRight
    {
        get
        {
            // A view turned less than 180 degrees shows the series labels on the right. Margins,
            // tick direction and label shift all follow this flag.
            return EndIndex < 180;
        }
    }

    float _maxLabelWidth;
    bool _maxLabelWidthMeasured;
    /// <summary>
    /// 标签的最大宽度
    /// </summary>
    float MaxLabelWidth
    {
        get
        {
            // Every label is created just to be measured, so the result is cached after the first
            // call.
            if (!_maxLabelWidthMeasured)
            {
                _maxLabelWidth = MeasureMaxLabelWidth();
                _maxLabelWidthMeasured = true;
            }
            return _maxLabelWidth;
        }
    }

    bool AreLabelsVisible
    {
        get
        {
            // A negative StartIndex (RotationX) hides the series labels, and DrawTickMarks exits
            // on the same test.
            if (StartIndex < 0)
                return false;
            if (Axis == null)
                return false;
            if (Axis.IsTickLabelNone)
                return false;
            return !Axis.IsDeleted;
        }
    }

    int TickSkip
    {
        get
        {
            // The skip is derived from the vertical spacing per series, so a shallow step makes
            // labels be skipped when they would otherwise crowd together.
            return GeometryHelper.ComputeLabelSkip(_tickSpaceY, Axis.TextProperties, Context);
        }
    }
    #endregion

    internal CartesianAxis(ChartModel model, ChartStyle style, ChartContext context, RectangleF bounds, bool secondary) :
        base(model, style, context, bounds, secondary)
    {
        // Settings are normalized first because the margins and all later layout read RotationX
        // and RotationY through StartIndex and EndIndex.
        ChartLayout2.Normalize();
        EnsureMinimumMargins();
    }

    /// <summary>
    /// 绘制背景墙、侧面墙和底板
    /// </summary>
    public override void PlaceAxisLabels()
    {
        // These are the four front corners of the plot area: min/min, max/min, min/max and max/max
        // of the category and value scales.
        PointF p1 = MapPoint(CategoryAxis.Scale.Minimum, ValueAxis.Scale.Minimum);
        PointF p1a = MapPoint(CategoryAxis.Scale.Maximum, ValueAxis.Scale.Minimum);
        PointF p1b = MapPoint(CategoryAxis.Scale.Minimum, ValueAxis.Scale.Maximum);
        PointF p1c = MapPoint(CategoryAxis.Scale.Maximum, ValueAxis.Scale.Maximum);

        // The same corners pushed to the back plane by the full depth.
        PointF p3 = DepthTranslation.TransformPoint(p1);
        PointF p3a = DepthTranslation.TransformPoint(p1a);
        PointF p3b = DepthTranslation.TransformPoint(p1b);
        PointF p3c = DepthTranslation.TransformPoint(p1c);

        if (BackWall != null)
        {
            // The corners are passed in ring order (min/min, max/min, max/max, min/max) so the
            // quad does not cross itself. Each plane gets a different shade amount: back 100, side
            // 50, floor 75.
            FillSpec backPlane = FillPlane(p3, p3a, p3c, p3b, BackWall.ShapeProperties, BackWall.Style, true);
            backPlane.SetColor(PointMath.Shade(backPlane.Color, 100f));
        }

        if (SideWall != null)
        {
            // The side wall joins the category-minimum edge at the front to the same edge at the
            // back.
            FillSpec sidePlane = FillPlane(p1, p1b, p3b, p3, SideWall.ShapeProperties, SideWall.Style, true);
            sidePlane.SetColor(PointMath.Shade(sidePlane.Color, 50f));
        }

        // The floor lies along the line where the value axis crosses when the chart is horizontal.
        // Otherwise it lies along the line where the category axis crosses.
        PointF floorStart = IsHorizontal
            ? MapPoint(CategoryAxis.Scale.Minimum, ValueAxis.Scale.CrossesAt)
            : MapPoint(CategoryAxis.Scale.CrossesAt, ValueAxis.Scale.Minimum);
        PointF floorEnd = IsHorizontal
            ? MapPoint(CategoryAxis.Scale.Maximum, ValueAxis.Scale.CrossesAt)
            : MapPoint(CategoryAxis.Scale.CrossesAt, ValueAxis.Scale.Maximum);
        PointF floorStartBack = DepthTranslation.TransformPoint(floorStart);
        PointF floorEndBack = DepthTranslation.TransformPoint(floorEnd);

        if (Floor != null)
        {
            FillSpec floorPlane = FillPlane(floorStart, floorEnd, floorEndBack, floorStartBack, Floor.ShapeProperties, Floor.Style, true);
            floorPlane.SetColor(PointMath.Shade(floorPlane.Color, 75f));
        }
    }

    public override RectangleF GetBounds()
    {
        float left = 0, top = 0, width = 0, height = 0;
        // The plot rectangle grows by the depth extent. For example, MarginLeft 50 with spacing -5
        // over 4 series gives left 30 and a width of Width + 20.
        if (_tickSpaceX < 0f)
            left = MarginLeft + _tickSpaceX * SeriesCount;
        else
            left = MarginLeft;

        // Positive Y spacing draws the back plane above the front one, so the top edge moves up by
        // the full depth.
        if (_tickSpaceY > 0f)
            top = MarginTop - _tickSpaceY * SeriesCount;
        else
            top = MarginTop;

        width = Width + Math.Abs(_tickSpaceX) * SeriesCount;
        height = Height + Math.Abs(_tickSpaceY) * SeriesCount;

        return new RectangleF(left, top, width, height);
    }

    internal IPaint ComputeRotatedOffset(int index, int gapWidth)
    {
        // gapWidth / 100f keeps the fraction: gapWidth 150 gives 1 + 1.5 = 2.5. The first term
        // centres the item inside its depth slot and index * step moves it to slot index.
        float x = _tickSpaceX / (1 + gapWidth / 100f) * (gapWidth / 200f) + _tickSpaceX * index;
        float y = _tickSpaceY / (1 + gapWidth / 100f) * (gapWidth / 200f) + _tickSpaceY * index;
        // Worked case: spacing 10, gap 150, index 2 gives 10 / 2.5 * 0.75 + 20 = 23. Y is negated
        // so positive spacing moves up on screen.
        IPaint offset = new IPaint();
        offset.Translate(x, -y);
        return offset;
    }

    internal IPaint ComputeOffset(int gapWidth)
    {
        // Same divisor as ComputeRotatedOffset: gapWidth 0 leaves the full step, 100 halves it, 200
        // gives a third.
        float x = _tickSpaceX / (1 + gapWidth / 100f);
        float y = _tickSpaceY / (1 + gapWidth / 100f);
        IPaint offset = new IPaint();
        offset.Translate(x, -y);
        return offset;
    }

    protected override void ComputeAxisOffsets()
    {
        base.ComputeAxisOffsets();
        // The spacing must be computed before ExpandMarginsForDepth reads it.
        UpdateScale();
        ExpandMarginsForDepth();
    }

    protected override void MeasureTitleArea()
    {
        base.MeasureTitleArea();
        // Removes the widening added earlier with the old spacing, before UpdateScale changes that
        // spacing. Done after UpdateScale, it would take off the new amount instead. The vertical
        // depth margin is added only here.
        ShrinkMarginsForDepth();
        UpdateScale();
        ExpandMarginsForDepth();
        ExpandVerticalMargin();
    }

    protected override AxisLabel CreateCategoryAxisGroup()
    {
        AxisLabel label = base.CreateCategoryAxisGroup();
        // Bottom category labels are hidden when labels are turned off by a negative StartIndex.
        if (StartIndex < 0 && CategoryAxis.Position == AxisPosition.Bottom)
        {
            label.Hide();
        }
        if (CategoryAxis.Position == AxisPosition.Top)
        {
            // Top-positioned labels get a fresh transform carrying the depth shift, so they sit
            // along the back edge.
            label.Transform = new IPaint();
            label.Transform.Multiply(DepthTranslation);
        }
        return label;
    }

    protected override AxisLabel CreateValueAxisGroup()
    {
        AxisLabel label = base.CreateValueAxisGroup();
        // The value axis labels on the far side for the current turn are moved to the back plane:
        // the right side below 180 degrees, the left side from 180 on.
        if ((EndIndex < 180 && ValueAxis.Position == AxisPosition.Right)
            || (EndIndex >= 180 && ValueAxis.Position == AxisPosition.Left))
        {
            label.Transform = new IPaint();
            label.Transform.Multiply(DepthTranslation);
        }
        return label;
    }

    protected override void DrawAxisSegment(AxisBase axis, PointF start, PointF end, bool horizontal, bool major)
    {
        PlaneSeriesItem[] items = major ? axis.Scale.MajorTicks : axis.Scale.MinorTicks;
        SeriesData line = major ? axis.MajorGridlines : axis.MinorGridlines;

        foreach (PlaneSeriesItem item in items)
        {
            // Both coordinates take the tick value. Only X is used for a horizontal axis and only
            // Y otherwise; the other coordinate comes from start or end.
            PointF p2 = MapPoint(item.Value, item.Value);
            PointF front = horizontal ? new PointF(p2.X, start.Y) : new PointF(start.X, p2.Y);
            PointF frontEnd = horizontal ? new PointF(p2.X, end.Y) : new PointF(end.X, p2.Y);
            PointF back = DepthTranslation.TransformPoint(front);
            PointF backEnd = DepthTranslation.TransformPoint(frontEnd);

            // Once the view has turned to 180° or more on a reversed axis, the front edge is drawn in
            // place of the leading edge so the line stays on the visible wall.
            if (axis.IsReversedSide && EndIndex >= 180)
                DrawPolyline(new PointF[] { back, backEnd, frontEnd }, line, major);
            else
                DrawPolyline(new PointF[] { front, back, backEnd }, line, major);
        }
    }

    /// <summary>
    /// 绘制刻度标记及系列标签
    /// </summary>
    protected override void DrawTickMarks()
    {
        if (StartIndex < 0)
            return;
        if (Axis == null || Axis.IsDeleted)
            return;

        // The tick column starts on the front edge where the value axis crosses. It uses the end
        // of that edge nearer the label side.
        PointF start = MapPoint(CategoryAxis.Scale.Minimum, ValueAxis.Scale.CrossesAt);
        PointF end = MapPoint(CategoryAxis.Scale.Maximum, ValueAxis.Scale.CrossesAt);
        PointF leftPoint = start.X < end.X ? start : end;
        PointF rightPoint = start.X > end.X ? start : end;
        PointF origin = LabelsOnRight ? rightPoint : leftPoint;

        IPaint step = new IPaint();
        step.Translate(_tickSpaceX, -_tickSpaceY);
        PointF current = origin;

        // This makes SeriesCount + 1 passes, one per slot boundary. On the last pass the index is
        // Labels.Count, or -1 when reversed, so DrawSeriesLabel rejects it and only the closing
        // tick is drawn.
        for (int i = 0; i <= SeriesCount; i++)
        {
            TickMark tickMark = Axis.MajorTickMark;
            if (tickMark != TickMark.None)
            {
                float x1 = current.X, x2 = current.X;
                switch (tickMark)
                {
                    // Cross draws TickLength on both sides. Inside points toward the plot and
                    // Outside away from it, and both flip with LabelsOnRight.
                    case TickMark.Cross:
                        x1 += ValueAxis.TickLength;
                        x2 -= ValueAxis.TickLength;
                        break;
                    case TickMark.Inside:
                        x1 += LabelsOnRight ? -ValueAxis.TickLength : ValueAxis.TickLength;
                        break;
                    case TickMark.Outside:
                        x1 += LabelsOnRight ? ValueAxis.TickLength : -ValueAxis.TickLength;
                        break;
                }
                DrawTickLine(new PointF(x1, current.Y), new PointF(x2, current.Y), ValueAxis.ShapeProperties);
            }

            PointF previous = current;
            current = step.TransformPoint(current);

            // Only every TickSkip-th slot gets a label. The tick mark above is still drawn for
            // every boundary.
            if (i % TickSkip != 0)
                continue;

            // A MaxMin orientation labels slots in reverse order. With 4 labels, slot 0 shows
            // label 3.
            int index = Axis.Scaling.Orientation == Orientation.MaxMin
                ? SeriesGroup.Labels.Count - (i + 1)
                : i;
            DrawSeriesLabel(index, previous, current);
        }
    }

    /// <summary>
    /// 绘制深度方向的主要/次要网格线
    /// </summary>
    protected override void DrawGridlines()
    {
        if (Axis == null || Axis.IsDeleted)
            return;

        // Missing units default to one series per major line and half of the major unit per minor
        // line.
        double majorUnit = double.IsNaN(Axis.MajorUnit) ? 1d : Axis.MajorUnit;
        double minorUnit = double.IsNaN(Axis.MinorUnit) ? majorUnit / 2d : Axis.MinorUnit;

        // Minor lines are drawn first so major lines end up painted over them.
        if (Axis.MinorGridlines != null)
            DrawDepthGridlines(Axis.MinorGridlines, minorUnit, false);
        if (Axis.MajorGridlines != null)
            DrawDepthGridlines(Axis.MajorGridlines, majorUnit, true);

        base.DrawGridlines();
    }

    void DrawDepthGridlines(SeriesData line, double unit, bool major)
    {
        if (line == null)
            return;

        IPaint step = new IPaint();
        step.Translate(_tickSpaceX * (float)unit, -_tickSpaceY * (float)unit);

        PointF categoryStart = MapPoint(CategoryAxis.Scale.Minimum, ValueAxis.Scale.CrossesAt);
        PointF categoryEnd = MapPoint(CategoryAxis.Scale.Maximum, ValueAxis.Scale.CrossesAt);
        PointF valueStart = MapPoint(CategoryAxis.Scale.CrossesAt, ValueAxis.Scale.Minimum);
        PointF valueEnd = MapPoint(CategoryAxis.Scale.CrossesAt, ValueAxis.Scale.Maximum);

        // The count is truncated. For example, 4 series with unit 0.5 gives 8, so 9 lines are
        // drawn at depths 0, 0.5, … 4.
        int count = (int)(SeriesCount / unit);
        for (int i = 0; i <= count; i++)
        {
            // At each depth, one line runs along the category edge and one along the value edge.
            // All four points then step back by one unit.
            DrawGridLine(categoryStart, categoryEnd, line, major);
            DrawGridLine(valueStart, valueEnd, line, major);
            categoryStart = step.TransformPoint(categoryStart);
            categoryEnd = step.TransformPoint(categoryEnd);
            valueStart = step.TransformPoint(valueStart);
            valueEnd = step.TransformPoint(valueEnd);
        }
    }

    protected virtual void UpdateScale()
    {
        float size = IsHorizontal ? Width : Height;
        // Depth is sized relative to the space one category takes along the axis the categories
        // run on.
        float categorySize = size / SeriesGroup.CategoryCount;
        float depth = GeometryHelper.ComputeDepth(SeriesGroup, categorySize, ChartLayout2.RotationX);
        ApplyScale(depth);
    }

    protected void ApplyScale(float scale)
    {
        // For example, scale 20 with EndIndex 30 gives X spacing 10.
        _tickSpaceX = scale * (float)Math.Sin(MathHelper.ToRadians(EndIndex));
        _tickSpaceY = scale * (float)Math.Sin(MathHelper.ToRadians(StartIndex));
        // When the vertical step exceeds MaxDepthStep, both components are scaled by the same
        // positive ratio. This keeps the direction and sign. For example, Y 50 against a cap of
        // 37.5 gives a ratio of 0.75.
        if (Math.Abs(MaxDepthStep) < Math.Abs(_tickSpaceY))
        {
            float ratio = MaxDepthStep / Math.Abs(_tickSpaceY);
            _tickSpaceY *= ratio;
            _tickSpaceX *= ratio;
        }
    }

    void ExpandMarginsForDepth()
    {
        float labelWidth = AreLabelsVisible ? MaxLabelWidth : 0f;
        if (LabelsOnRight)
            MarginRight += labelWidth;
        else
            MarginLeft += labelWidth;

        // The whole depth extent goes on the side it recedes toward. For negative spacing,
        // subtracting the product adds its absolute value to MarginLeft.
        if (_tickSpaceX > 0f)
            MarginRight += _tickSpaceX * SeriesCount;
        else
            MarginLeft -= _tickSpaceX * SeriesCount;
    }

    void ShrinkMarginsForDepth()
    {
        float labelWidth = AreLabelsVisible ? MaxLabelWidth : 0f;
        if (LabelsOnRight)
            MarginRight -= labelWidth;
        else
            MarginLeft -= labelWidth;

        // This is the exact mirror of ExpandMarginsForDepth. It is correct only while the spacing
        // and label visibility match those used when the margins were expanded.
        if (_tickSpaceX > 0f)
            MarginRight -= _tickSpaceX * SeriesCount;
        else
            MarginLeft += _tickSpaceX * SeriesCount;
    }

    void ExpandVerticalMargin()
    {
        // Positive Y spacing places the depth above the front plane, so the extra space goes at
        // the top. Otherwise it goes at the bottom.
        if (_tickSpaceY > 0f)
            MarginTop += _tickSpaceY * SeriesCount;
        else
            MarginBottom -= _tickSpaceY * SeriesCount;
    }

    void EnsureMinimumMargins()
    {
        // Margins only grow here, raised to the amount the current spacing requires.
        MarginLeft = Math.Max(MarginLeft, RequiredLeftMargin);
        MarginRight = Math.Max(MarginRight, RequiredRightMargin);
        MarginTop = Math.Max(MarginTop, RequiredTopMargin);
        MarginBottom = Math.Max(MarginBottom, RequiredBottomMargin);
    }

    FillSpec FillPlane(PointF p0, PointF p1, PointF p2, PointF p3, SeriesData shapeProperties, StyleContext style, bool useWallFill)
    {
        // The plane is added to the canvas and also returned, so callers can re-shade its color
        // after the theme fill is applied.
        FillSpec plane = FillSpec.FromPolygon(new PointF[] { p0, p1, p2, p3 }, true);
        if (useWallFill)
            GeometryHelper.ApplyFill(plane, shapeProperties, style, (ThemeFill)Context.Theme.WallFill, 0);
        else
            GeometryHelper.ApplyFill(plane, shapeProperties, style, (ThemeFill)Context.Theme.DefaultFill, 0);
        Context.Canvas.Add((DrawingShape)plane);
        return plane;
    }

    void DrawSeriesLabel(int index, PointF start, PointF end)
    {
        if (!AreLabelsVisible)
            return;
        // This rejects the out-of-range index from the extra boundary pass in DrawTickMarks.
        if (index < 0 || index >= SeriesGroup.Labels.Count)
            return;

        LabelFormat2 label = CreateLabel((TickItem)SeriesGroup.Labels[index]);
        float shift;
        // On the right, the label starts LabelOffset past the tick. On the left, it is moved back
        // by its own width plus LabelOffset, so its right edge ends LabelOffset away.
        if (LabelsOnRight)
            shift = Axis.LabelOffset;
        else
            shift = -(label.Bounds.Width + Axis.LabelOffset);

        PointF position;
        // Date axes anchor the label at the slot's starting boundary. Other axes centre it between
        // the two boundaries.
        if (IsDateAxis)
            position = new PointF(start.X + shift, start.Y);
        else
            position = new PointF((start.X + end.X) / 2f + shift, (start.Y + end.Y) / 2f);

        IPaint transform = label.Shape.Transform;
        RectangleF bounds = label.Bounds;
        // Subtracting half the height centres the label vertically on the anchor point.
        transform.Translate(position.X, position.Y - bounds.Height / 2f);
        Context.Canvas.Add((DrawingShape)label.Shape);
    }

    float MeasureMaxLabelWidth()
    {
        float maxWidth = 0f;
        foreach (TickItem item in SeriesGroup.Labels)
        {
            LabelFormat2 label = CreateLabel(item);
            maxWidth = Math.Max(maxWidth, label.Bounds.Width);
        }
        // Returns 0 when the group has no labels.
        return maxWidth;
    }

    LabelFormat2 CreateLabel(TickItem item)
    {
        // The label text is parsed into a format and then built with the axis text properties and
        // the theme's minor and major fonts.
        LabelFormat format = GeometryHelper.ParseLabel(item.Text);
        return LabelFormat2.Create(format, Axis.TextProperties, Axis.ShapeProperties,
            Context.Theme.FontScheme.MinorFont, Context.Theme.FontScheme.MajorFont,
            Context.Locale, Context, (ThemeFill)Context.Theme.TextFill, false);
    }
}
