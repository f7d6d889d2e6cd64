/// <summary>
/// Draws a chart plane in polar form, where category values become angles and value-axis values
/// become distances from the plot center. Every point goes through ToPolarPoint, which subtracts
/// each axis minimum, scales the category by AngleStep and the value by RadiusScale, and takes the
/// end point of an ArcPath on the circle of that radius. LayoutPlane widens margins from measured
/// category labels and then ApplyMinimumMargins. DrawCategories, DrawLabels and DrawSeries draw
/// spokes, grid polygons and value labels, and labels reach the canvas through DrawItemLabel.
/// MapPoint accepts coordinates in either axis order, depending on categoryAxisFirst.
/// </summary>
internal class PolarChartPlane : ChartPlaneRenderer {
    internal PolarChartPlane(AxisModel longpass, AxisModel latpass, ChartContext cachedConfigData, System.Drawing.RectangleF fontMeasureRect, bool enableSelfChecking)
        : base(longpass, latpass, cachedConfigData, fontMeasureRect) {
        // The self-checking flag is not stored here and is only handed on to Initialize, after the
        // base constructor has taken both axes, the context and the measuring rectangle.
        Initialize(enableSelfChecking);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType {
        get {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
        }
    }
    /// <summary>
    /// The radius is half the smaller plot side, so the circle fits the plot area: for a 400 by 300
    /// plot it is 150.
    /// </summary>
    internal float Radius {
        get {
            if (this.PlotWidth() > this.PlotHeight())
                return this.PlotHeight() / 2f;
            return this.PlotWidth() / 2f;
        }
    }
    private float LabelSpacing {
        get {
            // This divides the radius evenly among the gaps between value labels, so five labels
            // on a radius of 150 give a spacing of 37.5.
            return this.Radius / (this.valueAxis.Labels().Length - 1);
        }
    }
    private int LabelInterval {
        get {
            return SeriesMath.LabelStep(this.LabelSpacing, this.valueAxis.TextFormat(), this.context);
        }
    }
    private float RadiusScale {
        get {
            // This is the number of points per value unit: a radius of 150 over a value span of 30
            // gives 5 points per unit.
            return this.Radius / this.valueAxis.Span();
        }
    }
    private float AngleStep {
        get {
            // This is the number of degrees per category unit: a category span of 4 gives 90
            // degrees, so one full turn covers the span.
            return 360f / this.categoryAxis.Span();
        }
    }
    public override System.Drawing.PointF MapPoint(float x, float y) {
        // When categoryAxisFirst is false, the caller's x is the value and its y is the category,
        // so the two are swapped before the polar mapping.
        float _x = this.categoryAxisFirst ? x : y;
        float _y = this.categoryAxisFirst ? y : x;
        return this.ToPolarPoint(_x, _y);
    }
    private System.Drawing.PointF ToPolarPoint(float xWithOffset, float yWithOffset) {
        xWithOffset -= this.categoryAxis.Minimum();
        yWithOffset -= this.valueAxis.Minimum();
        // A zero value offset returns the center at once, so no arc is built inside zero-sized
        // bounds.
        if (AngleMath.IsZero((double)yWithOffset))
            return this.Center();
        float ySizeInPoints = yWithOffset * this.RadiusScale;
        float x = xWithOffset * this.AngleStep;
        System.Drawing.PointF center = this.Center();
        // This square is the bounding box of the circle whose radius matches the scaled value. For
        // example, a value offset of 10 at 5 points per unit gives a 100 by 100 box around the
        // center.
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(center.X - ySizeInPoints, center.Y - ySizeInPoints, ySizeInPoints * 2f, ySizeInPoints * 2f);
        ArcPath arc = new ArcPath(bounds, -90.0, (double)x);
        return arc.EndPoint();
    }
    public override System.Drawing.PointF Center() {
        return new System.Drawing.PointF(this.leftMargin + this.PlotWidth() / 2f, this.topMargin + this.PlotHeight() / 2f);
    }
    protected override void DrawCategories() {
        System.Drawing.PointF center = this.Center();
        AxisLabel[] axisLabels = this.categoryAxis.Labels();
        for (int index = 0; index < axisLabels.Length; index++) {
            AxisLabel label = axisLabels[index];
            // Each spoke runs from the center to the category's angle at the value axis maximum,
            // which is the outer edge of the circle.
            System.Drawing.PointF pointOnRadius = this.ToPolarPoint(label.Value(), this.valueAxis.Maximum());
            this.DrawLine(center, pointOnRadius, this.valueAxis.LineFormat());
            this.DrawLabel(label, false);
        }
    }
    protected override void DrawSeries() {
        int labelNumber = 0;
        while (labelNumber < this.valueAxis.Labels().Length) {
            // Only every LabelInterval-th value label is drawn, counting from index zero, so an
            // interval of 2 draws labels 0, 2, 4 and so on.
            if (labelNumber % this.LabelInterval != 0) {
                labelNumber++;
                continue;
            }
            this.DrawLabel(this.valueAxis.Labels()[labelNumber], true);
            labelNumber++;
        }
    }
    protected override void DrawItemLabel(AxisLabel label, bool isValueLabel) {
        AxisModel axis = this.categoryAxis;
        if (isValueLabel)
            axis = this.valueAxis;
        // Value labels sit along the spoke at the category maximum, at their own radius. Category
        // labels sit on the outer circle at their own angle.
        float angleValue = isValueLabel ? this.categoryAxis.Maximum() : label.Value();
        float radiusValue = isValueLabel ? label.Value() : this.valueAxis.Maximum();
        System.Drawing.PointF pointOnRadius = this.ToPolarPoint(angleValue, radiusValue);
        System.Drawing.PointF pointToDraw = pointOnRadius;
        LayoutItem layout = label.Layout(this.context.Measurer(), axis.TextFormat(), axis.LineFormat(), this.context);
        System.Drawing.RectangleF measureBox = layout.Bounds();
        if (isValueLabel) {
            // The value label's right edge is placed valueLabelGap to the left of its point, and
            // the label is centered vertically on that point.
            pointToDraw = new System.Drawing.PointF(pointOnRadius.X - (measureBox.Width + this.valueLabelGap), pointOnRadius.Y - measureBox.Height / 2f);
        }
        else {
            // The angle decides the side of the circle the label goes on. With four categories
            // from 0, the value 1 gives 90 degrees, so the label goes to the right of the point.
            // Angles below 0 or from 360 upward match no branch and keep the unshifted point.
            float angle = (label.Value() - this.categoryAxis.Minimum()) * this.AngleStep;
            if (angle == 0f)
                pointToDraw = new System.Drawing.PointF(pointOnRadius.X - measureBox.Width / 2f, pointOnRadius.Y - (measureBox.Height + this.labelGap));
            else if (angle > 0f && angle < 180f)
                pointToDraw = new System.Drawing.PointF(pointOnRadius.X + this.labelGap, pointOnRadius.Y - measureBox.Height / 2f);
            else if (angle == 180f)
                pointToDraw = new System.Drawing.PointF(pointOnRadius.X - measureBox.Width / 2f, pointOnRadius.Y + this.labelGap);
            else if (angle > 180f && angle < 360f)
                pointToDraw = new System.Drawing.PointF(pointOnRadius.X - measureBox.Width - this.labelGap, pointOnRadius.Y - measureBox.Height / 2f);
        }
        layout.Element().Transform().Translate(pointToDraw.X, pointToDraw.Y);
        this.context.Canvas().Add((DrawingElement)layout.Element());
    }
    protected override void Reset() {
    }
    protected override void DrawLabels() {
        // Minor grid lines are drawn before major ones, and each set is drawn only when its format
        // is present.
        if (this.valueAxis.MinorGridLines() != null)
            this.DrawGridLines(false);
        if (this.valueAxis.MajorGridLines() != null)
            this.DrawGridLines(true);
    }
    private void DrawGridLines(bool isMajor) {
        AxisLabel[] labelList = isMajor ? this.valueAxis.Labels() : this.valueAxis.MinorLabels();
        GridLineFormat labelStyle = isMajor ? this.valueAxis.MajorGridLines() : this.valueAxis.MinorGridLines();
        for (int a = 0; a < labelList.Length; a++) {
            AxisLabel label = labelList[a];
            // For each value label, one point is placed at that label's radius on every category
            // angle, and these points are drawn as one closed ring.
            System.Drawing.PointF[] labelPoints = new System.Drawing.PointF[this.categoryAxis.Labels().Length];
            for (int b = 0; b < this.categoryAxis.Labels().Length; b++) {
                AxisLabel category = this.categoryAxis.Labels()[b];
                System.Drawing.PointF point = this.ToPolarPoint(category.Value(), label.Value());
                labelPoints[b] = point;
            }
            this.DrawPolygon(labelPoints, labelStyle, isMajor);
        }
    }
    protected override void LayoutPlane() {
        float topOffset = this.headerHeight + this.labelGap;
        // The top margin starts again from the header height plus the gap, while the other margins
        // only grow through Math.Max across the labels.
        this.topMargin = topOffset;
        AxisLabel[] array = this.categoryAxis.Labels();
        for (int index = 0; index < array.Length; ++index) {
            AxisLabel categoryLabel = array[index];
            float categoryValue = (categoryLabel.Value() - this.categoryAxis.Minimum()) * this.AngleStep;
            double radians = AngleMath.ToRadians(categoryValue);
            LayoutItem layout = categoryLabel.Layout(this.context.Measurer(), this.categoryAxis.TextFormat(), this.categoryAxis.LineFormat(), this.context);
            System.Drawing.RectangleF layoutSize = layout.Bounds();
            float labelWidth = layoutSize.Width + this.labelGap;
            if (categoryValue == 0f || categoryValue == 180f) {
                // Labels at 0 or 180 degrees are centered on their spoke, so only half their width
                // plus the gap can stick out past the radius on either side.
                this.leftMargin = System.Math.Max(this.leftMargin, labelWidth / 2f - this.Radius);
                this.rightMargin = System.Math.Max(this.rightMargin, labelWidth / 2f - this.Radius);
            }
            // For a label at 90 degrees, the sine is 1 and the overhang equals the full label
            // width plus the gap. Near the top or bottom, the overhang shrinks by the horizontal
            // room left between the spoke end and the circle's edge.
            float overhang = labelWidth - (this.Radius - (float)System.Math.Abs(System.Math.Sin(radians)) * this.Radius);
            if (categoryValue > 0f && categoryValue < 180f)
                this.rightMargin = System.Math.Max(this.rightMargin, overhang);
            else if (categoryValue > 180f && categoryValue < 360f)
                this.leftMargin = System.Math.Max(this.leftMargin, overhang);
            float resultHeight = topOffset - (this.Radius + (float)System.Math.Cos(radians) * this.Radius);
            this.bottomMargin = System.Math.Max(this.bottomMargin, resultHeight);
        }
        this.ApplyMinimumMargins();
    }
    private void ApplyMinimumMargins() {
        float minHorizontalMargin = (this.plotBounds.Width - this.Radius * 2f) / 2f;
        float minVerticalMargin = (this.plotBounds.Height - this.Radius * 2f) / 2f;
        // When both margins on an axis are smaller than the free space left around the circle,
        // both are set to half of that space, which centers the circle. For example, a plot width
        // of 500 and a radius of 150 give 100 on each side.
        if (this.leftMargin < minHorizontalMargin && this.rightMargin < minHorizontalMargin) {
            this.leftMargin = minHorizontalMargin;
            this.rightMargin = minHorizontalMargin;
        }
        if (this.topMargin < minVerticalMargin && this.bottomMargin < minVerticalMargin) {
            this.topMargin = minVerticalMargin;
            this.bottomMargin = minVerticalMargin;
        }
    }
}
