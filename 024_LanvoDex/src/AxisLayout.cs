/*
 * Lays out and draws the depth axis of a 3-D chart on top of the base cartesian plane. A
 * per-series depth vector (directionX, directionY) is derived from the bar width and the end and
 * elevation angles. Multiplied by the series count it becomes DepthStep, the translation from the
 * front face to the back face. The layout overrides grow and shrink the margins by that depth and
 * by the widest series label. Walls and floor are quadrilaterals that join front corners to their
 * translated back corners, and rendering steps the vector once per series to draw depth gridlines,
 * tick marks and labels.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/** Represents the depth axis of a three-dimensional chart.*/
internal class AxisLayout : CartesianChartPlane
{
    /// <summary>
    /// Translation from the front face to the back face. It is built only once, on the first read
    /// of DepthStep, and is not rebuilt when the direction changes later.
    /// </summary>
    private TransformMatrix2 depthStep;
    /// <summary>
    /// Depth offset of one series slot in plot units. Translations negate directionY, so a positive
    /// directionY moves points upward on the page.
    /// </summary>
    private float directionX;
    private float directionY;
    /// <summary>
    /// Width of the widest series label, cached by MaxLabelWidth together with the flag below.
    /// </summary>
    private float maxLabelWidth;
    private bool isMaxLabelWidthMeasured;

    /// <summary>
    /// After the base constructor runs, each margin is raised to at least the minimum that the
    /// current depth vector requires.
    /// </summary>
    internal AxisLayout(ChartHost2 host, ISourceWrapper source, ChartContext context, RectangleF bounds, bool isSwapped)
        : base(host, source, context, bounds, isSwapped)
    {
        bool isEnabled = ChartContext2.IsEnabled;
        EnsureMinimumMargins();
    }

    /** Builds the back wall, the side wall and the floor.*/
    public override void BuildRotatedPanels()
    {
        // Front-face corners come from the minimum and maximum of both axis scales. The back-face
        // corners below are the same points shifted by the full depth.
        PointF frontBottomLeft = MapToPlane(PrimaryAxis.GetScale().GetMinimum(), SecondaryAxis.GetScale().GetMinimum());
        PointF frontBottomRight = MapToPlane(PrimaryAxis.GetScale().GetMaximum(), SecondaryAxis.GetScale().GetMinimum());
        PointF frontTopLeft = MapToPlane(PrimaryAxis.GetScale().GetMinimum(), SecondaryAxis.GetScale().GetMaximum());
        PointF frontTopRight = MapToPlane(PrimaryAxis.GetScale().GetMaximum(), SecondaryAxis.GetScale().GetMaximum());
        PointF backBottomLeft = DepthStep.TransformPoint(frontBottomLeft);
        PointF backBottomRight = DepthStep.TransformPoint(frontBottomRight);
        PointF backTopLeft = DepthStep.TransformPoint(frontTopLeft);
        PointF backTopRight = DepthStep.TransformPoint(frontTopRight);

        if (BackWallSettings != null)
        {
            // The corners go bottom-left, bottom-right, top-right, top-left, so the four points
            // trace a closed outline without crossing. Null wall settings mean that no panel is
            // built.
            LineShape backWall = CreatePanel(backBottomLeft, backBottomRight, backTopRight, backTopLeft,
                    BackWallSettings.GetSession(), BackWallSettings.GetListener(), true);
            // The back wall passes its fill through WithDuration with 100, the side wall uses 50
            // and the floor uses 75.
            backWall.SetFill(ArcPresenter.WithDuration(backWall.GetFill(), 100f));
        }

        if (SideWallSettings != null)
        {
            // The side wall joins the front edge at the primary minimum to the matching back edge.
            LineShape sideWall = CreatePanel(frontBottomLeft, frontTopLeft, backTopLeft, backBottomLeft,
                    SideWallSettings.GetSession(), SideWallSettings.GetListener(), true);
            sideWall.SetFill(ArcPresenter.WithDuration(sideWall.GetFill(), 50f));
        }

        // The floor lies along the line where one axis crosses the other. When swapped it spans
        // the primary range at the secondary crossing; otherwise it spans the secondary range at
        // the primary crossing.
        PointF floorStart = IsSwapped
                ? MapToPlane(PrimaryAxis.GetScale().GetMinimum(), SecondaryAxis.GetScale().GetCrossesAt())
                : MapToPlane(PrimaryAxis.GetScale().GetCrossesAt(), SecondaryAxis.GetScale().GetMinimum());
        PointF floorEnd = IsSwapped
                ? MapToPlane(PrimaryAxis.GetScale().GetMaximum(), SecondaryAxis.GetScale().GetCrossesAt())
                : MapToPlane(PrimaryAxis.GetScale().GetCrossesAt(), SecondaryAxis.GetScale().GetMaximum());
        PointF backFloorStart = DepthStep.TransformPoint(floorStart);
        PointF backFloorEnd = DepthStep.TransformPoint(floorEnd);

        if (FloorSettings != null)
        {
            LineShape floor = CreatePanel(floorStart, floorEnd, backFloorEnd, backFloorStart,
                    FloorSettings.GetSession(), FloorSettings.GetListener(), true);
            floor.SetFill(ArcPresenter.WithDuration(floor.GetFill(), 75f));
        }
    }

