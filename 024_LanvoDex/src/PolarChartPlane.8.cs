/// <summary>
/// Lays out and draws a polar chart. Category values become angles and value-axis values become
/// distances from the plot centre. PolarToPoint is the single mapping shared by MapPoint, the
/// spokes, the labels and the grid lines. LayoutAxis grows the margins so category labels fit
/// around the circle, and AdjustMargins then centres it. Each drawing method pushes a new AxisPart,
/// fills it and pops it before returning it.
/// </summary>
internal class PolarChartPlane : ChartPlaneBase {
    internal PolarChartPlane(PolarChartInfo chartInfo, AxisOrientation orientation, System.Drawing.RectangleF rect, bool flag) : base(chartInfo.CategoryAxis(), chartInfo.ValueAxis(), orientation, rect, flag) { Initialize(); }

    public override System.Drawing.PointF MapPoint(float value, float index) {
        // When swapAxes is set, value gives the angle and index the radius. Otherwise value is
        // radial and index gives the angle.
        float val, axisIndex;
        if (swapAxes)
            axisIndex = index;
        else
            axisIndex = value;
        if (swapAxes)
            val = value;
        else
            val = index;
        return PolarToPoint(val, axisIndex);
    }

    private System.Drawing.PointF PolarToPoint(float val, float axisIndex) {
        // Both coordinates are made relative to their axis minimum. The minimum category therefore
        // lies at the start angle and the minimum value at the centre.
        val -= categoryAxis.Scale().Minimum();
        axisIndex -= valueAxis.Scale().Minimum();
        // A zero radius returns the centre directly instead of building an arc on a zero-size
        // rectangle.
        if (MathHelper.IsZero(axisIndex))
            return CenterPoint();
        // With a category span of 4, AngleScale is 90, so a category 2 above the minimum sweeps
        // 180 degrees.
        float num = val * AngleScale();
        float num2 = axisIndex * RadialScale();
        System.Drawing.PointF pointF = CenterPoint();
        System.Drawing.RectangleF rect = new System.Drawing.RectangleF(pointF.X - num2, pointF.Y - num2, num2 * 2f, num2 * 2f);
        // The point is the end of an arc around the centre that starts at -90 degrees.
        // RenderItem's label placement treats angle 0 as the top and angles below 180 as the
        // right-hand side.
        ArcPath pathGenerator = new ArcPath(rect, -90.0, num);
        return pathGenerator.EndPoint();
    }

    public override System.Drawing.PointF CenterPoint() { return new System.Drawing.PointF(leftMargin + PlotWidth() / 2f, topMargin + PlotHeight() / 2f); }

    /// <summary>
    /// Draws one spoke per category major point, from the centre out to the value maximum in the
    /// value-axis style, followed by that category's label.
    /// </summary>
    protected override AxisPart CreateSeriesGroup() {
        System.Drawing.PointF centerPoint = CenterPoint();
        AxisPart progressController = new AxisPart();
        renderContext.PushGroup(progressController);
        System.Drawing.PointF point;
        foreach (DataPoint serieObject in categoryAxis.Scale().MajorPoints()) {
            point = PolarToPoint(serieObject.Value(), valueAxis.Scale().Maximum());
            DrawLine(centerPoint, point, valueAxis.Style());
            DrawItem(serieObject, false);
        }
        renderContext.PopGroup();
        return progressController;
    }

    protected override AxisPart CreateGroup() {
        AxisPart progressController = new AxisPart();
        renderContext.PushGroup(progressController);
        for (int i = 0; i < valueAxis.Scale().MajorPoints().Length; i++) {
            // Only every LabelInterval-th value major point gets a label, starting at index 0.
            // This thins labels that would crowd along the radius.
            if (i % LabelInterval() == 0) {
                DrawItem(valueAxis.Scale().MajorPoints()[i], true);
            }
        }
        renderContext.PopGroup();
        return progressController;
    }

    /// <summary>
    /// When flag is true, the label is for the value axis. It is placed at the category maximum, a
    /// full 360-degree turn that ends on the start spoke, and at the label's own radius. When flag
    /// is false, the label is for a category and sits on the outer circle.
    /// </summary>
    protected override void RenderItem(DataPoint serieObject, bool flag) {
        AxisData axis;
        if (flag)
            axis = valueAxis;
        else
            axis = categoryAxis;
        float serieValue;
        if (flag)
            serieValue = categoryAxis.Scale().Maximum();
        else
            serieValue = serieObject.Value();
        float height = valueAxis.Scale().Maximum();
        if (flag)
            height = serieObject.Value();
        System.Drawing.PointF point = PolarToPoint(serieValue, height);
        System.Drawing.PointF p = point;
        LabelBlock textDrawer = serieObject.CreateLabel(renderContext.Canvas(), axis.LabelFont(), axis.Style(), renderContext);
        if (flag) {
            p = new System.Drawing.PointF(point.X - (textDrawer.Bounds().Width + valueAxis.LabelOffset()), point.Y - textDrawer.Bounds().Height / 2f);
        } else {
            float angle = (serieObject.Value() - categoryAxis.Scale().Minimum()) * AngleScale();
            // Category labels are pushed outward by angle: above and centred at 0, to the right
            // between 0 and 180, below at 180, and to the left between 180 and 360. Any other
            // angle, such as exactly 360, leaves the label's corner at the point.
            if (angle == 0f) {
                p = new System.Drawing.PointF(point.X - textDrawer.Bounds().Width / 2f, point.Y - (textDrawer.Bounds().Height + categoryAxis.LabelOffset()));
            } else if (angle > 0f && angle < 180f) {
                p = new System.Drawing.PointF(point.X + categoryAxis.LabelOffset(), point.Y - textDrawer.Bounds().Height / 2f);
            } else if (angle == 180f) {
                p = new System.Drawing.PointF(point.X - textDrawer.Bounds().Width / 2f, point.Y + categoryAxis.LabelOffset());
            } else if (angle > 180f && angle < 360f) {
                p = new System.Drawing.PointF(point.X - textDrawer.Bounds().Width - categoryAxis.LabelOffset(), point.Y - textDrawer.Bounds().Height / 2f);
            }
        }
        textDrawer.Graphic().Transform().Translate(p.X, p.Y);
        renderContext.CurrentGroup().Add(textDrawer.Graphic());
    }

