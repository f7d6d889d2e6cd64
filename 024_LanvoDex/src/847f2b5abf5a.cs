/*
 * Holds two chart-rendering helpers. ModulationOperation multiplies the fourth component of a
 * color by its parameter's value, clamps the product and keeps the first three components as they
 * are. PolarChartPlane lays out a circular plot. Category-axis values become angles, spread over a
 * full 360-degree turn, and value-axis values become distances from the plot center. Both go
 * through ToPolarPoint, which the spokes, the polygon gridlines, the label anchors and
 * ConvertPoint all use. MeasureLayout widens the plot margins so category labels fit, then
 * BalanceMargins centers the circle when there is spare room on both sides.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class ModulationOperation : ColorOperation
{
    public override ColorComponents TransformBounds(ColorComponents color)
    {
        // Only the fourth component changes: for example, a fourth component of 0.8 with a
        // parameter value of 0.5 gives 0.4, which is then passed through ColorHelper.Clamp.
        return new ColorComponents(color.First(), color.Second(), color.Third(), ColorHelper.Clamp(color.Fourth() * Parameter().Value()));
    }

    protected override ColorOperation CreateInstance()
    {
        return new ModulationOperation();
    }

    public ModulationOperation()
    {
    }
}

internal class PolarChartPlane : ChartPlane
{
    internal PolarChartPlane(ChartAxis firstAxis, ChartAxis secondAxis, ChartRenderContext renderContext, RectangleF bounds, bool swapAxes)
        : base(firstAxis, secondAxis, renderContext, bounds)
    {
        // The stored flag decides whether ConvertPoint reads the angle from x or from y.
        SetAxesSwapped(swapAxes);
    }

    public override DmlChartPlaneType PlaneType
    {
        get { return DmlChartPlaneType.Polar; }
    }

    /// <summary>
    /// Half of the smaller plot dimension, so the circle fits both ways; a 300 by 200 plot gives
    /// 100.
    /// </summary>
    internal float Radius
    {
        get
        {
            if (!(PlotWidth > PlotHeight))
            {
                return PlotWidth / 2f;
            }
            return PlotHeight / 2f;
        }
    }

    /// <summary>
    /// Radius divided by the gaps between value-axis major ticks: 5 ticks and radius 100 give 25
    /// per ring.
    /// </summary>
    private float TickSpacing
    {
        get { return Radius / (valueAxis.MajorTicks().Length - 1); }
    }

    private int LabelInterval
    {
        get { return LabelIntervalCalculator.Calculate(TickSpacing, valueAxis.TextFormat(), context); }
    }

    private float RadiusScale
    {
        get { return Radius / valueAxis.Range(); }
    }

    /// <summary>
    /// For example, a category range of 4 gives 90 degrees per unit.
    /// </summary>
    private float DegreesPerUnit
    {
        get { return 360f / categoryAxis.Range(); }
    }

    public override PointF ConvertPoint(float x, float y)
    {
        float angleValue = axesSwapped ? x : y;
        float radiusValue = axesSwapped ? y : x;
        return ToPolarPoint(angleValue, radiusValue);
    }

    /// <summary>
    /// Both values are first shifted by their axis minimum. A radius of zero returns the center
    /// directly, with no arc. Otherwise the point is the end of an arc that starts at -90 degrees
    /// and sweeps by the computed angle on a circle of the scaled radius.
    /// </summary>
    private PointF ToPolarPoint(float angleValue, float radiusValue)
    {
        angleValue -= categoryAxis.Minimum();
        radiusValue -= valueAxis.Minimum();
        if (ColorHelper.IsZero((double)radiusValue))
        {
            return Center();
        }
        // Example: category minimum 0, range 4 and value 1 give 90 degrees; a value range of 100
        // with Radius 100 makes RadiusScale 1, so a value of 50 lies 50 units out.
        float angle = angleValue * DegreesPerUnit;
        float radius = radiusValue * RadiusScale;
        PointF center = Center();
        RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
        ArcShape arc = new ArcShape(circle, -90d, (double)angle);
        return arc.EndPoint();
    }

    public override PointF Center()
    {
        return new PointF(plotLeft + PlotWidth / 2f, plotTop + PlotHeight / 2f);
    }

    /// <summary>
    /// Draws one spoke per category major tick, from the center out to the value-axis maximum, then
    /// that tick's category label.
    /// </summary>
    protected override void RenderSeries()
    {
        PointF center = Center();
        AxisItem[] items = categoryAxis.MajorTicks();
        for (int i = 0; i < items.Length; i++)
        {
            AxisItem item = items[i];
            PointF end = ToPolarPoint(item.Value(), valueAxis.Maximum());
            DrawLine(center, end, valueAxis.Format());
            RenderAxisLabel(item, false);
        }
    }

    protected override void RenderLabels()
    {
        for (int i = 0; i < valueAxis.MajorTicks().Length; i++)
        {
            // Labels every LabelInterval-th tick, starting with the first; an interval of 2 labels
            // ticks 0, 2, 4 and so on.
            if (i % LabelInterval == 0)
            {
                RenderAxisLabel(valueAxis.MajorTicks()[i], true);
            }
        }
    }

    protected override void RenderSeriesItem(AxisItem item, bool isValueAxis)
    {
        ChartAxis axis = isValueAxis ? valueAxis : categoryAxis;
        // Value labels sit along the spoke at the category maximum. Category labels sit at the
        // outer ring.
        float angleValue = isValueAxis ? categoryAxis.Maximum() : item.Value();
        float radiusValue = isValueAxis ? item.Value() : valueAxis.Maximum();
        PointF anchor = ToPolarPoint(angleValue, radiusValue);
        PointF location = anchor;
        LabelLayout label = item.CreateLabel(context.Measurer(), axis.TextFormat(), axis.Format(), context);
        if (isValueAxis)
        {
            RectangleF bounds = label.Bounds();
            // Value labels end valueLabelGap to the left of their anchor and are centered
            // vertically on it.
            location = new PointF(anchor.X - (bounds.Width + valueLabelGap), anchor.Y - bounds.Height / 2f);
        }
        else
        {
            float angle = (item.Value() - categoryAxis.Minimum()) * DegreesPerUnit;
            RectangleF bounds = label.Bounds();
            // Category labels go above the anchor at 0 degrees, to its right between 0 and 180,
            // below it at 180 and to its left between 180 and 360. At 360 degrees or more no
            // branch matches, so the label's corner stays at the anchor.
            if (angle == 0f)
            {
                location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y - (bounds.Height + labelGap));
            }
            else if (angle > 0f && angle < 180f)
            {
                location = new PointF(anchor.X + labelGap, anchor.Y - bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                location = new PointF(anchor.X - bounds.Width / 2f, anchor.Y + labelGap);
            }
            else if (angle > 180f && angle < 360f)
            {
                location = new PointF(anchor.X - bounds.Width - labelGap, anchor.Y - bounds.Height / 2f);
            }
        }
        label.Element().Transform().Translate(location.X, location.Y);
        context.Canvas().Add((RenderElement)label.Element());
    }

    protected override void PrepareLayout()
    {
    }

    protected override void RenderAll()
    {
        // Minor rings are drawn before major rings.
        if (valueAxis.MinorGridlines() != null)
        {
            RenderGridlines(false);
        }
        if (valueAxis.MajorGridlines() != null)
        {
            RenderGridlines(true);
        }
    }

    private void RenderGridlines(bool major)
    {
        AxisItem[] rings = major ? valueAxis.MajorTicks() : valueAxis.MinorTicks();
        AxisTitle gridlines = major ? valueAxis.MajorGridlines() : valueAxis.MinorGridlines();
        foreach (AxisItem ring in rings)
        {
            // Each ring is a polygon with one vertex per category spoke, all at that ring's value.
            PointF[] points = new PointF[categoryAxis.MajorTicks().Length];
            for (int i = 0; i < categoryAxis.MajorTicks().Length; i++)
            {
                AxisItem spoke = categoryAxis.MajorTicks()[i];
                points[i] = ToPolarPoint(spoke.Value(), ring.Value());
            }
            DrawGridPolygon(points, gridlines, major);
        }
    }

    protected override void MeasureLayout()
    {
        float top = headerHeight + labelGap;
        plotTop = top;
        AxisItem[] items = categoryAxis.MajorTicks();
        for (int i = 0; i < items.Length; i++)
        {
            AxisItem item = items[i];
            float angle = (item.Value() - categoryAxis.Minimum()) * DegreesPerUnit;
            double radians = ColorHelper.ToRadians(angle);
            LabelLayout label = item.CreateLabel(context.Measurer(), categoryAxis.TextFormat(), categoryAxis.Format(), context);
            RectangleF bounds = label.Bounds();
            float labelWidth = bounds.Width + labelGap;
            if (angle == 0f || angle == 180f)
            {
                // Labels at 0 or 180 degrees are centered on the anchor, so half their width can
                // extend past the circle sideways.
                plotLeft = Math.Max(plotLeft, labelWidth / 2f - Radius);
                plotRight = Math.Max(plotRight, labelWidth / 2f - Radius);
            }
            // The anchor lies |sin| times Radius from the center horizontally, so Radius minus
            // that much is left before the edge. With Radius 100 at 30 degrees, that leaves 50,
            // and a label 70 wide overflows by 20.
            float overflow = labelWidth - (Radius - (float)Math.Abs(Math.Sin(radians)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                // Margins only grow through Math.Max, so the widest overflow on each side wins.
                plotRight = Math.Max(plotRight, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                plotLeft = Math.Max(plotLeft, overflow);
            }
            float bottom = top - (Radius + (float)Math.Cos(radians) * Radius);
            plotBottom = Math.Max(plotBottom, bottom);
        }
        BalanceMargins();
    }

    private void BalanceMargins()
    {
        // Half the unused width; a bounds width of 300 and Radius 100 give 50.
        float horizontal = (plotBounds.Width - Radius * 2f) / 2f;
        float vertical = (plotBounds.Height - Radius * 2f) / 2f;
        // Both margins are raised to the spare space only if each is below it. If either label
        // overflow is larger, both margins stay as measured.
        if (plotLeft < horizontal && plotRight < horizontal)
        {
            plotLeft = horizontal;
            plotRight = horizontal;
        }
        if (plotTop < vertical && plotBottom < vertical)
        {
            plotTop = vertical;
            plotBottom = vertical;
        }
    }
}
