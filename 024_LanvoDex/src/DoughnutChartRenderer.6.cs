/*
 * Draws a pie or doughnut chart from the first series of the group. Each value gets a share of 360
 * degrees, and segments are laid end to end starting from an angle read from the group.
 * RenderSeries builds outer bounds from the radius. For the doughnut type only, it also builds
 * inner bounds scaled by the hole size. Each segment shifts both bounds by a clamped explosion
 * vector, then builds, fills and adds the path and registers a DoughnutSegment. xfi adds one label
 * shape per label string.
 */
using System;
using System.Drawing;
using System.Linq;

internal class DoughnutChartRenderer : ChartRendererBase
{

    public DoughnutChartRenderer(ChartHost A_0)
        : base(A_0)
    {
        // Every later member reads series, type, angle and hole size through this field, so the
        // host must be a ChartGroup or this cast throws.
        this.xfg = (ChartGroup)A_0;
    }

    private ChartSeries GetSeries()
    {
        // Only element 0 of the group's series list is drawn, and it is re-read on each call.
        return (ChartSeries)this.xfg.iis()[0];
    }

    private bool IsDoughnut()
    {
        return this.xfg.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
    }

    internal override void RenderSeries(ChartContext A_0, ChartLayout A_1)
    {
        DataPoint chart = (DataPoint)A_0;

        PointF pointF = chart.__n9f14025af0065b30e47e23eb();
        // The radius comes from the context, shrunk to leave room for explosion.
        float radius = this.GetRadius(chart);

        RectangleF arg3 = this.GetOuterBounds(pointF, radius);
        RectangleF arg4 = this.GetInnerBounds(pointF, radius);

        float[] num2 = DoughnutChartRenderer.GetValues(this.GetSeries());
        float num = DoughnutChartRenderer.GetAngleScale(num2);
        // GetExplosionOffset adds these 90 degrees back, so its angles count from straight up.
        float num3 = this.xfg.__n6b86b273ff34fce19d6b804e() - 90;

        for (int i = 0; i < num2.Length; i++)
        {
            // The sweep is the value times the scale; for values 1 and 3 the scale is 90, giving
            // sweeps of 90 and 270.
            float num4 = num2[i] * num;
            SeriesPoint dataPoint = this.GetSeries().anzs().qlh(i);

            // The same offset moves the outer and inner bounds, so the ring segment moves as one
            // piece.
            LineStyle arg5 = DoughnutChartRenderer.GetExplosionOffset(num3, num4, radius, dataPoint.xfv(), chart);
            RectangleF xaj = arg5.ajas(arg3);
            RectangleF xaj2 = arg5.ajas(arg4);

            GeometryShape gHelper = DoughnutChartRenderer.CreateSegmentShape(xaj, xaj2, num3, num4);
            MathHelper.agwi(gHelper, dataPoint.xga(), (FillFormat)A_1.aflp().nta(), i);
            A_1.aflo().icy((Shape)gHelper);

            DoughnutSegment pr = DoughnutSegment.anyi(i, this.GetSeries(), (ChartHost)this.xfg, A_1, xaj, xaj2, num3, num4);
            this.__n5feceb66ffc86f38d952786c(pr);

            // The next segment starts where this one ends.
            num3 += num4;
        }
    }

    protected override void xfi(SeriesLabelHost A_0, ChartLayout A_1)
    {
        string[] array = ChartRendererBase.__n5feceb66ffc86f38d952786c((ChartHost)this.xfg, this.GetSeries());
        for (int i = 0; i < array.Length; i++)
        {
            SceneNode label = LabelFactory.vay(i, this.GetSeries().anzs().qlh(i), A_0.anxj(), A_1);
            A_0.anxw((Shape)label, array[i]);
        }
    }

    private RectangleF GetOuterBounds(PointF A_0, float A_1)
    {
        return new RectangleF(A_0.X - A_1, A_0.Y - A_1, A_1 * 2f, A_1 * 2f);
    }

    private RectangleF GetInnerBounds(PointF A_0, float A_1)
    {
        RectangleF empty;
        if (this.IsDoughnut())
        {
            DoughnutChartGroup doughnutChart = (DoughnutChartGroup)this.xfg;
            // The hole setting is a percentage of the radius; radius 100 with hole 50 gives a
            // 100×100 inner rectangle around the centre.
            float num = A_1 * doughnutChart.adea() / 100f;
            empty = new RectangleF(A_0.X - num, A_0.Y - num, num * 2f, num * 2f);
            
        }
        else
        {
            // An empty inner rectangle makes CreateSegmentShape draw a solid wedge instead of a
            // ring segment.
            empty = RectangleF.Empty;
        }
        return empty;
    }


    private float GetRadius(DataPoint A_0)
    {
        float num = A_0.aiwi();
        if (this.GetSeries().anzr().xfv() >= 0)
        {
            // With a setting of 25, a radius of 100 becomes 100 / 1.25 = 80; negative settings
            // leave it unchanged.
            num /= 1f + ((float)this.GetSeries().anzr().xfv() / 100f);
        }
        return num;
    }