    /** Gets the plot rectangle extended by the depth of the chart.*/
    public override RectangleF GetPlotArea()
    {
        // The back face sits on the side the vector points to, so a negative directionX moves the
        // left edge. Example: MarginLeft 50, directionX -4 and Left 3 give a left edge of 38 and a
        // width of InnerWidth()+12.
        float left = directionX < 0f ? MarginLeft + directionX * Left : MarginLeft;
        float top = directionY > 0f ? MarginTop - directionY * Left : MarginTop;
        float width = InnerWidth() + Math.Abs(directionX) * Left;
        float height = InnerHeight() + Math.Abs(directionY) * Left;
        return new RectangleF(left, top, width, height);
    }

    internal TransformMatrix2 CreateOffsetMatrix(int index, int gapPercent)
    {
        // Places series index at the start of its slot plus half the gap. Example: directionX 10
        // and gapPercent 150 give a slot of 10/2.5=4 and a half gap of 4*0.75=3, so index 2 gives
        // 3+20=23.
        float x = directionX / (1 + gapPercent / 100f) * (gapPercent / 200f) + directionX * index;
        float y = directionY / (1 + gapPercent / 100f) * (gapPercent / 200f) + directionY * index;
        TransformMatrix2 matrix = new TransformMatrix2();
        matrix.Translate(x, -y);
        return matrix;
    }

    internal TransformMatrix2 CreateScaleMatrix(int gapPercent)
    {
        // Translates by one slot depth with the gap removed, for example 10/(1+1.5)=4.
        float x = directionX / (1 + gapPercent / 100f);
        float y = directionY / (1 + gapPercent / 100f);
        TransformMatrix2 matrix = new TransformMatrix2();
        matrix.Translate(x, -y);
        return matrix;
    }

    protected override void LayoutLabelSpacing()
    {
        // Runs after the base layout so that Right() sees the updated inner size. ExpandMargins
        // then adds the label width and the depth extent.
        base.LayoutLabelSpacing();
        Right();
        ExpandMargins();
    }

    protected override void LayoutVerticalSpacing()
    {
        base.LayoutVerticalSpacing();
        // ShrinkMargins must run before Right() because it removes the amounts added earlier using
        // the old vector. Without it, the margins would grow on every pass.
        ShrinkMargins();
        Right();
        ExpandMargins();
        AdjustVerticalMargins();
    }

    protected override LayoutElement2 CreatePrimaryAxisView()
    {
        LayoutElement2 view = base.CreatePrimaryAxisView();
        // When the view is from below (negative elevation), a bottom primary axis draws nothing.
        if (GetElevationAngle() < 0 && PrimaryAxis.GetPosition() == AxisPosition.Bottom)
        {
            view.Clear();
        }

        if (PrimaryAxis.GetPosition() == AxisPosition.Top)
        {
            // A top axis gets a fresh transform and is then shifted by DepthStep, so it is drawn
            // on the back face.
            view.SetParentElement(new TransformMatrix2());
            view.Page().Multiply(DepthStep);
        }
        return view;
    }

    protected override LayoutElement2 CreateSecondaryAxisView()
    {
        LayoutElement2 view = base.CreateSecondaryAxisView();
        // A left secondary axis at end angles of 180 or more, or a right one below 180, is moved
        // to the back face.
        if ((GetEndAngle() >= 180 && SecondaryAxis.GetPosition() == AxisPosition.Left)
                || (GetEndAngle() < 180 && SecondaryAxis.GetPosition() == AxisPosition.Right))
        {
            view.SetParentElement(new TransformMatrix2());
            view.Page().Multiply(DepthStep);
        }
        return view;
    }

