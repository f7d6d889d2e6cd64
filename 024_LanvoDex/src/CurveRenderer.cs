/*
 * Draws a chart plot with a depth dimension, where every depth slot shifts points by a fixed
 * horizontal and vertical step taken from the two rotation angles. There are as many slots as
 * series when a depth axis exists, and one slot otherwise. The margin passes compute those steps
 * through Width and ApplyScaleFactor, then widen the plot margins to hold the full depth and the
 * series labels. Drawing code then maps front-plane points to the back plane with DepthOffset to
 * build walls, floor, L-shaped gridlines and tick marks shifted to the back. The depth axis, found
 * by its id, supplies per-slot ticks, series name labels and depth gridlines.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CurveRenderer : CartesianAxisRenderer
{
    /// <summary>
    /// Front-to-back translation, built lazily by DepthOffset and kept from then on.
    /// </summary>
    private TransformMatrix depthOffset;
    /// <summary>
    /// Per-slot horizontal step; positive moves right, negative moves left.
    /// </summary>
    private float horizontalExtent;
    /// <summary>
    /// Per-slot vertical step; every translation here negates it, so a positive value moves points
    /// up the screen.
    /// </summary>
    private float verticalExtent;
    /// <summary>
    /// Cached widest series label, measured once so that adding and removing margins use an
    /// identical amount.
    /// </summary>
    private float maxLabelWidth;
    private bool labelWidthMeasured;

    internal CurveRenderer(ChartContext2 grInfo, IProvider provider, ChartContext3 context, RectangleF area, bool paint)
        : base(grInfo, provider, context, area, paint)
    {
        // Normalizes the layout settings, then raises each margin to its minimum from the Min
        // properties.
        this.LayoutOptions.Normalize();
        this.EnsureMinimumMargins();
    }

    public override void BuildLabelShapes()
    {
        // Front corners: a is both minima, b is the primary maximum, c is the secondary maximum
        // and d is both maxima; e to h are the same corners moved to the back plane.
        PointF a = this.ToPlotPoint(this.primaryAxis.GetScale().GetMinimum(), this.secondaryAxis.GetScale().GetMinimum());
        PointF b = this.ToPlotPoint(this.primaryAxis.GetScale().GetMaximum(), this.secondaryAxis.GetScale().GetMinimum());
        PointF c = this.ToPlotPoint(this.primaryAxis.GetScale().GetMinimum(), this.secondaryAxis.GetScale().GetMaximum());
        PointF d = this.ToPlotPoint(this.primaryAxis.GetScale().GetMaximum(), this.secondaryAxis.GetScale().GetMaximum());

        PointF e = this.DepthOffset.TransformPoint(a);
        PointF f = this.DepthOffset.TransformPoint(b);
        PointF g = this.DepthOffset.TransformPoint(c);
        PointF h = this.DepthOffset.TransformPoint(d);

        if (this.BackWall != null)
        {
            // The back wall order e, f, h, g walks around the rectangle's edge rather than
            // crossing it.
            ChartPath backWall = this.CreateWall(e, f, h, g, this.BackWall.GetLineStyle(), this.BackWall.GetAxisGroup(), true);
            backWall.SetFill(BezierSpline.AdjustBrightness(backWall.GetFill(), 100f));
        }

        if (this.SideWall != null)
        {
            // The side wall joins the front edge at the primary minimum (a to c) with its back
            // copy (g to e).
            ChartPath sideWall = this.CreateWall(a, c, g, e, this.SideWall.GetLineStyle(), this.SideWall.GetAxisGroup(), true);
            // Each surface gets its own brightness factor on top of the fill set by CreateWall.
            sideWall.SetFill(BezierSpline.AdjustBrightness(sideWall.GetFill(), 50f));
        }

        // With isPrimaryFirst the floor follows the primary axis at the secondary crossing value,
        // otherwise the secondary axis at the primary crossing value.
        PointF floorStart = this.isPrimaryFirst
            ? this.ToPlotPoint(this.primaryAxis.GetScale().GetMinimum(), this.secondaryAxis.GetScale().CrossesAt())
            : this.ToPlotPoint(this.primaryAxis.GetScale().CrossesAt(), this.secondaryAxis.GetScale().GetMinimum());
        PointF floorEnd = this.isPrimaryFirst
            ? this.ToPlotPoint(this.primaryAxis.GetScale().GetMaximum(), this.secondaryAxis.GetScale().CrossesAt())
            : this.ToPlotPoint(this.primaryAxis.GetScale().CrossesAt(), this.secondaryAxis.GetScale().GetMaximum());
        PointF floorStartBack = this.DepthOffset.TransformPoint(floorStart);
        PointF floorEndBack = this.DepthOffset.TransformPoint(floorEnd);

        if (this.Floor != null)
        {
            // Front edge from start to end, then back edge from end to start, giving a closed
            // quad.
            ChartPath floor = this.CreateWall(floorStart, floorEnd, floorEndBack, floorStartBack, this.Floor.GetLineStyle(), this.Floor.GetAxisGroup(), true);
            floor.SetFill(BezierSpline.AdjustBrightness(floor.GetFill(), 75f));
        }
    }

    /// <summary>
    /// Grows the inner rectangle by the full depth, which is extent times slot count. A negative
    /// horizontal step moves x left and a positive vertical step moves y up. Example: left 50,
    /// horizontal step -8 and 3 slots give x 26 and width InnerWidth + 24.
    /// </summary>
    public override RectangleF CalcBoundry()
    {
        float x = this.horizontalExtent < 0f ? this.left + this.horizontalExtent * this.Left : this.left;
        float y = this.verticalExtent > 0f ? this.top - this.verticalExtent * this.Left : this.top;
        float width = this.InnerWidth + Math.Abs(this.horizontalExtent) * this.Left;
        float height = this.InnerHeight + Math.Abs(this.verticalExtent) * this.Left;
        return new RectangleF(x, y, width, height);
    }

    internal TransformMatrix CreateOffsetMatrix(int index, int percent)
    {
        // The step is divided by 1 + percent/100, multiplied by percent/200, then index whole
        // steps are added. Example: step 10, percent 100 and index 2 give 10/2*0.5 + 20 = 22.5.
        float x = this.horizontalExtent / (1 + percent / 100f) * (percent / 200f) + this.horizontalExtent * index;
        float y = this.verticalExtent / (1 + percent / 100f) * (percent / 200f) + this.verticalExtent * index;
        TransformMatrix matrix = new TransformMatrix();
        matrix.Translate(x, -y);
        return matrix;
    }

    internal TransformMatrix CreateScaleMatrix(int percent)
    {
        // One step divided by 1 + percent/100, so percent 100 turns a step of 10 into 5.
        float x = this.horizontalExtent / (1 + percent / 100f);
        float y = this.verticalExtent / (1 + percent / 100f);
        TransformMatrix matrix = new TransformMatrix();
        matrix.Translate(x, -y);
        return matrix;
    }

    protected override void ApplyCategoryOffsets()
    {
        base.ApplyCategoryOffsets();
        // Extents are computed after the base pass and before margins widen, because the margin
        // amounts depend on them.
        this.Width();
        this.AddHorizontalMargins();
    }

    protected override void ApplyValueOffsets()
    {
        base.ApplyValueOffsets();
        // Old horizontal margins are removed while horizontalExtent still holds the value they
        // were added with. Calling Width first would subtract a different amount. Extents are then
        // recomputed from the current inner size and both directions widened.
        this.RemoveHorizontalMargins();
        this.Width();
        this.AddHorizontalMargins();
        this.AddVerticalMargins();
    }

    protected override LayoutNode BuildTickMarks()
    {
        LayoutNode node = base.BuildTickMarks();
        // A negative primary angle with the primary axis at the bottom clears its ticks. An axis
        // at the top gets an identity marker and DepthOffset, which moves its ticks to the back
        // plane.
        if (this.GetPrimaryAngle() < 0 && this.primaryAxis.GetPosition() == AxisPosition.Bottom)
        {
            node.Clear();
        }
        if (this.primaryAxis.GetPosition() == AxisPosition.Top)
        {
            node.Marker(new TransformMatrix());
            node.Primary().Multiply(this.DepthOffset);
        }
        return node;
    }

    protected override LayoutNode BuildSecondaryTickMarks()
    {
        LayoutNode node = base.BuildSecondaryTickMarks();
        // Secondary ticks move to the back plane when the axis is on the Right for angles under
        // 180, or on the Left otherwise.
        bool facesViewer = this.GetSecondaryAngle() < 180
            ? this.secondaryAxis.GetPosition() == AxisPosition.Right
            : this.secondaryAxis.GetPosition() == AxisPosition.Left;
        if (facesViewer)
        {
            node.Marker(new TransformMatrix());
            node.Primary().Multiply(this.DepthOffset);
        }
        return node;
    }

    /// <summary>
    /// Draws one gridline per major or minor tick as a two-segment polyline across the depth. Each
    /// tick value is passed as both coordinates to ToPlotPoint, and only X is kept for vertical
    /// lines and only Y for horizontal ones.
    /// </summary>
    protected override void DrawAxisSegments(ChartAxis axis, PointF start, PointF end, bool vertical, bool major)
    {
        AxisSegment[] segments = major ? axis.GetScale().GetMajorTicks() : axis.GetScale().GetMinorTicks();
        LineStyle line = major ? axis.GetMajorGridlines() : axis.GetMinorGridlines();
        for (int index = 0; index < segments.Length; index++)
        {
            AxisSegment segment = segments[index];
            PointF point = this.ToPlotPoint(segment.Source(), segment.Source());
            PointF from = vertical ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
            PointF to = vertical ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
            PointF fromBack = this.DepthOffset.TransformPoint(from);
            PointF toBack = this.DepthOffset.TransformPoint(to);
            // Value-axis lines with a secondary angle of 180 or more run along the back plane,
            // then come forward at the end. All others go from the front start to the back, then
            // along the back plane.
            if (axis.IsValueAxis() && this.GetSecondaryAngle() >= 180)
            {
                this.DrawPolyline(new PointF[] { fromBack, toBack, to }, line, major);
            }
            else
            {
                this.DrawPolyline(new PointF[] { from, fromBack, toBack }, line, major);
            }
        }
    }

    /// <summary>
    /// Draws depth-axis tick marks at each slot boundary and series names between them, skipping a
    /// negative primary angle or a missing or deleted depth axis.
    /// </summary>
    protected override void OnInitialize()
    {
        if (this.GetPrimaryAngle() < 0)
        {
            return;
        }
        if (this.CurrentAxis == null || this.CurrentAxis.IsDeleted())
        {
            return;
        }

        // Both ends of the primary axis at the secondary crossing; the walk starts at the right
        // end when IsRotatedLeft, otherwise at the left end.
        PointF first = this.ToPlotPoint(this.primaryAxis.GetScale().GetMinimum(), this.secondaryAxis.GetScale().CrossesAt());
        PointF last = this.ToPlotPoint(this.primaryAxis.GetScale().GetMaximum(), this.secondaryAxis.GetScale().CrossesAt());
        PointF leftmost = first.X < last.X ? first : last;
        PointF rightmost = first.X > last.X ? first : last;
        PointF origin = this.IsRotatedLeft ? rightmost : leftmost;

        TransformMatrix step = new TransformMatrix();
        step.Translate(this.horizontalExtent, -this.verticalExtent);
        PointF current = origin;
        // Runs Left + 1 times to visit every slot boundary, one step further back each time; 3
        // series give boundaries 0 to 3.
        for (int index = 0; index <= this.Left; index++)
        {
            if (this.CurrentAxis.GetMajorTickMark() != TickMark.None)
            {
                float tickStart = current.X;
                float tickEnd = current.X;
                // Cross extends the tick both ways by the secondary tick length; Inside and
                // Outside extend one way, flipped by IsRotatedLeft.
                switch (this.CurrentAxis.GetMajorTickMark())
                {
                    case TickMark.Cross:
                        tickStart += this.secondaryAxis.GetTickLength();
                        tickEnd -= this.secondaryAxis.GetTickLength();
                        break;
                    case TickMark.Inside:
                        tickStart += this.IsRotatedLeft ? -this.secondaryAxis.GetTickLength() : this.secondaryAxis.GetTickLength();
                        break;
                    case TickMark.Outside:
                        tickStart += this.IsRotatedLeft ? this.secondaryAxis.GetTickLength() : -this.secondaryAxis.GetTickLength();
                        break;
                }
                this.DrawLine(new PointF(tickStart, current.Y), new PointF(tickEnd, current.Y), this.secondaryAxis.GetLineStyle());
            }

            PointF previous = current;
            current = step.TransformPoint(current);
            // A label goes every TickInterval slots, between the boundary just passed and the
            // next. MaxMin reverses the order, so with 3 series indices 0, 1 and 2 map to series
            // 2, 1 and 0.
            if (index % this.TickInterval == 0)
            {
                int seriesIndex = this.CurrentAxis.GetScaling().GetOrientation() == Orientation.MaxMin
                    ? this.seriesGroup.GetSeries().Count - (index + 1)
                    : index;
                this.DrawSeriesLabel(seriesIndex, previous, current);
            }
        }
    }

    protected override void OnDetached()
    {
        if (this.CurrentAxis == null || this.CurrentAxis.IsDeleted())
        {
            return;
        }

        // A NaN major unit falls back to 1 and a NaN minor unit to half the major unit, so major 2
        // gives minor 1. Minor lines are added before major ones.
        double majorUnit = double.IsNaN(this.CurrentAxis.GetMajorUnit()) ? 1d : this.CurrentAxis.GetMajorUnit();
        double minorUnit = double.IsNaN(this.CurrentAxis.GetMinorUnit()) ? majorUnit / 2d : this.CurrentAxis.GetMinorUnit();

        if (this.CurrentAxis.GetMinorGridlines() != null)
        {
            this.DrawDepthGridlines(this.CurrentAxis.GetMinorGridlines(), minorUnit, false);
        }
        if (this.CurrentAxis.GetMajorGridlines() != null)
        {
            this.DrawDepthGridlines(this.CurrentAxis.GetMajorGridlines(), majorUnit, true);
        }
        base.OnDetached();
    }

    /// <summary>
    /// Repeats two lines, each along one axis at the other's crossing value, at every unit of depth
    /// from the front. The count is truncated, so 3 slots with unit 0.5 give lines at depths 0,
    /// 0.5, up to 3, and unit 2 gives lines at 0 and 2 only.
    /// </summary>
    private void DrawDepthGridlines(LineStyle line, double unit, bool major)
    {
        if (line == null)
        {
            return;
        }

        TransformMatrix step = new TransformMatrix();
        step.Translate(this.horizontalExtent * (float)unit, -this.verticalExtent * (float)unit);
        PointF p1 = this.ToPlotPoint(this.primaryAxis.GetScale().GetMinimum(), this.secondaryAxis.GetScale().CrossesAt());
        PointF p2 = this.ToPlotPoint(this.primaryAxis.GetScale().GetMaximum(), this.secondaryAxis.GetScale().CrossesAt());
        PointF p3 = this.ToPlotPoint(this.primaryAxis.GetScale().CrossesAt(), this.secondaryAxis.GetScale().GetMinimum());
        PointF p4 = this.ToPlotPoint(this.primaryAxis.GetScale().CrossesAt(), this.secondaryAxis.GetScale().GetMaximum());
        int count = (int)(this.Left / unit);
        for (int index = 0; index <= count; index++)
        {
            this.DrawLine(p1, p2, line, major);
            this.DrawLine(p3, p4, line, major);
            p1 = step.TransformPoint(p1);
            p2 = step.TransformPoint(p2);
            p3 = step.TransformPoint(p3);
            p4 = step.TransformPoint(p4);
        }
    }

    protected virtual void Width()
    {
        // One category's size along the category direction, with the gap-depth setting, gives the
        // depth per slot through ComputeBarWidth.
        float size = this.isPrimaryFirst ? this.InnerWidth : this.InnerHeight;
        float categorySize = size / this.seriesGroup.GetCategoryCount();
        float depth = NumberFormatter.ComputeBarWidth(this.seriesGroup, categorySize, this.LayoutOptions.GetGapDepth());
        this.ApplyScaleFactor(depth);
    }

    protected void ApplyScaleFactor(float depth)
    {
        // Projects depth onto the screen: the sine of the secondary angle gives the horizontal
        // step and the sine of the primary angle the vertical step.
        this.horizontalExtent = depth * (float)Math.Sin(AngleMath.ToRadians(this.GetSecondaryAngle()));
        this.verticalExtent = depth * (float)Math.Sin(AngleMath.ToRadians(this.GetPrimaryAngle()));
        // When total vertical depth would exceed three quarters of the inner height, both steps
        // shrink by one ratio so their direction holds. Example: InnerHeight 400 and 4 slots cap
        // the step at 75, so a step of 100 gives ratio 0.75.
        if (Math.Abs(this.MaxVerticalExtent) < Math.Abs(this.verticalExtent))
        {
            float ratio = this.MaxVerticalExtent / Math.Abs(this.verticalExtent);
            this.verticalExtent *= ratio;
            this.horizontalExtent *= ratio;
        }
    }

    private void AddHorizontalMargins()
    {
        // Label room goes right when IsRotatedLeft, else left. Full horizontal depth goes on the
        // side it extends to, and subtracting a negative extent widens the left margin.
        float labelWidth = this.ShowsSeriesLabels ? this.MaxLabelWidth : 0f;
        if (this.IsRotatedLeft)
        {
            this.right += labelWidth;
        }
        else
        {
            this.left += labelWidth;
        }

        if (this.horizontalExtent > 0f)
        {
            this.right += this.horizontalExtent * this.Left;
            return;
        }
        this.left -= this.horizontalExtent * this.Left;
    }

    private void RemoveHorizontalMargins()
    {
        // Inverse of AddHorizontalMargins, matching it only while horizontalExtent and the cached
        // label width are unchanged.
        float labelWidth = this.ShowsSeriesLabels ? this.MaxLabelWidth : 0f;
        if (this.IsRotatedLeft)
        {
            this.right -= labelWidth;
        }
        else
        {
            this.left -= labelWidth;
        }

        if (this.horizontalExtent > 0f)
        {
            this.right -= this.horizontalExtent * this.Left;
            return;
        }
        this.left += this.horizontalExtent * this.Left;
    }

    private void AddVerticalMargins()
    {
        // Rising depth widens the top margin; falling depth widens the bottom by its magnitude.
        if (this.verticalExtent > 0f)
        {
            this.top += this.verticalExtent * this.Left;
            return;
        }
        this.bottom -= this.verticalExtent * this.Left;
    }

    private void EnsureMinimumMargins()
    {
        // Margins already above their minimum are left unchanged.
        this.left = Math.Max(this.left, this.MinLeft);
        this.right = Math.Max(this.right, this.MinRight);
        this.top = Math.Max(this.top, this.MinTop);
        this.bottom = Math.Max(this.bottom, this.MinBottom);
    }

    private ChartPath CreateWall(PointF p1, PointF p2, PointF p3, PointF p4, LineStyle line, AxisGroup group, bool useWallFill)
    {
        // Closed four-point path, styled with the wall or alternate wall fill from the theme, then
        // added to the canvas and returned so the caller can adjust its fill.
        ChartPath path = ChartPath.Create(new PointF[] { p1, p2, p3, p4 }, true);
        if (useWallFill)
        {
            NumberFormatter.RenderAxisGroups(path, line, group, (FillStyle2)this.plane.GetTheme().GetWallFill(), 0);
        }
        else
        {
            NumberFormatter.RenderAxisGroups(path, line, group, (FillStyle2)this.plane.GetTheme().GetAlternateWallFill(), 0);
        }
        this.plane.GetCanvas().Add((ChartElement)path);
        return path;
    }

    private void DrawSeriesLabel(int index, PointF start, PointF end)
    {
        if (!this.ShowsSeriesLabels)
        {
            return;
        }
        // Slot indices reach Left, which is one past the last series (or -1 when reversed), so
        // that slot gets no label.
        if (index < 0 || index >= this.seriesGroup.GetSeries().Count)
        {
            return;
        }

        DataLabelLayout label = this.CreateSeriesLabel((ChartSeries)this.seriesGroup.GetSeries()[index]);
        // When IsRotatedLeft the label starts the axis label offset to the right; otherwise it
        // shifts left by its own width plus the offset so it ends before the point.
        float offset = this.IsRotatedLeft
            ? this.CurrentAxis.GetLabelOffset()
            : -(label.Bounds().Width + this.CurrentAxis.GetLabelOffset());

        // With Height the label sits at the slot start, otherwise at the slot midpoint.
        PointF position = this.Height
            ? new PointF(start.X + offset, start.Y)
            : new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);

        TransformMatrix matrix = label.Shape().Primary();
        // Subtracting half the label height centers it vertically on the chosen point.
        matrix.Translate(position.X, position.Y - label.Bounds().Height / 2f);
        this.plane.GetCanvas().Add((ChartElement)label.Shape());
    }

    private float MeasureMaxLabelWidth()
    {
        // Widest label over all series, 0 when there are none; each label is built in full only to
        // read its bounds.
        float width = 0f;
        foreach (ChartSeries series in this.seriesGroup.GetSeries())
        {
            DataLabelLayout label = this.CreateSeriesLabel(series);
            width = Math.Max(width, label.Bounds().Width);
        }
        return width;
    }

    private DataLabelLayout CreateSeriesLabel(ChartSeries series)
    {
        // Reads CurrentAxis without a null check; its callers run only after ShowsSeriesLabels has
        // confirmed the axis exists.
        ChartContext text = NumberFormatter.CreateTextDocument(series.GetName());
        return DataLabelLayout.Create(
            text,
            this.CurrentAxis.GetTextProperties(),
            this.CurrentAxis.GetLineStyle(),
            this.plane.GetTheme().GetFonts().GetFont(),
            this.plane.GetTheme().GetFonts().GetTextFormat(),
            this.plane.GetScale(),
            this.plane,
            (FillStyle2)this.plane.GetTheme().GetTextFill(),
            false);
    }

    internal float HorizontalExtent
    {
        get { return this.horizontalExtent; }
    }

    internal float VerticalExtent
    {
        get { return this.verticalExtent; }
    }

    internal ChartAxis CurrentAxis
    {
        // Looked up on every read from the AxIdZ attribute of the series group, and may be null.
        get { return this.chartSpace.GetAxes().FindById((int)this.seriesGroup.GetAttributes().GetValue(DmlChartAttrs.AxIdZ)); }
    }

    private TransformMatrix DepthOffset
    {
        get
        {
            // Full-depth translation, step times slot count, built from the extents at its first
            // read and reused afterwards.
            if (TransformMatrix.AreEqual(this.depthOffset, (TransformMatrix)null))
            {
                this.depthOffset = new TransformMatrix();
                this.depthOffset.Translate(this.horizontalExtent * this.Left, -this.verticalExtent * this.Left);
            }
            return this.depthOffset;
        }
    }

    protected virtual int Left
    {
        get
        {
            // Slot count: the series count when a depth axis exists, otherwise 1.
            if (this.CurrentAxis != null)
            {
                return this.seriesGroup.GetSeries().Count;
            }
            return 1;
        }
    }

    protected virtual bool Height
    {
        get { return false; }
    }

    protected virtual int GetPrimaryAngle()
    {
        return this.LayoutOptions.GetRotationX();
    }

    protected virtual int GetSecondaryAngle()
    {
        return this.LayoutOptions.GetRotationY();
    }

    protected LayoutSettings LayoutOptions
    {
        get { return this.chartSpace.GetLayoutSettings(); }
    }

    private float MaxVerticalExtent
    {
        // Per-slot vertical cap keeping total depth within three quarters of the inner height.
        get { return this.InnerHeight * 3f / 4f / this.Left; }
    }

    private float MinLeft
    {
        get
        {
            // Full horizontal depth when it extends left or is zero, otherwise half the secondary
            // axis width.
            if (!(this.horizontalExtent > 0f))
            {
                return Math.Abs(this.horizontalExtent * this.Left);
            }
            return this.HalfSecondaryWidth;
        }
    }

    private float MinRight
    {
        get
        {
            // Full horizontal depth when it extends right or is zero, otherwise half the secondary
            // axis width.
            if (!(this.horizontalExtent < 0f))
            {
                return Math.Abs(this.horizontalExtent * this.Left);
            }
            return this.HalfSecondaryWidth;
        }
    }

    private float MinTop
    {
        get
        {
            // Full vertical depth when it rises or is zero, otherwise half the primary axis width.
            if (!(this.verticalExtent < 0f))
            {
                return Math.Abs(this.verticalExtent * this.Left);
            }
            return this.HalfPrimaryWidth;
        }
    }

    private float MinBottom
    {
        get
        {
            // Full vertical depth when it falls or is zero, otherwise half the primary axis width.
            if (!(this.verticalExtent > 0f))
            {
                return Math.Abs(this.verticalExtent * this.Left);
            }
            return this.HalfPrimaryWidth;
        }
    }

    private SeriesStyle Floor
    {
        get { return this.chartSpace.GetFloor(); }
    }

    private SeriesStyle BackWall
    {
        get { return this.chartSpace.GetBackWall(); }
    }

    private SeriesStyle SideWall
    {
        get { return this.chartSpace.GetSideWall(); }
    }

    private bool IsRotatedLeft
    {
        // Below 180 the series labels go on the right and depth ticks start from the right end.
        get { return this.GetSecondaryAngle() < 180; }
    }

    private float MaxLabelWidth
    {
        get
        {
            // Measured on first read only, so later margin passes reuse the same width.
            if (!this.labelWidthMeasured)
            {
                this.maxLabelWidth = this.MeasureMaxLabelWidth();
                this.labelWidthMeasured = true;
            }
            return this.maxLabelWidth;
        }
    }

    private bool ShowsSeriesLabels
    {
        get
        {
            // Labels need a non-negative primary angle and a depth axis that exists, shows labels
            // and is not deleted.
            if (this.GetPrimaryAngle() < 0)
            {
                return false;
            }
            if (this.CurrentAxis == null)
            {
                return false;
            }
            if (this.CurrentAxis.IsLabelsHidden())
            {
                return false;
            }
            return !this.CurrentAxis.IsDeleted();
        }
    }

    private int TickInterval
    {
        // Label spacing in slots for OnInitialize, from the vertical step and axis text, used
        // there as a modulus.
        get { return NumberFormatter.CalculateStepCount(this.verticalExtent, this.CurrentAxis.GetTextProperties(), this.plane); }
    }
}
