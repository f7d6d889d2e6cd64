/*
 * Lays out and draws a polar (radar-style) chart plane: category values become angles around a
 * center point and value-axis values become distances from it. ValueToPoint and the drawing
 * methods all map through PolarToPoint, so they share one center, radius and per-unit scale.
 * CalculateBounds grows the margins so category labels around the rim fit, then CenterPlotArea
 * spreads leftover space evenly. Grid rings are drawn as polygons with one vertex per category
 * label.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;

internal class PolarPlaneRenderer : PlaneRenderer
{
    internal PolarPlaneRenderer(ChartAxis categoryAxis, ChartAxis valueAxis, AxisLayout layout, RectangleF bounds, bool swapCoordinates) : base(categoryAxis, valueAxis, layout, bounds)
    {
        this.Prepare(swapCoordinates);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Half of the smaller plot dimension, so the full circle fits; e.g. a 400×300 plot gives 150.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal float Radius()
    {
        if (this.PlotWidth() > this.PlotHeight())
        {
            return (this.PlotHeight() / 2f);
        }
        return (this.PlotWidth() / 2f);
    }

    /// <summary>
    /// Radius shared among the gaps between value labels; e.g. radius 150 with 6 labels gives 30.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private float LabelSpacing()
    {
        return (this.Radius() / ((float) (base.ValueAxis.Labels().Length - 1)));
    }

    [System.Runtime.CompilerServices.SpecialName]
    private int LabelStep()
    {
        return ScaleCalculator.CalculateStep(this.LabelSpacing(), base.ValueAxis.Font(), base.Layout);
    }

    [System.Runtime.CompilerServices.SpecialName]
    private float RadiusPerUnit()
    {
        return (this.Radius() / ((float) base.ValueAxis.UnitCount()));
    }

    /// <summary>
    /// Angle covered by one category unit; e.g. 8 units give 45 degrees.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private float DegreesPerUnit()
    {
        return (360f / ((float) base.CategoryAxis.UnitCount()));
    }

    /// <summary>
    /// Without swapping, the first argument is the radial (value) coordinate and the second the
    /// angular (category) one.
    /// </summary>
    public override System.Drawing.PointF ValueToPoint(float first, float second)
    {
        float angle = 0f;
        float radius;
        if (!base.SwapCoordinates)
        {
            radius = first;
            angle = second;
        }
        else
        {
            angle = first;
            radius = second;
        }
        return this.PolarToPoint(angle, radius);
    }

    /// <summary>
    /// Both values are shifted by their axis minimum first, so the minimum category lies on the
    /// starting spoke and the minimum value at the center.
    /// </summary>
    private PointF PolarToPoint(float angleValue, float radiusValue)
    {
        angleValue -= base.CategoryAxis.Minimum();
        radiusValue -= base.ValueAxis.Minimum();
        // A zero radius returns the center directly, without building an arc on a zero-size
        // rectangle.
        if (ChartMath.IsZero(radiusValue))
        {
            return this.Center();
        }
        float sweep = angleValue * this.DegreesPerUnit();
        float distance = radiusValue * this.RadiusPerUnit();
        PointF center = this.Center();
        // The arc starts at -90 degrees on a circle of the computed distance, and its end point is
        // the result; e.g. with 90 degrees per unit, a category one unit above the minimum sweeps
        // 90 degrees. The label placement code treats 0 as the top and 0–180 as the right-hand
        // side.
        EllipseArc arc = new EllipseArc(new RectangleF(center.X - distance, center.Y - distance, distance * 2f, distance * 2f), -90.0, (double) sweep);
        return arc.EndPoint();
    }

    public override System.Drawing.PointF Center()
    {
        return new PointF(base.LeftMargin + (this.PlotWidth() / 2f), base.TopMargin + (this.PlotHeight() / 2f));
    }

    /// <summary>
    /// Draws one spoke per category label, from the center out to the value-axis maximum, and
    /// places that category's label at the rim.
    /// </summary>
    protected override void DrawSeries()
    {
        PointF center = this.Center();
        foreach (AxisLabel label in base.CategoryAxis.Labels())
        {
            PointF end = this.PolarToPoint(label.Value(), base.ValueAxis.Maximum());
            this.DrawLine(center, end, base.ValueAxis.LineStyle());
            this.DrawAxisLabel(label, false);
        }
    }

    /// <summary>
    /// Only every LabelStep-th value label is drawn, so crowded labels are thinned; index 0 always
    /// passes.
    /// </summary>
    protected override void DrawCategories()
    {
        AxisLabel[] labels = base.ValueAxis.Labels();
        for (int index = 0; index < labels.Length; index++)
        {
            if ((index % this.LabelStep()) == 0)
            {
                this.DrawAxisLabel(labels[index], true);
            }
        }
    }

    protected override void DrawSeriesLabel(AxisLabel label, bool isValueLabel)
    {
        ChartAxis axis;
        if (isValueLabel)
        {
            axis = base.ValueAxis;
        }
        else
        {
            axis = base.CategoryAxis;
        }
        // Value labels sit along the spoke at the category-axis maximum; category labels sit on
        // the outer ring at their own angle.
        float angleValue = isValueLabel ? base.CategoryAxis.Maximum() : label.Value();
        float radiusValue = isValueLabel ? label.Value() : base.ValueAxis.Maximum();
        PointF point = this.PolarToPoint(angleValue, radiusValue);
        LabelElement element = label.CreateElement(base.Layout.TextMeasurer(), axis.Font(), axis.LineStyle(), base.Layout);
        PointF location = point;
        if (isValueLabel)
        {
            // Value labels are placed left of their point, vertically centered on it.
            location = new PointF(point.X - (element.Bounds().Width + base.LabelMargin), point.Y - (element.Bounds().Height / 2f));
        }
        else
        {
            // Category labels are offset away from the circle by quadrant: above at the top, to
            // the right on the right side, below at the bottom, to the left on the left side. An
            // angle of 360 or more matches no branch, so the label stays at the point.
            float angle = (label.Value() - base.CategoryAxis.Minimum()) * this.DegreesPerUnit();
            if (angle == 0f)
            {
                location = new PointF(point.X - (element.Bounds().Width / 2f), point.Y - (element.Bounds().Height + base.LabelGap));
            }
            else if ((angle > 0f) && (angle < 180f))
            {
                location = new PointF(point.X + base.LabelGap, point.Y - (element.Bounds().Height / 2f));
            }
            else if (angle == 180f)
            {
                location = new PointF(point.X - (element.Bounds().Width / 2f), point.Y + base.LabelGap);
            }
            else if ((angle > 180f) && (angle < 360f))
            {
                location = new PointF((point.X - element.Bounds().Width) - base.LabelGap, point.Y - (element.Bounds().Height / 2f));
            }
        }
        element.Shape().Transform().Translate(location.X, location.Y);
        base.Layout.Elements().Add(element.Shape());
    }

    protected override void Initialize()
    {
    }

    /// <summary>
    /// Minor rings are drawn before major rings, and each kind only if its style is set.
    /// </summary>
    protected override void RenderSeries()
    {
        if (base.ValueAxis.MinorGridLines() != null)
        {
            this.DrawGridLines(false);
        }
        if (base.ValueAxis.MajorGridLines() != null)
        {
            this.DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool major)
    {
        AxisLabel[] labels;
        AxisLineStyle style;
        if (major)
        {
            style = base.ValueAxis.MajorGridLines();
            labels = base.ValueAxis.Labels();
        }
        else
        {
            style = base.ValueAxis.MinorGridLines();
            labels = base.ValueAxis.MinorLabels();
        }
        foreach (AxisLabel ring in labels)
        {
            // One vertex per category label, so each ring is a polygon joining the spokes.
            PointF[] points = new PointF[base.CategoryAxis.Labels().Length];
            int index = 0;
            foreach (AxisLabel spoke in base.CategoryAxis.Labels())
            {
                points[index] = this.PolarToPoint(spoke.Value(), ring.Value());
                index++;
            }
            this.DrawGridPolygon(points, style, major);
        }
    }

    protected override void CalculateBounds()
    {
        // The top margin is reset here, while the other margins only ever grow through Math.Max
        // below.
        float top = base.TopOffset + base.LabelGap;
        base.TopMargin = top;
        foreach (AxisLabel label in base.CategoryAxis.Labels())
        {
            float angle = (label.Value() - base.CategoryAxis.Minimum()) * this.DegreesPerUnit();
            double radians = ChartMath.ToRadians(angle);
            LabelElement element = label.CreateElement(base.Layout.TextMeasurer(), base.CategoryAxis.Font(), base.CategoryAxis.LineStyle(), base.Layout);
            float labelWidth = element.Bounds().Width + base.LabelGap;
            if ((angle == 0f) || (angle == 180f))
            {
                // At the top or bottom a label is centered on its spoke, so only the half-width
                // that exceeds the radius needs side margin.
                base.LeftMargin = Math.Max(base.LeftMargin, (labelWidth / 2f) - this.Radius());
                base.RightMargin = Math.Max(base.RightMargin, (labelWidth / 2f) - this.Radius());
            }
            // The label width, minus the horizontal room between the spoke end and the circle's
            // side edge; e.g. radius 100 at 90 degrees gives the full label width, at 30 degrees
            // the width minus 50.
            float sideExtent = labelWidth - (this.Radius() - (((float) Math.Abs(Math.Sin(radians))) * this.Radius()));
            if ((angle > 0f) && (angle < 180f))
            {
                base.RightMargin = Math.Max(base.RightMargin, sideExtent);
            }
            else if ((angle > 180f) && (angle < 360f))
            {
                base.LeftMargin = Math.Max(base.LeftMargin, sideExtent);
            }
            // Cos is -1 at the bottom, which gives the full top value; it is 1 at the top, which
            // gives top minus twice the radius, usually negative and so ignored.
            float bottomExtent = top - (this.Radius() + (((float) Math.Cos(radians)) * this.Radius()));
            base.BottomMargin = Math.Max(base.BottomMargin, bottomExtent);
        }
        this.CenterPlotArea();
    }

    /// <summary>
    /// Slack per side when the circle fills its diameter; e.g. plot bounds width 500 with radius
    /// 150 gives 100. The margins are raised to that value only when both are below it, which
    /// centers the circle.
    /// </summary>
    private void CenterPlotArea()
    {
        float width = (base.PlotBounds.Width - (this.Radius() * 2f)) / 2f;
        float height = (base.PlotBounds.Height - (this.Radius() * 2f)) / 2f;
        if ((base.LeftMargin < width) && (base.RightMargin < width))
        {
            base.LeftMargin = width;
            base.RightMargin = width;
        }
        if ((base.TopMargin < height) && (base.BottomMargin < height))
        {
            base.TopMargin = height;
            base.BottomMargin = height;
        }
    }
}