    /** Draws the gridlines of an axis across the walls of the chart.*/
    protected override void DrawAxisLine(ChartAxis axis, PointF start, PointF end, bool isHorizontal, bool isMajor)
    {
        // Chooses the major or minor ticks and gridlines together, so both come from the same
        // scale level.
        DataPoint[] ticks = isMajor ? axis.GetScale().GetMajorTicks() : axis.GetScale().GetMinorTicks();
        ChartLines lines = isMajor ? axis.GetMajorGridLines() : axis.GetMinorGridLines();

        for (int i = 0; i < ticks.Length; i++)
        {
            DataPoint tick = ticks[i];
            // The tick value is mapped on both axes. Only X is used for horizontal lines and only
            // Y otherwise.
            PointF position = MapToPlane(tick.GetPosition(), tick.GetPosition());
            PointF front = isHorizontal ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF frontEnd = isHorizontal ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            PointF back = DepthStep.TransformPoint(front);
            PointF backEnd = DepthStep.TransformPoint(frontEnd);

            // When the axis crosses at its maximum and the view is turned to 180 or more, the line runs
            // along the back wall and then forward to the far front. Otherwise it runs from the
            // front to the back and then across the back wall.
            if (axis.CrossesAtMaximum() && GetEndAngle() >= 180)
            {
                DrawPolyline(new PointF[] { back, backEnd, frontEnd }, lines, isMajor);
            }
            else
            {
                DrawPolyline(new PointF[] { front, back, backEnd }, lines, isMajor);
            }
        }
    }

    /** Draws tick marks and series labels of the depth axis.*/
    protected override void OnInitializing()
    {
        // Nothing is drawn when the view is from below, or when there is no depth axis or it is
        // deleted.
        if (GetElevationAngle() < 0)
        {
            return;
        }

        if (AxisModel == null || AxisModel.IsDeleted())
        {
            return;
        }

        PointF start = MapToPlane(PrimaryAxis.GetScale().GetMinimum(), SecondaryAxis.GetScale().GetCrossesAt());
        PointF end = MapToPlane(PrimaryAxis.GetScale().GetMaximum(), SecondaryAxis.GetScale().GetCrossesAt());
        // The axis starts at the rightmost end of the primary line when the end angle is under
        // 180, and at the leftmost end otherwise.
        PointF leftmost = start.X < end.X ? start : end;
        PointF rightmost = start.X > end.X ? start : end;
        PointF origin = IsEndAngleUnder180 ? rightmost : leftmost;

        TransformMatrix2 step = new TransformMatrix2();
        step.Translate(directionX, -directionY);
        PointF current = origin;

        // Runs Left+1 times, so there is one mark at the front and one after each series. For
        // example, 3 series give 4 marks.
        for (int index = 0; index <= Left; index++)
        {
            TickMark tickMark = AxisModel.GetMajorTickMark();
            if (tickMark != TickMark.None)
            {
                float tickStart = current.X;
                float tickEnd = current.X;
                // Cross extends to both sides. Inside and Outside extend to one side, and their
                // sign flips with the end angle. Any other mark value leaves tickStart equal to
                // tickEnd.
                switch (tickMark)
                {
                    case TickMark.Cross:
                        tickStart += SecondaryAxis.GetTickLength();
                        tickEnd -= SecondaryAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        tickStart += IsEndAngleUnder180 ? -SecondaryAxis.GetTickLength() : SecondaryAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        tickStart += IsEndAngleUnder180 ? SecondaryAxis.GetTickLength() : -SecondaryAxis.GetTickLength();
                        break;
                }
                DrawLine(new PointF(tickStart, current.Y), new PointF(tickEnd, current.Y), SecondaryAxis.GetLineFormat());
            }

            PointF previous = current;
            current = step.TransformPoint(current);

            // Only every TickStep-th series gets a label, placed between the point before the step
            // and the point after it.
            if (index % TickStep == 0)
            {
                // MaxMin orientation reverses the order: with 4 series, index 0 labels series 3.
                // The final index gives Left or -1, which DrawSeriesLabel rejects.
                int seriesIndex = AxisModel.GetScaling().GetOrientation() == AxisOrientation.MaxMin
                        ? ChartGroup.GetSeriesList().Count - (index + 1)
                        : index;
                DrawSeriesLabel(seriesIndex, previous, current);
            }
        }
    }