    protected override void ClearState() { }

    protected override void UpdateDataLabels() {
        if (valueAxis.MinorGridLines() != null) {
            DrawGridLines(false);
        }
        if (valueAxis.MajorGridLines() != null) {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool flag) {
        SeriesData dataLabelProperty;
        DataPoint[] points;
        if (flag) {
            dataLabelProperty = valueAxis.MajorGridLines();
            points = valueAxis.Scale().MajorPoints();
        } else {
            dataLabelProperty = valueAxis.MinorGridLines();
            points = valueAxis.Scale().MinorPoints();
        }
        for (int i = 0; i < points.Length; i++) {
            DataPoint point = points[i];
            // Each value tick becomes a polygon with one vertex per category major point at that
            // tick's radius. Three categories therefore give triangular grid lines rather than
            // circles.
            System.Drawing.PointF[] pointFs = new System.Drawing.PointF[categoryAxis.Scale().MajorPoints().Length];
            for (int j = 0; j < categoryAxis.Scale().MajorPoints().Length; j++) {
                DataPoint category = categoryAxis.Scale().MajorPoints()[j];
                System.Drawing.PointF value = PolarToPoint(category.Value(), point.Value());
                pointFs[j] = value;
            }
            DrawPolygon(pointFs, dataLabelProperty, flag);
        }
    }

    protected override void LayoutAxis() {
        float val = categoryAxis.MaxLabelHeight() + categoryAxis.LabelOffset();
        topMargin = val;
        DataPoint[] points = categoryAxis.Scale().MajorPoints();
        foreach (DataPoint point in points) {
            float num2 = (point.Value() - categoryAxis.Scale().Minimum()) * AngleScale();
            double a = MathHelper.ToRadians(num2);
            LabelBlock textDrawer = point.CreateLabel(renderContext.Canvas(), categoryAxis.LabelFont(), categoryAxis.Style(), renderContext);
            float width = textDrawer.Bounds().Width + categoryAxis.LabelOffset();
            if (num2 == 0f || num2 == 180f) {
                // Labels at 0 or 180 degrees are centred horizontally, so each side needs half the
                // label width beyond the radius.
                leftMargin = System.Math.Max(leftMargin, width / 2f - Radius());
                rightMargin = System.Math.Max(rightMargin, width / 2f - Radius());
            }
            // num5 is how far the label sticks out past the circle's side. For example, with
            // radius 100, a label 40 wide at 30 degrees has sin 0.5, so num5 = 40 - 50 = -10 and
            // the margin does not grow.
            float num5 = width - (Radius() - (float)System.Math.Abs(System.Math.Sin(a)) * Radius());
            if (num2 > 0f && num2 < 180f) {
                rightMargin = System.Math.Max(rightMargin, num5);
            } else if (num2 > 180f && num2 < 360f) {
                leftMargin = System.Math.Max(leftMargin, num5);
            }
            // At 180 degrees the cosine is -1, so num4 equals the label height plus offset. At 0
            // degrees it is that height minus the diameter.
            float num4 = val - (Radius() + (float)System.Math.Cos(a) * Radius());
            bottomMargin = System.Math.Max(bottomMargin, num4);
        }
        AdjustMargins();
    }

    private void AdjustMargins() {
        if (Radius() < 0f) {
            leftMargin = 0f;
            rightMargin = 0f;
            topMargin = 0f;
            bottomMargin = 0f;
        }
        float width2 = (plotBounds.Width - Radius() * 2f) / 2f;
        float height = (plotBounds.Height - Radius() * 2f) / 2f;
        // When both opposite margins are below half the unused space, both are set to it, which
        // centres the circle. For example, bounds 300 wide with radius 80 give 70 on each side.
        if (leftMargin < width2 && rightMargin < width2) {
            leftMargin = width2;
            rightMargin = width2;
        }
        if (topMargin < height && bottomMargin < height) {
            topMargin = height;
            bottomMargin = height;
        }
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType() { return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar; }

    internal float Radius() {
        if (PlotWidth() > PlotHeight())
            return PlotHeight() / 2f;
        return PlotWidth() / 2f;
    }

    private float LabelSpacing() { return Radius() / (valueAxis.Scale().MajorPoints().Length - 1); }

    private int LabelInterval() { return AxisMath.LabelInterval(LabelSpacing(), valueAxis.LabelFont(), renderContext); }

    private float RadialScale() { return Radius() / valueAxis.Scale().Span(); }

    /// <summary>
    /// The whole category span maps to 360 degrees, so the maximum category lands back on the
    /// minimum's angle.
    /// </summary>
    private float AngleScale() { return 360f / categoryAxis.Scale().Span(); }
}
