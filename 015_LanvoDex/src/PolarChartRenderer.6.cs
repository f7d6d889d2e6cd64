/*
 * Maps chart values onto a circle around Center(). A usp value becomes an angle and a usw value
 * becomes a distance from the centre; PolarToPoint does this conversion for MapPoint, label
 * placement and the spokes in LayoutItems. Grid levels are drawn as one closed set of points per
 * usw tick, with one point per usp tick. MeasureLabels grows ute, utg, uth and utc to fit the
 * category labels, then ApplyMinimumMargins pads them from usz. Center reads ute and uth, so
 * mapped points depend on measuring having run first.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class PolarChartRenderer : ChartRendererBase
{
    internal PolarChartRenderer(Axis primaryAxis, Axis secondaryAxis, RenderContext context,
    RectangleF rectangle, bool flag): base(primaryAxis, secondaryAxis, context,rectangle)
    {
        utl(flag);

    }
    
    public override DmlChartPlaneType PlaneType() 
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// The radius is half the smaller of uti() and utj(). For example, 300 and 200 give 100, and
    /// equal values give either half.
    /// </summary>
    internal float Radius()
    {
        if (uti()>utj())
        {
            return utj() / 2f;
        }
        return (uti() / 2f);
    }


    /// <summary>
    /// The radius is split into equal gaps between usw ticks. For example, radius 100 with 5 ticks
    /// gives 25 per gap.
    /// </summary>
    private float TickSpacing()
    {
        return Radius() / (usw.lwn().Length - 1);
    }

    private int LabelStep()
    {
        return AxisMath.wcz(TickSpacing(), usw.lwi(), usr);
    }

   
    /// <summary>
    /// Scales the radius so that the usw value lwp() reaches the rim.
    /// </summary>
    private float RadiusPerUnit()
    {
        return Radius() / usw.lwp();
    }
    
    /// <summary>
    /// One full turn spreads over the usp value lwp(). For example, 12 gives 30 degrees per unit.
    /// </summary>
    private float DegreesPerUnit()
    {
        return 360f / usp.lwp();
    }

    /// <summary>
    /// When usx is set, the two arguments swap roles, so psn becomes the angle and pos the distance
    /// instead of the reverse.
    /// </summary>
    public override PointF MapPoint(float psn, float pos)
    {
        float ps = default(float);

        ps = pos;
        if (usx)
        {
            ps = psn;
        }
        float po = default(float);
        po = psn;
        if (usx)
        {
            po = pos;
        }
        return PolarToPoint(ps, po);
    }

    private PointF PolarToPoint(float altNum, float altText)
    {
        // Both values are made relative to each axis's lwr() origin before scaling.
        altNum -= usp.lwr();
        altText -= usw.lwr();
        // Returns the centre directly when AngleMath.wqe accepts the distance, without building an
        // arc.
        if (AngleMath.wqe(altText))
        {
            return __nb7a56873cd771f2c446d369b();
        }
        float angle = altNum * DegreesPerUnit();
        float radius = altText * RadiusPerUnit();
        PointF p = __nb7a56873cd771f2c446d369b();
        // The arc sits in a square of side 2 × radius around the centre and starts at -90 degrees.
        // For example, offset 3 at 30 degrees per unit sweeps 90 degrees.
        RectangleF r = new RectangleF(p.X - radius, p.Y - radius, radius * 2, radius * 2);
        ArcGeometry e = new ArcGeometry(r, -90, angle);

        return e.zdr();
    }

    /// <summary>
    /// The centre is offset from ute and uth by half of uti() and utj(). These offsets are written
    /// by MeasureLabels and ApplyMinimumMargins.
    /// </summary>
    public override PointF Center()
    {
        return new PointF(ute + uti() / 2, uth + utj() / 2);
    }

    protected override void LayoutItems()
    {
        // Each usp tick gets a spoke from the centre to the usw lwq() distance, and is then passed
        // to utk with false.
        ChartPointGroup[] ticks = usp.lwn();
        PointF start = __nb7a56873cd771f2c446d369b();
        PointF end = default(PointF);

        for (int i = 0; i < ticks.Length; i++)
        {
            ChartPointGroup t = ticks[i];

            end = PolarToPoint(t.__n5feceb66ffc86f38d952786c(), usw.lwq());

            __nd4735e3a265e16eee03f5971(start, end, usw.lwe());
            utk(t, false);
        }
    }

    protected override void RenderSeries()
    {
        // Only every LabelStep()-th usw tick reaches utk. For example, a step of 2 keeps indices
        // 0, 2, 4 and so on.
        for (int i = 0; i < usw.lwn().Length; i++)
        {
            if (i % LabelStep() != 0)
            {
                continue;
            }
            ChartPointGroup t = usw.lwn()[i];
            utk(t, true);
        }
    }

    protected override void DrawLabel(ChartPointGroup tick, bool isValueLabel)
    {
        Axis axis = default(Axis);

        // A value label sits on the usw axis at the fixed angle usp.lwq(). A category label sits
        // at its own angle at distance usw.lwq().
        if (isValueLabel) {
            axis = usw;
        }
        else {
            axis =usp;
        }

        float pos = default(float);

        if (isValueLabel)
        {
            pos = usp.lwq();
        }
        else
        {
            pos = tick.__n5feceb66ffc86f38d952786c();
        }

        float num = default(float);

        if (isValueLabel)
        {
            num = tick.__n5feceb66ffc86f38d952786c();
        }
        else
        {
            num = usw.lwq();
        }

        PointF end = PolarToPoint(pos, num);
        PointF start = end;

        ChartElement ms = tick.__n5feceb66ffc86f38d952786c(usr.uuj(), axis.lwi(), axis.lwe(), usr);

        if (isValueLabel)
        {
            // Value labels end ust to the left of the point and are centred on it vertically.
            start = new PointF(end.X - (ms.zkc().Width + ust), end.Y - ms.zkc().Height / 2);
        }
        else
        {
            float angle = (tick.__n5feceb66ffc86f38d952786c() - usp.lwr()) * DegreesPerUnit();

            // At 0 degrees the label is centred above the point; at 180 it is centred below.
            // Between those angles it sits to the right, and beyond 180 to the left. Any other
            // angle leaves start at the point itself.
            if (angle == 0)
            {
                start = new PointF(end.X - ms.zkc().Width / 2, end.Y - (ms.zkc().Height + uss));
            }
            else if (angle == 180)
            {
                start = new PointF(end.X - ms.zkc().Width / 2, end.Y + uss);
            } 
            else if (angle >0 && angle <180)
            {
                start = new PointF(end.X + uss, end.Y - ms.zkc().Height / 2);
            } 
            else if (angle > 180 && angle < 360)
            {
                start = new PointF(end.X - (ms.zkc().Width + uss), end.Y - ms.zkc().Height / 2);
            } 
        }

        ms.zkb().__nd4735e3a265e16eee03f5971().xul(start.X, start.Y);
        usr.uuc().ets(ms.zkb());
    }

    protected override void OnPrepare()
    {
    }

    protected override void PrepareLayout()
    {
        // The lvv set with lwo ticks is handled first, then the lvt set with lwn ticks. Each runs
        // only when its element is non-null.
        if (usw.lvv()!= null)
        {
            DrawGridLines(false);
        }
        if (usw.lvt()!=null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool isMajor)
    {
        ChartPointGroup[] ticks = default(ChartPointGroup[]);

        if (isMajor) {
          
            ticks = usw.lwn();           
        }
        else {
            ticks = usw.lwo();
        }

        ActionElement gl = default(ActionElement);
        if (isMajor)
        {
            gl = usw.lvt();
        }
        else
        {
            gl = usw.lvv();
        }

        for (int i = 0; i < ticks.Length; i++)
        {
            ChartPointGroup level = ticks[i];
            // Each usw level yields one point per usp tick, and the whole array is handed to utk
            // with that level's element.
            PointF[] cos = new PointF[usp.lwn().Length];

            for (int j = 0; j < usp.lwn().Length; j++)
            {
                ChartPointGroup s = usp.lwn()[j];

                PointF p = __nc2356069e9d1e79ca9243781(s.__n5feceb66ffc86f38d952786c(), level.__n5feceb66ffc86f38d952786c());
                cos[j] = p;      
            }

            utk(cos, gl, isMajor);
        }
    }

    protected override void MeasureLabels()
    {

        // uth starts at uta plus uss. The loop then grows ute, utg and utc for each category label
        // by how far it reaches past the circle.
        float ha = Radius();
        float top = uta + uss;
        uth = top;
        foreach (ChartPointGroup t in usp.lwn())
        {
            float angle = (t.__n5feceb66ffc86f38d952786c() - usp.lwr()) * DegreesPerUnit();
            double angleRad = AngleMath.wqb(angle);
            ChartElement m = t.__n5feceb66ffc86f38d952786c(usr.uuj(), usp.lwi(), usp.lwe(), usr);
            // This holds the full label width plus the uss gap, despite its name.
            float halfTwidth = m.zkc().Width + uss;
            
            if (angle == 0 || angle == 180)
            {
                // At 0 and 180 degrees a centred label overhangs each side by half its extent
                // minus the radius.
                ute = Math.Max(ute, halfTwidth / 2 - ha);
                utg = Math.Max(utg, halfTwidth / 2 - ha);
            } 

            // The label's reach beyond the circle is reduced by the gap between the radius and the
            // sine-scaled horizontal offset. For example, radius 100 and extent 45 give 45 at 90
            // degrees but -5 at 30 degrees.
            float side = halfTwidth - (ha - Convert.ToSingle(Math.Abs(Math.Sin(angleRad))) * ha);

            if (angle >0 && angle < 180)
            {
                utg = Math.Max(utg, side);
            }
            else if (angle > 180 && angle < 360)
            {
                ute = Math.Max(ute, side);
            }

            // With cos 1 at 0 degrees, this is top minus twice the radius; at 180 degrees it is
            // top itself.
            utc = Math.Max(utc, top - (ha + Convert.ToSingle(Math.Cos(angleRad)) * ha));
        }

        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        // Both values are the space left around a centred circle. For example, usz width 500 and
        // radius 100 give 150.
        float ru = (usz.Width - Radius() * 2) / 2;
        float rl = (usz.Height - Radius() * 2) / 2;

        // Padding applies only when both opposite values fall short, and then it sets them to the
        // same value. If only one falls short, neither changes.
        if (ute < ru && utg < ru)
        {
            ute = ru;
            utg = ru;
        }
        if (uth < rl && utc < rl)
        {
            uth = rl;
            utc = rl;
        }
    }
}
