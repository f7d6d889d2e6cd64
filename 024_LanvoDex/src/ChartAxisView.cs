using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents the depth (series) axis of a 3D cartesian chart
/// </summary>
internal partial class ChartAxisView : CartesianPlane
{
    #region Construction
    /// <summary>
    /// Construct a ChartAxisView instance
    /// </summary>
    /// <param name="frame">Frame the chart is drawn in</param>
    /// <param name="chartSpace">Chart this axis belongs to</param>
    /// <param name="context">Render context</param>
    /// <param name="bounds">The bounds of the plot</param>
    /// <param name="isHorizontal">True to indicate that the plot is horizontal</param>
    internal ChartAxisView(
        FrameInfo frame,
        ChartSpace chartSpace,
        RenderContext3 context,
        RectangleF bounds,
        bool isHorizontal)
        : base(frame, chartSpace, context, bounds, isHorizontal)
    {
        // The view settings are normalized before anything reads Rotation or Angle.
        Style.Normalize();
        EnsureMinimumMargins();
    }
    #endregion Construction

    #region Properties
    /// <summary>
    /// Horizontal offset of a single depth step
    /// </summary>
    internal float DeltaX
    {
        get { return deltaX; }
    }

    /// <summary>
    /// Vertical offset of a single depth step
    /// </summary>
    internal float DeltaY
    {
        get { return deltaY; }
    }

    /// <summary>
    /// The depth axis of the chart group
    /// </summary>
    internal ChartAxis Axis
    {
        get
        {
            return plotArea.Axes.GetById(
                (int)chartGroup.Attributes.GetValue(DmlChartAttrs.AxIdZ));
        }
    }

    /// <summary>
    /// Offset from the front plane to the back plane
    /// </summary>
    private TransformMatrix3 DepthOffset
    {
        get
        {
            if (depthOffset == null)
            {
                depthOffset = new TransformMatrix3();
                // The matrix is built on first access and keeps the deltaX and deltaY values of
                // that moment. It moves a front-plane point across all categories to the back
                // plane. Y is negated so that a positive deltaY moves the point up in screen
                // coordinates.
                depthOffset.Translate(deltaX * CategoryCount, -deltaY * CategoryCount);
            }
            return depthOffset;
        }
    }

    /// <summary>
    /// Number of categories along the depth axis
    /// </summary>
    protected virtual int CategoryCount
    {
        get
        {
            if (Axis != null)
            {
                // Each series takes one step along the depth. Without a depth axis, a single step
                // is used.
                return chartGroup.Series.Count;
            }
            return 1;
        }
    }

    /// <summary>
    /// True to indicate that the series are stacked
    /// </summary>
    protected virtual bool IsStacked
    {
        get { return false; }
    }

    /// <summary>
    /// Vertical rotation of the 3D view
    /// </summary>
    protected virtual int Rotation
    {
        get { return Style.RotationX; }
    }

    /// <summary>
    /// Horizontal rotation of the 3D view
    /// </summary>
    protected virtual int Angle
    {
        get { return Style.RotationY; }
    }

    /// <summary>
    /// 3D view settings of the chart
    /// </summary>
    protected View3DSettings Style
    {
        get { return plotArea.View3D; }
    }

    /// <summary>
    /// The largest allowed vertical depth step
    /// </summary>
    private float MaxDepthOffset
    {
        // This caps the total vertical depth at three quarters of the plot height. With PlotHeight
        // 200 and 4 categories, one step may be at most 200 * 3 / 4 / 4 = 37.5.
        get { return PlotHeight * 3f / 4f / CategoryCount; }
    }

    private float MinLeftMargin
    {
        get
        {
            if (!(deltaX > 0f))
            {
                return Math.Abs(deltaX * CategoryCount);
            }
            return DefaultHorizontalMargin;
        }
    }

    private float MinRightMargin
    {
        get
        {
            if (!(deltaX < 0f))
            {
                return Math.Abs(deltaX * CategoryCount);
            }
            return DefaultHorizontalMargin;
        }
    }

    private float MinTopMargin
    {
        get
        {
            if (!(deltaY < 0f))
            {
                return Math.Abs(deltaY * CategoryCount);
            }
            return DefaultVerticalMargin;
        }
    }

