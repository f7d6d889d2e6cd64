/*
 * Draws a pie or doughnut chart from the first series of the chart context. Values become sweep
 * angles in proportion to their share of the total. Each slice is a closed outline over an outer
 * circle and, for doughnuts, an inner hole circle. Slices can be pushed outward by a per-point
 * explosion, and that push is limited so the slice stays within the chart area's half width and
 * half height. The overall radius is first reduced by the series explosion, and RenderLabels adds
 * one legend entry per label with a marker for that point.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal partial class DoughnutSeriesRenderer : ChartRendererBase
{
    public DoughnutSeriesRenderer(ChartContext chart)
        : base(chart)
    {
        // The context is kept cast to spr1467, and GetSeries, IsDoughnut and the start angle all
        // read from this field.
        this.qqj = (spr1467)chart;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private ChartSeries GetSeries()
    {
        // Only entry 0 of fuf() is used, so a chart with more series still draws just the first
        // one.
        for (; ; ) { return ((ChartSeries)this.qqj.fuf()[0]); }
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool IsDoughnut()
    {
        for (; ; ) { return this.qqj.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; }
    }

    internal override void Render(RenderContext2 context, PlaneContext plane)
    {
        for (; ; )
        {
            spr800 chartArea = ((spr800)context);
            PointF center = chartArea.__n2c624232cdd221771294dfbb();
            float radius = this.GetRadius(chartArea);
            RectangleF outerBounds = this.GetOuterBounds(center, radius);
            RectangleF innerBounds = this.GetInnerBounds(center, radius);
            float[] values = GetValues(this.GetSeries());
            float scale = GetScale(values);
            // Subtracting 90 degrees moves the start angle here, and GetExplosionOffset adds the
            // 90 back before it measures the slice direction with sin and cos.
            float startAngle = this.qqj.__n6b86b273ff34fce19d6b804e() - 90F;
            for (int index = 0; index < values.Length; index++)
            {
                float sweepAngle = values[index] * scale;
                spr115 point = this.GetSeries().adsk().mcg(index);
                ImageSource offset = GetExplosionOffset(startAngle, sweepAngle, radius,
                    point.qqy(), chartArea);
                // The same offset shifts both rectangles, so the ring segment moves as one piece
                // and the hole stays centered inside it.
                RectangleF sliceOuter = offset.zxv(outerBounds);
                RectangleF sliceInner = offset.zxv(innerBounds);
                belsarel84 slice = CreateSlicePath(sliceOuter, sliceInner, startAngle, sweepAngle);
                AxisMath.yff(slice, point.qrd(),
                    (spr1869)plane.wwf().kdn(), index);
                plane.wwe().foq(slice);
                spr705 sliceInfo = spr705.adra(index, this.GetSeries(),
                    (ChartContext)this.qqj, plane, sliceOuter, sliceInner, startAngle, sweepAngle);
                this.__n5feceb66ffc86f38d952786c(sliceInfo);
                // Each slice starts where the previous one ended, and with a scale of 360/total
                // the sweeps add up to one full turn.
                startAngle += sweepAngle;
            }
            break;
        }
    }

    protected override void RenderLabels(spr1824 legend, PlaneContext plane)
    {
        for (; ; )
        {
            string[] labels = ChartRendererBase.__n5feceb66ffc86f38d952786c(
                (ChartContext)this.qqj, this.GetSeries());
            for (int index = 0; index < labels.Length; index++)
            {
                // A marker is built per point index, so legend entries line up with the slices
                // drawn in Render.
                FilterChain marker = spr3012.oyh(index,
                    this.GetSeries().adsk().mcg(index), legend.adqb(), plane);
                legend.adqo(marker, labels[index]);
            }
            break;
        }
    }

    private RectangleF GetOuterBounds(PointF center, float radius)
    {
        for (; ; ) { return new RectangleF(center.X - radius, center.Y - radius, radius * 2F, radius * 2F); }
    }

    private RectangleF GetInnerBounds(PointF center, float radius)
    {
        for (; ; )
        {
            if (!this.IsDoughnut())
            {
                // An empty rectangle makes CreateSlicePath draw a solid pie slice instead of a
                // ring segment.
                return RectangleF.Empty;
            }
            spr1484 doughnut = (spr1484)this.qqj;
            // vff() acts as a percentage of the outer radius. For example, radius 80 with 50 gives
            // a hole radius of 40 and a rectangle 80 wide.
            float holeRadius = (radius * doughnut.vff()) / 100F;
            return new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2F, holeRadius * 2F);
        }
    }

    private float GetRadius(spr800 chartArea)
    {
        float radius = chartArea.ztl();
        // Dividing by 1 + explosion/100 leaves room for the push. For example, 100 with 25 becomes
        // 80, and 80 plus 25% of 80 is 100 again. Negative values leave the radius unchanged.
        if (this.GetSeries().adsj().qqy() >= 0)
        {
            radius /= 1F + (this.GetSeries().adsj().qqy() / 100F);
        }
        return radius;
    }

    private static ImageSource GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, spr800 chartArea)
    {
        for (; ; )
        {
            // A zero or negative explosion skips all the math and returns a new ImageSource
            // without calling zxv.
            if (explosion <= 0)
            {
                break;
            }
            float angle = startAngle + 90F;
            double midAngle = MathUtil2.ysg(angle + (sweepAngle / 2F));
            float distance = radius * (explosion / 100F);
            // x follows sin and y the negative cos of the middle direction. A middle angle of 0
            // with radius 100 and explosion 25 therefore gives (0, -25).
            float offsetX = distance * (float)Math.Sin(midAngle);
            float offsetY = -distance * (float)Math.Cos(midAngle);
            SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
            RectangleF bounds = chartArea.__ne7f6c011776e8db7cd330b54();
            float limit = bounds.Width / 2F;
            // If the horizontal extent plus the push passes half the area width, the push is cut
            // to the remaining room with its sign kept. offsetY is then recomputed through tan so
            // the direction stays the same. For example, limit 100, extent 90 and offsetX 20 turn
            // offsetX into 10.
            if (extent.Width + Math.Abs(offsetX) > limit)
            {
                offsetX = (bounds.Width / 2F - extent.Width) *
                    (offsetX < 0.0F ? -1 : 1);
                offsetY = -offsetX / (float)Math.Tan(midAngle);
            }
            limit = bounds.Height / 2F;
            // The same limit is applied vertically after the horizontal one, and offsetX is
            // recomputed from the new offsetY.
            if (extent.Height + Math.Abs(offsetY) > limit)
            {
                offsetY = (bounds.Height / 2F - extent.Height) *
                    (offsetY < 0.0F ? -1 : 1);
                offsetX = -offsetY * (float)Math.Tan(midAngle);
            }
            ImageSource offset = new ImageSource();
            offset.zxv(offsetX, offsetY);
            return offset;
        }
        return new ImageSource();
    }

    private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
    {
        float endAngle = startAngle + sweepAngle;
        float midAngle = startAngle + (sweepAngle / 2F);
        // Whole turns are removed so the middle angle lands in [0, 360). For example, 400 becomes
        // 40, and -30 becomes 330 because Floor gives -1.
        float turns = (float)Math.Floor(midAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        midAngle -= turns;
        // Start and end are clipped to the quadrant that holds the middle. For example, start 60
        // with sweep 60 has middle 90, so the end of 120 is cut to 90.
        if (midAngle >= 0.0F && midAngle <= 90F)
        {
            if (startAngle < 0.0F)
            {
                startAngle = 0.0F;
            }
            if (endAngle > 90F)
            {
                endAngle = 90F;
            }
        }
        else if (midAngle > 90F && midAngle <= 180F)
        {
            if (startAngle < 90F)
            {
                startAngle = 90F;
            }
            if (endAngle > 180F)
            {
                endAngle = 180F;
            }
        }
        else if (midAngle > 180F && midAngle <= 270F)
        {
            if (startAngle < 180F)
            {
                startAngle = 180F;
            }
            if (endAngle > 270F)
            {
                endAngle = 270F;
            }
        }
        else if (midAngle > 270F && midAngle <= 360F)
        {
            if (startAngle < 270F)
            {
                startAngle = 270F;
            }
            if (endAngle > 360F)
            {
                endAngle = 360F;
            }
        }
        double startRadians = MathUtil2.ysg(startAngle);
        double endRadians = MathUtil2.ysg(endAngle);
        // Width is the larger |sin| reach and height the larger |cos| reach of the two clipped
        // ends, both measured from the center.
        float width = MaxAbs(radius * (float)Math.Sin(startRadians),
            radius * (float)Math.Sin(endRadians));
        float height = MaxAbs(radius * (float)Math.Cos(startRadians),
            radius * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        for (; ; )
        {
            return Math.Max(Math.Abs(first), Math.Abs(second));
        }
    }

    private static belsarel84 CreateSlicePath(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle)
    {
        for (; ; )
        {
            belsarel84 group = new belsarel84();
            belsarel85 path = new belsarel85();
            ArcGeometry outerArc = new ArcGeometry(outerBounds, startAngle, sweepAngle);
            path.jtf(outerArc);
            if (!innerBounds.IsEmpty)
            {
                // The inner arc runs from the end angle backwards by -sweepAngle. Joining outer
                // end to inner start and inner end to outer start then traces one continuous ring
                // outline.
                ArcGeometry innerArc = new ArcGeometry(innerBounds, startAngle + sweepAngle, -sweepAngle);
                path.jte(outerArc.abht(), innerArc.abia());
                path.jtf(innerArc);
                path.jte(innerArc.abht(), outerArc.abia());
            }
            else
            {
                // Without a hole, three points taken from the outer arc are added as lines in
                // place of the inner arc.
                path.jth(new PointF[] { outerArc.abht(), outerArc.abhz(), outerArc.abia() });
            }
            path.jtf(true);
            group.foq(path);
            return group;
        }
    }

    private static float[] GetValues(ChartSeries series)
    {
        // There is one value per point, read through afxf and yfo and narrowed to float.
        float[] values = new float[series.adsd()];
        for (int index = 0; index < series.adsd(); index++)
        {
            values[index] = (float)((
                (spr351)series.adsb().afxf(index)).yfo());
        }
        return values;
    }

    private static float GetScale(float[] values)
    {
        float total = 0.0F;
        for (int index = 0; index < values.Length; index++)
        {
            total += values[index];
        }
        // The scale is degrees per unit of value. For example, values 1, 2 and 3 total 6, giving a
        // scale of 60 and sweeps of 60, 120 and 180. A zero total gives 0, so every sweep is 0
        // rather than a division by zero.
        return (total == 0f) ? 0f : (360F / total);
    }
}
