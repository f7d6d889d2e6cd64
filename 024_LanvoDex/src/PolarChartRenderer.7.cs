/*
 * Lays out and draws a polar chart, with the category axis spread around the circle and the value
 * axis running outward along the radius. GetPolarPoint converts axis values to canvas points for
 * ToPlotPoint, the spokes, the labels and the grid rings. CalculateMargins sizes margins from the
 * extents of the category labels, then FitMargins centres the circle when label overflow is below
 * the spare space.
 */
using System;
using System.Drawing;

internal class PolarChartRenderer : ChartPlaneRendererBase
{
    internal PolarChartRenderer(ChartAxis firstAxis, ChartAxis secondAxis, RenderContext renderContext, RectangleF plotArea, bool swap)
        : base(firstAxis, secondAxis, renderContext, plotArea)
    {
        Initialize(swap);
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Half the shorter plot side, so the circle fits both ways; a 300 by 200 plot gives 100.
    /// </summary>
    internal float Radius()
    {
        if (PlotWidth() <= PlotHeight())
        {
            return PlotWidth() / 2;
        }
        return PlotHeight() / 2;
    }

    /// <summary>
    /// Distance between consecutive value rings; radius 100 with 5 value ticks gives 25.
    /// </summary>
    private float TickSpacing()
    {
        return Radius() / (valueAxis.SortedTicks().Length - 1);
    }

    private int LabelInterval()
    {
        return TextMeasurer.CountLines(TickSpacing(), valueAxis.TextProperties(), context);
    }

    /// <summary>
    /// Pixels per value unit, while AngleStep is degrees per category unit; a category axis length
    /// of 4 gives 90 degrees.
    /// </summary>
    private float RadiusScale()
    {
        return Radius() / valueAxis.Length();
    }

    private float AngleStep()
    {
        return 360f / categoryAxis.Length();
    }

    /// <summary>
    /// Without swapping, y selects the angle and x the radius; swapAxes exchanges the two.
    /// </summary>
    public override PointF ToPlotPoint(float x, float y)
    {
        float angleValue;
        float radiusValue;
        if (swapAxes)
        {
            angleValue = x;
        }
        else
        {
            angleValue = y;
        }

        if (swapAxes)
        {
            radiusValue = y;
        }
        else
        {
            radiusValue = x;
        }


        return GetPolarPoint(angleValue, radiusValue);
    }

    private PointF GetPolarPoint(float angleValue, float radiusValue)
    {
        angleValue -= categoryAxis.MinValue();
        radiusValue -= valueAxis.MinValue();
        // A zero radius returns the centre directly instead of building a zero-size circle.
        if (ColorMath.IsZero(radiusValue))
        {
            return CenterPoint();
        }
        float angle = angleValue * AngleStep();
        float radius = radiusValue * RadiusScale();
        PointF center = CenterPoint();
        RectangleF circle = new RectangleF(
                center.X - radius,
                center.Y - radius,
                radius * 2,
                radius * 2);
        // The sweep starts at -90 degrees and its end point is the result; the label cases below
        // treat angle 0 as the top and 180 as the bottom.
        ArcGeometry arc = new ArcGeometry(circle, -90, angle);
        return arc.EndPoint();
    }

    public override PointF Center()
    {
        return new PointF(leftMargin + PlotWidth() / 2,
                topMargin + PlotHeight() / 2);
    }

    protected override void DrawMarkers()
    {
        // центр элипса
        PointF center = CenterPoint();
        foreach (AxisTick tick in categoryAxis.SortedTicks())
        {
            PointF end = GetPolarPoint(tick.Value(),
                    valueAxis.MaxValue());
            DrawLine(
              center,
              end,
              valueAxis.ShapeProperties());

            DrawAxisLabel(tick,
                false);
        }
    }

    protected override void DrawSeries()
    {
        // Value labels are drawn only for every LabelInterval-th value tick, counting from the
        // first sorted tick.
        for (int i = 0; i < valueAxis.SortedTicks().Length; ++i)
        {
            //метки значений
            if (i % LabelInterval() == 0)
            {
                DrawAxisLabel(valueAxis.SortedTicks()[i],
                    true);
            }
        }
    }

    protected override void DrawLabel(AxisTick tick, bool isValueLabel)
    {
        ChartAxis axis = isValueLabel ? valueAxis : categoryAxis;
        // Value labels sit on the ray at the category maximum, placed valueLabelGap to the left of
        // the point; category labels sit at their own angle on the outer ring.
        float angleValue = isValueLabel ? categoryAxis.MaxValue() : tick.Value();
        float radiusValue = isValueLabel ? tick.Value() : valueAxis.MaxValue();
        PointF point = GetPolarPoint(angleValue, radiusValue);

        PointF location = point;
        LabelLayout label = tick.CreateLabel(context.Graphics(),
                axis.TextProperties(),
                axis.ShapeProperties(),
                context);

        if (isValueLabel)
        {
            location = new PointF(
              point.X - (label.Bounds().Width + valueLabelGap),
              point.Y - label.Bounds().Height / 2);
        }
        else
        {
            // A category label goes above its point at 0 degrees, to the right below 180,
            // underneath at 180 and to the left up to 360; an angle outside 0 to 360 matches no
            // case, and the label's corner stays on the point.
            float angle = (tick.Value() - categoryAxis.MinValue()) * AngleStep();
            if (angle == 0)
            {
                location = new PointF(
                  point.X - label.Bounds().Width / 2,
                  point.Y - (label.Bounds().Height + labelGap));
            }
            else if (angle > 0 && angle < 180f)
            {
                location = new PointF(
                  point.X + labelGap,
                  point.Y - label.Bounds().Height / 2);
            }
            else if (angle == 180f)
            {
                location = new PointF(
                  point.X - label.Bounds().Width / 2,
                  point.Y + labelGap);
            }
            else if (angle > 180f && angle < 360f)
            {
                location = new PointF(
                  point.X - label.Bounds().Width - labelGap,
                  point.Y - label.Bounds().Height / 2);
            }
        }

        label.Element().Transform().Translate(
          location.X,
          location.Y);
        context.Canvas().Add(label.Element());
    }

    protected override void Reset()
    {
    }

    protected override void LayoutLabels()
    {
        // Minor gridlines are drawn before major ones.
        if (valueAxis.MinorGridlines() != null) { DrawGrid(false); }
        if (valueAxis.MajorGridlines() != null) { DrawGrid(true); }
    }

    private void DrawGrid(bool major)
    {
        // The major pass walks SortedTicks with the major line style, while the minor pass walks
        // MajorTicks with the minor style.
        AxisTick[] ticks = major ? valueAxis.SortedTicks() : valueAxis.MajorTicks();
        AxisLine line = major ? valueAxis.MajorGridlines() : valueAxis.MinorGridlines();

        foreach (AxisTick tick in ticks)
        {
            // Each value tick becomes one ring of points, with one vertex per category tick at
            // that value's radius.
            PointF[] points = new System.Drawing.PointF[categoryAxis.SortedTicks().Length];
            for (int index = 0; index < categoryAxis.SortedTicks().Length; ++index)
            {
                AxisTick category = categoryAxis.SortedTicks()[index];

                PointF point = GetPolarPoint(category.Value(),
                        tick.Value());
                points[index] = point;
            }
            DrawGridLines(points,
                line,
                major);
        }
    }

    protected override void CalculateMargins()
    {
        // The top margin is one label height plus the gap; the other margins only grow through
        // Math.Max from their current values.
        float labelSpace = labelHeight + labelGap;
        topMargin = labelSpace;

        foreach (AxisTick tick in categoryAxis.SortedTicks())
        {
            float angle = (tick.Value() - categoryAxis.MinValue()) * AngleStep();
            double rot = ColorMath.ToRadians(angle);

            LabelLayout label = tick.CreateLabel(context.Graphics(),
                categoryAxis.TextProperties(),
                categoryAxis.ShapeProperties(),
                context);
            float width = label.Bounds().Width + labelGap;

            if (angle == 0 || angle == 180)
            {
                leftMargin = Math.Max(leftMargin,
                  width / 2 - Radius());
                rightMargin = Math.Max(rightMargin,
                  width / 2 - Radius());
            }

            // Overflow is the label width beyond the horizontal room left at that angle; with
            // radius 100, a label 60 wide including the gap overflows 60 - (100 - 50) = 10 at 30
            // degrees, and its full width at 90 degrees.
            float overflow = width - (Radius() -
                (float)Math.Abs(Math.Sin(rot)) * Radius());
            if (angle > 0 && angle < 180)
            {
                rightMargin = Math.Max(rightMargin,
                  overflow);
            }
            else if (angle > 180 && angle < 360)
            {
                leftMargin = Math.Max(leftMargin,
                  overflow);
            }

            // At 180 degrees the cosine is -1, so the whole labelSpace is needed below; at 0
            // degrees the need is labelSpace minus twice the radius.
            float bottom = labelSpace - (Radius() +
              (float)Math.Cos(rot) * Radius());
            bottomMargin = Math.Max(bottomMargin,
                bottom);
        }

        FitMargins();
    }

    private void FitMargins()
    {
        // This is the spare space on each side once the circle takes its diameter; a 300-wide area
        // with radius 100 leaves 50. When both margins on an axis are below it, both are raised to
        // it, which centres the circle on that axis.
        float shX = (area.Width - Radius() * 2) / 2f;
        float shY = (area.Height - Radius() * 2) / 2f;

        if (leftMargin < shX && rightMargin < shX)
        {
            leftMargin = shX;
            rightMargin = shX;
        }

        if (topMargin < shY && bottomMargin < shY)
        {
            topMargin = shY;
            bottomMargin = shY;
        }
    }
}
