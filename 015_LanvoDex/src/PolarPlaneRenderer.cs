/*
 * Lays out and draws a polar chart plane, in which X-axis values become angles and Y-axis values
 * become distances from the plot-area center through PolarPointMapping. ComputeLayoutBounds widens
 * the margins so category labels fit, and ValidateSpacingConstants then centres the circle. The
 * spokes, gridlines and labels all reuse the same mapping.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlaneRenderer : ChartPlaneRenderer {
    internal PolarPlaneRenderer(ChartAxis xAxis, ChartAxis yAxis, RenderContext2 context, RectangleF bounds, System.Boolean mirrored) : base(xAxis, yAxis, context, bounds) {
        this.Mirrored = mirrored;
    }

    public override DmlChartPlaneType GetPlaneType() {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Half the shorter plot-area side, so the circle fits both ways; a 300 by 200 plot area gives
    /// a radius of 100.
    /// </summary>
    internal float Radius {
        get {
            if (this.PlotAreaWidth > this.PlotAreaHeight) {
                return this.PlotAreaHeight / 2f;
            }
            return this.PlotAreaWidth / 2f;
        }
    }

    /// <summary>
    /// Pixel gap between consecutive Y data points, so a radius of 100 with 5 points gives 100 / 4
    /// = 25.
    /// </summary>
    private float MarkerSpacing {
        get {
            return this.Radius / (this.YAxis.DataPoints.Length - 1);
        }
    }

    /// <summary>
    /// Stride for RenderMarkers, which labels only every n-th Y data point.
    /// </summary>
    private int MarkSpacingCounter {
        get {
            return AxisMath.ValidateCounter(this.MarkerSpacing, this.YAxis.TextFormat, this.Context);
        }
    }

    /// <summary>
    /// Pixels per Y-axis unit, so a radius of 100 over an axis length of 50 gives 2.
    /// </summary>
    private float RadialValueSpacingMarkers {
        get {
            return this.Radius / this.YAxis.AxisLength;
        }
    }

    /// <summary>
    /// Degrees per X-axis unit, so an axis length of 6 gives 60 degrees per step.
    /// </summary>
    private float RadialCategorySpacingMarkers {
        get {
            return 360f / this.XAxis.AxisLength;
        }
    }

    /// <summary>
    /// With isMirrored set, x becomes the angle and y the distance from the center; otherwise the
    /// two are swapped.
    /// </summary>
    public override PointF PointMapping(float x, float y) {
        float xValue = this.isMirrored ? x : y;
        float yValue = this.isMirrored ? y : x;
        return this.PolarPointMapping(xValue, yValue);
    }

    /// <summary>
    /// Offsets from each axis minimum are scaled to degrees and pixels, and RotatedPoint is read
    /// from an arc on that circle starting at -90 degrees. For example, an X offset of 1 at 60
    /// degrees per unit with a Y offset of 25 at 2 pixels per unit gives a 60-degree sweep on a
    /// 50-pixel circle.
    /// </summary>
    private PointF PolarPointMapping(float xValue, float yValue) {
        xValue -= this.XAxis.MinValue;
        yValue -= this.YAxis.MinValue;
        // A zero radial offset maps straight to the center, so no empty ellipse is built.
        if (MathHelper.IsZero((double)yValue)) {
            return this.PlotAreaCenter;
        }
        float angle = xValue * this.RadialCategorySpacingMarkers;
        float unitValue = yValue * this.RadialValueSpacingMarkers;
        PointF center = this.PlotAreaCenter;
        RectangleF ellipse = new RectangleF(center.X - unitValue, center.Y - unitValue, unitValue * 2, unitValue * 2);
        ArcGeometry2 calculator = new ArcGeometry2(ellipse, -90, angle);
        return calculator.RotatedPoint;
    }

    public override PointF GetCenter() {
        return new PointF(this.PlotAreaLeft + this.PlotAreaWidth / 2f, this.PlotAreaTop + this.PlotAreaHeight / 2f);
    }

    /// <summary>
    /// Draws one spoke per category, from the center out to the Y maximum, followed by its label.
    /// </summary>
    protected override void RenderPoints() {
        PointF o = this.PlotAreaCenter;
        ChartValueBase[] markers = this.XAxis.DataPoints;
        for (int i = 0; i < markers.Length; i++) {
            ChartValueBase marker = markers[i];
            PointF p = this.PolarPointMapping(marker.GetValue(), this.YAxis.MaxValue);
            this.DrawLine(o, p, this.YAxis.ShapeFormat);
            this.DrawAxisLabel(marker, false);
        }
    }

    /// <summary>
    /// Index 0 passes the stride test, so labelling starts at the first Y data point.
    /// </summary>
    protected override void RenderMarkers() {
        for (int i = 0; i < this.YAxis.DataPoints.Length; i++) {
            if (i % this.MarkSpacingCounter != 0) {
                continue;
            }

            this.DrawAxisLabel(this.YAxis.DataPoints[i], true);
        }
    }

    /// <summary>
    /// Value labels sit on the spoke at the X maximum, placed to the left of their point with a
    /// LabelSpacing gap. Category labels sit at the Y maximum and are placed by their angle.
    /// </summary>
    protected override void DrawLabel(ChartValueBase marker, System.Boolean valueLabel) {
        ChartAxis axis = valueLabel ? this.YAxis : this.XAxis;
        float xValue = valueLabel ? this.XAxis.MaxValue : marker.GetValue();
        float yValue = valueLabel ? marker.GetValue() : this.YAxis.MaxValue;
        PointF markerPoint = this.PolarPointMapping(xValue, yValue);
        PointF location = markerPoint;
        TransformedShape label = marker.CreateLabel(this.Context.Document, axis.TextFormat, axis.ShapeFormat, this.Context);
        if (valueLabel) {
            location = new PointF(markerPoint.X - (label.Bounds.Width + this.LabelSpacing), markerPoint.Y - label.Bounds.Height / 2f);
        } else {
            float angle = (marker.GetValue() - this.XAxis.MinValue) * this.RadialCategorySpacingMarkers;
            // At 0 degrees the label is centred above its point, between 0 and 180 it goes to the
            // right, at 180 it is centred below, and between 180 and 360 it goes to the left. Any
            // other angle leaves the label's corner on the point.
            if (angle == 0f) {
                location = new PointF(markerPoint.X - label.Bounds.Width / 2f, markerPoint.Y - (label.Bounds.Height + this.LabelDistance));
            } else if (angle > 0f && angle < 180f) {
                location = new PointF(markerPoint.X + this.LabelDistance, markerPoint.Y - label.Bounds.Height / 2f);
            } else if (angle == 180f) {
                location = new PointF(markerPoint.X - label.Bounds.Width / 2f, markerPoint.Y + this.LabelDistance);
            } else if (angle > 180f && angle < 360f) {
                location = new PointF(markerPoint.X - label.Bounds.Width - this.LabelDistance, markerPoint.Y - label.Bounds.Height / 2f);
            }
        }

        label.Drawing.Transform.Translate(location.X, location.Y);
        this.Context.Drawables.Add(label.Drawing);
    }

    protected override void ResetLayout() {
    }

    /// <summary>
    /// Minor gridlines are drawn before major ones.
    /// </summary>
    protected override void RenderGridlines() {
        if (this.YAxis.MinorGridlines != null) {
            this.DrawGridlines(false);
        }

        if (this.YAxis.MajorGridlines != null) {
            this.DrawGridlines(true);
        }
    }

    /// <summary>
    /// Each gridline is a polygon joining every category at one Y value, so the grid has straight
    /// edges rather than circles. Major lines use the Y data points and minor lines use the ticks.
    /// </summary>
    private void DrawGridlines(System.Boolean major) {
        ChartValueBase[] values = major ? this.YAxis.DataPoints : this.YAxis.Ticks;
        GdiObjectPair pen = major ? this.YAxis.MajorGridlines : this.YAxis.MinorGridlines;
        foreach (ChartValueBase value in values) {
            PointF[] polygon = new PointF[this.XAxis.DataPoints.Length];
            for (int i = 0; i < this.XAxis.DataPoints.Length; i++) {
                ChartValueBase category = this.XAxis.DataPoints[i];
                polygon[i] = this.PolarPointMapping(category.GetValue(), value.GetValue());
            }

            this.DrawGridPolygon(polygon, pen, major);
        }
    }

    /// <summary>
    /// Margins only grow through Math.Max, so on each side the label needing the most room sets the
    /// margin.
    /// </summary>
    protected override void ComputeLayoutBounds() {
        float top = this.HeaderHeight + this.LabelDistance;
        this.PlotAreaTop = top;
        ChartValueBase[] categories = this.XAxis.DataPoints;
        for (int i = 0; i < categories.Length; i++) {
            ChartValueBase category = categories[i];
            float angle = (category.GetValue() - this.XAxis.MinValue) * this.RadialCategorySpacingMarkers;
            double radians = MathHelper.ToRadians(angle);
            TransformedShape label = category.CreateLabel(this.Context.Document, this.XAxis.TextFormat, this.XAxis.ShapeFormat, this.Context);
            float labelWidth = label.Bounds.Width + this.LabelDistance;
            // Top and bottom labels are centred on their point, so each side needs only half the
            // label width beyond the radius.
            if (angle == 0f || angle == 180f) {
                this.PlotAreaLeft = Math.Max(this.PlotAreaLeft, labelWidth / 2f - this.Radius);
                this.PlotAreaRight = Math.Max(this.PlotAreaRight, labelWidth / 2f - this.Radius);
            }

            // Room a side label needs beyond what the circle leaves free at that angle. A 45-pixel
            // label at 30 degrees with a radius of 100 gives 45 - (100 - 50) = -5, so it adds
            // nothing, while at 90 degrees it needs all 45.
            float horizontal = labelWidth - (this.Radius - (float)Math.Abs(Math.Sin(radians)) * this.Radius);
            if (angle > 0f && angle < 180f) {
                this.PlotAreaRight = Math.Max(this.PlotAreaRight, horizontal);
            } else if (angle > 180f && angle < 360f) {
                this.PlotAreaLeft = Math.Max(this.PlotAreaLeft, horizontal);
            }

            float vertical = top - (this.Radius + (float)Math.Cos(radians) * this.Radius);
            this.PlotAreaBottom = Math.Max(this.PlotAreaBottom, vertical);
        }

        this.ValidateSpacingConstants();
    }

    /// <summary>
    /// Half the space left beside the circle's diameter, so bounds 400 wide with a radius of 150
    /// give 50. When both opposite margins are below that share, both are set to it, which centres
    /// the circle; otherwise the pair stays as computed.
    /// </summary>
    private void ValidateSpacingConstants() {
        float maxWidth = (this.Bounds.Width - this.Radius * 2f) / 2f;
        float maxHeight = (this.Bounds.Height - this.Radius * 2f) / 2f;
        if (this.PlotAreaLeft < maxWidth && this.PlotAreaRight < maxWidth) {
            this.PlotAreaLeft = maxWidth;
            this.PlotAreaRight = maxWidth;
        }

        if (this.PlotAreaTop < maxHeight && this.PlotAreaBottom < maxHeight) {
            this.PlotAreaTop = maxHeight;
            this.PlotAreaBottom = maxHeight;
        }
    }
}
