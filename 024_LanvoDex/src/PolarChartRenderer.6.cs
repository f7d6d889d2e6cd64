/*
 * Lays out a polar chart plane, mapping value pairs to points on a circle centred in the plot
 * area. The ues values pick the angle, at 360 / ues.ukw().reb() degrees per unit, clockwise from
 * the top. The uet values pick the distance from the centre, at Radius / uet.ukw().reb() per unit.
 * Spokes, rings of lines and labels all pass through PolarToPoint. ComputeLayoutBounds and
 * AdjustMargins size the margin fields ueo, uep, ueq and uer so that labels fit; GetCenter offsets
 * the centre by ueo and ueq.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartPlane
{
    internal PolarChartRenderer(ChartModel model, ChartStyle style, RectangleF bounds, bool flag) : base(model.__nd4735e3a265e16eee03f5971(), model.__n4e07408562bedb8b60ce05c1(), style, bounds, flag)
    {
        ufa();
    }

    public override PointF __n4e07408562bedb8b60ce05c1(float x, float y)
    {
        // The ueu flag decides which coordinate is the angle: when it is true, x is the angle and
        // y the radius.
        float angleValue = ueu ? x : y;
        float radiusValue = ueu ? y : x;
        return PolarToPoint(angleValue, radiusValue);
    }

    private PointF PolarToPoint(float angleValue, float radiusValue)
    {
        // Subtracting each axis minimum makes the minimum value sit at the top of the circle, or
        // at the centre for the radius.
        angleValue -= ues.ukw().ree();
        radiusValue -= uet.ukw().ree();
        // When FloatConverter.ajek reports true for the shifted radius, the centre is returned
        // without building an arc.
        if (FloatConverter.ajek((double)radiusValue))
        {
            return __n73475cb40a568e8da8a045ce();
        }
        // Take Radius 75, reb() of 4 on ues and 5 on uet, and the pair (min+1, min+2). The angle
        // is 90 degrees and the distance 30, so the point comes from a circle of radius 30 with a
        // sweep from -90 degrees.
        float angle = angleValue * AngleStep;
        float distance = radiusValue * RadialUnit;
        PointF center = __n73475cb40a568e8da8a045ce();
        RectangleF r = new RectangleF(center.X - distance, center.Y - distance, distance * 2f, distance * 2f);
        ArcSegment arc = new ArcSegment(r, -90d, (double)angle);
        return arc.amob();
    }

    public override PointF GetCenter()
    {
        // ufb() and ufc() are the two plot dimensions that Radius also uses, so the centre is the
        // middle of that area shifted by the margins ueo and ueq.
        return new PointF(ueo + ufb() / 2f, ueq + ufc() / 2f);
    }

    /// <summary>
    /// For each ues category, this draws a spoke from the centre to the radius at uet.ukw().rec()
    /// and then that category's label. The drawing sits between uev.agzg(group) and uev.agzq().
    /// </summary>
    protected override ElementNode CreateSeriesShapes()
    {
        PointF center = __n73475cb40a568e8da8a045ce();
        ElementNode group = new ElementNode();
        uev.agzg(group);
        CategoryLabel[] categories = ues.ukw().rdz();
        for (int i = 0; i < categories.Length; i++)
        {
            CategoryLabel category = categories[i];
            PointF pos = PolarToPoint(category.weu(), uet.ukw().rec());
            __nd4735e3a265e16eee03f5971(center, pos, uet.ukp());
            __n4e07408562bedb8b60ce05c1(category, false);
        }
        uev.agzq();
        return group;
    }

    protected override ElementNode CreateGridShapes()
    {
        ElementNode group = new ElementNode();
        uev.agzg(group);
        for (int i = 0; i < uet.ukw().rdz().Length; i++)
        {
            // Only every GridInterval-th value entry is drawn. An interval of 2 draws indexes 0, 2
            // and 4.
            if (i % GridInterval == 0)
            {
                __n4e07408562bedb8b60ce05c1(uet.ukw().rdz()[i], true);
            }
        }
        uev.agzq();
        return group;
    }

    protected override void DrawDataLabel(CategoryLabel category, bool isValueLabel)
    {
        ChartAxis axis = isValueLabel ? uet : ues;
        // A value label sits on the spoke at ues.ukw().rec(), and a category label sits at its own
        // angle on the uet.ukw().rec() radius.
        float angleValue = isValueLabel ? ues.ukw().rec() : category.weu();
        float radiusValue = isValueLabel ? category.weu() : uet.ukw().rec();
        PointF point = PolarToPoint(angleValue, radiusValue);
        PointF pos = point;
        AxisLabel label = category.weu(uev.agzo(), axis.uku(), axis.ukp(), uev);
        if (isValueLabel)
        {
            RectangleF bounds = label.amuw();
            // Value labels end to the left of their point, with a gap of uet.ulk(), and are
            // centred vertically.
            pos = new PointF(point.X - (bounds.Width + uet.ulk()), point.Y - bounds.Height / 2f);
        }
        else
        {
            float angle = (category.weu() - ues.ukw().ree()) * AngleStep;
            RectangleF bounds = label.amuw();
            // These are exact float comparisons. The label goes above the point at 0 degrees,
            // right of it below 180, under it at 180 and left of it below 360. Any other angle
            // leaves the label's corner at the point.
            if (angle == 0f)
            {
                pos = new PointF(point.X - bounds.Width / 2f, point.Y - (bounds.Height + ues.ulk()));
            }
            else if (angle > 0f && angle < 180f)
            {
                pos = new PointF(point.X + ues.ulk(), point.Y - bounds.Height / 2f);
            }
            else if (angle == 180f)
            {
                pos = new PointF(point.X - bounds.Width / 2f, point.Y + ues.ulk());
            }
            else if (angle > 180f && angle < 360f)
            {
                pos = new PointF(point.X - bounds.Width - ues.ulk(), point.Y - bounds.Height / 2f);
            }
        }
        label.amuv().__nd4735e3a265e16eee03f5971().akus(pos.X, pos.Y);
        uev.agzh().ikw((ChartShape)label.amuv());
    }

    protected override void ResetLayout()
    {
    }

    protected override void DrawLabels()
    {
        // A non-null ukj() draws lines for the rea() values, and a non-null ukg() draws lines for
        // the rdz() values.
        if (uet.ukj() != null)
        {
            DrawAxisLabels(false);
        }
        if (uet.ukg() != null)
        {
            DrawAxisLabels(true);
        }
    }

    private void DrawAxisLabels(bool isMajor)
    {
        CategoryLabel[] values = isMajor ? uet.ukw().rdz() : uet.ukw().rea();
        AxisLine axis = isMajor ? uet.ukg() : uet.ukj();
        for (int i = 0; i < values.Length; i++)
        {
            CategoryLabel value = values[i];
            // Each value gets one point per ues category, built from that category's value paired
            // with the current value. The resulting array is passed on with the axis line.
            PointF[] range = new PointF[ues.ukw().rdz().Length];
            for (int j = 0; j < range.Length; j++)
            {
                CategoryLabel category = ues.ukw().rdz()[j];
                range[j] = __n3d914f9348c9cc0ff8a79716(category.weu(), value.weu());
            }
            __n4e07408562bedb8b60ce05c1(range, axis, isMajor);
        }
    }

    protected override void ComputeLayoutBounds()
    {
        // The top margin is set outright to one label height plus gap, while the other three
        // margins only ever grow through Math.Max below.
        float labelHeight = ues.uli() + ues.ulk();
        ueq = labelHeight;
        CategoryLabel[] all = ues.ukw().rdz();
        for (int j = 0; j < all.Length; j++)
        {
            CategoryLabel item = all[j];
            float angle = (item.weu() - ues.ukw().ree()) * AngleStep;
            double angleInRadians = FloatConverter.ajel(angle);
            AxisLabel label = item.weu(uev.agzo(), ues.uku(), ues.ukp(), uev);
            RectangleF rectangle = label.amuw();
            float xwidth = rectangle.Width + ues.ulk();
            if (angle == 0f || angle == 180f)
            {
                ueo = Math.Max(ueo, xwidth / 2f - Radius);
                uep = Math.Max(uep, xwidth / 2f - Radius);
            }
            // The free width beside the circle at this angle is Radius - |sin|·Radius. With Radius
            // 100 at 30 degrees, that is 50, so a label plus gap of 70 overflows by 20.
            float overflow = xwidth - (Radius - (float)Math.Abs(Math.Sin(angleInRadians)) * Radius);
            if (angle > 0f && angle < 180f)
            {
                uep = Math.Max(uep, overflow);
            }
            else if (angle > 180f && angle < 360f)
            {
                ueo = Math.Max(ueo, overflow);
            }
            // At 180 degrees cos is -1, so the full label height falls on the bottom margin. Near
            // the top, the circle's own height absorbs the label.
            float xheight = labelHeight - (Radius + (float)Math.Cos(angleInRadians) * Radius);
            uer = Math.Max(uer, xheight);
        }
        AdjustMargins();
    }

    private void AdjustMargins()
    {
        // A negative Radius zeroes all margins before the centring check below.
        if (Radius < 0f)
        {
            ueo = 0f;
            uep = 0f;
            ueq = 0f;
            uer = 0f;
        }
        RectangleF rectangle = uew;
        float xlimit = (rectangle.Width - Radius * 2f) / 2f;
        RectangleF rectangle_1 = uew;
        float ylimit = (rectangle_1.Height - Radius * 2f) / 2f;
        // When both side margins are below the spare space, they are set equal, which centres the
        // circle. With width 300 and Radius 100, margins of 10 and 20 both become 50; if either
        // exceeds 50, both stay.
        if (ueo < xlimit && uep < xlimit)
        {
            ueo = xlimit;
            uep = xlimit;
        }
        if (ueq < ylimit && uer < ylimit)
        {
            ueq = ylimit;
            uer = ylimit;
        }
    }

    public override DmlChartPlaneType PlaneType
    {
        get
        {
            return DmlChartPlaneType.Polar;
        }
    }

    internal float Radius
    {
        get
        {
            // The radius is half the smaller plot dimension, so the circle fits both ways.
            if (ufb() > ufc())
            {
                return ufc() / 2f;
            }
            return ufb() / 2f;
        }
    }

    private float GridStep
    {
        get
        {
            return Radius / (uet.ukw().rdz().Length - 1);
        }
    }

    private int GridInterval
    {
        get
        {
            return LayoutHelper.aima(GridStep, uet.uku(), uev);
        }
    }

    private float RadialUnit
    {
        get
        {
            return Radius / uet.ukw().reb();
        }
    }

    private float AngleStep
    {
        get
        {
            return 360f / ues.ukw().reb();
        }
    }
}
