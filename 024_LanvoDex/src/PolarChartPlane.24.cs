/*
 * Maps chart data onto a circle and draws its spokes, grid rings and axis labels. A data pair goes
 * through ComputePoint, which orders it by the reversed flag, and then through PolarToPoint, which
 * turns an angle and a radius into a point around Center. The field named valueAxis supplies the
 * angle, spread over 360 degrees, and the field named angleAxis supplies the radius. ComputeBounds
 * measures the value labels to set maxRight, maxBottom, maxTop and centerY, which Center reads
 * when placing every point.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : BaseChartPlane {
    /// <summary>
    /// The flag decides which of ComputePoint's two coordinates is the angle.
    /// </summary>
    internal PolarChartPlane(ChartAxis A_0, ChartAxis A_1, PlaneContext A_2, RectangleF A_3, bool A_4) : 
        base(A_0, A_1, A_2, A_3) {
        SetReversed(A_4);
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Uses half the smaller plot side so the circle fits in both directions; a 300 by 200 plot
    /// gives 100.
    /// </summary>
    internal float OuterRadius()
    {
        return (PlotWidth()>PlotHeight()?PlotHeight():PlotWidth())/2f;
    }

    /// <summary>
    /// This is the radial distance between neighbouring radius ticks: n ticks bound n - 1 gaps, so
    /// 5 ticks on radius 100 give 25.
    /// </summary>
    private float TickSpacing()
    {
        return OuterRadius() / (angleAxis.Ticks().Length - 1);

    }

    /// <summary>
    /// This is how many radius ticks to advance between labels, chosen from the tick spacing and
    /// the label font. DrawAxis labels each tick whose index is a multiple of it.
    /// </summary>
    private int LabelStep()
    {
        return ChartMath.LabelInterval(TickSpacing(), this.angleAxis.LabelFont(), renderContext);

    }

    /// <summary>
    /// Gives pixels per radial unit; radius 100 over a span of 50 gives 2.
    /// </summary>
    private float RadiusScale()
    {
        return OuterRadius()/this.angleAxis.Span();
    }

    /// <summary>
    /// Gives degrees per unit of valueAxis, so the full span covers one turn; a span of 12 gives
    /// 30.
    /// </summary>
    private float AngleScale() {
        return 360f / this.valueAxis.Span();
    }

    /// <summary>
    /// When reversed, the first coordinate is the angle and the second is the radius; otherwise
    /// they are swapped.
    /// </summary>
    public override PointF ComputePoint(float A_0, float A_1) {
        float angleValue;
        float radiusValue;
        if (this.isReversed) {
            angleValue = A_0;
            radiusValue = A_1;
        } else {
            angleValue = A_1;
            radiusValue = A_0;
        }
        return PolarToPoint(angleValue, radiusValue);
    }

    private PointF PolarToPoint(float A_0, float A_1) {

        // Both values are shifted so that each axis minimum lands on angle 0 and on the centre.
        A_0 -= this.valueAxis.Minimum();
        A_1 -= this.angleAxis.Minimum();
        // A zero radius is returned as the centre directly, which avoids building an arc on an
        // empty rectangle.
        if (AngleMath.IsZero(A_1)) {
            return this.Center();
        }

        var angle = A_0 * this.AngleScale();
        var radius = A_1 * this.RadiusScale();
        PointF cent = this.Center();
        // This is a square of side 2r around the centre. An arc that starts at -90 degrees and
        // sweeps the scaled angle ends on the wanted rim point.
        RectangleF rect = new RectangleF(cent.X - radius, cent.Y - radius, radius * 2f, radius * 2f);
        ArcShape arc = new ArcShape(rect, -90.0, (double)angle);
        return arc.EndPoint();
    }

    /// <summary>
    /// maxRight and centerY are the left and top margins kept free for labels; ComputeBounds and
    /// FitToPlotArea set them.
    /// </summary>
    public override PointF Center() {
        return new PointF(this.maxRight + this.PlotWidth() / 2f, this.centerY + this.PlotHeight() / 2f);
    }

    protected override void DrawPoints() {
        PointF center = this.Center();
        AxisTick[] ticks = this.valueAxis.Ticks();
        for (int i = 0; i < ticks.Length; i++) {
            AxisTick tick = ticks[i];
            // Draws one spoke per value tick, out to the largest radius.
            PointF end = PolarToPoint(tick.Value(), this.angleAxis.Maximum());
            this.DrawLine(center, end, this.angleAxis.Format());
            this.RenderLabel(tick ,false);
        }
    }

    protected override void DrawAxis() {
        for (int i = 0; i < this.angleAxis.Ticks().Length; i++) {
            if (i % this.LabelStep() == 0) {
                this.RenderLabel(this.angleAxis.Ticks()[i], true);
            }
        }
    }

    /// <summary>
    /// When A_1 is true, this labels a radial tick from angleAxis; when false, it labels an angle
    /// tick from valueAxis at the rim.
    /// </summary>
    protected override void DrawLabel(AxisTick A_0, bool A_1) {
        ChartAxis axis;
        if (A_1) {
            axis = this.angleAxis;
        } else {
            axis = this.valueAxis;
        }
        // Radial labels sit along the angle of valueAxis.Maximum, which scales to a full turn.
        float angleValue = A_1 ? this.valueAxis.Maximum() : A_0.Value();
        float radiusValue = A_1 ? A_0.Value() : this.angleAxis.Maximum();
        PointF anchor = this.PolarToPoint(angleValue, radiusValue);
        PointF position = anchor;
        TextBlock text = A_0.CreateText(this.renderContext.Measurer(), axis.LabelFont(), axis.Format(), this.renderContext);
        if (A_1) {
            // Radial labels end labelMargin before the anchor and are centred on it vertically.
            position = new PointF(anchor.X - (text.Bounds().Width + this.labelMargin), anchor.Y - text.Bounds().Height / 2f);
        } else {
            // Rim labels are pushed outward by quadrant: above at 0, right between 0 and 180,
            // below at 180, and left between 180 and 360. An angle of exactly 360 matches no
            // branch, so its label stays at the anchor.
            float angle = (A_0.Value() - this.valueAxis.Minimum()) * this.AngleScale();
            if (angle == 0f) {
                position = new PointF(anchor.X - text.Bounds().Width / 2f, anchor.Y - (text.Bounds().Height + this.labelGap));
            } else if (angle > 0f && angle < 180f) {
                position = new PointF(anchor.X + this.labelGap, anchor.Y - text.Bounds().Height / 2f);
            } else if (angle == 180f) {
                position = new PointF(anchor.X - text.Bounds().Width / 2f, anchor.Y + this.labelGap);
            } else if (angle > 180f && angle < 360f) {
                position = new PointF(anchor.X - text.Bounds().Width - this.labelGap, anchor.Y - text.Bounds().Height / 2f);
            }
        }
        text.Command().Transform().Translate(position.X, position.Y);
        this.renderContext.Commands().Add((DrawCommand)text.Command());
    }

    protected override void ClearLayout() {
       
    }

    protected override void LayoutChildren() {
        // The minor grid is requested before the major grid, so the major lines are issued after
        // the minor ones.
        if (this.angleAxis.MinorGridLines() != null) {
            this.DrawGrid(false);
        }
        if (this.angleAxis.MajorGridLines() != null) {
            this.DrawGrid(true);
        }
    }

    /// <summary>
    /// Each radial tick becomes a ring of points, one per value tick at that radius, so 6 value
    /// ticks give a six-vertex ring rather than a circle.
    /// </summary>
    private void DrawGrid(bool A_0) {
        AxisTick[] ticks;
        if (A_0) {
            ticks = this.angleAxis.Ticks();
        } else {
            ticks = this.angleAxis.MinorTicks();
        }
        AxisLine line;
        if (A_0) {
            line = this.angleAxis.MajorGridLines();
        } else {
            line = this.angleAxis.MinorGridLines();
        }
        foreach (AxisTick tick in ticks) {
            PointF[] points = new PointF[this.valueAxis.Ticks().Length];
            for (int j = 0; j < this.valueAxis.Ticks().Length; j++) {
                AxisTick angleTick = this.valueAxis.Ticks()[j];
                PointF point = this.PolarToPoint(angleTick.Value(), tick.Value());
                points[j] = point;
            }
            this.DrawGridLines(points, line, A_0);
        }
    }

    protected override void ComputeBounds() {
        // centerY starts from the horizontal start offset plus labelGap.
        float start = this.startX + this.labelGap;
        this.centerY = start;
        // The margins only grow through Math.Max here, so larger values set before are kept.
        AxisTick[] ticks = this.valueAxis.Ticks();
        for (int i = 0; i < ticks.Length; i++) {
            AxisTick tick = ticks[i];
            float angle = (tick.Value() - this.valueAxis.Minimum()) * this.AngleScale();
            double radians = AngleMath.ToRadians(angle);
            TextBlock text = tick.CreateText(this.renderContext.Measurer(), this.valueAxis.LabelFont(), this.valueAxis.Format(), this.renderContext);
            float labelWidth = text.Bounds().Width + this.labelGap;
            if (angle == 0f || angle == 180f) {
                // Labels at 0 and 180 are centred on their spoke, so only half their width can
                // stick out past the circle.
                this.maxRight = Math.Max(this.maxRight, labelWidth / 2f - this.OuterRadius());
                this.maxBottom = Math.Max(this.maxBottom, labelWidth / 2f - this.OuterRadius());
            }
            // The rim point lies R - |sin|·R inside the square's side edge, and any label width
            // beyond that overhangs. With R 100 at 30 degrees, a label 70 wide overhangs by 20.
            float extent = labelWidth - (OuterRadius() - (float)Math.Abs(Math.Sin(radians)) * this.OuterRadius());
            if (angle > 0f && angle < 180f) {
                this.maxBottom = Math.Max(this.maxBottom, extent);
            } else if (angle > 180f && angle < 360f) {
                this.maxRight = Math.Max(this.maxRight, extent);
            }
            // R + cos·R is how far below the top of the square the rim point lies, and it is
            // subtracted from the start offset.
            float top = start - (OuterRadius() + (float)Math.Cos(radians) * OuterRadius());
            this.maxTop = Math.Max(this.maxTop, top);
        }
        this.FitToPlotArea();
    }

    private void FitToPlotArea() {
        // If every label fits in the space the circle leaves free, the margins widen to that
        // space, which centres the circle. A width of 400 with R 100 gives 100 on each side.
        float horizontal = (this.plotArea.Width - this.OuterRadius() * 2f) / 2f;
        float vertical = (this.plotArea.Height - this.OuterRadius() * 2f) / 2f;
        if (this.maxRight < horizontal && this.maxBottom < horizontal) {
            this.maxRight = horizontal;
            this.maxBottom = horizontal;
        }
        if (this.centerY < vertical && this.maxTop < vertical) {
            this.centerY = vertical;
            this.maxTop = vertical;
        }
    }
}