    private static LineStyle GetExplosionOffset(float A_0, float A_1, float A_2, int A_3, DataPoint A_4)
    {
        // A zero or negative explosion gives a default LineStyle.
        if (A_3 <= 0) { return new LineStyle(); }
        A_0 += 90;
        // The segment is pushed along its mid-angle: x uses sin and y uses -cos, so an angle of 0
        // moves it up.
        double num = AngleConverter.ahoj(A_0 + A_1 / 2);
        float num2 = A_2 * (A_3 / 100f);
        float num3 = num2 * (float)Math.Sin(num);
        float num4 = -num2 * (float)Math.Cos(num);
        
        SizeF sizeF = DoughnutChartRenderer.GetSegmentExtent(A_0, A_1, A_2);
        RectangleF rectangleF = A_4.__n4fc82b26aecb47d2868c4efb();
        // If the segment's extent plus the shift passes half the plot width, x is capped and y is
        // recomputed with tan to keep the same direction; height is checked the same way after
        // this.
        if (sizeF.Width + Math.Abs(num3) > rectangleF.Width / 2f)
        {
            num3 = (rectangleF.Width / 2f - sizeF.Width) * (float)((num3 >= 0f) ? 1 : -1);
            num4 = -num3 / (float)Math.Tan(num);
        }
        if (sizeF.Height + Math.Abs(num4) > rectangleF.Height / 2f)
        {
            num4 = (rectangleF.Height / 2f - sizeF.Height) * (float)((num4 >= 0f) ? 1 : -1);
            num3 = -num4 * (float)Math.Tan(num);
        }
        LineStyle pointF = new LineStyle();
        pointF.ajas(num3, num4);
        return pointF;
    }

    private static SizeF GetSegmentExtent(float A_0, float A_1, float A_2)
    {
        float num = A_0 + A_1;
        float num2 = A_0 + A_1 / 2;
        // Whole turns of the mid-angle are removed from all three angles, so the mid-angle falls
        // in 0..360.
        float turns = (float)Math.Floor(num2 / 360f) * 360f;
        A_0 -= turns;
        num -= turns;
        num2 -= turns;

        // The span is clipped to the quadrant of its mid-angle. Start 10, sweep 60 gives mid 40
        // and ends 10 and 70, so width = r·sin70 and height = r·cos10.
        if (num2 >= 0f && num2 <= 90f)
        {
            A_0 = Math.Max(0f, A_0);
            num = Math.Min(90f, num);
        }
        else if (num2 > 90f && num2 <= 180f)
        {
            A_0 = Math.Max(90f, A_0);
            num = Math.Min(180f, num);
        }
        else if (num2 > 180f && num2 <= 270f)
        {
            A_0 = Math.Max(180f, A_0);
            num = Math.Min(270f, num);
        }
        else if (num2 > 270f && num2 <= 360)
        {
            A_0 = Math.Max(270f, A_0);
            num = Math.Min(360f, num);
        }

        double ail = AngleConverter.ahoj(A_0);
        double ail2 = AngleConverter.ahoj(num);

        float width = DoughnutChartRenderer.MaxAbs(A_2 * (float)Math.Sin(ail), A_2 * (float)Math.Sin(ail2));
        float height = DoughnutChartRenderer.MaxAbs(A_2 * (float)Math.Cos(ail), A_2 * (float)Math.Cos(ail2));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float A_0, float A_1)
    {
        return Math.Max(Math.Abs(A_0), Math.Abs(A_1));
    }

    private static GeometryShape CreateSegmentShape(RectangleF A_0, RectangleF A_1, float A_2, float A_3)
    {
        GeometryShape gHelper = new GeometryShape();
        PathBuilder gPathHelper = new PathBuilder();

        Triangle rectHelper = new Triangle(A_0, A_2, A_3);
        gPathHelper.nis(rectHelper);

        if (!A_1.IsEmpty)
        {
            // The inner arc starts at the outer arc's end and sweeps back, and the two lines join
            // the arcs into one closed outline.
            Triangle rectHelper2 = new Triangle(A_1, A_2 + A_3, -A_3);
            gPathHelper.nir(rectHelper.aksw(), rectHelper2.aktd());
            gPathHelper.nis(rectHelper2);
            gPathHelper.nir(rectHelper2.aksw(), rectHelper.aktd());
        }
        else
        {
            // With no hole, a polyline through three points of the outer arc helper closes the
            // wedge.
            gPathHelper.niu(new PointF[3] { rectHelper.aksw(), rectHelper.aktc(), rectHelper.aktd() });
        }

        gPathHelper.nis(true);
        gHelper.icy((Shape)gPathHelper);
        return gHelper;
    }

    private static float[] GetValues(ChartSeries A_0)
    {
        float[] v = new float[A_0.anzl()];
        for (int i = 0; i < A_0.anzl(); i++)
        {
            // Each value must be a NumericValue, or the cast throws.
            v[i] = (float)((NumericValue)A_0.anzj().aqnv(i)).agwr();
        }
        return v;
    }

    private static float GetAngleScale(float[] A_0)
    {
        float num = 0f;
        for (int i = 0; i < A_0.Length; i++)
        {
            num += A_0[i];
        }
        // If the values sum to zero the scale is zero, so every sweep is empty.
        return (num == 0f) ? 0f : 360f / num;
    }
}