    /** Draws the depth gridlines, then the rest of the plane.*/
    protected override void OnRender()
    {
        if (AxisModel == null || AxisModel.IsDeleted())
        {
            return;
        }

        // A NaN major unit defaults to 1, and a NaN minor unit defaults to half the major unit.
        double majorUnit = double.IsNaN(AxisModel.GetMajorUnit()) ? 1d : AxisModel.GetMajorUnit();
        double minorUnit = double.IsNaN(AxisModel.GetMinorUnit()) ? majorUnit / 2d : AxisModel.GetMinorUnit();

        if (AxisModel.GetMinorGridLines() != null)
        {
            // Minor lines are drawn before major ones, and both before base.OnRender(), so later
            // drawing lies over them.
            DrawDepthGridLines(AxisModel.GetMinorGridLines(), minorUnit, false);
        }

        if (AxisModel.GetMajorGridLines() != null)
        {
            DrawDepthGridLines(AxisModel.GetMajorGridLines(), majorUnit, true);
        }

        base.OnRender();
    }

    private void DrawDepthGridLines(ChartLines lines, double unit, bool isMajor)
    {
        if (lines == null)
        {
            return;
        }

        TransformMatrix2 step = new TransformMatrix2();
        // One step moves unit series slots deeper.
        step.Translate(directionX * (float)unit, -directionY * (float)unit);
        PointF primaryStart = MapToPlane(PrimaryAxis.GetScale().GetMinimum(), SecondaryAxis.GetScale().GetCrossesAt());
        PointF primaryEnd = MapToPlane(PrimaryAxis.GetScale().GetMaximum(), SecondaryAxis.GetScale().GetCrossesAt());
        PointF secondaryStart = MapToPlane(PrimaryAxis.GetScale().GetCrossesAt(), SecondaryAxis.GetScale().GetMinimum());
        PointF secondaryEnd = MapToPlane(PrimaryAxis.GetScale().GetCrossesAt(), SecondaryAxis.GetScale().GetMaximum());
        // Truncates the count. Example: Left 4 and unit 1.5 give 2, so three depths are drawn: 0,
        // 1.5 and 3.
        int count = (int)(Left / unit);

        for (int i = 0; i <= count; i++)
        {
            DrawLineWithAxis(primaryStart, primaryEnd, lines, isMajor);
            DrawLineWithAxis(secondaryStart, secondaryEnd, lines, isMajor);
            primaryStart = step.TransformPoint(primaryStart);
            primaryEnd = step.TransformPoint(primaryEnd);
            secondaryStart = step.TransformPoint(secondaryStart);
            secondaryEnd = step.TransformPoint(secondaryEnd);
        }
    }

    /** Updates the depth vector from the size of the plot area.*/
    protected virtual void Right()
    {
        // The category extent is the inner width when swapped and the inner height otherwise.
        // Example: 300 split over 6 points gives a categorySize of 50, and the computed bar width
        // becomes the depth length.
        float size = IsSwapped ? InnerWidth() : InnerHeight();
        float categorySize = size / ChartGroup.GetMaxPointCount();
        float length = ChartFormatHelper.ComputeBarWidth(ChartGroup, categorySize, ChartContext2.MaxWidth);
        SetLengthVector(length);
    }

    protected void SetLengthVector(float length)
    {
        // Example: length 20 and an end angle of 30 give directionX 10. An elevation of 15 gives
        // directionY ≈ 5.18.
        directionX = length * (float)Math.Sin(MathUtil2.ToRadians(GetEndAngle()));
        directionY = length * (float)Math.Sin(MathUtil2.ToRadians(GetElevationAngle()));
        // Caps the vertical depth. Both components are scaled by the same factor, so the direction
        // is kept. Example: MaxDepthLength 30 and directionY 40 give a factor of 0.75.
        if (Math.Abs(MaxDepthLength) < Math.Abs(directionY))
        {
            float factor = MaxDepthLength / Math.Abs(directionY);
            directionY *= factor;
            directionX *= factor;
        }
    }

    private void ExpandMargins()
    {
        // The label column goes on the left for end angles of 180 or more and on the right
        // otherwise.
        float labelWidth = ShowLabels ? MaxLabelWidth : 0f;
        if (!IsEndAngleUnder180)
        {
            MarginLeft += labelWidth;
        }
        else
        {
            MarginRight += labelWidth;
        }

        // The full depth is added on the side the back face extends to. Subtracting a negative
        // directionX adds |directionX|*Left to the left margin, and zero adds nothing.
        if (directionX > 0f)
        {
            MarginRight += directionX * Left;
            return;
        }
        MarginLeft -= directionX * Left;
    }