    private float MinBottomMargin
    {
        get
        {
            if (!(deltaY > 0f))
            {
                return Math.Abs(deltaY * CategoryCount);
            }
            return DefaultVerticalMargin;
        }
    }

    private WallSettings Floor
    {
        get { return plotArea.Floor; }
    }

    private WallSettings BackWall
    {
        get { return plotArea.BackWall; }
    }

    private WallSettings SideWall
    {
        get { return plotArea.SideWall; }
    }

    /// <summary>
    /// True when the series labels are placed on the right side
    /// </summary>
    private bool LabelsOnRight
    {
        // Below 180 degrees the sine of Angle is positive, so the depth runs to the right and the
        // labels go on that side.
        get { return Angle < 180; }
    }

    /// <summary>
    /// Width of the widest series label
    /// </summary>
    private float MaxLabelWidth
    {
        get
        {
            // The width is measured once from every series label and then reused.
            if (!isMaxLabelWidthMeasured)
            {
                maxLabelWidth = MeasureMaxLabelWidth();
                isMaxLabelWidthMeasured = true;
            }
            return maxLabelWidth;
        }
    }

    /// <summary>
    /// True to indicate that the series labels are shown
    /// </summary>
    private bool ShowLabels
    {
        get
        {
            // Labels are hidden whenever the view is rotated below zero.
            if (Rotation < 0)
            {
                return false;
            }
            if (Axis == null)
            {
                return false;
            }
            if (Axis.HasNoTickLabels)
            {
                return false;
            }
            return !Axis.IsDeleted;
        }
    }

    /// <summary>
    /// Interval between two drawn labels
    /// </summary>
    private int LabelInterval
    {
        get { return ChartGeometry.GetLabelInterval(deltaY, Axis.TextProperties, context); }
    }
    #endregion Properties

