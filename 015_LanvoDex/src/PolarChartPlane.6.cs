/*
 * Projects chart data onto a circular plane, with one axis giving angles and the other giving
 * distances from the center. MapPoint picks which coordinate is the angle from kbk, and
 * ToPolarPoint turns that pair into a point on a circle around Center(). ComputeBounds widens the
 * margins kbp, kbr and kbo and sets kbs so category labels fit, and then BalanceMargins centers
 * the circle. Center() reads kbp and kbs, so points mapped before the bounds are computed use the
 * old margins.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartPlane : spr᪽
{
    #region Constructors

    /// <summary>
    /// Passes useAutoScaling to ᜂ after the base constructor has stored the axes, data and region.
    /// </summary>
    internal PolarChartPlane(ChartAxis cgLeft, ChartAxis cgBottom, ChartData info, RectangleF cgChartRegion, bool useAutoScaling)
        : base(cgLeft, cgBottom, info, cgChartRegion)
    {
        ᜂ(useAutoScaling);
    }

    #endregion

    #region Properties

    public override DmlChartPlaneType GetPlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Uses half of the smaller of ᜢ() and ᜤ(), so the circle fits both ways; for 300 by 200 the
    /// radius is 100.
    /// </summary>
    internal float Radius()
    {
        return ᜢ() > ᜤ() ? ᜤ() / 2f : ᜢ() / 2f;
    }

    private float RadiusStep()
    {
        return Radius() / (kbj.gfo().Length - 1);
    }

    private int GridInterval()
    {
        return ChartMath.ᜀ(RadiusStep(), kbj.gfm(), kbe);
    }

    private float ValueUnitLength()
    {
        return Radius() / kbj.gfp();
    }

    /// <summary>
    /// Gives the degrees between neighboring categories; with 6 categories each step is 60 degrees.
    /// </summary>
    private float AngleStep()
    {
        return 360f / kbc.gfp();
    }

    #endregion Properties

    #region Implemented Methods

    public override PointF MapPoint(float cgX, float cgY)
    {
        float angleValue = kbk ? cgX : cgY;
        float radiusValue = kbk ? cgY : cgX;
        return ToPolarPoint(angleValue, radiusValue);
    }

    /// <summary>
    /// Both values are first shifted by their axis's ᜋ() offset, so the axis start maps to angle 0
    /// and to the center.
    /// </summary>
    private PointF ToPolarPoint(float cgX, float cgY)
    {
        cgX = cgX - kbc.ᜋ();
        cgY = cgY - kbj.ᜋ();

        // When ᜀ returns true for the shifted radius value, the point collapses to the center and
        // no arc is built.
        if (NumberConverter.ᜀ((double)cgY)) return Center();

        float o = cgX * AngleStep();
        float u = cgY * ValueUnitLength();

        PointF px = Center();
        // Builds a square of side 2u around the center, so the arc lies on a circle of radius u.
        RectangleF r = new RectangleF(px.X - u, px.Y - u, u * 2f, u * 2f);
        // Starts at -90 degrees so angle 0 points straight up, then sweeps o degrees; q.ᜀ() gives
        // the point at the end of the sweep.
        ArcSegment q = new ArcSegment(r, -90d, (double)o);
        return q.ᜀ();
    }

    public override PointF Center()
    {
        return new PointF(kbp + ᜢ() / 2f, kbs + ᜤ() / 2f);
    }

    /// <summary>
    /// Draws one spoke per category, from the center out to the value axis's gfq() radius, and then
    /// labels that category.
    /// </summary>
    protected override void DrawSeries()
    {
        PointF px = Center();
        foreach (ChartDataItem cgCategory in kbc.gfo())
        {
            PointF y = ToPolarPoint(cgCategory.ᜀ(), kbj.gfq());
            ᜀ(px, y, kbj.ᜊ());
            ᜁ(cgCategory, false);
        }
    }

    protected override void DrawTicks()
    {
        for (int gms = 0; gms < kbj.gfo().Length; gms++)
        {
            // Only every GridInterval()-th value tick gets a label, which thins labels when the
            // radius step is small.
            if (gms % GridInterval() == 0)
            {
                ᜁ(kbj.gfo()[gms], true);
            }
        }
    }

    protected override void DrawLabel(ChartDataItem cgValue, bool isHorizontal)
    {
        ChartAxis axis = isHorizontal ? kbj : kbc;
        // Value labels sit along the spoke at kbc.gfq(); category labels sit on the rim at
        // kbj.gfq().
        float angleValue = isHorizontal ? kbc.gfq() : cgValue.ᜀ();
        float radiusValue = isHorizontal ? cgValue.ᜀ() : kbj.gfq();

        PointF owl = ToPolarPoint(angleValue, radiusValue);
        PointF position = owl;
        sprḳ label = cgValue.ᜀ(kbe.ᜆ(), axis.gfm(), axis.ᜊ(), kbe);

        if (isHorizontal)
        {
            position = new PointF(owl.X - (label.ᜁ().Width + kbg), owl.Y - label.ᜁ().Height / 2f);
        }
        else
        {
            // Chooses the label side from the angle: above at 0, right between 0 and 180, below at
            // 180, left between 180 and 360. Other angles leave the label at the raw point.
            float ChartX = (cgValue.ᜀ() - kbc.ᜋ()) * AngleStep();

            if (ChartX == 0f)
            {
                position = new PointF(owl.X - label.ᜁ().Width / 2f, owl.Y - (label.ᜁ().Height + kbf));
            }
            else if (ChartX > 0f && ChartX < 180f)
            {
                position = new PointF(owl.X + kbf, owl.Y - label.ᜁ().Height / 2f);
            }
            else if (ChartX == 180f)
            {
                position = new PointF(owl.X - label.ᜁ().Width / 2f, owl.Y + kbf);
            }
            else if (ChartX > 180f && ChartX < 360f)
            {
                position = new PointF(owl.X - label.ᜁ().Width - kbf, owl.Y - label.ᜁ().Height / 2f);
            }
        }

        label.ᜀ().ᜀ().ᜀ(position.X, position.Y);
        kbe.ᜄ().ᜁ((sprὓ)label.ᜀ());
    }

    protected override void ResetLayout()
    {
    }

    protected override void DrawAxes()
    {
        // Minor gridlines are drawn before major ones, so major lines are painted on top.
        if (kbj.ᜩ() != null)
        {
            DrawGridLines(false);
        }

        if (kbj.gfh() != null)
        {
            DrawGridLines(true);
        }
    }

    /// <summary>
    /// Each gridline links one value's point on every category spoke into a polygon.
    /// </summary>
    private void DrawGridLines(bool isMajor)
    {
        ChartDataItem[] iLL = isMajor ? kbj.gfo() : kbj.ᜥ();
        spr᳹ lineFormat = isMajor ? kbj.gfh() : kbj.ᜩ();

        foreach (ChartDataItem value in iLL)
        {
            PointF[] px = new PointF[kbc.gfo().Length];
            for (int gms = 0; gms < kbc.gfo().Length; gms++)
            {
                ChartDataItem category = kbc.gfo()[gms];
                px[gms] = ToPolarPoint(category.ᜀ(), value.ᜀ());
            }

            ᜁ(px, lineFormat, isMajor);
        }
    }

    protected override void ComputeBounds()
    {
        float top = kbn + kbf;
        kbs = top;

        foreach (ChartDataItem category in kbc.gfo())
        {
            float angle = (category.ᜀ() - kbc.ᜋ()) * AngleStep();
            double radians = NumberConverter.ᜄ(angle);
            sprḳ label = category.ᜀ(kbe.ᜆ(), kbc.gfm(), kbc.ᜊ(), kbe);
            float labelWidth = label.ᜁ().Width + kbf;

            // Labels at the top or bottom are centered on the spoke, so only the half of the width
            // that passes the radius adds to each side margin.
            if (angle == 0f || angle == 180f)
            {
                kbp = Math.Max(kbp, labelWidth / 2f - Radius());
                kbr = Math.Max(kbr, labelWidth / 2f - Radius());
            }

            // The label width minus the gap between this point and the circle's side; at 90
            // degrees that gap is zero, so the right margin grows to the full label width.
            float overhang = labelWidth - (Radius() - (float)Math.Abs(Math.Sin(radians)) * Radius());

            if (angle > 0f && angle < 180f)
            {
                kbr = Math.Max(kbr, overhang);
            }
            else if (angle > 180f && angle < 360f)
            {
                kbp = Math.Max(kbp, overhang);
            }

            float bottom = top - (Radius() + (float)Math.Cos(radians) * Radius());
            kbo = Math.Max(kbo, bottom);
        }

        BalanceMargins();
    }

    /// <summary>
    /// Only when both opposite margins are below half the free space are they raised to it; for a
    /// region 400 wide and radius 100, both become 100 and the circle is centered.
    /// </summary>
    private void BalanceMargins()
    {
        RectangleF region = kbm;
        float horizontal = (region.Width - Radius() * 2f) / 2f;
        float vertical = (region.Height - Radius() * 2f) / 2f;

        if (kbp < horizontal && kbr < horizontal)
        {
            kbp = horizontal;
            kbr = horizontal;
        }

        if (kbs < vertical && kbo < vertical)
        {
            kbs = vertical;
            kbo = vertical;
        }
    }

    #endregion
}
