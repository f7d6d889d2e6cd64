/*
 * Lays out and draws the depth dimension of a 3-D cartesian plot, where each series takes one
 * depth step (a screen offset derived from the two view angles) and the whole stack spans the step
 * times the series count. The layout overrides compute the step from the plot size through
 * UpdateScale and SetLength, then widen the margins for the depth and for the series-name labels.
 * LayoutLabels takes back the margins it added earlier before recomputing, so the step and the
 * cached label width must match between an add and its remove. Drawing uses the cached total
 * translation from DepthOffset to project corners, gridlines and ticks onto the back plane, builds
 * the wall and floor polygons, and draws ticks, gridlines and series labels along the depth axis
 * that ParentAxis returns.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

internal class AxisRenderer : CartesianChartPlot
{
    /// <summary>
    /// Total depth translation, built on the first DepthOffset call from the steps at that time and
    /// reused afterwards.
    /// </summary>
    private IStrokeStyle depthOffset;
    /// <summary>
    /// Screen offset of one series step; positive X moves right and positive Y moves up, because
    /// every transform negates Y.
    /// </summary>
    private float depthStepX;
    private float depthStepY;
    /// <summary>
    /// Widest series-name label, measured once and then reused so that AddDepthMargins and
    /// RemoveDepthMargins add and subtract the same width.
    /// </summary>
    private float maxLabelWidth;
    private bool maxLabelWidthMeasured;

    internal AxisRenderer(ChartRenderGroup group, ChartRenderer parentRenderer, ChartDataSource format, System.Drawing.RectangleF display, bool isshow)
        : base(group, parentRenderer, format, display, isshow)
    {
        ChartSettings().Validate();
        // Each margin takes the larger of its current value and the depth-based requirement, so
        // this step can only grow the margins.
        ExpandMarginsForDepth();
    }

    public override void CreateAxisShapes()
    {
        // The front corners come from the minimum and maximum of each axis scale; the back corners
        // are the same points shifted by the full depth offset, one step per series.
        System.Drawing.PointF frontBottomLeft = base.ToPlotPoint(this.xAxis.Scale().Minimum(), this.yAxis.Scale().Minimum());
        System.Drawing.PointF frontBottomRight = base.ToPlotPoint(this.xAxis.Scale().Maximum(), this.yAxis.Scale().Minimum());
        System.Drawing.PointF frontTopLeft = base.ToPlotPoint(this.xAxis.Scale().Minimum(), this.yAxis.Scale().Maximum());
        System.Drawing.PointF frontTopRight = base.ToPlotPoint(this.xAxis.Scale().Maximum(), this.yAxis.Scale().Maximum());
        System.Drawing.PointF backBottomLeft = DepthOffset().TransformPoint(frontBottomLeft);
        System.Drawing.PointF backBottomRight = DepthOffset().TransformPoint(frontBottomRight);
        System.Drawing.PointF backTopLeft = DepthOffset().TransformPoint(frontTopLeft);
        System.Drawing.PointF backTopRight = DepthOffset().TransformPoint(frontTopRight);

        // Each face is optional; the back wall spans the four back corners, so it lies behind
        // every series.
        if (BackWall() != null)
        {
            ElementKey backWall = CreateWall(backBottomLeft, backBottomRight, backTopRight, backTopLeft, BackWall().Outline(), BackWall().Fill(), true);
            // The amount passed to Shade differs per face (100 here, 50 for the side wall, 75 for
            // the floor), so the three faces get different tones of their fill.
            backWall.SetFillColor(ColorUtil.Shade(backWall.FillColor(), 100f));
        }

        if (SideWall() != null)
        {
            // The side wall always joins the left front edge (X minimum) to its back copy,
            // whatever the rotation.
            ElementKey sideWall = CreateWall(frontBottomLeft, frontTopLeft, backTopLeft, backBottomLeft, SideWall().Outline(), SideWall().Fill(), true);
            sideWall.SetFillColor(ColorUtil.Shade(sideWall.FillColor(), 50f));
        }

        // When isHorizontal is true, the floor edge runs along the Y origin from X minimum to X
        // maximum; otherwise it runs along the X origin from Y minimum to Y maximum. Either edge
        // is then swept back by the depth offset.
        System.Drawing.PointF floorStart = this.isHorizontal
            ? base.ToPlotPoint(this.xAxis.Scale().Minimum(), this.yAxis.Scale().Origin())
            : base.ToPlotPoint(this.xAxis.Scale().Origin(), this.yAxis.Scale().Minimum());
        System.Drawing.PointF floorEnd = this.isHorizontal
            ? base.ToPlotPoint(this.xAxis.Scale().Maximum(), this.yAxis.Scale().Origin())
            : base.ToPlotPoint(this.xAxis.Scale().Origin(), this.yAxis.Scale().Maximum());
        System.Drawing.PointF floorBackStart = DepthOffset().TransformPoint(floorStart);
        System.Drawing.PointF floorBackEnd = DepthOffset().TransformPoint(floorEnd);

        if (Floor() != null)
        {
            ElementKey floor = CreateWall(floorStart, floorEnd, floorBackEnd, floorBackStart, Floor().Outline(), Floor().Fill(), true);
            floor.SetFillColor(ColorUtil.Shade(floor.FillColor(), 75f));
        }
    }

    public override System.Drawing.RectangleF GetBounds()
    {
        // The rectangle grows toward the side the depth runs to: with depthStepX = -10 and 3
        // series, left = marginLeft - 30 and width = PlotWidth + 30. A positive Y step raises the
        // top because depth moves upward.
        float left = this.depthStepX < 0f ? this.marginLeft + this.depthStepX * SeriesCount() : this.marginLeft;
        float top = this.depthStepY > 0f ? this.marginTop - this.depthStepY * SeriesCount() : this.marginTop;
        float width = PlotWidth() + Math.Abs(this.depthStepX) * SeriesCount();
        float height = PlotHeight() + Math.Abs(this.depthStepY) * SeriesCount();
        return new System.Drawing.RectangleF(left, top, width, height);
    }

    internal IStrokeStyle GetOffsetPoint(int seriesIndex, int gapDepth)
    {
        // gapDepth / 100f keeps the fraction, so the divisor is 1.5 for gapDepth 50 and 2.5 for 150.
        // With depthStepX = 20 and gapDepth = 150, x = 20 / 2.5 * 0.75 + 20 * seriesIndex = 6 + 20 *
        // seriesIndex.
        float x = this.depthStepX / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthStepX * seriesIndex;
        float y = this.depthStepY / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthStepY * seriesIndex;
        IStrokeStyle result = new IStrokeStyle();
        // Y is negated so that a positive depthStepY moves up the page, consistent with GetBounds
        // and the margin code.
        result.Translate(x, -y);
        return result;
    }

    internal IStrokeStyle GetLabelPoint(int gapDepth)
    {
        // Same divisor as GetOffsetPoint: gapDepth 0 gives one full depth step, 100 gives half a step.
        float x = this.depthStepX / (1 + gapDepth / 100f);
        float y = this.depthStepY / (1 + gapDepth / 100f);
        IStrokeStyle result = new IStrokeStyle();
        result.Translate(x, -y);
        return result;
    }

    protected override void ApplyLayoutMargins()
    {
        base.ApplyLayoutMargins();
        // The steps are recomputed from the plot size left by the base layout, then the depth
        // extent and the label width are reserved.
        UpdateScale();
        AddDepthMargins();
    }

    protected override void LayoutLabels()
    {
        base.LayoutLabels();
        // The old depth margins are taken off with the steps still in place; running UpdateScale
        // first would subtract a different amount and leave the margins off by the change.
        RemoveDepthMargins();
        UpdateScale();
        AddDepthMargins();
        // Only this path reserves vertical room for the depth; ApplyLayoutMargins adds the
        // horizontal part alone.
        AddVerticalDepthMargins();
    }

    protected override AxisTicks BuildXAxisTicks()
    {
        AxisTicks ticks = base.BuildXAxisTicks();
        // With a negative StartAngle, a bottom X axis has its ticks moved to the other side.
        if (StartAngle() < 0 && this.xAxis.Position() == AxisPosition.Bottom)
        {
            ticks.FlipSide();
        }
        // A top X axis lies on the back plane, so its ticks get a new transform equal to the depth
        // offset, which replaces any transform the base builder set.
        if (this.xAxis.Position() == AxisPosition.Top)
        {
            ticks.SetTransform(new IStrokeStyle());
            ticks.Transform().Multiply(DepthOffset());
        }
        return ticks;
    }

    protected override AxisTicks BuildYAxisTicks()
    {
        AxisTicks ticks = base.BuildYAxisTicks();
        // A Y axis on the left when EndAngle is at least 180, or on the right when it is below
        // 180, is drawn on the back plane.
        bool onLeft = EndAngle() >= 180 && this.yAxis.Position() == AxisPosition.Left;
        bool onRight = EndAngle() < 180 && this.yAxis.Position() == AxisPosition.Right;
        if (onLeft || onRight)
        {
            ticks.SetTransform(new IStrokeStyle());
            ticks.Transform().Multiply(DepthOffset());
        }
        return ticks;
    }

    protected override void DrawAxisSegment(AxisModel axis, System.Drawing.PointF start, System.Drawing.PointF end, bool isVertical, bool isMajor)
    {
        DataSeries[] ticks = isMajor ? axis.Scale().MajorTicks() : axis.Scale().MinorTicks();
        AxisSeries format = isMajor ? axis.MajorGridlines() : axis.MinorGridlines();
        for (int index = 0; index < ticks.Length; index++)
        {
            DataSeries tick = ticks[index];
            // The tick value is passed for both coordinates; only the matching component is kept
            // below, X for vertical lines and Y for horizontal ones.
            System.Drawing.PointF location = base.ToPlotPoint(tick.Value(), tick.Value());
            System.Drawing.PointF frontStart = isVertical
                ? new System.Drawing.PointF(location.X, start.Y)
                : new System.Drawing.PointF(start.X, location.Y);
            System.Drawing.PointF frontEnd = isVertical
                ? new System.Drawing.PointF(location.X, end.Y)
                : new System.Drawing.PointF(end.X, location.Y);
            System.Drawing.PointF backStart = DepthOffset().TransformPoint(frontStart);
            System.Drawing.PointF backEnd = DepthOffset().TransformPoint(frontEnd);
            // When the axis crosses at maximum and the view is turned to 180 degrees or more, the
            // gridline runs along the back wall and returns to the front; otherwise it starts at
            // the front edge and runs across the back.
            if (axis.CrossesAtMaximum() && EndAngle() >= 180)
            {
                DrawPolyline(new System.Drawing.PointF[] { backStart, backEnd, frontEnd }, format, isMajor);
            }
            else
            {
                DrawPolyline(new System.Drawing.PointF[] { frontStart, backStart, backEnd }, format, isMajor);
            }
        }
    }

    protected override void DrawTicks()
    {
        // Depth ticks and series labels are not drawn when StartAngle is negative.
        if (StartAngle() < 0)
        {
            return;
        }
        if (ParentAxis() == null || ParentAxis().IsDeleted())
        {
            return;
        }

        // The walk starts on the X axis line at the Y origin, at its right end in a right-side
        // view and at its left end otherwise; comparing X values handles a reversed axis.
        System.Drawing.PointF axisStart = base.ToPlotPoint(this.xAxis.Scale().Minimum(), this.yAxis.Scale().Origin());
        System.Drawing.PointF axisEnd = base.ToPlotPoint(this.xAxis.Scale().Maximum(), this.yAxis.Scale().Origin());
        System.Drawing.PointF leftPoint = axisStart.X < axisEnd.X ? axisStart : axisEnd;
        System.Drawing.PointF rightPoint = axisStart.X > axisEnd.X ? axisStart : axisEnd;
        System.Drawing.PointF point = IsRightSideView() ? rightPoint : leftPoint;

        IStrokeStyle step = new IStrokeStyle();
        // One step per iteration, in the same direction as the depth offset.
        step.Translate(this.depthStepX, -this.depthStepY);

        // The loop runs SeriesCount + 1 times because it marks every boundary between series, both
        // ends included; with 3 series it draws 4 ticks.
        for (int index = 0; index <= SeriesCount(); index++)
        {
            if (ParentAxis().MajorTickMark() != TickMark.None)
            {
                float startX = point.X;
                float endX = point.X;
                switch (ParentAxis().MajorTickMark())
                {
                    // Cross reaches tick length on both sides of the point; Inside and Outside
                    // reach one side only, chosen by view side so that Inside points toward the
                    // plot.
                    case TickMark.Cross:
                        startX += this.yAxis.TickLength();
                        endX -= this.yAxis.TickLength();
                        break;
                    case TickMark.Inside:
                        startX += IsRightSideView() ? -this.yAxis.TickLength() : this.yAxis.TickLength();
                        break;
                    case TickMark.Outside:
                        startX += IsRightSideView() ? this.yAxis.TickLength() : -this.yAxis.TickLength();
                        break;
                }
                DrawLine(new System.Drawing.PointF(startX, point.Y), new System.Drawing.PointF(endX, point.Y), this.yAxis.ShapeProperties());
            }

            System.Drawing.PointF previous = point;
            point = step.TransformPoint(point);

            // Each label sits in the slot between the previous point and the new one. The final
            // pass gives an index out of range (SeriesCount, or -1 when reversed), which
            // DrawSeriesLabel ignores.
            if (index % LabelInterval() == 0)
            {
                // For MaxMin orientation the order is reversed: with 4 series, slot 0 shows series
                // 3.
                int seriesIndex = ParentAxis().Scaling().Orientation() == AxisOrientation.MaxMin
                    ? this.dataSource.Series().Count - (index + 1)
                    : index;
                DrawSeriesLabel(seriesIndex, previous, point);
            }
        }
    }

    protected override void DrawAxisLabels()
    {
        if (ParentAxis() == null)
        {
            return;
        }
        if (ParentAxis().IsDeleted())
        {
            return;
        }

        // A NaN major unit defaults to 1, and a NaN minor unit defaults to half the major unit
        // (0.5 with the defaults).
        double majorUnit = double.IsNaN(ParentAxis().MajorUnit()) ? 1d : ParentAxis().MajorUnit();
        double minorUnit = double.IsNaN(ParentAxis().MinorUnit()) ? majorUnit / 2d : ParentAxis().MinorUnit();

        // Minor gridlines are drawn before major ones, so major lines are drawn over minor ones
        // where they meet, and both before the base labels.
        if (ParentAxis().MinorGridlines() != null)
        {
            DrawDepthGridlines(ParentAxis().MinorGridlines(), minorUnit, false);
        }
        if (ParentAxis().MajorGridlines() != null)
        {
            DrawDepthGridlines(ParentAxis().MajorGridlines(), majorUnit, true);
        }
        base.DrawAxisLabels();
    }

    private void DrawDepthGridlines(AxisSeries format, double unit, bool isMajor)
    {
        if (format == null)
        {
            return;
        }

        IStrokeStyle step = new IStrokeStyle();
        // One gridline step covers unit series steps, so a unit of 0.5 draws a line every half
        // step.
        step.Translate(this.depthStepX * (float)unit, -this.depthStepY * (float)unit);
        System.Drawing.PointF horizontalStart = base.ToPlotPoint(this.xAxis.Scale().Minimum(), this.yAxis.Scale().Origin());
        System.Drawing.PointF horizontalEnd = base.ToPlotPoint(this.xAxis.Scale().Maximum(), this.yAxis.Scale().Origin());
        System.Drawing.PointF verticalStart = base.ToPlotPoint(this.xAxis.Scale().Origin(), this.yAxis.Scale().Minimum());
        System.Drawing.PointF verticalEnd = base.ToPlotPoint(this.xAxis.Scale().Origin(), this.yAxis.Scale().Maximum());
        // The count truncates: 3 series with unit 0.5 gives 6, and the inclusive loop below draws
        // 7 positions from the front to the full depth.
        int count = (int)(SeriesCount() / unit);

        for (int index = 0; index <= count; index++)
        {
            // At each position it draws one line along the X axis at the Y origin and one along
            // the Y axis at the X origin, then shifts all four endpoints back by one step.
            DrawGridline(horizontalStart, horizontalEnd, format, isMajor);
            DrawGridline(verticalStart, verticalEnd, format, isMajor);
            horizontalStart = step.TransformPoint(horizontalStart);
            horizontalEnd = step.TransformPoint(horizontalEnd);
            verticalStart = step.TransformPoint(verticalStart);
            verticalEnd = step.TransformPoint(verticalEnd);
        }
    }

    protected virtual void UpdateScale()
    {
        // The category direction is the plot width for a horizontal plot and the height otherwise.
        float length = this.isHorizontal ? PlotWidth() : PlotHeight();
        // A ClusterCount of zero is treated as one so the cluster length stays finite.
        float clusterLength = length / Math.Max(1, this.dataSource.ClusterCount());
        // The depth for one step comes from the cluster length and the depth percent of the view
        // settings.
        float depth = ChartMath.ComputeDepth(this.dataSource, clusterLength, ChartSettings().DepthPercent());
        SetLength(depth);
    }

    protected void SetLength(float length)
    {
        // EndAngle drives the horizontal step and StartAngle the vertical one, each as length
        // times the sine of that angle.
        this.depthStepX = length * (float)Math.Sin(GeometryUtil2.ToRadians(EndAngle()));
        this.depthStepY = length * (float)Math.Sin(GeometryUtil2.ToRadians(StartAngle()));
        // Both steps are scaled by the same factor, which keeps their ratio. With length 40 and
        // StartAngle 30, depthStepY is 20; a plot height of 60 and 3 series give a limit of 15, so
        // both steps are multiplied by 0.75.
        if (Math.Abs(MaxDepthStep()) < Math.Abs(this.depthStepY))
        {
            float scale = MaxDepthStep() / Math.Abs(this.depthStepY);
            this.depthStepY *= scale;
            this.depthStepX *= scale;
        }
    }

    private void AddDepthMargins()
    {
        // The label column is reserved on the side where DrawSeriesLabel places names: right in a
        // right-side view, left otherwise.
        float labelWidth = ShowsDepthLabels() ? MaxLabelWidth() : 0f;
        if (IsRightSideView())
        {
            this.marginRight += labelWidth;
        }
        else
        {
            this.marginLeft += labelWidth;
        }

        // The full depth extent goes on the side the steps run toward; in the else branch
        // depthStepX is zero or negative, so subtracting it widens the left margin.
        if (this.depthStepX > 0f)
        {
            this.marginRight += this.depthStepX * SeriesCount();
        }
        else
        {
            this.marginLeft -= this.depthStepX * SeriesCount();
        }
    }

    private void RemoveDepthMargins()
    {
        // This mirrors AddDepthMargins term for term and relies on the same steps and the cached
        // label width to undo it exactly.
        float labelWidth = ShowsDepthLabels() ? MaxLabelWidth() : 0f;
        if (IsRightSideView())
        {
            this.marginRight -= labelWidth;
        }
        else
        {
            this.marginLeft -= labelWidth;
        }

        if (this.depthStepX > 0f)
        {
            this.marginRight -= this.depthStepX * SeriesCount();
        }
        else
        {
            this.marginLeft += this.depthStepX * SeriesCount();
        }
    }

    private void AddVerticalDepthMargins()
    {
        // A positive Y step runs upward, so the top margin grows; otherwise the bottom margin
        // grows by the absolute extent.
        if (this.depthStepY > 0f)
        {
            this.marginTop += this.depthStepY * SeriesCount();
            return;
        }
        this.marginBottom -= this.depthStepY * SeriesCount();
    }

    private void ExpandMarginsForDepth()
    {
        this.marginLeft = Math.Max(this.marginLeft, RequiredLeftMargin());
        this.marginRight = Math.Max(this.marginRight, RequiredRightMargin());
        this.marginTop = Math.Max(this.marginTop, RequiredTopMargin());
        this.marginBottom = Math.Max(this.marginBottom, RequiredBottomMargin());
    }

    private ElementKey CreateWall(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.PointF point3, System.Drawing.PointF point4, AxisSeries outline, FillFormat fill, bool shaded)
    {
        ElementKey wall = ElementKey.CreatePolygon(new System.Drawing.PointF[] { point1, point2, point3, point4 }, true);
        // Every call in this class passes true, so walls take the theme's shaded style.
        if (shaded)
        {
            ChartMath.ApplyShapeFormat(wall, outline, fill, (ShapeStyle)this.renderContext.Theme().ShadedShapeStyle(), 0);
        }
        else
        {
            ChartMath.ApplyShapeFormat(wall, outline, fill, (ShapeStyle)this.renderContext.Theme().FlatShapeStyle(), 0);
        }
        // The wall is added to the render context and also returned so the caller can adjust its
        // fill color.
        this.renderContext.Shapes().Add((DrawingElement)wall);
        return wall;
    }

    private void DrawSeriesLabel(int index, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        if (!ShowsDepthLabels())
        {
            return;
        }
        if (index < 0 || index >= this.dataSource.Series().Count)
        {
            return;
        }

        TextLabel label = CreateSeriesLabel((ChartSeries)this.dataSource.Series()[index]);
        // In a right-side view the label starts LabelOffset to the right of the point; otherwise
        // it is moved left by its own width plus the offset, so its right edge sits LabelOffset
        // from the point.
        float offset = IsRightSideView()
            ? ParentAxis().LabelOffset()
            : -(label.Bounds().Width + ParentAxis().LabelOffset());
        // Stacked charts anchor the label at the slot start; other charts use the midpoint of the
        // slot.
        System.Drawing.PointF location = IsStacked()
            ? new System.Drawing.PointF(start.X + offset, start.Y)
            : new System.Drawing.PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);

        IStrokeStyle transform = label.Element().Transform();
        // Half the label height is subtracted so the text is centered vertically on the anchor
        // point.
        transform.Translate(location.X, location.Y - label.Bounds().Height / 2f);
        this.renderContext.Shapes().Add((DrawingElement)label.Element());
    }

    private float MeasureMaxLabelWidth()
    {
        float width = 0f;
        // Each series name is built as a full label only to read its width; with no series the
        // result is 0.
        foreach (ChartSeries series in this.dataSource.Series())
        {
            TextLabel label = CreateSeriesLabel(series);
            width = Math.Max(width, label.Bounds().Width);
        }
        return width;
    }

    private TextLabel CreateSeriesLabel(ChartSeries series)
    {
        RichText text = ChartMath.ToRichText(series.Name());
        return TextLabel.Create(
            text,
            ParentAxis().TextProperties(),
            ParentAxis().ShapeProperties(),
            this.renderContext.Theme().FontScheme().MinorFont(),
            this.renderContext.Theme().FontScheme().MajorFont(),
            this.renderContext.Locale(),
            this.renderContext,
            (ShapeStyle)this.renderContext.Theme().LabelStyle(),
            false);
    }

    internal float OffsetX()
    {
        return this.depthStepX;
    }

    internal float OffsetY()
    {
        return this.depthStepY;
    }

    internal AxisModel ParentAxis()
    {
        // The depth axis is looked up by the id stored in the AxIdZ attribute, and the lookup runs
        // again on each call.
        return this.plotArea.Axes().FindById((int)this.dataSource.Attributes().GetValue(DmlChartAttrs.AxIdZ));
    }

    private IStrokeStyle DepthOffset()
    {
        // The translation is the full depth: step times series count in X, and the negated step
        // times series count in Y.
        if (IStrokeStyle.AreEqual(this.depthOffset, null))
        {
            this.depthOffset = new IStrokeStyle();
            this.depthOffset.Translate(this.depthStepX * SeriesCount(), -this.depthStepY * SeriesCount());
        }
        return this.depthOffset;
    }

    protected virtual int SeriesCount()
    {
        // Without a depth axis the depth is treated as a single series.
        if (ParentAxis() != null)
        {
            return this.dataSource.Series().Count;
        }
        return 1;
    }

    protected virtual bool IsStacked()
    {
        // Overriding types return true to anchor series labels at the start of each slot.
        return false;
    }

    protected virtual int StartAngle()
    {
        return ChartSettings().RotationX();
    }

    protected virtual int EndAngle()
    {
        return ChartSettings().RotationY();
    }

    protected View3D ChartSettings()
    {
        return this.plotArea.View3D();
    }

    private float MaxDepthStep()
    {
        // Three quarters of the plot height is shared among the series; a height of 200 with 5
        // series caps each step at 30.
        return PlotHeight() * 3f / 4f / SeriesCount();
    }

    private float RequiredLeftMargin()
    {
        // The side the depth runs away from needs only the default margin; the other side needs
        // the full absolute depth extent.
        if (this.depthStepX > 0f)
        {
            return DefaultHorizontalMargin();
        }
        return Math.Abs(this.depthStepX * SeriesCount());
    }

    private float RequiredRightMargin()
    {
        if (this.depthStepX < 0f)
        {
            return DefaultHorizontalMargin();
        }
        return Math.Abs(this.depthStepX * SeriesCount());
    }

    private float RequiredTopMargin()
    {
        if (this.depthStepY < 0f)
        {
            return DefaultVerticalMargin();
        }
        return Math.Abs(this.depthStepY * SeriesCount());
    }

    private float RequiredBottomMargin()
    {
        if (this.depthStepY > 0f)
        {
            return DefaultVerticalMargin();
        }
        return Math.Abs(this.depthStepY * SeriesCount());
    }

    private WallFormat Floor()
    {
        return this.plotArea.Floor();
    }

    private WallFormat BackWall()
    {
        return this.plotArea.BackWall();
    }

    private WallFormat SideWall()
    {
        return this.plotArea.SideWall();
    }

    private bool IsRightSideView()
    {
        // Angles below 180 are treated as a view from the right, which decides the label side, the
        // tick direction and the start point of the tick walk.
        return EndAngle() < 180;
    }

    private float MaxLabelWidth()
    {
        // The flag, not a zero width, marks the measurement as done, so a measured width of 0 is
        // not recomputed.
        if (!this.maxLabelWidthMeasured)
        {
            this.maxLabelWidth = MeasureMaxLabelWidth();
            this.maxLabelWidthMeasured = true;
        }
        return this.maxLabelWidth;
    }

    private bool ShowsDepthLabels()
    {
        // Labels are shown only when StartAngle is not negative and the depth axis exists, has
        // visible tick labels and is not deleted.
        if (StartAngle() < 0)
        {
            return false;
        }
        if (ParentAxis() == null)
        {
            return false;
        }
        if (ParentAxis().TickLabelsHidden())
        {
            return false;
        }
        return !ParentAxis().IsDeleted();
    }

    private int LabelInterval()
    {
        // The interval depends on the vertical step and the axis text properties; DrawTicks labels
        // every slot whose index is a multiple of it.
        return ChartMath.ComputeLabelInterval(this.depthStepY, ParentAxis().TextProperties(), this.renderContext);
    }
}