    private void ShrinkMargins()
    {
        // Exact inverse of ExpandMargins for the same vector and label width. MaxLabelWidth is
        // cached, so the width matches.
        float labelWidth = ShowLabels ? MaxLabelWidth : 0f;
        if (!IsEndAngleUnder180)
        {
            MarginLeft -= labelWidth;
        }
        else
        {
            MarginRight -= labelWidth;
        }

        if (directionX > 0f)
        {
            MarginRight -= directionX * Left;
            return;
        }
        MarginLeft += directionX * Left;
    }

    private void AdjustVerticalMargins()
    {
        // Same idea vertically: a positive directionY raises the top margin, otherwise the bottom
        // margin grows by |directionY|*Left.
        if (directionY > 0f)
        {
            MarginTop += directionY * Left;
            return;
        }
        MarginBottom -= directionY * Left;
    }

    private void EnsureMinimumMargins()
    {
        // Each margin is kept at least as large as the depth or axis half-size that the
        // Minimum*Margin properties demand.
        MarginLeft = Math.Max(MarginLeft, MinimumLeftMargin);
        MarginRight = Math.Max(MarginRight, MinimumRightMargin);
        MarginTop = Math.Max(MarginTop, MinimumTopMargin);
        MarginBottom = Math.Max(MarginBottom, MinimumBottomMargin);
    }

    private LineShape CreatePanel(PointF first, PointF second, PointF third, PointF fourth, ChartLines lines, ChartPictureOptions fill, bool usePanelFill)
    {
        // The polygon is closed. usePanelFill picks the theme panel fill over the default fill.
        // The panel is added to the render root and returned so the caller can change its fill.
        LineShape panel = LineShape.CreatePolygon(new PointF[] { first, second, third, fourth }, true);
        if (usePanelFill)
        {
            ChartFormatHelper.RenderChartPart(panel, lines, fill, (FillStyle)ChartContext.GetTheme().GetPanelFill(), 0);
        }
        else
        {
            ChartFormatHelper.RenderChartPart(panel, lines, fill, (FillStyle)ChartContext.GetTheme().GetDefaultFill(), 0);
        }
        ChartContext.GetRenderRoot().Add3(panel);
        return panel;
    }

    private void DrawSeriesLabel(int seriesIndex, PointF start, PointF end)
    {
        // Does nothing if labels are hidden or the index is outside the series list, which covers
        // the extra final tick.
        if (!ShowLabels)
        {
            return;
        }

        if (seriesIndex < 0 || seriesIndex >= ChartGroup.GetSeriesList().Count)
        {
            return;
        }

        LabelLayout2 label = CreateSeriesLabel((ChartSeries)ChartGroup.GetSeriesList()[seriesIndex]);
        // Below 180 the label starts at the offset to the right of the point. Otherwise it is
        // shifted left by its own width, so its right edge sits at the offset.
        float offset = IsEndAngleUnder180
                ? AxisModel.GetLabelOffset()
                : -(label.Bounds().Width + AxisModel.GetLabelOffset());
        // With Bottom false, the label sits at the midpoint of the slot. Subclasses returning true
        // anchor it at the slot start.
        PointF position = Bottom
                ? new PointF(start.X + offset, start.Y)
                : new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);

