/*
 * Draws the three-dimensional depth layer of a category/value chart. It derives a per-series depth
 * step (depthX, depthY) from the view rotation and plot size, widens the plot margins to make room
 * for that depth, and then draws the walls, the floor, the depth-axis ticks and labels, and grid
 * lines pushed back into depth. Measure computes the depth and then adds margins. Remeasure first
 * removes the margins added with the old depth, recomputes the depth and adds the margins again,
 * plus a vertical one. DepthShift and DepthLabelWidth are computed once, on first read, and reused
 * after that. Screen translations negate depthY, so a positive depthY moves points upward.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Extends Caxis with depth handling. All the depth geometry is expressed through depthX and depthY
/// multiplied by the number of depth slots (DepthCount).
/// </summary>
internal class ChartAxisRenderer : Caxis
{
    internal ChartAxisRenderer(ChartModel chartRenderer, ChartHost chart, AxisOptions axis, RectangleF mapping, bool isClip) : base(chartRenderer, chart, axis, mapping, isClip)
    {
        // The view is prepared before the margins are raised to their depth minimums, because
        // EnsureDepthMargins reads the rotation through IsFrontSide-independent depth properties.
        this.View.Prepare();
        this.EnsureDepthMargins();
    }

    public override void DrawWalls()
    {
        // The four front corners span the full category range at the value minimum and maximum.
        // Each corner is then shifted by the full depth to get the matching back corner.
        PointF start = this.ToPoint(this.categoryAxis.GetScale().GetMinimum(), this.valueAxis.GetScale().GetMinimum());
        PointF stop = this.ToPoint(this.categoryAxis.GetScale().GetMaximum(), this.valueAxis.GetScale().GetMinimum());
        PointF startEx = this.ToPoint(this.categoryAxis.GetScale().GetMinimum(), this.valueAxis.GetScale().GetMaximum());
        PointF stopEx = this.ToPoint(this.categoryAxis.GetScale().GetMaximum(), this.valueAxis.GetScale().GetMaximum());
        PointF backStart = this.DepthShift.TransformPoint(start);
        PointF backStop = this.DepthShift.TransformPoint(stop);
        PointF backStartEx = this.DepthShift.TransformPoint(startEx);
        PointF backStopEx = this.DepthShift.TransformPoint(stopEx);

        if (this.BackWall != null)
        {
            // The back wall uses only the shifted corners. The fill is then shaded on the returned
            // brush, which has already been appended to the host commands.
            PaintBrush back = this.BuildWall(backStart, backStop, backStopEx, backStartEx, this.BackWall.GetLines(), this.BackWall.GetContext(), true);
            back.SetFill(SizeHelper.Shade(back.GetFill(), 100f));
        }

        if (this.SideWall != null)
        {
            // The side wall joins the front and back edges at the category minimum. It is shaded
            // 50, compared with 100 for the back wall and 75 for the floor.
            PaintBrush side = this.BuildWall(start, startEx, backStartEx, backStart, this.SideWall.GetLines(), this.SideWall.GetContext(), true);
            side.SetFill(SizeHelper.Shade(side.GetFill(), 50f));
        }

        // The floor runs along the axis that the value axis crosses. Horizontal charts place it at
        // the value cross value across all categories; otherwise it sits at the category cross
        // value across the value range.
        PointF floorStart = this.isHorizontal
            ? this.ToPoint(this.categoryAxis.GetScale().GetMinimum(), this.valueAxis.GetScale().GetCrossValue())
            : this.ToPoint(this.categoryAxis.GetScale().GetCrossValue(), this.valueAxis.GetScale().GetMinimum());
        PointF floorEnd = this.isHorizontal
            ? this.ToPoint(this.categoryAxis.GetScale().GetMaximum(), this.valueAxis.GetScale().GetCrossValue())
            : this.ToPoint(this.categoryAxis.GetScale().GetCrossValue(), this.valueAxis.GetScale().GetMaximum());
        PointF floorStartEx = this.DepthShift.TransformPoint(floorStart);
        PointF floorEndEx = this.DepthShift.TransformPoint(floorEnd);

        if (this.Floor != null)
        {
            PaintBrush floor = this.BuildWall(floorStart, floorEnd, floorEndEx, floorStartEx, this.Floor.GetLines(), this.Floor.GetContext(), true);
            floor.SetFill(SizeHelper.Shade(floor.GetFill(), 75f));
        }
    }

    public override RectangleF GetPlotBounds()
    {
        // The bounds grow by the whole depth extent. For example, with leftMargin 50, depthX -4
        // and DepthCount 3, x becomes 38 and the width grows by 12. A positive depthY raises the
        // top by depthY times DepthCount.
        float x = this.depthX < 0f ? this.leftMargin + this.depthX * this.DepthCount : this.leftMargin;
        float y = this.depthY > 0f ? this.topMargin - this.depthY * this.DepthCount : this.topMargin;
        float width = this.GetPlotWidth() + Math.Abs(this.depthX) * this.DepthCount;
        float height = this.GetPlotHeight() + Math.Abs(this.depthY) * this.DepthCount;
        return new RectangleF(x, y, width, height);
    }

    internal IStrokeStyle GetSeriesOffset(int index, int gapDepth)
    {
        // One depth slot of depthX holds a series of depth d plus a gap of d times gapDepth/100,
        // so d = depthX/(1+gap/100). The series is centred by half the gap (d*gap/200) and moved
        // back by whole slots per index. Example: depthX 10, gap 150, index 2 gives 4*0.75 + 20 =
        // 23.
        float dx = this.depthX / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthX * index;
        float dy = this.depthY / (1 + gapDepth / 100f) * (gapDepth / 200f) + this.depthY * index;
        IStrokeStyle offset = new IStrokeStyle();
        offset.Translate(dx, -dy);
        return offset;
    }

    internal IStrokeStyle GetSeriesDepth(int gapDepth)
    {
        // Gives the depth of one series inside its slot. With depthX 10 and gapDepth 150 this is
        // 10/2.5 = 4.
        float dx = this.depthX / (1 + gapDepth / 100f);
        float dy = this.depthY / (1 + gapDepth / 100f);
        IStrokeStyle depth = new IStrokeStyle();
        depth.Translate(dx, -dy);
        return depth;
    }

    protected override void Measure()
    {
        base.Measure();
        this.ComputeDepth();
        // Margins depend on depthX, so they can only be added after ComputeDepth has set it.
        this.AddDepthMargins();
    }

    protected override void Remeasure()
    {
        base.Remeasure();
        // Removal must run before ComputeDepth. It subtracts the amounts computed from the
        // previous depthX; recomputing first would subtract a different amount and leave the
        // margins drifting.
        this.RemoveDepthMargins();
        this.ComputeDepth();
        this.AddDepthMargins();
        // The vertical depth margin is added only here, not in Measure.
        this.AddVerticalDepthMargin();
    }

    protected override AxisShape GetCategoryTitleShape()
    {
        AxisShape shape = base.GetCategoryTitleShape();
        // When the chart is viewed from below (RotationX < 0), a bottom category title is flipped.
        if (this.RotationX < 0 && this.categoryAxis.GetPosition() == AxisPosition.Bottom)
        {
            shape.Flip();
        }
        if (this.categoryAxis.GetPosition() == AxisPosition.Top)
        {
            // A top category title gets a fresh transform carrying only the full depth shift,
            // which places it on the back plane.
            shape.SetTransform(new IStrokeStyle());
            shape.GetTransform().Multiply(this.DepthShift);
        }
        return shape;
    }

    protected override AxisShape GetValueTitleShape()
    {
        AxisShape shape = base.GetValueTitleShape();
        // A value title is pushed to the back plane when it sits on the far side: the right axis
        // when RotationY < 180, or the left axis otherwise.
        bool shifted = this.RotationY >= 180
            ? this.valueAxis.GetPosition() == AxisPosition.Left
            : this.valueAxis.GetPosition() == AxisPosition.Right;
        if (shifted)
        {
            shape.SetTransform(new IStrokeStyle());
            shape.GetTransform().Multiply(this.DepthShift);
        }
        return shape;
    }

    protected override void DrawAxisGridLines(AxisContext axisContext, PointF start, PointF end, bool vertical, bool major)
    {
        ChartSeries[] ticks = major ? axisContext.GetScale().GetMajorTicks() : axisContext.GetScale().GetMinorTicks();
        AxisLineSet lines = major ? axisContext.GetMajorGridlines() : axisContext.GetMinorGridlines();
        for (int i = 0; i < ticks.Length; i++)
        {
            ChartSeries tick = ticks[i];
            // Both coordinates are mapped from the same tick value; the vertical flag then keeps
            // only the X or the Y coordinate that belongs to this axis.
            PointF point = this.ToPoint(tick.GetValue(), tick.GetValue());
            PointF lineStart = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF lineEnd = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            PointF backStart = this.DepthShift.TransformPoint(lineStart);
            PointF backEnd = this.DepthShift.TransformPoint(lineEnd);
            // Each grid line is an L-shaped path across two planes. Normally it runs from the
            // front edge back into depth and then along the back wall. For a category axis seen
            // from the other side (RotationY >= 180), it runs along the back wall and then forward
            // to the front end.
            if (axisContext.IsCategory() && this.RotationY >= 180)
            {
                this.DrawGridPath(new PointF[] { backStart, backEnd, lineEnd }, lines, major);
            }
            else
            {
                this.DrawGridPath(new PointF[] { lineStart, backStart, backEnd }, lines, major);
            }
        }
    }

    protected override void DrawDepthAxis()
    {
        // No depth axis is drawn when the chart is seen from below, or when the depth axis is
        // missing or deleted.
        if (this.RotationX < 0 || this.DepthAxis == null || this.DepthAxis.IsDeleted())
        {
            return;
        }

        PointF left = this.ToPoint(this.categoryAxis.GetScale().GetMinimum(), this.valueAxis.GetScale().GetCrossValue());
        PointF right = this.ToPoint(this.categoryAxis.GetScale().GetMaximum(), this.valueAxis.GetScale().GetCrossValue());
        PointF leftmost = left.X < right.X ? left : right;
        PointF rightmost = left.X > right.X ? left : right;
        // The depth axis starts at the right end of the category range when seen from the front
        // and at the left end otherwise, so it always sits on the visible side.
        PointF current = this.IsFrontSide ? rightmost : leftmost;

        IStrokeStyle step = new IStrokeStyle();
        step.Translate(this.depthX, -this.depthY);

        // The loop runs DepthCount + 1 times, giving one tick at each slot boundary. Labels go
        // between consecutive boundaries, so the last pass draws only a tick.
        for (int i = 0; i <= this.DepthCount; i++)
        {
            TickMark tickMark = this.DepthAxis.GetMajorTickMark();
            if (tickMark != TickMark.None)
            {
                float x1 = current.X;
                float x2 = current.X;
                switch (tickMark)
                {
                    case TickMark.Cross:
                        x1 += this.valueAxis.GetTickLength();
                        x2 -= this.valueAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        // Inside and Outside ticks point in opposite directions depending on the
                        // side. From the front, where the axis is on the right, an Inside tick
                        // extends left into the plot.
                        x1 += this.IsFrontSide ? -this.valueAxis.GetTickLength() : this.valueAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        x1 += this.IsFrontSide ? this.valueAxis.GetTickLength() : -this.valueAxis.GetTickLength();
                        break;
                }
                this.DrawLine(new PointF(x1, current.Y), new PointF(x2, current.Y), this.valueAxis.GetShapeFormat());
            }

            PointF previous = current;
            current = step.TransformPoint(current);

            if (i % this.LabelInterval == 0)
            {
                // When the orientation casts to 0, series are labelled in reverse order. With 3
                // series, i = 0, 1, 2 give indices 2, 1, 0, and i = 3 gives -1, which
                // DrawDepthLabel rejects. In forward order, i = 3 gives 3, which is also rejected.
                int index = (int)this.DepthAxis.GetScaling().GetOrientation() == 0
                    ? this.seriesGroup.GetItems().Count - (i + 1)
                    : i;
                this.DrawDepthLabel(index, previous, current);
            }
        }
    }

    protected override void DrawGridLines()
    {
        // Without a usable depth axis this returns before base.DrawGridLines, so the base grid
        // lines are not drawn in that case either.
        if (this.DepthAxis == null || this.DepthAxis.IsDeleted())
        {
            return;
        }

        // A missing major unit defaults to one slot, and a missing minor unit defaults to half the
        // major unit.
        double majorUnit = double.IsNaN(this.DepthAxis.GetMajorUnit()) ? 1d : this.DepthAxis.GetMajorUnit();
        double minorUnit = double.IsNaN(this.DepthAxis.GetMinorUnit()) ? majorUnit / 2d : this.DepthAxis.GetMinorUnit();

        if (this.DepthAxis.GetMinorGridlines() != null)
        {
            // Minor lines are queued before major ones, and both before the base grid lines.
            this.DrawDepthGridLines(this.DepthAxis.GetMinorGridlines(), minorUnit, false);
        }
        if (this.DepthAxis.GetMajorGridlines() != null)
        {
            this.DrawDepthGridLines(this.DepthAxis.GetMajorGridlines(), majorUnit, true);
        }
        base.DrawGridLines();
    }

    private void DrawDepthGridLines(AxisLineSet lines, double unit, bool major)
    {
        if (lines == null)
        {
            return;
        }

        IStrokeStyle step = new IStrokeStyle();
        step.Translate(this.depthX * (float)unit, -this.depthY * (float)unit);
        PointF horizontalStart = this.ToPoint(this.categoryAxis.GetScale().GetMinimum(), this.valueAxis.GetScale().GetCrossValue());
        PointF horizontalEnd = this.ToPoint(this.categoryAxis.GetScale().GetMaximum(), this.valueAxis.GetScale().GetCrossValue());
        PointF verticalStart = this.ToPoint(this.categoryAxis.GetScale().GetCrossValue(), this.valueAxis.GetScale().GetMinimum());
        PointF verticalEnd = this.ToPoint(this.categoryAxis.GetScale().GetCrossValue(), this.valueAxis.GetScale().GetMaximum());
        // The count of steps truncates DepthCount/unit. For DepthCount 3 and unit 0.5 it is 6, so
        // the loop draws 7 positions, at 0, 0.5, … 3 slots deep.
        int count = (int)(this.DepthCount / unit);

        for (int i = 0; i <= count; i++)
        {
            // At each depth position, one line spans the category range at the value cross value
            // and one spans the value range at the category cross value. All four endpoints then
            // advance by one unit step.
            this.DrawGridLine(horizontalStart, horizontalEnd, lines, major);
            this.DrawGridLine(verticalStart, verticalEnd, lines, major);
            horizontalStart = step.TransformPoint(horizontalStart);
            horizontalEnd = step.TransformPoint(horizontalEnd);
            verticalStart = step.TransformPoint(verticalStart);
            verticalEnd = step.TransformPoint(verticalEnd);
        }
    }

    protected virtual void ComputeDepth()
    {
        // The depth is derived from the width of one category along the category axis. Math.Max
        // keeps a group with zero categories from dividing by zero.
        float length = this.isHorizontal ? this.GetPlotWidth() : this.GetPlotHeight();
        float categoryWidth = length / Math.Max(1, this.seriesGroup.GetCategoryCount());
        float depth = ChartMath.ComputeDepth(this.seriesGroup, categoryWidth, this.View.GetDepthPercent());
        this.SetDepth(depth);
    }

    protected void SetDepth(float depth)
    {
        // Depth is split by the sines of the rotations. RotationY drives the horizontal shift and
        // RotationX the vertical one.
        this.depthX = depth * (float)Math.Sin(AngleHelper.ToRadians(this.RotationY));
        this.depthY = depth * (float)Math.Sin(AngleHelper.ToRadians(this.RotationX));
        // The total vertical depth is capped at three quarters of the plot height. Both components
        // are scaled by the same factor, so the direction and the sign of depthY are kept.
        // Example: plot height 200 and DepthCount 2 give MaxDepth 75; a depthY of 100 is scaled by
        // 0.75 to 75.
        if (Math.Abs(this.MaxDepth) < Math.Abs(this.depthY))
        {
            float scale = this.MaxDepth / Math.Abs(this.depthY);
            this.depthY *= scale;
            this.depthX *= scale;
        }
    }

    private void AddDepthMargins()
    {
        // The depth-label column goes on the side where the depth axis is drawn: right from the
        // front, left from behind.
        float labelWidth = this.ShowDepthLabels ? this.DepthLabelWidth : 0f;
        if (this.IsFrontSide)
        {
            this.rightMargin += labelWidth;
        }
        else
        {
            this.leftMargin += labelWidth;
        }

        if (this.depthX > 0f)
        {
            this.rightMargin += this.depthX * this.DepthCount;
        }
        else
        {
            // Here depthX is zero or negative, so subtracting it widens the left margin by its
            // absolute extent.
            this.leftMargin -= this.depthX * this.DepthCount;
        }
    }

    /// <summary>
    /// This mirrors AddDepthMargins term for term. It relies on depthX, DepthCount and the cached
    /// label width being unchanged since the margins were added.
    /// </summary>
    private void RemoveDepthMargins()
    {
        float labelWidth = this.ShowDepthLabels ? this.DepthLabelWidth : 0f;
        if (this.IsFrontSide)
        {
            this.rightMargin -= labelWidth;
        }
        else
        {
            this.leftMargin -= labelWidth;
        }

        if (this.depthX > 0f)
        {
            this.rightMargin -= this.depthX * this.DepthCount;
        }
        else
        {
            // Adding a non-positive depthX undoes the left widening made by AddDepthMargins.
            this.leftMargin += this.depthX * this.DepthCount;
        }
    }

    private void AddVerticalDepthMargin()
    {
        if (this.depthY > 0f)
        {
            this.topMargin += this.depthY * this.DepthCount;
            return;
        }
        this.bottomMargin -= this.depthY * this.DepthCount;
    }

    private void EnsureDepthMargins()
    {
        // Each margin is raised to at least its depth minimum and is never reduced here.
        this.leftMargin = Math.Max(this.leftMargin, this.LeftDepthMargin);
        this.rightMargin = Math.Max(this.rightMargin, this.RightDepthMargin);
        this.topMargin = Math.Max(this.topMargin, this.TopDepthMargin);
        this.bottomMargin = Math.Max(this.bottomMargin, this.BottomDepthMargin);
    }

    private PaintBrush BuildWall(PointF p1, PointF p2, PointF p3, PointF p4, AxisLineSet lines, RenderContext2 context, bool clip)
    {
        // The four corners form a closed polygon; callers pass them in order around the face.
        // Every call in this class passes clip as true, so the clipped options are used.
        PaintBrush wall = PaintBrush.FromPolygon(new PointF[] { p1, p2, p3, p4 }, true);
        if (clip)
        {
            ChartMath.FillShape(wall, lines, context, (RenderOptions)this.host.GetRenderSettings().GetClippedOptions(), 0);
        }
        else
        {
            ChartMath.FillShape(wall, lines, context, (RenderOptions)this.host.GetRenderSettings().GetDefaultOptions(), 0);
        }
        // The wall is appended to the host commands here, so the walls paint in the order
        // DrawWalls builds them.
        this.host.GetCommands().Add((DrawingCommand)wall);
        return wall;
    }

    private void DrawDepthLabel(int index, PointF start, PointF end)
    {
        if (!this.ShowDepthLabels)
        {
            return;
        }
        // This range check is what makes the out-of-range indices from DrawDepthLabel's caller
        // harmless.
        if (index < 0 || index >= this.seriesGroup.GetItems().Count)
        {
            return;
        }

        AxisLabel label = this.CreateLabel((SeriesItem)this.seriesGroup.GetItems()[index]);
        // From the front, the label starts offset to the right of the axis. From behind, it is
        // moved left by its own width plus the offset, so its right edge ends the offset away from
        // the axis.
        float offset = this.IsFrontSide
            ? this.DepthAxis.GetLabelOffset()
            : -(label.GetBounds().Width + this.DepthAxis.GetLabelOffset());
        // By default (LabelAtTick false) the label is centred on the midpoint of its depth
        // segment, not on the tick.
        PointF position = this.LabelAtTick
            ? new PointF(start.X + offset, start.Y)
            : new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);

        IStrokeStyle transform = label.GetCommand().GetTransform();
        // Subtracting half the label height centres it vertically on the chosen point.
        transform.Translate(position.X, position.Y - label.GetBounds().Height / 2f);
        this.host.GetCommands().Add((DrawingCommand)label.GetCommand());
    }

    private float MeasureDepthLabelWidth()
    {
        float width = 0f;
        // The widest series label decides the column width; with no series the width is 0.
        foreach (SeriesItem item in this.seriesGroup.GetItems())
        {
            width = Math.Max(width, this.CreateLabel(item).GetBounds().Width);
        }
        return width;
    }

    private AxisLabel CreateLabel(SeriesItem item)
    {
        FontSpec font = ChartMath.GetFont(item.GetText());
        return AxisLabel.Create(
            font,
            this.DepthAxis.GetTextProperties(),
            this.DepthAxis.GetShapeFormat(),
            this.host.GetRenderSettings().GetTextSettings().GetColor(),
            this.host.GetRenderSettings().GetTextSettings().GetFontName(),
            this.host.GetGraphics(),
            this.host,
            (RenderOptions)this.host.GetRenderSettings().GetTextOptions(),
            false);
    }

    internal float DepthX
    {
        get { return this.depthX; }
    }

    internal float DepthY
    {
        get { return this.depthY; }
    }

    internal AxisContext DepthAxis
    {
        // Resolved on every read by looking up the axis whose id matches the group's AxIdZ
        // attribute.
        get { return this.plotArea.GetAxes().GetById((int)this.seriesGroup.GetAttributes().GetValue(DmlChartAttrs.AxIdZ)); }
    }

    private IStrokeStyle DepthShift
    {
        get
        {
            // Built once, on first read, from the depthX, depthY and DepthCount of that moment. It
            // covers the full depth of all slots.
            if (this.depthShift == null)
            {
                this.depthShift = new IStrokeStyle();
                this.depthShift.Translate(this.depthX * this.DepthCount, -this.depthY * this.DepthCount);
            }
            return this.depthShift;
        }
    }

    protected virtual int DepthCount
    {
        get
        {
            // Without a depth axis the chart has a single depth slot; otherwise each series gets
            // its own slot.
            if (this.DepthAxis == null)
            {
                return 1;
            }
            return this.seriesGroup.GetItems().Count;
        }
    }

    protected virtual bool LabelAtTick
    {
        get { return false; }
    }

    protected virtual int RotationX
    {
        get { return this.View.GetRotationX(); }
    }

    protected virtual int RotationY
    {
        get { return this.View.GetRotationY(); }
    }

    protected PlotLayout View
    {
        get { return this.plotArea.GetView3D(); }
    }

    private float MaxDepth
    {
        // Per-slot cap on vertical depth, so that DepthCount slots together take at most three
        // quarters of the plot height.
        get { return this.GetPlotHeight() * 3f / 4f / this.DepthCount; }
    }

    private float LeftDepthMargin
    {
        get
        {
            // When the depth runs left (depthX <= 0), the left margin must hold the full depth
            // extent; otherwise ordinary horizontal padding is enough. RightDepthMargin,
            // TopDepthMargin and BottomDepthMargin follow the same rule for their own sides.
            if (!(this.depthX > 0f))
            {
                return Math.Abs(this.depthX * this.DepthCount);
            }
            return this.GetHorizontalPadding();
        }
    }

    private float RightDepthMargin
    {
        get
        {
            if (!(this.depthX < 0f))
            {
                return Math.Abs(this.depthX * this.DepthCount);
            }
            return this.GetHorizontalPadding();
        }
    }

    private float TopDepthMargin
    {
        get
        {
            if (!(this.depthY < 0f))
            {
                return Math.Abs(this.depthY * this.DepthCount);
            }
            return this.GetVerticalPadding();
        }
    }

    private float BottomDepthMargin
    {
        get
        {
            if (!(this.depthY > 0f))
            {
                return Math.Abs(this.depthY * this.DepthCount);
            }
            return this.GetVerticalPadding();
        }
    }

    private AxisFormat Floor
    {
        get { return this.plotArea.GetFloor(); }
    }

    private AxisFormat BackWall
    {
        get { return this.plotArea.GetBackWall(); }
    }

    private AxisFormat SideWall
    {
        get { return this.plotArea.GetSideWall(); }
    }

    private bool IsFrontSide
    {
        get { return this.RotationY < 180; }
    }

    private float DepthLabelWidth
    {
        get
        {
            // Measured once and cached by the flag, so the same width is used when margins are
            // added and later removed.
            if (!this.depthLabelWidthMeasured)
            {
                this.depthLabelWidth = this.MeasureDepthLabelWidth();
                this.depthLabelWidthMeasured = true;
            }
            return this.depthLabelWidth;
        }
    }

    private bool ShowDepthLabels
    {
        get
        {
            // Depth labels need an upright view and a depth axis that exists, is not deleted and
            // does not hide its labels.
            if (this.RotationX < 0)
            {
                return false;
            }
            if (this.DepthAxis == null)
            {
                return false;
            }
            if (this.DepthAxis.IsLabelsHidden())
            {
                return false;
            }
            return !this.DepthAxis.IsDeleted();
        }
    }

    private int LabelInterval
    {
        // The label interval is derived from the vertical depth step and the depth axis text
        // properties, and is used to label only every n-th slot.
        get { return ChartMath.GetLabelInterval(this.depthY, this.DepthAxis.GetTextProperties(), this.host); }
    }
}