    #region Overrides
    /// <summary>
    /// Creates the back wall, the side wall and the floor
    /// </summary>
    public override void BuildLabelShapes()
    {
        PointF bottomLeft = ConvertToPoint(horizontalAxis.Scale.Minimum, verticalAxis.Scale.Minimum);
        PointF bottomRight = ConvertToPoint(horizontalAxis.Scale.Maximum, verticalAxis.Scale.Minimum);
        PointF topLeft = ConvertToPoint(horizontalAxis.Scale.Minimum, verticalAxis.Scale.Maximum);
        PointF topRight = ConvertToPoint(horizontalAxis.Scale.Maximum, verticalAxis.Scale.Maximum);
        PointF backBottomLeft = DepthOffset.TransformPoint(bottomLeft);
        PointF backBottomRight = DepthOffset.TransformPoint(bottomRight);
        PointF backTopLeft = DepthOffset.TransformPoint(topLeft);
        PointF backTopRight = DepthOffset.TransformPoint(topRight);

        if (BackWall != null)
        {
            PdfPath2 backWall = CreateWall(backBottomLeft, backBottomRight, backTopRight, backTopLeft,
                BackWall.Outline, BackWall.Fill, true);
            // The walls get different shade levels so that the back wall, floor and side wall can
            // be told apart.
            backWall.Brush = BarElementBuilder.Shade(backWall.Brush, 100f);
        }

        if (SideWall != null)
        {
            PdfPath2 sideWall = CreateWall(bottomLeft, topLeft, backTopLeft, backBottomLeft,
                SideWall.Outline, SideWall.Fill, true);
            sideWall.Brush = BarElementBuilder.Shade(sideWall.Brush, 50f);
        }

        // The floor lies along the crossing line of the category axis
        PointF floorStart = isHorizontal
            ? ConvertToPoint(horizontalAxis.Scale.Minimum, verticalAxis.Scale.CrossValue)
            : ConvertToPoint(horizontalAxis.Scale.CrossValue, verticalAxis.Scale.Minimum);
        PointF floorEnd = isHorizontal
            ? ConvertToPoint(horizontalAxis.Scale.Maximum, verticalAxis.Scale.CrossValue)
            : ConvertToPoint(horizontalAxis.Scale.CrossValue, verticalAxis.Scale.Maximum);
        PointF backFloorStart = DepthOffset.TransformPoint(floorStart);
        PointF backFloorEnd = DepthOffset.TransformPoint(floorEnd);

        if (Floor != null)
        {
            PdfPath2 floor = CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart,
                Floor.Outline, Floor.Fill, true);
            floor.Brush = BarElementBuilder.Shade(floor.Brush, 75f);
        }
    }

    /// <summary>
    /// Gets the bounds of the plot including its depth
    /// </summary>
    /// <returns>The bounds of the plot</returns>
    public override RectangleF GetBounds()
    {
        // When the depth runs left or up, the origin moves by the whole depth. With leftMargin 50,
        // deltaX -5 and 4 categories, x is 30 and the width grows by 20.
        float x = deltaX < 0f ? leftMargin + deltaX * CategoryCount : leftMargin;
        float y = deltaY > 0f ? topMargin - deltaY * CategoryCount : topMargin;
        float width = PlotWidth + Math.Abs(deltaX) * CategoryCount;
        float height = PlotHeight + Math.Abs(deltaY) * CategoryCount;
        return new RectangleF(x, y, width, height);
    }

    protected override void MeasureVerticalAxis()
    {
        base.MeasureVerticalAxis();
        LayoutAxisText();
        AddDepthMargins();
    }

    protected override void MeasureHorizontalAxis()
    {
        base.MeasureHorizontalAxis();
        // The depth and label margins added by the earlier measurement are taken off first. This
        // must run before LayoutAxisText changes deltaX, because the removal has to use the same
        // deltaX and label side that were used to add them. Without it the margins would be
        // counted twice.
        RemoveDepthMargins();
        LayoutAxisText();
        AddDepthMargins();
        AddVerticalDepthMargin();
    }

    protected override ShapeGroup2 CreateHorizontalTickMarks()
    {
        ShapeGroup2 group = base.CreateHorizontalTickMarks();

        // With a negative rotation, ticks on a bottom axis are removed.
        if (Rotation < 0 && horizontalAxis.Position == AxisPosition.Bottom)
        {
            group.Clear();
        }

        // Ticks on a top axis are drawn on the back plane.
        if (horizontalAxis.Position == AxisPosition.Top)
        {
            group.Transform = new TransformMatrix3();
            group.Transform.Multiply(DepthOffset);
        }
        return group;
    }

    protected override ShapeGroup2 CreateVerticalTickMarks()
    {
        ShapeGroup2 group = base.CreateVerticalTickMarks();

        // Tick marks on the side facing away from the viewer are moved onto the back plane, using
        // the full depth offset.
        bool moveToBack = Angle >= 180
            ? verticalAxis.Position == AxisPosition.Left
            : verticalAxis.Position == AxisPosition.Right;
        if (moveToBack)
        {
            group.Transform = new TransformMatrix3();
            group.Transform.Multiply(DepthOffset);
        }
        return group;
    }

    /// <summary>
    /// Draws the grid lines of an axis along the walls
    /// </summary>
    /// <param name="axis">Axis the grid lines belong to</param>
    /// <param name="start">Start point of the axis line</param>
    /// <param name="end">End point of the axis line</param>
    /// <param name="isHorizontal">True for a horizontal axis</param>
    /// <param name="isMajor">True for the major grid lines</param>
    protected override void DrawGridLineSeries(ChartAxis axis, PointF start, PointF end, bool isHorizontal, bool isMajor)
    {
        DataPoint2[] points = isMajor ? axis.Scale.MajorPoints : axis.Scale.MinorPoints;
        AxisGroup gridLines = isMajor ? axis.MajorGridlines : axis.MinorGridlines;

        foreach (DataPoint2 dataPoint in points)
        {
            // The same value is passed for both coordinates, and only the coordinate that matches
            // the axis direction is used.
            PointF point = ConvertToPoint(dataPoint.Value, dataPoint.Value);
            PointF lineStart = isHorizontal ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF lineEnd = isHorizontal ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            PointF backStart = DepthOffset.TransformPoint(lineStart);
            PointF backEnd = DepthOffset.TransformPoint(lineEnd);

            // When the view is turned to 180 degrees or more, a vertical axis line runs along the back
            // wall and then forward to the front end. Otherwise it runs from the front back and
            // then along the back wall.
            if (axis.IsVertical && Angle >= 180)
            {
                DrawGridPolyline(new PointF[] { backStart, backEnd, lineEnd }, gridLines, isMajor);
            }
            else
            {
                DrawGridPolyline(new PointF[] { lineStart, backStart, backEnd }, gridLines, isMajor);
            }
        }
    }

    /// <summary>
    /// Draws the tick marks and the labels of the depth axis
    /// </summary>
    protected override void DrawTicks()
    {
        // A negative rotation or a missing or deleted axis means no depth ticks or labels are
        // drawn.
        if (Rotation < 0 || Axis == null || Axis.IsDeleted)
        {
            return;
        }

        PointF minPoint = ConvertToPoint(horizontalAxis.Scale.Minimum, verticalAxis.Scale.CrossValue);
        PointF maxPoint = ConvertToPoint(horizontalAxis.Scale.Maximum, verticalAxis.Scale.CrossValue);
        PointF leftPoint = minPoint.X < maxPoint.X ? minPoint : maxPoint;
        PointF rightPoint = minPoint.X > maxPoint.X ? minPoint : maxPoint;
        PointF current = LabelsOnRight ? rightPoint : leftPoint;

        TransformMatrix3 step = new TransformMatrix3();
        step.Translate(deltaX, -deltaY);

        // The loop runs CategoryCount + 1 times so that a tick is drawn on every boundary between
        // series, including both ends. Each label sits in the slot between the previous and the
        // current point.
        for (int index = 0; index <= CategoryCount; index++)
        {
            if (Axis.MajorTickMark != TickMark.None)
            {
                float startX = current.X;
                float endX = current.X;
                switch (Axis.MajorTickMark)
                {
                    case TickMark.Cross:
                        startX += verticalAxis.TickLength;
                        endX -= verticalAxis.TickLength;
                        break;

                    case TickMark.Inside:
                        startX += LabelsOnRight ? -verticalAxis.TickLength : verticalAxis.TickLength;
                        break;

                    case TickMark.Outside:
                        startX += LabelsOnRight ? verticalAxis.TickLength : -verticalAxis.TickLength;
                        break;
                }
                DrawTickLine(new PointF(startX, current.Y), new PointF(endX, current.Y),
                    verticalAxis.ShapeProperties);
            }

            PointF previous = current;
            current = step.TransformPoint(current);

            if (index % LabelInterval == 0)
            {
                // With a MaxMin orientation the series order is reversed. With 3 series, index 0
                // labels series 2.
                int seriesIndex = Axis.Scaling.Orientation == AxisOrientation.MaxMin
                    ? chartGroup.Series.Count - (index + 1)
                    : index;
                DrawLabel(seriesIndex, previous, current);
            }
        }
    }

    /// <summary>
    /// Draws the depth grid lines and then the plane grid lines
    /// </summary>
    protected override void DrawGridLines()
    {
        if (Axis == null || Axis.IsDeleted)
        {
            return;
        }

        double majorUnit = double.IsNaN(Axis.MajorUnit) ? 1d : Axis.MajorUnit;
        // When no minor unit is set, it is half the major unit, or 0.5 when the major unit is also
        // unset.
        double minorUnit = double.IsNaN(Axis.MinorUnit) ? majorUnit / 2d : Axis.MinorUnit;

        if (Axis.MinorGridlines != null)
        {
            DrawDepthGridLines(Axis.MinorGridlines, minorUnit, false);
        }
        if (Axis.MajorGridlines != null)
        {
            DrawDepthGridLines(Axis.MajorGridlines, majorUnit, true);
        }
        base.DrawGridLines();
    }
    #endregion Overrides

    #region Non-overrides
    /// <summary>
    /// Gets the offset of a category including the gap
    /// </summary>
    /// <param name="index">Index of the category</param>
    /// <param name="gapDepth">Gap depth in percent</param>
    /// <returns>The offset transform</returns>
    internal TransformMatrix3 ComputeOffsetPoint(int index, int gapDepth)
    {
        float offsetX = deltaX / (1 + gapDepth / 100f) * (gapDepth / 200f) + deltaX * index;
        float offsetY = deltaY / (1 + gapDepth / 100f) * (gapDepth / 200f) + deltaY * index;
        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.Translate(offsetX, -offsetY);
        return matrix;
    }

    /// <summary>
    /// Gets the depth of a category without the gap
    /// </summary>
    /// <param name="gapDepth">Gap depth in percent</param>
    /// <returns>The depth transform</returns>
    internal TransformMatrix3 ComputePoint(int gapDepth)
    {
        float offsetX = deltaX / (1 + gapDepth / 100f);
        float offsetY = deltaY / (1 + gapDepth / 100f);
        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.Translate(offsetX, -offsetY);
        return matrix;
    }

    /// <summary>
    /// Calculates the depth of the plot from its size
    /// </summary>
    protected virtual void LayoutAxisText()
    {
        float length = isHorizontal ? PlotWidth : PlotHeight;
        // The ratio relates the plot length to the gap setting of the series, and the depth extent
        // is derived from it.
        float ratio = length / chartGroup.GetSeriesGap();
        float extent = ChartGeometry.GetDepthExtent(chartGroup, ratio, Style.DepthPercent);
        SetExtent(extent);
    }

    /// <summary>
    /// Sets the depth step from the view angles
    /// </summary>
    /// <param name="extent">Depth of a single step</param>
    protected void SetExtent(float extent)
    {
        // deltaX comes from the horizontal view angle and deltaY from the vertical rotation. With
        // an extent of 20 and an Angle of 30, deltaX is 20 * sin 30° = 10.
        deltaX = extent * (float)Math.Sin(MathUtil.ToRadians(Angle));
        deltaY = extent * (float)Math.Sin(MathUtil.ToRadians(Rotation));

        // Keep the depth within the plot height
        if (Math.Abs(MaxDepthOffset) < Math.Abs(deltaY))
        {
            // Scaling both steps by the same factor keeps the depth direction and caps the
            // vertical depth. With PlotHeight 200 and 4 categories the cap is 37.5; a deltaY of 50
            // gives a scale of 0.75, so deltaY becomes 37.5 and a deltaX of 20 becomes 15.
            float scale = MaxDepthOffset / Math.Abs(deltaY);
            deltaY *= scale;
            deltaX *= scale;
        }
    }

    private void AddDepthMargins()
    {
        float labelWidth = ShowLabels ? MaxLabelWidth : 0f;

        if (!LabelsOnRight)
        {
            leftMargin += labelWidth;
        }
        else
        {
            rightMargin += labelWidth;
        }

        if (deltaX > 0f)
        {
            rightMargin += deltaX * CategoryCount;
            return;
        }
        // deltaX is zero or negative here, so subtracting it widens the left margin by |deltaX| *
        // CategoryCount.
        leftMargin -= deltaX * CategoryCount;
    }

    private void RemoveDepthMargins()
    {
        float labelWidth = ShowLabels ? MaxLabelWidth : 0f;

        if (!LabelsOnRight)
        {
            leftMargin -= labelWidth;
        }
        else
        {
            rightMargin -= labelWidth;
        }

        if (deltaX > 0f)
        {
            rightMargin -= deltaX * CategoryCount;
            return;
        }
        leftMargin += deltaX * CategoryCount;
    }

    private void AddVerticalDepthMargin()
    {
        if (deltaY > 0f)
        {
            topMargin += deltaY * CategoryCount;
            return;
        }
        // deltaY is zero or negative here, so subtracting it widens the bottom margin.
        bottomMargin -= deltaY * CategoryCount;
    }

    private void EnsureMinimumMargins()
    {
        // These only widen the margins, so a larger margin that is already set is kept.
        leftMargin = Math.Max(leftMargin, MinLeftMargin);
        rightMargin = Math.Max(rightMargin, MinRightMargin);
        topMargin = Math.Max(topMargin, MinTopMargin);
        bottomMargin = Math.Max(bottomMargin, MinBottomMargin);
    }

    /// <summary>
    /// Creates a filled wall and adds it to the content
    /// </summary>
    private PdfPath2 CreateWall(
        PointF first, PointF second, PointF third, PointF fourth,
        AxisGroup outline, IBrushStyle fill, bool isWall)
    {
        PdfPath2 path = PdfPath2.FromPolygon(new PointF[] { first, second, third, fourth }, true);

        if (isWall)
        {
            ChartGeometry.ApplyStyle(path, outline, fill, (FillStyle)context.Settings.WallFillStyle, 0);
        }
        else
        {
            ChartGeometry.ApplyStyle(path, outline, fill, (FillStyle)context.Settings.DefaultFillStyle, 0);
        }

        // The wall is added to the content as soon as it is made, so that later elements are drawn
        // over it.
        context.Content.Add((ContentElement)path);
        return path;
    }

    /// <summary>
    /// Draws the grid lines across the depth of the plot
    /// </summary>
    private void DrawDepthGridLines(AxisGroup gridLines, double unit, bool isMajor)
    {
        if (gridLines == null)
        {
            return;
        }

        TransformMatrix3 step = new TransformMatrix3();
        step.Translate(deltaX * (float)unit, -deltaY * (float)unit);

        PointF horizontalStart = ConvertToPoint(horizontalAxis.Scale.Minimum, verticalAxis.Scale.CrossValue);
        PointF horizontalEnd = ConvertToPoint(horizontalAxis.Scale.Maximum, verticalAxis.Scale.CrossValue);
        PointF verticalStart = ConvertToPoint(horizontalAxis.Scale.CrossValue, verticalAxis.Scale.Minimum);
        PointF verticalEnd = ConvertToPoint(horizontalAxis.Scale.CrossValue, verticalAxis.Scale.Maximum);
        // The number of lines follows the unit. With 4 categories and a unit of 0.5, lineCount is
        // 8 and 9 lines are drawn, including the front plane.
        int lineCount = (int)(CategoryCount / unit);

        for (int lineIndex = 0; lineIndex <= lineCount; lineIndex++)
        {
            DrawGridLine(horizontalStart, horizontalEnd, gridLines, isMajor);
            DrawGridLine(verticalStart, verticalEnd, gridLines, isMajor);
            horizontalStart = step.TransformPoint(horizontalStart);
            horizontalEnd = step.TransformPoint(horizontalEnd);
            verticalStart = step.TransformPoint(verticalStart);
            verticalEnd = step.TransformPoint(verticalEnd);
        }
    }

    /// <summary>
    /// Draws the label of a series between two depth points
    /// </summary>
    /// <param name="index">Index of the series</param>
    /// <param name="start">Front point of the series</param>
    /// <param name="end">Back point of the series</param>
    private void DrawLabel(int index, PointF start, PointF end)
    {
        if (!ShowLabels)
        {
            return;
        }
        // Out-of-range indices are skipped, so reversed or extra slots draw no label.
        if (index < 0 || index >= chartGroup.Series.Count)
        {
            return;
        }

        PlacedShape label = CreateLabel((ChartSeries)chartGroup.Series[index]);
        // On the left the label is shifted by its full width, so its right edge ends LabelOffset
        // away from the tick point.
        float offset = LabelsOnRight
            ? Axis.LabelOffset
            : -(label.Bounds.Width + Axis.LabelOffset);

        // Stacked series are labelled at their front point, and other series at the middle of
        // their depth slot.
        PointF location = IsStacked
            ? new PointF(start.X + offset, start.Y)
            : new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);

        TransformMatrix3 transform = label.Content.Transform;
        // The label is raised by half its height so that it is centred vertically on the point.
        transform.Translate(location.X, location.Y - label.Bounds.Height / 2f);
        context.Content.Add((ContentElement)label.Content);
    }

    private float MeasureMaxLabelWidth()
    {
        float maxWidth = 0f;
        foreach (ChartSeries series in chartGroup.Series)
        {
            maxWidth = Math.Max(maxWidth, CreateLabel(series).Bounds.Width);
        }
        return maxWidth;
    }

    private PlacedShape CreateLabel(ChartSeries series)
    {
        Layout2 layout = ChartGeometry.CreateTextLayout(series.Title);
        return PlacedShape.Create(
            layout,
            Axis.TextProperties,
            Axis.ShapeProperties,
            context.Settings.TextStyle.Font,
            context.Settings.TextStyle.Brush,
            context.Scale,
            context,
            (FillStyle)context.Settings.TextFillStyle,
            false);
    }
    #endregion Non-overrides
}
