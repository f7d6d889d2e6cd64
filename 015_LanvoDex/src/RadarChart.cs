/*
 * Lays out and draws a radar chart on a polar plane: category positions become angles and values
 * become distances from a centre point. ValueToPoint orders its two arguments by kjt and hands
 * them to PolarToPoint, which shifts both by their axis minimums, scales them by CategoryAngle and
 * UnitRadius and takes the point on an arc about Center. The spoke, grid-line and label drawing
 * methods all place their points through PolarToPoint. Center depends on the margins kjy and kkb,
 * which CalculateBounds grows to fit the category labels and which CenterPlotArea may then
 * replace.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using System;
using System.Drawing;
using System.Linq;

internal class RadarChart : sprḶ
{
    internal RadarChart(AxisModel A_0, AxisModel A_1, sprᤦ A_2, RectangleF A_3, bool A_4)
        : base(A_0, A_1, A_2, A_3)
    {
        ᜂ(A_4);
    }

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Polar;
    }

    /// <summary>
    /// Half the smaller of ᜢ() and ᜤ(), so the circle fits both; e.g. 300 and 200 give 100.
    /// </summary>
    internal float Radius()
    {
        if (ᜢ() <= ᜤ())
        {
            return ᜢ() / 2f;
        }

        return ᜤ() / 2f;
    }

    private float LabelSpacing()
    {
        // Spreads the radius over the gaps between kjs.gob() entries; radius 100 with 6 entries
        // gives 20.
        return Radius() / (kjs.gob().Length - 1);
    }

    private int LabelStep()
    {
        return sprΏ.ᜀ(LabelSpacing(), kjs.gnz(), kjn);
    }

    private float UnitRadius()
    {
        return Radius() / kjs.goc();
    }

    private float CategoryAngle()
    {
        // Degrees per category step; 5 steps give 72.
        return 360f / kjl.goc();
    }

    public override PointF ValueToPoint(float A_0, float A_1)
    {
        float a, b;

        a = A_0;
        b = A_1;
        // When kjt is false the arguments arrive in the other order, so they are swapped to keep a
        // as the category and b as the value.
        if (!kjt)
        {
            b = A_0;
            a = A_1;
        }

        return PolarToPoint(a, b);
    }

    private PointF PolarToPoint(float A_0, float A_1)
    {
        // Both inputs are made relative to their axis minimum before scaling.
        A_0 = A_0 - kjl.ᜋ();
        A_1 = A_1 - kjs.ᜋ();
        if (ColorMath.ᜀ((double)A_1))
        {
            return Center();
        }

        // E.g. category 2 over a 0 minimum with 72 degrees per step gives 144 degrees; value 3
        // with a unit radius of 20 gives a circle of radius 60.
        float a = A_0 * CategoryAngle();
        float b = A_1 * UnitRadius();
        PointF NpoiPdfPoint = Center();
        RectangleF oval = new RectangleF(NpoiPdfPoint.X - b, NpoiPdfPoint.Y - b, b * 2, b * 2);
        // The arc starts at -90 degrees and sweeps the category angle.
        Arc NpoiPdfArc = new Arc(oval, -90d, (double)a);
        return NpoiPdfArc.ᜀ();
    }

    public override PointF Center()
    {
        return new PointF(kjy + ᜢ() / 2f, kkb + ᜤ() / 2f);
    }

    protected override void DrawSpokes()
    {
        PointF origin = Center();
        foreach (DataPoint item in kjl.gob())
        {
            PointF NpoiPdfPoint2 = PolarToPoint(item.ᜀ(), kjs.god());
            ᜀ(origin, NpoiPdfPoint2, kjs.ᜊ());
            // Each spoke also gets its category label, placed at the spoke's outer end.
            ᜁ(item, false);
        }
    }

    protected override void DrawAxisLabels()
    {
        int num = 0;
        foreach (DataPoint item in kjs.gob())
        {
            // Only every LabelStep()-th value label is drawn, and index 0 is always one of them.
            if (num % LabelStep() == 0)
            {
                ᜁ(item, true);
            }

            num++;
        }
    }

    protected override void DrawCategoryLabel(DataPoint A_0, bool A_1)
    {
        AxisModel NpoiChartAxis2 = A_1 ? kjs : kjl;

        // A value label sits on the kjl.god() spoke; a category label sits at its own angle at the
        // kjs.god() value.
        float num = A_1 ? kjl.god() : A_0.ᜀ();
        float valueLength = A_1 ? A_0.ᜀ() : kjs.god();

        PointF anchor = PolarToPoint(num, valueLength);
        PointF num2 = anchor;
        sprₒ paintProvider = A_0.ᜀ(kjn.ᜆ(), NpoiChartAxis2.gnz(), NpoiChartAxis2.ᜊ(), kjn);
        if (A_1)
        {
            // Value labels are set left of the anchor by their width plus kjp and centred
            // vertically.
            num2 = new PointF(anchor.X - (paintProvider.ᜁ().Width + kjp), anchor.Y - paintProvider.ᜁ().Height / 2f);
        }
        else
        {
            float angle = (A_0.ᜀ() - kjl.ᜋ()) * CategoryAngle();
            // Exact 0 and 180 degrees place the label centred above or below the point; other
            // angles place it right for (0,180) and left for (180,360), and any other angle leaves
            // it at the anchor.
            if (angle == 0f)
            {
                num2 = new PointF(anchor.X - paintProvider.ᜁ().Width / 2f, anchor.Y - (paintProvider.ᜁ().Height + kjo));
            }
            else if (angle > 0f && angle < 180f)
            {
                num2 = new PointF(anchor.X + kjo, anchor.Y - paintProvider.ᜁ().Height / 2f);
            }
            else if (angle == 180f)
            {
                num2 = new PointF(anchor.X - paintProvider.ᜁ().Width / 2f, anchor.Y + kjo);
            }
            else if (angle > 180f && angle < 360f)
            {
                num2 = new PointF(anchor.X - paintProvider.ᜁ().Width - kjo, anchor.Y - paintProvider.ᜁ().Height / 2f);
            }
        }

        paintProvider.ᜀ().ᜀ().ᜀ(num2.X, num2.Y);
        kjn.ᜄ().ᜁ((CanvasElement)paintProvider.ᜀ());
    }

    protected override void ResetState()
    {
    }

    protected override void DrawSeries()
    {
        if (kjs.ᜩ() != null)
        {
            DrawGridLines(false);
        }

        if (kjs.gnu() != null)
        {
            DrawGridLines(true);
        }
    }

    private void DrawGridLines(bool A_0)
    {
        PointF[] array = null;
        DataPoint[] array2 = null;
        // The false pass uses kjs.ᜩ() over kjs.ᜥ() entries, the true pass kjs.gnu() over
        // kjs.gob().
        sprỶ m = A_0 ? kjs.gnu() : kjs.ᜩ();
        array2 = ((!A_0) ? kjs.ᜥ() : kjs.gob());
        foreach (DataPoint pos in array2)
        {
            // Each value gets a fresh polygon with one vertex per category.
            array = new PointF[kjl.gob().Length];
            int num = 0;
            while (num < kjl.gob().Length)
            {
                DataPoint item = kjl.gob()[num];
                PointF item2 = PolarToPoint(item.ᜀ(), pos.ᜀ());
                array[num] = item2;
                num++;
            }

            ᜁ(array, m, A_0);
        }
    }

    protected override void CalculateBounds()
    {
        float top = kjw + kjo;
        kkb = top;
        DataPoint[] array = kjl.gob();
        foreach (DataPoint point in array)
        {
            float num = (point.ᜀ() - kjl.ᜋ()) * CategoryAngle();
            // Its result goes to Math.Sin and Math.Cos, which take radians.
            double num2 = ColorMath.ᜄ(num);
            sprₒ paintProvider = point.ᜀ(kjn.ᜆ(), kjl.gnz(), kjl.ᜊ(), kjn);
            float num3 = paintProvider.ᜁ().Width + kjo;
            // Labels centred over the top or bottom spoke need half their width beyond the circle
            // on each side.
            if (num == 0f || num == 180f)
            {
                kjy = Math.Max(kjy, num3 / 2f - Radius());
                kka = Math.Max(kka, num3 / 2f - Radius());
            }

            // The room left beside the circle at this angle is Radius - |sin|*Radius; radius 100,
            // width 30 at 90 degrees overflows by 30, at 30 degrees by -20, so nothing grows.
            float overflow = num3 - (Radius() - (float)Math.Abs(Math.Sin(num2)) * Radius());
            if (num > 0f && num < 180f)
            {
                kka = Math.Max(kka, overflow);
            }
            else if (num > 180f && num < 360f)
            {
                kjy = Math.Max(kjy, overflow);
            }

            float num4 = top - (Radius() + (float)Math.Cos(num2) * Radius());
            kjx = Math.Max(kjx, num4);
        }

        CenterPlotArea();
    }

    private void CenterPlotArea()
    {
        // Half the spare width; width 400 with radius 100 gives 100.
        float num10 = (kjv.Width - Radius() * 2f) / 2f;
        float num11 = (kjv.Height - Radius() * 2f) / 2f;
        // Both side margins are replaced only when both fit the slack, otherwise the computed ones
        // stay.
        if (kjy < num10 && kka < num10)
        {
            kjy = num10;
            kka = num10;
        }

        if (kkb < num11 && kjx < num11)
        {
            kkb = num11;
            kjx = num11;
        }
    }
}
