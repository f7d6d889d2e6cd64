/*
 * Draws a polar chart plane, where category values become angles around a circle and radial-axis
 * values become distances from its center. ValueToPoint and each spoke, label and gridline routine
 * go through PolarToPoint. PolarToPoint offsets the values by the axis lower bounds, scales them
 * by SeriesAngle and RadialUnitSize, and takes the end of an arc that starts at -90 degrees.
 * MeasureMargins grows the margins to fit the category labels around the circle, and ClampMargins
 * then centers the circle in the plot bounds. Radius, derived from Width and Height, feeds both
 * the margin math and the point mapping.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarPlaneRenderer : DmlChartPlaneRenderer
{
    internal PolarPlaneRenderer(PolarPlane plane, ChartSeries series, RectangleF bounds,
        bool marker)
        : base(plane.SeriesIndex, plane.NumberCache, series, bounds, marker)
    {
        Initialize();
    }

    public override PointF ValueToPoint(float x, float y)
    {
        // When the axes are swapped, x carries the category (angle) value and y the radial value;
        // otherwise it is the reverse.
        float angleValue = AxesSwapped ? x : y;
        float radiusValue = AxesSwapped ? y : x;
        return PolarToPoint(angleValue, radiusValue);
    }

    private PointF PolarToPoint(float angleValue, float radiusValue)
    {
        // Offsetting puts the lowest category at the start angle and the lowest radial value at
        // the center.
        angleValue -= CategoryAxis.Bounds.LowerBound;
        radiusValue -= RadialAxis.Bounds.LowerBound;

        // A zero radius would collapse the arc rectangle to a point, so the center is returned
        // directly.
        if (MathUtil.IsZero(radiusValue))
            return GetCenter();

        // Example: with a category range of 4, SeriesAngle is 90, so an offset of 2 sweeps 180
        // degrees. With Radius 100 and a radial range of 50, an offset of 25 becomes a radius of
        // 50.
        float convertedAngle = angleValue*SeriesAngle;
        float convertedRadius = radiusValue*RadialUnitSize;

        PointF center = GetCenter();

        // This is the square bounding the circle of that radius around the center, on which the
        // arc is traced.
        RectangleF arcRect = new RectangleF(center.X - convertedRadius,
                                            center.Y - convertedRadius,
                                            convertedRadius*2,
                                            convertedRadius*2);

        Arc arc = new Arc(arcRect, -90d, convertedAngle);

        return arc.GetEndPoint();
    }

    public override PointF GetCenter()
    {
        // The center is shifted by the left and top margins, so it depends on margins measured
        // earlier.
        return new PointF(LeftMargin + Width/2, TopMargin + Height/2);
    }

    protected override TouchingPath RenderCategoryAxis()
    {
        PointF center = GetCenter();
        TouchingPath path = new TouchingPath();
        Context.BeginPath(path);

        // Each major category tick gets a spoke from the center out to the radial upper bound,
        // plus its label.
        AxisTick[] categoryTicks = CategoryAxis.Bounds.MajorTicks;
        for (int i = 0; i < categoryTicks.Length; i++)
        {
            AxisTick tick = categoryTicks[i];
            PointF pointOnEnclosingCircle = PolarToPoint(tick.Value, RadialAxis.Bounds.UpperBound);

            DrawLine(center, pointOnEnclosingCircle, RadialAxis.Format);
            DrawTickLabel(tick, false);
        }
        Context.EndPath();
        return path;
    }

    protected override TouchingPath RenderValueAxis()
    {
        TouchingPath path = new TouchingPath();
        Context.BeginPath(path);

        // Only every RadialLabelInterval-th major tick is labelled; an interval of 2 labels ticks
        // 0, 2 and 4.
        for (int i = 0; i < RadialAxis.Bounds.MajorTicks.Length; i++)
        {
            if (i % RadialLabelInterval == 0)
                DrawTickLabel(RadialAxis.Bounds.MajorTicks[i], true);
        }
        Context.EndPath();
        return path;
    }

    protected override void RenderTickLabel(AxisTick tick, bool radial)
    {
        // Radial labels sit along the ray at the category upper bound. Category labels sit on the
        // outer circle at their own angle.
        ChartAxis axis = radial ? RadialAxis : CategoryAxis;
        float angleValue = radial ? CategoryAxis.Bounds.UpperBound : tick.Value;
        float radiusValue = radial ? tick.Value : RadialAxis.Bounds.UpperBound;

        PointF point = PolarToPoint(angleValue, radiusValue);
        PointF location = point;
        AxisLabel label = tick.CreateLabel(Context.Graphics, axis.Font, axis.Format, Context);

        if (radial)
        {
            // Places the label to the left of the point by its width plus the gap, centered
            // vertically.
            location = new PointF(point.X - (label.Bounds.Width + RadialAxis.LabelGap),
                                  point.Y - label.Bounds.Height/2);
        }
        else
        {
            // The angle picks the label's side: 0 puts it above, 0 to 180 to the right, 180 below,
            // and 180 to 360 to the left. Any other angle leaves the label at the raw point.
            float angle = (tick.Value - CategoryAxis.Bounds.LowerBound)*SeriesAngle;

            if (angle == 0)
                location = new PointF(point.X - label.Bounds.Width/2,
                                      point.Y - (label.Bounds.Height + CategoryAxis.LabelGap));
            else if (angle > 0 && angle < 180)
                location = new PointF(point.X + CategoryAxis.LabelGap,
                                      point.Y - label.Bounds.Height/2);
            else if (angle == 180)
                location = new PointF(point.X - label.Bounds.Width/2,
                                      point.Y + CategoryAxis.LabelGap);
            else if (angle > 180 && angle < 360)
                location = new PointF(point.X - label.Bounds.Width - CategoryAxis.LabelGap,
                                      point.Y - label.Bounds.Height/2);
        }

        label.Element.Transform.Translate(location.X, location.Y);
        Context.Canvas.Add(label.Element);
    }

    protected override void RenderBorder()
    {
    }

    /// <summary>
    /// Minor gridlines are drawn first so the major ones lie over them. Either set is skipped when
    /// its format is null.
    /// </summary>
    protected override void RenderGridlines()
    {
        if (RadialAxis.MinorGridlines != null)
            RenderGridlines(false);

        if (RadialAxis.MajorGridlines != null)
            RenderGridlines(true);
    }

    private void RenderGridlines(bool major)
    {
        AxisTick[] radialTicks = major ? RadialAxis.Bounds.MajorTicks : RadialAxis.Bounds.MinorTicks;
        GridlineFormat gridlines = major ? RadialAxis.MajorGridlines : RadialAxis.MinorGridlines;

        for (int i = 0; i < radialTicks.Length; i++)
        {
            AxisTick radialTick = radialTicks[i];
            // Each gridline gets one point per category tick at this radial value, so the gridline
            // is a ring of points through the spokes.
            PointF[] points = new PointF[CategoryAxis.Bounds.MajorTicks.Length];

            for (int j = 0; j < CategoryAxis.Bounds.MajorTicks.Length; j++)
            {
                AxisTick categoryTick = CategoryAxis.Bounds.MajorTicks[j];
                points[j] = PolarToPoint(categoryTick.Value, radialTick.Value);
            }

            DrawGridlines(points, gridlines, major);
        }
    }

    protected override void MeasureMargins()
    {
        // The top margin leaves room for one category label height plus its gap.
        float topMargin = CategoryAxis.LabelHeight + CategoryAxis.LabelGap;
        TopMargin = topMargin;

        AxisTick[] categoryTicks = CategoryAxis.Bounds.MajorTicks;
        for (int i = 0; i < categoryTicks.Length; i++)
        {
            AxisTick tick = categoryTicks[i];
            float angle = (tick.Value - CategoryAxis.Bounds.LowerBound)*SeriesAngle;
            double radians = MathUtil.ToRadians(angle);
            AxisLabel label = tick.CreateLabel(Context.Graphics, CategoryAxis.Font, CategoryAxis.Format, Context);
            float labelWidth = label.Bounds.Width + CategoryAxis.LabelGap;

            // Labels at the top or bottom stick out sideways by half their width, so a margin is
            // needed only when that half exceeds Radius.
            if (angle == 0 || angle == 180)
            {
                LeftMargin = Math.Max(LeftMargin, labelWidth/2 - Radius);
                RightMargin = Math.Max(RightMargin, labelWidth/2 - Radius);
            }

            // This is the label width minus the horizontal room left between the label point and
            // the circle's side. With Radius 100, 90 degrees gives labelWidth, and 30 degrees
            // gives labelWidth - 50.
            float sideMargin = labelWidth - (Radius - (float) Math.Abs(Math.Sin(radians))*Radius);

            if (angle > 0 && angle < 180)
                RightMargin = Math.Max(RightMargin, sideMargin);
            else if (angle > 180 && angle < 360)
                LeftMargin = Math.Max(LeftMargin, sideMargin);

            // At 180 degrees the cosine is -1, so this equals topMargin; at 0 degrees it is
            // topMargin - 2*Radius.
            float bottomMargin = topMargin - (Radius + (float) Math.Cos(radians)*Radius);
            BottomMargin = Math.Max(BottomMargin, bottomMargin);
        }

        // Clamping runs after the loop because it compares against the largest margins found.
        ClampMargins();
    }

    private void ClampMargins()
    {
        // A negative radius resets every margin to zero before centering.
        if (Radius < 0)
        {
            LeftMargin = 0;
            RightMargin = 0;
            TopMargin = 0;
            BottomMargin = 0;
        }

        // These margins would center the circle. They replace the measured margins only when both
        // sides need less; for example, a plot width of 300 with Radius 100 gives 50 per side.
        float horizontalMargin = (PlotBounds.Width - Radius*2)/2;
        float verticalMargin = (PlotBounds.Height - Radius*2)/2;

        if (LeftMargin < horizontalMargin && RightMargin < horizontalMargin)
        {
            LeftMargin = horizontalMargin;
            RightMargin = horizontalMargin;
        }

        if (TopMargin < verticalMargin && BottomMargin < verticalMargin)
        {
            TopMargin = verticalMargin;
            BottomMargin = verticalMargin;
        }
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    internal float Radius
    {
        // Half the smaller of Width and Height, so the circle fits both dimensions.
        get { return Width > Height ? Height/2 : Width/2; }
    }

    private float RadialLabelSpacing
    {
        // This is the pixel distance between consecutive major radial ticks; Radius 100 with 5
        // ticks gives 25.
        get { return Radius/(RadialAxis.Bounds.MajorTicks.Length - 1); }
    }

    private int RadialLabelInterval
    {
        get { return LabelIntervalCalculator.Calculate(RadialLabelSpacing, RadialAxis.Font, Context); }
    }

    private float RadialUnitSize
    {
        // Pixels per radial unit; Radius 100 over a range of 50 gives 2.
        get { return Radius/RadialAxis.Bounds.Range; }
    }

    private float SeriesAngle
    {
        // Degrees per category unit, so the whole category range spans one full turn.
        get { return 360f/CategoryAxis.Bounds.Range; }
    }
}
