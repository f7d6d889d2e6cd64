/// <summary>
/// Lays out and draws a polar, radar-style chart frame: one axis supplies angles, the other
/// supplies distances from the centre, and each pair is mapped to a screen point by PolarToPoint.
/// ComputeMargins sizes the margins from the angle labels and then centres the circle. RenderPasses
/// draws the gridline polygons, RenderSeries draws the spokes with their angle labels, and
/// CalculateBounds places the value labels. Every geometric member reads Radius, which is half of
/// the smaller plot dimension. For example, a 300×200 plot gives a radius of 100.
/// </summary>
internal class PolarChartRenderer : PlaneRenderer {
    internal PolarChartRenderer(ChartAxis firstAxis, ChartAxis secondAxis, RenderContext context, System.Drawing.RectangleF plotArea, bool swapAxes) : base(firstAxis, secondAxis, context, plotArea) {
        Initialize(swapAxes);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType {
        get {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
        }
    }
    internal float Radius {
        get {
            return PlotWidth > PlotHeight ? PlotHeight / 2f : PlotWidth / 2f;
        }
    }
    /// <summary>
    /// The pixel gap between value ticks along a spoke. For example, a radius of 100 with 5 ticks
    /// gives 25.
    /// </summary>
    private float ValueTickSpacing {
        get {
            return Radius / (ValueAxis.Ticks.Length - 1);
        }
    }
    /// <summary>
    /// How many value ticks to skip between drawn labels, based on how much room each tick has.
    /// </summary>
    private int ValueLabelStep {
        get {
            return BarPainter.GetLabelStep(ValueTickSpacing, ValueAxis.TextFormat, Context);
        }
    }
    /// <summary>
    /// For example, a radius of 100 over a value range of 50 gives 2 pixels per unit.
    /// </summary>
    private float RadiusPerUnit {
        get {
            return Radius / ValueAxis.Range;
        }
    }
    /// <summary>
    /// One full angle-axis range spans the whole circle. For example, a range of 12 gives 30
    /// degrees per unit.
    /// </summary>
    private float DegreesPerUnit {
        get {
            return 360f / AngleAxis.Range;
        }
    }
    public override System.Drawing.PointF ToPoint(float x, float y) {
        // XIsAngle decides which coordinate is the angle, so swapped axes still map correctly.
        float angle = XIsAngle ? x : y;
        float distance = XIsAngle ? y : x;
        return PolarToPoint(angle, distance);
    }
    private System.Drawing.PointF PolarToPoint(float angleValue, float radialValue) {
        // Both values are shifted so that each axis minimum maps to angle 0 and distance 0.
        angleValue -= AngleAxis.Minimum;
        radialValue -= ValueAxis.Minimum;
        // A zero distance returns the centre directly instead of building a zero-size circle.
        if (AngleMath.IsZero(radialValue)) {
            return Center();
        }
        float degrees = angleValue * DegreesPerUnit;
        float distance = radialValue * RadiusPerUnit;
        System.Drawing.PointF center = Center();
        System.Drawing.RectangleF circle = new System.Drawing.RectangleF(center.X - distance, center.Y - distance, distance * 2f, distance * 2f);
        // The sweep starts at -90 degrees, so angle 0 is at the top and angles grow clockwise,
        // which matches the label placement in DrawDataLabel.
        EllipticArc arc = new EllipticArc(circle, -90d, degrees);
        return arc.EndPoint;
    }
    public override System.Drawing.PointF Center() {
        return new System.Drawing.PointF(LeftMargin + PlotWidth / 2f, TopMargin + PlotHeight / 2f);
    }
    protected override void RenderSeries() {
        System.Drawing.PointF center = Center();
        // Each angle tick gets a spoke from the centre out to the maximum value, plus its label.
        foreach (AxisScale tick in AngleAxis.Ticks) {
            System.Drawing.PointF end = PolarToPoint(tick.Value, ValueAxis.Maximum);
            DrawLine(center, end, ValueAxis.LineFormat);
            DrawDataLabel(tick, false);
        }
    }
    protected override void CalculateBounds() {
        for (int i = 0; i < ValueAxis.Ticks.Length; i++) {
            // Value labels start at tick 0 and repeat every ValueLabelStep ticks. With a step of
            // 2, ticks 0, 2 and 4 get labels.
            if (i % ValueLabelStep == 0) {
                DrawDataLabel(ValueAxis.Ticks[i], true);
            }
        }
    }
    protected override void DrawDataLabel(AxisScale scale, bool isValueLabel) {
        ChartAxis axis = isValueLabel ? ValueAxis : AngleAxis;
        // Value labels sit on the spoke at AngleAxis.Maximum. That spoke lies at 360 degrees, the
        // same place as 0, so it is the top spoke.
        float angle = isValueLabel ? AngleAxis.Maximum : scale.Value;
        float distance = isValueLabel ? scale.Value : ValueAxis.Maximum;
        System.Drawing.PointF anchor = PolarToPoint(angle, distance);
        System.Drawing.PointF location = anchor;
        TextBlock label = scale.CreateLabel(Context.Measurer, axis.TextFormat, axis.LineFormat, Context);
        if (isValueLabel) {
            // A value label is right-aligned against its point with LabelOffset of space, and
            // centred vertically.
            location = new System.Drawing.PointF(anchor.X - (label.Bounds.Width + LabelOffset), anchor.Y - label.Bounds.Height / 2f);
        } else {
            float degrees = (scale.Value - AngleAxis.Minimum) * DegreesPerUnit;
            // Angle labels are placed by the side of the circle they fall on: above at 0, to the
            // right up to 180, below at 180, and to the left up to 360. Any other angle leaves the
            // label at its anchor.
            if (degrees == 0f) {
                location = new System.Drawing.PointF(anchor.X - label.Bounds.Width / 2f, anchor.Y - (label.Bounds.Height + LabelSpacing));
            } else if (degrees > 0f && degrees < 180f) {
                location = new System.Drawing.PointF(anchor.X + LabelSpacing, anchor.Y - label.Bounds.Height / 2f);
            } else if (degrees == 180f) {
                location = new System.Drawing.PointF(anchor.X - label.Bounds.Width / 2f, anchor.Y + LabelSpacing);
            } else if (degrees > 180f && degrees < 360f) {
                location = new System.Drawing.PointF(anchor.X - label.Bounds.Width - LabelSpacing, anchor.Y - label.Bounds.Height / 2f);
            }
        }
        label.Element.Placement.MoveTo(location.X, location.Y);
        Context.Canvas.Append((ContentNode)label.Element);
    }
    protected override void Prepare() {
    }
    protected override void RenderPasses() {
        // Minor gridlines are drawn first, so major ones are painted over them.
        if (ValueAxis.MinorGridlines != null) {
            DrawGridlines(false);
        }
        if (ValueAxis.MajorGridlines != null) {
            DrawGridlines(true);
        }
    }
    private void DrawGridlines(bool major) {
        AxisScale[] ticks = major ? ValueAxis.Ticks : ValueAxis.MinorTicks;
        GridlineFormat format = major ? ValueAxis.MajorGridlines : ValueAxis.MinorGridlines;
        foreach (AxisScale tick in ticks) {
            // Each value tick becomes a polygon with one vertex per angle spoke, not a circle.
            System.Drawing.PointF[] polygon = new System.Drawing.PointF[AngleAxis.Ticks.Length];
            for (int i = 0; i < AngleAxis.Ticks.Length; i++) {
                AxisScale spoke = AngleAxis.Ticks[i];
                polygon[i] = PolarToPoint(spoke.Value, tick.Value);
            }
            DrawGridPolygon(polygon, format, major);
        }
    }
    protected override void ComputeMargins() {
        float top = TitleHeight + LabelSpacing;
        TopMargin = top;
        foreach (AxisScale tick in AngleAxis.Ticks) {
            float degrees = (tick.Value - AngleAxis.Minimum) * DegreesPerUnit;
            double radians = AngleMath.ToRadians(degrees);
            TextBlock label = tick.CreateLabel(Context.Measurer, AngleAxis.TextFormat, AngleAxis.LineFormat, Context);
            float width = label.Bounds.Width + LabelSpacing;
            if (degrees == 0f || degrees == 180f) {
                // Labels at 0 and 180 degrees are centred on their spoke, so only the part of half
                // their width beyond the radius counts here.
                LeftMargin = System.Math.Max(LeftMargin, width / 2f - Radius);
                RightMargin = System.Math.Max(RightMargin, width / 2f - Radius);
            }
            // The sideways room shrinks as the label moves toward the widest point of the circle.
            // At 90 degrees the sine is 1 and the overflow is the full label width. At 30 degrees,
            // with a radius of 100 and a width of 60, it is 60 − 50 = 10.
            float overflow = width - (Radius - (float)System.Math.Abs(System.Math.Sin(radians)) * Radius);
            if (degrees > 0f && degrees < 180f) {
                RightMargin = System.Math.Max(RightMargin, overflow);
            } else if (degrees > 180f && degrees < 360f) {
                LeftMargin = System.Math.Max(LeftMargin, overflow);
            }
            float below = top - (Radius + (float)System.Math.Cos(radians) * Radius);
            // Margins only grow through Max, so the largest demand among the labels wins.
            BottomMargin = System.Math.Max(BottomMargin, below);
        }
        BalanceMargins();
    }
    private void BalanceMargins() {
        float horizontal = (PlotArea.Width - Radius * 2f) / 2f;
        float vertical = (PlotArea.Height - Radius * 2f) / 2f;
        // When both side margins are smaller than the space left beside a centred circle, both are
        // set to that space. For example, a width of 500 with a radius of 100 gives 150 on each
        // side.
        if (LeftMargin < horizontal && RightMargin < horizontal) {
            LeftMargin = horizontal;
            RightMargin = horizontal;
        }
        if (TopMargin < vertical && BottomMargin < vertical) {
            TopMargin = vertical;
            BottomMargin = vertical;
        }
    }
}
