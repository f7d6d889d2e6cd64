/*
 * Draws a polar or radar plot. Each category value becomes an angle from a start of -90 degrees,
 * and each value becomes a distance from the centre of the plot box. MeasureLayout grows the
 * margins so labels around the rim fit, and Polish then centres the circle where there is room.
 * Spokes, value labels and ring gridlines all place their points through Transform.
 */
using System;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartPlotRenderer
{
    internal PolarChartRenderer(ChartAxis axis1, ChartAxis axis2, ChartArea area, RectangleF rc, bool isradar) : base(axis1, axis2, area, rc)
    {
        IsRadar = isradar;
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Half the smaller of Width and Height, so the circle fits the box; 300 by 200 gives 100.
    /// </summary>
    internal float Radius()
    {
        if (Width() > Height())
            return Height() / 2F;
        else
            return Width() / 2F;
    }

    /// <summary>
    /// The pixel gap between neighbouring value ticks along a spoke; radius 100 with 6 ticks gives
    /// 20.
    /// </summary>
    private float LabelShift()
    {
        return Radius() / (ValueAxis.Ticks().Length - 1);
    }

    /// <summary>
    /// TickCalculator turns that gap into a step n, and RenderLabels then labels only every n-th
    /// value tick.
    /// </summary>
    private int LabelShiftMod()
    {
        return TickCalculator.Calculate(LabelShift(), ValueAxis.NumberFormat(), Area);
    }

    /// <summary>
    /// Pixels per value unit; radius 100 over a value range of 50 gives 2.
    /// </summary>
    private float ValueStep()
    {
        return Radius() / ValueAxis.Range();
    }

    private float AngleStep()
    {
        return 360F / CategoryAxis.Range();
    }

    public override PointF MapPoint(float X, float Y)
    {
        if (IsCategoryFirst)
            return Transform(X, Y);
        else
            return Transform(Y, X);
    }

    private PointF Transform(float X, float Y)
    {
        X = X - CategoryAxis.Minimum();
        Y = Y - ValueAxis.Minimum();
        // A value at the axis minimum has radius zero, so the centre is returned without building
        // an arc.
        if (MathHelper.IsZero(Y))
            return Center();
        float w = X * AngleStep();
        float R = Y * ValueStep();
        var c = Center();
        RectangleF orc = new RectangleF(c.X - R, c.Y - R, R * 2, R * 2);
        // The mapped point is the end of this arc. For example, X 1 with an angle step of 90, and
        // Y 25 with a value step of 2, give a 90 degree sweep at radius 50.
        var p = new ArcGeometry(orc, -90, w);
        return p.EndPoint();
    }

    public override PointF Center()
    {
        return new PointF(MarginLeft + Width() / 2F, MarginTop + Height() / 2F);
    }

    protected override void RenderSeries()
    {
        var Center = this.Center();
        foreach (var tick in CategoryAxis.Ticks())
        {
            PointF p = Transform(tick.Value(), ValueAxis.Maximum());
            DrawLine(Center, p, ValueAxis.Style());
            RenderTickLabel(tick, false);
        }
    }

    protected override void RenderLabels()
    {
        for (int i = 0; i < ValueAxis.Ticks().Length; i++)
        {
            if (i % LabelShiftMod() == 0)
                RenderTickLabel(ValueAxis.Ticks()[i], true);
        }
    }

    protected override void RenderSeriesItem(ChartTick Tick, bool ValueLabel)
    {
        ChartAxis axis = ValueLabel ? ValueAxis : CategoryAxis;
        // Value labels sit on the spoke at the category maximum, and category labels sit on the
        // rim at the value maximum.
        float X = ValueLabel ? CategoryAxis.Maximum() : Tick.Value();
        float Y = ValueLabel ? Tick.Value() : ValueAxis.Maximum();
        PointF p = Transform(X, Y);
        PointF o = p;
        TextElement label = Tick.CreateLabel(Area.Paper(), axis.NumberFormat(), axis.Style(), Area);
        RectangleF r = label.Bounds();

        if (ValueLabel)
        {
            o = new PointF(p.X - (r.Width + ValueLabelSpacing), p.Y - r.Height / 2F);
        }
        else
        {
            // Labels are placed by angle: at 0 above, between 0 and 180 to the right, at 180
            // below, and between 180 and 360 to the left. Any other angle leaves the label's
            // corner on the point.
            float A = (Tick.Value() - CategoryAxis.Minimum()) * AngleStep();
            if (A == 0F)
                o = new PointF(p.X - r.Width / 2F, p.Y - (r.Height + LabelSpacing));
            else if (A > 0F && A < 180F)
                o = new PointF(p.X + LabelSpacing, p.Y - r.Height / 2F);
            else if (A == 180F)
                o = new PointF(p.X - r.Width / 2F, p.Y + LabelSpacing);
            else if (A > 180F && A < 360F)
                o = new PointF(p.X - r.Width - LabelSpacing, p.Y - r.Height / 2F);
        }

        label.Shape().Transform().Translate(o.X, o.Y);
        Area.Elements().Add((DrawingElement)label.Shape());
    }

    protected override void ApplyLayout()
    {
    }

    protected override void RenderOverlays()
    {
        // Minor gridlines are drawn first, so major ones land on top.
        if (ValueAxis.MinorGridlines() != null)
            DrawGridlines(false);
        if (ValueAxis.MajorGridlines() != null)
            DrawGridlines(true);
    }

    private void DrawGridlines(bool Major)
    {
        var ticks = Major ? ValueAxis.Ticks() : ValueAxis.MinorTicks();
        var style = Major ? ValueAxis.MajorGridlines() : ValueAxis.MinorGridlines();
        foreach (var tick in ticks)
        {
            // Each ring has one point per category tick, all at this tick's radius.
            var points = new PointF[CategoryAxis.Ticks().Length];
            for (int i = 0; i < CategoryAxis.Ticks().Length; i++)
                points[i] = Transform(CategoryAxis.Ticks()[i].Value(), tick.Value());
            DrawGridline(points, style, Major);
        }
    }

    protected override void MeasureLayout()
    {
        // The top margin is reset to a fixed inset, while the other margins only grow through
        // Math.Max.
        float top = TopInset + LabelSpacing;
        MarginTop = top;
        foreach (var tick in CategoryAxis.Ticks())
        {
            float A = (tick.Value() - CategoryAxis.Minimum()) * AngleStep();
            double rad = MathHelper.ToRadians(A);
            TextElement label = tick.CreateLabel(Area.Paper(), CategoryAxis.NumberFormat(), CategoryAxis.Style(), Area);
            float w = label.Bounds().Width + LabelSpacing;

            // Labels at 0 and 180 degrees are centred on their point, so they need side room only
            // when half the label width exceeds the radius.
            if (A == 0F || A == 180F)
            {
                MarginLeft = Math.Max(MarginLeft, w / 2F - Radius());
                MarginRight = Math.Max(MarginRight, w / 2F - Radius());
            }

            // The gap from the label point to the box side is Radius minus |sin A| times Radius.
            // At 90 degrees that gap is zero, so the whole label width overflows.
            float overflow = w - (Radius() - (float)Math.Abs(Math.Sin(rad)) * Radius());
            if (A > 0F && A < 180F)
                MarginRight = Math.Max(MarginRight, overflow);
            else if (A > 180F && A < 360F)
                MarginLeft = Math.Max(MarginLeft, overflow);

            // With radius 100 and a top of 10, 180 degrees gives 10 and 0 degrees gives -190,
            // which leaves the bottom margin unchanged.
            float bottom = top - (Radius() + (float)Math.Cos(rad) * Radius());
            MarginBottom = Math.Max(MarginBottom, bottom);
        }

        Polish();
    }

    private void Polish()
    {
        RectangleF sizes;
        float r, r1;
        sizes = PlotLayout;
        // r is the spare width on each side of a centred circle; a PlotLayout width of 300 with
        // radius 100 gives 50. r1 is the same for height.
        r = (sizes.Width - Radius() * 2F) / 2F;
        sizes = PlotLayout;
        r1 = (sizes.Height - Radius() * 2F) / 2F;

        // Both margins are set to the spare space only when both are below it, which centres the
        // circle on that axis.
        if (MarginLeft < r && MarginRight < r)
        {
            MarginLeft = r;
            MarginRight = r;
        }

        if (MarginTop < r1 && MarginBottom < r1)
        {
            MarginTop = r1;
            MarginBottom = r1;
        }
    }
}
