/*
 * Lays out and draws a polar chart plane, where a horizontal-axis value becomes an angle and a
 * vertical-axis value becomes a distance from the centre. Every spoke, label and gridline gets its
 * position from GetPointFromUnitValues. LayoutExtents grows the margins so angle labels fit beside
 * the circle, then centres the circle in PlaneBounds. Radius, Center and the per-unit scales all
 * derive from the resulting plot size and margins.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class DmlChartPolarPlaneRenderer : DmlChartPlaneRenderer
{
    internal DmlChartPolarPlaneRenderer(ChartAxis horizontalAxis, ChartAxis verticalAxis, ChartPlotArea plotArea, RectangleF planeBounds, bool axesSwapped)  : base(horizontalAxis, verticalAxis, plotArea, planeBounds)
    {
        SetAxesSwapped(axesSwapped);
    }

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Polar;
        }
    }

    /// <summary>
    /// Half the shorter plot side, so the circle fits the plot area; a 300×200 plot gives 100.
    /// </summary>
    internal float Radius
    {
        get
        {
            return ((PlotWidth > PlotHeight) ? (PlotHeight / 2.0F) : (PlotWidth / 2.0F));
        }
    }

    /// <summary>
    /// Pixel spacing between radial major ticks, taken as an even split of the radius; radius 100
    /// with 5 ticks gives 25.
    /// </summary>
    private float RadiusMajorScale
    {
        get
        {
            return Radius / ((float)VerticalAxis.MajorTicks.Length - 1);
        }
    }

    /// <summary>
    /// Step between labelled radial ticks, chosen by ScaleHelper from that spacing and the axis
    /// text format.
    /// </summary>
    private int RadiusScaleInterval
    {
        get
        {
            return ScaleHelper.GetNextScaleInterval(this.RadiusMajorScale, VerticalAxis.TextFormat, RenderContext) ;
        }
    }

    /// <summary>
    /// Pixels per vertical-axis unit; radius 100 over a span of 10 gives 10.
    /// </summary>
    private float RadiusPerUnit
    {
        get
        {
            return Radius / VerticalAxis.Span;
        }
    }

    /// <summary>
    /// Degrees per horizontal-axis unit, so the horizontal span covers a full turn; a span of 8
    /// gives 45.
    /// </summary>
    private float ScalePointAngle
    {
        get {
            return 360F / HorizontalAxis.Span;              
        }
    }

    /// <summary>
    /// Without AxesSwapped, y_weight feeds the angle and x_weight the radius; swapping exchanges
    /// them.
    /// </summary>
    public override PointF MapPoint(float x_weight, float y_weight)
    {
        float value_unit_weight = y_weight;
        float category_unit_weight = x_weight;

        if (this.AxesSwapped)
        {
            value_unit_weight = x_weight;
            category_unit_weight = y_weight;
        }

        return GetPointFromUnitValues(value_unit_weight, category_unit_weight);
    }

    /// <summary>
    /// Each input is shifted by its axis minimum, so each minimum maps to angle 0 and to the
    /// centre.
    /// </summary>
    private PointF GetPointFromUnitValues(float value_unit_weight, float category_unit_weight)
    {
        value_unit_weight -= HorizontalAxis.Minimum;
        category_unit_weight -= VerticalAxis.Minimum;
        // A radius at the vertical minimum returns the centre instead of building a zero-size arc.
        if (ColorMath.IsAlmostZero(category_unit_weight)) return Center(); 
        // At 45 degrees and 10 pixels per unit, offsets 2 and 5 give a 90 degree sweep at radius
        // 50.
        float angle = value_unit_weight * this.ScalePointAngle ;
        float radius = category_unit_weight * this.RadiusPerUnit;
        PointF center = Center();
        var bounds = new RectangleF(center.X - radius, center.Y - radius, radius * 2, radius * 2);
        // The point is the end of an arc starting at -90 degrees; DrawLabel places labels as if
        // angle 0 were the top and angles under 180 were on the right.
        ArcSegment arc = new ArcSegment(bounds, -90, angle);
        return arc.GetEndPoint();
    }


    public override PointF Center()
    {
        return new PointF(LeftMargin + PlotWidth / 2, TopMargin + PlotHeight / 2);
    }


    protected override void DrawSeries()
    {
        // Draws a spoke from the centre to the vertical maximum at each horizontal major tick,
        // styled with the vertical axis format, and requests that tick's label.
        PointF center = Center();
        foreach (AxisTick tick in HorizontalAxis.MajorTicks)
        {
            PointF end = GetPointFromUnitValues(tick.Value, VerticalAxis.Maximum);
            DrawLine(center, end, VerticalAxis.Format);
            DrawTickLabel(tick, false);
        }
    }

    protected override void DrawAxisLabels()
    {
        // Labels index 0 and then every RadiusScaleInterval-th tick, thinning labels when rings
        // are close.
        for (int i = 0; i < VerticalAxis.MajorTicks.Length; i++)
        {
            if (i % RadiusScaleInterval == 0)
            {
                DrawTickLabel(VerticalAxis.MajorTicks[i], true);
            }
        }
    }

    protected override void DrawLabel(AxisTick tick, bool isVerticalAxis)
    {
        // Radial labels sit on the ray at the horizontal maximum's angle; angle labels sit on the
        // outer edge at their own angle.
        ChartAxis axis = isVerticalAxis ? VerticalAxis : HorizontalAxis;
        float angleValue = isVerticalAxis ? HorizontalAxis.Maximum : tick.Value;
        float radiusValue = isVerticalAxis ? tick.Value : VerticalAxis.Maximum;
        PointF p = GetPointFromUnitValues(angleValue, radiusValue);
        PointF location = p;
        TextElement drawTextInfo = tick.CreateLabel(RenderContext.DefaultTextFormat, axis.TextFormat, axis.Format, RenderContext);

        if (isVerticalAxis)
        {
            // Radial label ends a gap left of the point and is centred vertically.
            location = new PointF(p.X - (drawTextInfo.Bounds.Width + SpaceBetweenTickAndText), p.Y - drawTextInfo.Bounds.Height / 2);
        }
        else
        {
            // Exact 0 and 180 centre the label above or below the point, and angles between go
            // right or left of it. Any other angle, such as 360 or a negative one, leaves the
            // label's corner at the point.
            float ang = (tick.Value - HorizontalAxis.Minimum) * ScalePointAngle;
            if (ang == 0F)
            {
                location = new PointF(p.X - drawTextInfo.Bounds.Width / 2, p.Y - (drawTextInfo.Bounds.Height + TickMarkLength));
            }
            else if (ang > 0F && ang < 180F)
            {
                location = new PointF(p.X + TickMarkLength, p.Y - drawTextInfo.Bounds.Height / 2);
            }
            else if (ang == 180F)
            {
                location = new PointF(p.X - drawTextInfo.Bounds.Width / 2, p.Y + TickMarkLength);
            }
            else if (ang > 180F && ang < 360F)
            {
                location = new PointF(p.X - drawTextInfo.Bounds.Width - TickMarkLength, p.Y - drawTextInfo.Bounds.Height / 2);
            }
        }

        drawTextInfo.Drawing.Transform.Translate(location.X, location.Y);
        RenderContext.Commands.Add((DrawingCommand)drawTextInfo.Drawing);
    }

    protected override void ResetLayout()
    {
    }

    protected override void DrawOverlays()
    {
        // Minor rings are issued before major ones.
        if (VerticalAxis.MinorGridlines != null)
        {
            DrawGridlines(false);
        }
        if (VerticalAxis.MajorGridlines != null)
        {
            DrawGridlines(true);
        }
    }

    private void DrawGridlines(bool major)
    {
        AxisTick[] ticks = major ? VerticalAxis.MajorTicks : VerticalAxis.MinorTicks;
        GridlineFormat format = major ? VerticalAxis.MajorGridlines : VerticalAxis.MinorGridlines;
        foreach (AxisTick tick in ticks)
        {
            // Each ring is a polygon with one corner per horizontal major tick; 6 angle ticks give
            // a hexagon.
            PointF[] points = new PointF[HorizontalAxis.MajorTicks.Length];
            for (int i = 0; i < HorizontalAxis.MajorTicks.Length; i++)
            {
                AxisTick angleTick = HorizontalAxis.MajorTicks[i];
                points[i] = GetPointFromUnitValues(angleTick.Value, tick.Value);
            }
            DrawGridPolygon(points, format, major);
        }
    }

    protected override void LayoutExtents()
    {
        // TopMargin is set outright; the other margins only grow from their current values.
        float top = TopOffset + TickMarkLength;
        TopMargin = top;
        foreach (AxisTick scalePoint in HorizontalAxis.MajorTicks)
        {
            float ang = (scalePoint.Value - HorizontalAxis.Minimum) * ScalePointAngle;
            double sweptInRadians = ColorMath.DegreesToRadians(ang);
            TextElement label = scalePoint.CreateLabel(RenderContext.DefaultTextFormat, HorizontalAxis.TextFormat, HorizontalAxis.Format, RenderContext);
            RectangleF textRect = label.Bounds;
            float widthPlus = textRect.Width + TickMarkLength;
            // Labels at 0 or 180 are centred on their point, so a side overflows only where half
            // the width exceeds the radius.
            if (ang == 0F || ang == 180F)
            {
                LeftMargin = Math.Max(LeftMargin, widthPlus / 2 - Radius);
                RightMargin = Math.Max(RightMargin, widthPlus / 2 - Radius);
            }
            // The room beside the point is Radius minus |sin|·Radius; at radius 100 and 30 degrees
            // it is 50, so a 70-wide label plus tick overflows by 20.
            float overflow = widthPlus - (Radius - (float)Math.Abs(Math.Sin(sweptInRadians)) * Radius);
            if (ang > 0F && ang < 180F)
            {
                RightMargin = Math.Max(RightMargin, overflow);
            }
            else if (ang > 180F && ang < 360F)
            {
                LeftMargin = Math.Max(LeftMargin, overflow);
            }
            // At 180 degrees cos is -1, so this equals top; at 0 degrees it is top minus the
            // diameter.
            float bottom = top - (Radius + (float)Math.Cos(sweptInRadians) * Radius);
            BottomMargin = Math.Max(BottomMargin, bottom);
        }
        CalculatePlaneBoundsMargin();
    }

    private void CalculatePlaneBoundsMargin()
    {
        // Half the space left beside the circle's diameter; a 400-wide plane with radius 100 gives
        // 100.
        float plotW = (PlaneBounds.Width - Radius * 2) / 2;
        float plotH = (PlaneBounds.Height - Radius * 2) / 2;
        // Both margins are replaced only when both fit in that space, which centres the circle;
        // otherwise both are kept.
        if (LeftMargin < plotW && RightMargin < plotW)
        {
            LeftMargin = plotW;
            RightMargin = plotW;
        }
        if (TopMargin < plotH && BottomMargin < plotH)
        {
            TopMargin = plotH;
            BottomMargin = plotH;
        }
    }
}
