/*
 * Lays out and draws a polar chart plane. Points are placed on a circle using an angle axis and a
 * radial (center) axis: values are shifted by each axis minimum, scaled to degrees and pixels, and
 * taken as the end point of an arc that starts at -90 degrees. Measure reserves margins for the
 * angle labels around the circle and then centers the circle in the preset layout when the margins
 * allow it. Drawing adds one spoke per angle major value, radial labels at a fixed step, angle
 * labels positioned by their quadrant, and gridline rings as polygons.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

class PolarPlaneRenderer : ChartPlaneRenderer
{

    internal PolarPlaneRenderer(PlotAxis firstAxis, PlotAxis secondAxis, ChartModel chart, RectangleF presetLayout, bool initialValue)
        : base(firstAxis, secondAxis, chart, presetLayout)
    {
        InitLayout(initialValue);
    }
    #region Properties
    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Polar;
        }
    }
    /// <summary>
    /// 布局半径
    /// </summary>
    internal float Radius
    {
        get
        {
            // The radius is half the smaller layout side, so a 300 by 200 layout gives 100.
            return this.LayoutWidth > this.LayoutHeight ? this.LayoutHeight / 2 : this.LayoutWidth / 2;
        }
    }
    /// <summary>
    /// 相邻集合径向轴之间的距离
    /// </summary>
    private float StepRadius
    {
        get
        {
            // This is the spacing between radial major values; 5 major values on a radius of 100
            // give 25.
            return this.Radius / (this.CenterDimensionAxis.MajorValues.Length - 1);
        }
    }
    /// <summary>
    /// 相邻集合径向轴之间的主刻度的间距
    /// </summary>
    private int DimesionStep
    {
        get
        {
            // The label step is chosen from that spacing and the axis font, so crowded rings skip
            // labels.
            return BarStyler.GetStepByFontHeight(this.StepRadius, this.CenterDimensionAxis.TextFormat, ChartContext);
        }
    }
    private float UnitRadius
    {
        get
        {
            // This is pixels per radial unit; a radius of 100 over a metric range of 50 gives 2.
            return this.Radius / CenterDimensionAxis.MetricRange;
        }
    }
    private float AngleStep
    {
        get
        {
            // This is degrees per angle unit; a metric range of 12 gives 30 degrees.
            return 360f / AngleDimensionAxis.MetricRange;
        }
    }
    #endregion

    #region Rendering Method
    public override PointF GetScreenPoint(float firstValue, float secondValue)
    {
        // SwapAxes decides which argument is the angle value and which is the radial value.
        float angleValue = SwapAxes ? firstValue : secondValue;
        float centerValue = SwapAxes ? secondValue : firstValue;
        return ConvertToScreenPoint(angleValue, centerValue);
    }

    /// <summary>
    /// 根据点极坐标转换为对应的屏幕坐标
    /// </summary>
    /// <returns>屏幕坐标</returns>
    private System.Drawing.PointF ConvertToScreenPoint(float angleDimensionAxisMetric, float centerDimensionAxisMetric)
    {
        angleDimensionAxisMetric -= AngleDimensionAxis.MinMetric;
        centerDimensionAxisMetric -= CenterDimensionAxis.MinMetric;
        // A radial value equal to the axis minimum returns the plane center directly, so no
        // zero-size arc is built.
        if (ColorHelper.IsZero((double)centerDimensionAxisMetric))
        {
            return GetPlaneCenter();
        }
        // For example, an angle value 3 above the minimum with an AngleStep of 30 sweeps 90
        // degrees from the start angle.
        float angle = angleDimensionAxisMetric * AngleStep;
        float length = centerDimensionAxisMetric * UnitRadius;

        PointF Location = GetPlaneCenter();
        // The arc's bounding square is centered on the plane center with side 2 * length, so its
        // end point lies at distance length.
        RectangleF rectArc = new RectangleF(Location.X - length, Location.Y - length, length * 2, length * 2);
        ArcGeometry arc = new ArcGeometry(rectArc, -90d, (double)angle);
        return arc.EndPoint;
    }

    public override PointF Center()
    {
        // The center is computed from the layout's left and top margins plus half its width and
        // height.
        return new PointF(LayoutX + LayoutWidth / 2, LayoutMinY + LayoutHeight / 2);
    }

    protected override void DrawDataPoints()
    {
        PointF starPt = GetPlaneCenter();
        foreach (ChartValueBase angleValue in AngleDimensionAxis.MajorValues)
        {
            PointF endPt = ConvertToScreenPoint(angleValue.Value, CenterDimensionAxis.MaxMetric);
            // Each spoke runs from the center out to the radial axis maximum at one angle major
            // value.
            DrawLine(starPt, endPt, CenterDimensionAxis.LineFormat);
            RenderDimensionAxis(angleValue, false);
        }
    }

    protected override void DrawSeries()
    {
        for (int i = 0; i < CenterDimensionAxis.MajorValues.Length; i++)
        {
            // Only every DimesionStep-th radial major value gets a label.
            if (i % DimesionStep == 0)
            {
                RenderDimensionAxis(CenterDimensionAxis.MajorValues[i], true);
            }
        }
    }

    protected override void DrawLabel(ChartValueBase value, bool isCenter)
    {
        PlotAxis axis = isCenter ? CenterDimensionAxis : AngleDimensionAxis;
        // Radial labels sit along the angle axis maximum, and angle labels sit on the outer ring
        // at the radial maximum.
        float angleValue = isCenter ? AngleDimensionAxis.MaxMetric : value.Value;
        float centerValue = isCenter ? value.Value : CenterDimensionAxis.MaxMetric;
        PointF drawPoint = ConvertToScreenPoint(angleValue, centerValue);
        PointF location = drawPoint;
        DataLabel label = value.CreateLabel(ChartContext.TextContext, axis.TextFormat, axis.LineFormat, ChartContext);
        RectangleF bounds = label.Bounds;
        if (isCenter)
        {
            // Radial labels go to the left of their point, offset by LabelOffset and centered
            // vertically.
            location = new PointF(drawPoint.X - (bounds.Width + LabelOffset), drawPoint.Y - bounds.Height / 2f);
        }
        else
        {
            float degree = (value.Value - AngleDimensionAxis.MinMetric) * AngleStep;
            // Angle labels are placed by degree: above at 0, right between 0 and 180, below at
            // exactly 180, and left between 180 and 360. Any other degree leaves the label at the
            // point.
            if (degree == 0f)
            {
                location = new PointF(drawPoint.X - bounds.Width / 2f, drawPoint.Y - (bounds.Height + LabelSpacing));
            }
            else if (degree > 0f && degree < 180f)
            {
                location = new PointF(drawPoint.X + LabelSpacing, drawPoint.Y - bounds.Height / 2f);
            }
            else if (degree == 180f)
            {
                location = new PointF(drawPoint.X - bounds.Width / 2f, drawPoint.Y + LabelSpacing);
            }
            else if (degree > 180f && degree < 360f)
            {
                location = new PointF(drawPoint.X - bounds.Width - LabelSpacing, drawPoint.Y - bounds.Height / 2f);
            }
        }
        label.Shape.Transform.Translate(location.X, location.Y);
        ChartContext.Shapes.Add((ExportResult)label.Shape);
    }

    protected override void Prepare()
    {
    }

    protected override void DrawGridlines()
    {
        // Minor rings are drawn before major rings.
        if (CenterDimensionAxis.MinorGridlines != null)
        {
            DrawGridlineRings(false);
        }
        if (CenterDimensionAxis.MajorGridlines != null)
        {
            DrawGridlineRings(true);
        }
    }

    protected override void Measure()
    {
        float top = LegendSize + LabelSpacing;
        // The top margin is reset to legend size plus spacing on each measure, while the other
        // margins only grow through Math.Max.
        LayoutMinY = top;
        foreach (ChartValueBase angleValue in AngleDimensionAxis.MajorValues)
        {
            float degree = (angleValue.Value - AngleDimensionAxis.MinMetric) * AngleStep;
            double radian = ColorHelper.ToRadians(degree);
            DataLabel label = angleValue.CreateLabel(ChartContext.TextContext, AngleDimensionAxis.TextFormat, AngleDimensionAxis.LineFormat, ChartContext);
            float labelWidth = label.Bounds.Width + LabelSpacing;
            if (degree == 0f || degree == 180f)
            {
                // Labels at 0 or 180 degrees are centered horizontally, so half their width is
                // checked against the radius on both sides.
                LayoutX = System.Math.Max(LayoutX, labelWidth / 2f - Radius);
                LayoutRight = System.Math.Max(LayoutRight, labelWidth / 2f - Radius);
            }
            // Radius minus |sin| * Radius is the horizontal room between the label point and the
            // edge of the circle's bounding square; a positive span is the extra margin needed.
            float span = labelWidth - (Radius - (float)System.Math.Abs(System.Math.Sin(radian)) * Radius);
            if (degree > 0f && degree < 180f)
            {
                LayoutRight = System.Math.Max(LayoutRight, span);
            }
            else if (degree > 180f && degree < 360f)
            {
                LayoutX = System.Math.Max(LayoutX, span);
            }
            float bottom = top - (Radius + (float)System.Math.Cos(radian) * Radius);
            LayoutBottom = System.Math.Max(LayoutBottom, bottom);
        }
        FitPresetLayout();
    }
    #endregion

    #region  Private Method
    private void DrawGridlineRings(bool major)
    {
        ChartValueBase[] centerValues = major ? CenterDimensionAxis.MajorValues : CenterDimensionAxis.MinorValues;
        ChartAxis gridline = major ? CenterDimensionAxis.MajorGridlines : CenterDimensionAxis.MinorGridlines;
        foreach (ChartValueBase centerValue in centerValues)
        {
            // Each ring is a polygon with one vertex per angle major value, at the ring's radial
            // value.
            PointF[] points = new PointF[AngleDimensionAxis.MajorValues.Length];
            for (int i = 0; i < AngleDimensionAxis.MajorValues.Length; i++)
            {
                ChartValueBase angleValue = AngleDimensionAxis.MajorValues[i];
                points[i] = MapToScreenPoint(angleValue.Value, centerValue.Value);
            }
            DrawGridline(points, gridline, major);
        }
    }

    private void FitPresetLayout()
    {
        // This is the spare room on each side when the circle is centered; a width of 400 with a
        // radius of 100 gives 100.
        float horizontal = (PresetLayout.Width - Radius * 2f) / 2f;
        float vertical = (PresetLayout.Height - Radius * 2f) / 2f;
        // Both margins on an axis are replaced only when both fit inside the spare room, which
        // centers the circle on that axis.
        if (LayoutX < horizontal && LayoutRight < horizontal)
        {
            LayoutX = horizontal;
            LayoutRight = horizontal;
        }
        if (LayoutMinY < vertical && LayoutBottom < vertical)
        {
            LayoutMinY = vertical;
            LayoutBottom = vertical;
        }
    }
    #endregion
}