        TransformMatrix2 transform = label.Group().Page();
        // Subtracting half the label height centres it vertically on the anchor.
        transform.Translate(position.X, position.Y - label.Bounds().Height / 2f);
        ChartContext.GetRenderRoot().Add3(label.Group());
    }

    private float MeasureMaxLabelWidth()
    {
        // Builds every series label only to measure it. With no series, the width is 0.
        float width = 0f;
        foreach (ChartSeries series in ChartGroup.GetSeriesList())
        {
            LabelLayout2 label = CreateSeriesLabel(series);
            width = Math.Max(width, label.Bounds().Width);
        }
        return width;
    }

    private LabelLayout2 CreateSeriesLabel(ChartSeries series)
    {
        ChartDataSource text = ChartFormatHelper.CreateStringCollection(series.GetName());
        return LabelLayout2.Create(text, AxisModel.GetTextProperties(), AxisModel.GetLineFormat(),
                ChartContext.GetTheme().GetTextStyle().GetFont(), ChartContext.GetTheme().GetTextStyle().GetColor(),
                ChartContext.GetScaleFactor(), ChartContext, (FillStyle)ChartContext.GetTheme().GetLabelFill(), false);
    }

    internal float DirectionX
    {
        get { return directionX; }
    }

    internal float DirectionY
    {
        get { return directionY; }
    }

    internal ChartAxis AxisModel
    {
        // Finds the axis whose id is stored in the group's AxIdZ property. It is looked up again
        // on each access.
        get { return Chart.GetAxes().FindById((int)ChartGroup.GetProperties().GetValue(DmlChartAttrs.AxIdZ)); }
    }

    private TransformMatrix2 DepthStep
    {
        get
        {
            // Built once, using the direction values current at the first read.
            if (TransformMatrix2.AreEqual(depthStep, null))
            {
                depthStep = new TransformMatrix2();
                depthStep.Translate(directionX * Left, -directionY * Left);
            }
            return depthStep;
        }
    }

    protected virtual int Left
    {
        get
        {
            // The series count when a depth axis exists, otherwise 1. It is the multiplier for the
            // full depth throughout.
            if (AxisModel != null)
            {
                return ChartGroup.GetSeriesList().Count;
            }
            return 1;
        }
    }

    protected virtual bool Bottom
    {
        // Overridable. The false here places series labels at slot midpoints.
        get { return false; }
    }

    protected virtual int GetElevationAngle()
    {
        return ChartContext2.Rotation;
    }

    protected virtual int GetEndAngle()
    {
        return ChartContext2.Angle;
    }

    protected LayoutLimits ChartContext2
    {
        get { return Chart.GetLayoutLimits(); }
    }

    private float MaxDepthLength
    {
        // Per-series cap, so that Left slots together take at most three quarters of the inner
        // height. Example: 200*0.75/5 = 30.
        get { return InnerHeight() * 3f / 4f / Left; }
    }

    private float MinimumLeftMargin
    {
        get
        {
            // Written as !(x > 0), so a directionX of zero takes the depth branch and yields 0.
            if (!(directionX > 0f))
            {
                return Math.Abs(directionX * Left);
            }
            return GetSecondaryHalfSize();
        }
    }

    private float MinimumRightMargin
    {
        get
        {
            if (!(directionX < 0f))
            {
                return Math.Abs(directionX * Left);
            }
            return GetSecondaryHalfSize();
        }
    }

    private float MinimumTopMargin
    {
        get
        {
            if (!(directionY < 0f))
            {
                return Math.Abs(directionY * Left);
            }
            return GetPrimaryHalfSize();
        }
    }

    private float MinimumBottomMargin
    {
        get
        {
            if (!(directionY > 0f))
            {
                return Math.Abs(directionY * Left);
            }
            return GetPrimaryHalfSize();
        }
    }

    private ServiceContext FloorSettings
    {
        // A null result means the floor is not built. The same holds for both walls below.
        get { return Chart.GetFloor(); }
    }

    private ServiceContext BackWallSettings
    {
        get { return Chart.GetBackWall(); }
    }

    private ServiceContext SideWallSettings
    {
        get { return Chart.GetSideWall(); }
    }

    private bool IsEndAngleUnder180
    {
        get { return GetEndAngle() < 180; }
    }

    private float MaxLabelWidth
    {
        get
        {
            // Measured once and then reused by both ExpandMargins and ShrinkMargins.
            if (!isMaxLabelWidthMeasured)
            {
                maxLabelWidth = MeasureMaxLabelWidth();
                isMaxLabelWidthMeasured = true;
            }
            return maxLabelWidth;
        }
    }

    private bool ShowLabels
    {
        get
        {
            // Labels show only for non-negative elevation, an existing axis, labels not hidden,
            // and an axis not deleted.
            if (GetElevationAngle() < 0)
            {
                return false;
            }

            if (AxisModel == null)
            {
                return false;
            }

            if (AxisModel.IsLabelsHidden())
            {
                return false;
            }
            return !AxisModel.IsDeleted();
        }
    }

    private int TickStep
    {
        // Recomputed from directionY and the axis text properties on each read, and used as the
        // label interval in OnInitializing.
        get { return ChartFormatHelper.ComputeVisibleTickCount(directionY, AxisModel.GetTextProperties(), ChartContext); }
    }
}
