/*
 * Draws a pie or doughnut chart from the first series of msv. Each point's value becomes a sweep
 * in proportion to its share of the total, and the slices are laid end to end from a configured
 * start angle. Each slice can be pushed out by its own explosion percentage, clamped to the plot
 * area. A non-empty hole rectangle, which only the doughnut type has, turns each wedge into a ring
 * segment.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Layouts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Legends;

internal partial class DoughnutChartRenderer : ChartRendererBase {
    /// <summary>
    /// Draws one label per string from the static helper, placed by LabelFactory.llv using the
    /// matching point of the first series. An empty array draws nothing.
    /// </summary>
    protected override void RenderLabels(ChartCanvas canvas, RenderContext context) {
        string[] labels = ChartRendererBase.__n5feceb66ffc86f38d952786c(msv, GetFirstSeries());
        int index = 0;
        DefaultSeriesLayout layout;
        for (; ; ) {
            if (index >= labels.Length) {
                break;
            }
            layout = LabelFactory.llv(index, GetFirstSeries().utl().aeje(index), canvas.kfc(), context);
            canvas.kfp(layout, labels[index]);
            index++;
        }
    }

    public DoughnutChartRenderer(ChartHost host) : base(host) {
        msv = (DoughnutChartData)host;
    }

    private ChartSeries GetFirstSeries() {
        return (ChartSeries)msv.dpu()[0];
    }

    private bool IsDoughnut() {
        return msv.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart;
    }

    /// <summary>
    /// Each slice's offset comes from its own explosion and is applied to both the outer and inner
    /// rectangles, so the ring segment moves as one piece. Angles accumulate, so slice i starts
    /// where slice i-1 ended.
    /// </summary>
    internal override void RenderSlices(RenderNode node, RenderContext context) {
        PieSlice slice = (PieSlice)node;
        PointF center = slice.__nc2356069e9d1e79ca9243781();
        float radius = this.GetRadius(slice);
        RectangleF outerBounds = GetOuterBounds(center, radius);
        RectangleF innerBounds = this.GetInnerBounds(center, radius);
        float[] values = GetValues(GetFirstSeries());
        float scale = GetDegreesPerUnit(values);
        // The start angle is shifted by -90 here, and GetExplosionOffset adds the 90 back before
        // it works out directions.
        float startAngle = msv.__n6b86b273ff34fce19d6b804e() - 90f;
        for (int i = 0; i < values.Length; i++) {
            float sweepAngle = values[i] * scale;
            CacheEntry2 point = GetFirstSeries().utl().aeje(i);
            TransformMatrix transform = DoughnutChartRenderer.GetExplosionOffset(startAngle, sweepAngle, radius, point.uuh(), slice);
            RectangleF outer = transform.ykp(outerBounds);
            RectangleF inner = transform.ykp(innerBounds);
            ElementCollection2 shape = DoughnutChartRenderer.BuildSliceShape(outer, inner, startAngle, sweepAngle);
            TextMeasurer.AppendParts(shape, point.uul(), (BinderBase)context.mtf().aeig(), i);
            context.mte().__nd6d824abba4afde81129c71d((PathElement)shape);
            ConnectorPath connector = ConnectorPath.ovf(i, GetFirstSeries(), (ChartHost)msv, context, outer, inner, startAngle, sweepAngle);
            this.__n5feceb66ffc86f38d952786c(connector);
            startAngle += sweepAngle;
        }
    }

    private RectangleF GetOuterBounds(PointF center, float radius) {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    /// <summary>
    /// Reads ftw as a percentage of the outer radius: radius 100 with 50 gives a hole of radius 50.
    /// Other chart types get RectangleF.Empty, which makes BuildSliceShape draw plain wedges.
    /// </summary>
    private RectangleF GetInnerBounds(PointF center, float radius) {
        if (!IsDoughnut()) {
            return RectangleF.Empty;
        }
        DoughnutSettings settings = (DoughnutSettings)msv;
        float holeRadius = radius * (float)settings.ftw() / 100f;
        return new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
    }

    /// <summary>
    /// Divides by one plus the series explosion percentage to leave room for it: a slice radius of
    /// 100 with explosion 25 gives 80. A negative value leaves the radius as it is.
    /// </summary>
    private float GetRadius(PieSlice slice) {
        float radius = slice.dpa();
        if (GetFirstSeries().utk().uuh() >= 0) {
            radius /= 1f + (float)GetFirstSeries().utk().uuh() / 100f;
        }
        return radius;
    }

    /// <summary>
    /// The offset points along the slice's middle angle with length radius * explosion / 100, using
    /// sin for X and -cos for Y, so a middle angle of 0 gives (0, -distance). If overshoot plus
    /// offset passes half the plot width, X is clamped and Y is recomputed through the tangent to
    /// keep the same direction. The height check then does the same for Y.
    /// </summary>
    private static TransformMatrix GetExplosionOffset(float startAngle, float sweepAngle, float radius, int explosion, PieSlice slice) {
        if (explosion <= 0) {
            return new TransformMatrix();
        }
        float angle = startAngle + 90f;
        double midRadians = (double)ColorMath.gis(angle + sweepAngle / 2f);
        float distance = radius * (explosion / 100f);
        float offsetX = distance * (float)Math.Sin(midRadians);
        float offsetY = -distance * (float)Math.Cos(midRadians);
        SizeF overshoot = DoughnutChartRenderer.GetOvershoot(angle, sweepAngle, radius);
        RectangleF plotArea = slice.__n4fc82b26aecb47d2868c4efb();
        if (overshoot.Width + Math.Abs(offsetX) > plotArea.Width / 2f) {
            offsetX = (plotArea.Width / 2f - overshoot.Width) * ((offsetX < 0f) ? -1f : 1f);
            offsetY = -offsetX / (float)Math.Tan(midRadians);
        }
        if (overshoot.Height + Math.Abs(offsetY) > plotArea.Height / 2f) {
            offsetY = (plotArea.Height / 2f - overshoot.Height) * ((offsetY < 0f) ? -1f : 1f);
            offsetX = -offsetY * (float)Math.Tan(midRadians);
        }
        TransformMatrix transform = new TransformMatrix();
        transform.ykp(offsetX, offsetY);
        return transform;
    }

    /// <summary>
    /// Measures how far the arc reaches from the center inside the quadrant that holds its middle
    /// angle. All angles are first shifted by whole turns of the middle angle, then start and end
    /// are clamped to that quadrant. For start 30 and sweep 120 the middle is 90, so the end clamps
    /// from 150 to 90.
    /// </summary>
    private static SizeF GetOvershoot(float startAngle, float sweepAngle, float radius) {
        float endAngle = startAngle + sweepAngle;
        float midAngle = startAngle + sweepAngle / 2f;
        float turns = (float)Math.Floor(midAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        midAngle -= turns;
        if (midAngle >= 0f && midAngle <= 90f) {
            if (startAngle < 0f) {
                startAngle = 0f;
            }
            if (endAngle > 90f) {
                endAngle = 90f;
            }
        } else if (midAngle > 90f && midAngle <= 180f) {
            if (startAngle < 90f) {
                startAngle = 90f;
            }
            if (endAngle > 180f) {
                endAngle = 180f;
            }
        } else if (midAngle > 180f && midAngle <= 270f) {
            if (startAngle < 180f) {
                startAngle = 180f;
            }
            if (endAngle > 270f) {
                endAngle = 270f;
            }
        } else if (midAngle > 270f && midAngle <= 360f) {
            if (startAngle < 270f) {
                startAngle = 270f;
            }
            if (endAngle > 360f) {
                endAngle = 360f;
            }
        }
        double startRadians = (double)ColorMath.gis(startAngle);
        double endRadians = (double)ColorMath.gis(endAngle);
        float width = DoughnutChartRenderer.MaxAbs(radius * (float)Math.Sin(startRadians), radius * (float)Math.Sin(endRadians));
        float height = DoughnutChartRenderer.MaxAbs(radius * (float)Math.Cos(startRadians), radius * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second) {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    /// <summary>
    /// With a hole, the inner arc runs backwards from start + sweep, and two straight segments join
    /// the arc ends through igp and igo. Without one, a three-point polyline closes the wedge.
    /// RectangleF.IsEmpty is true for zero width, so a hole size of 0 also gives a wedge.
    /// </summary>
    private static ElementCollection2 BuildSliceShape(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle) {
        ElementCollection2 result = new ElementCollection2();
        ElementWrapper path = new ElementWrapper();
        ArcGeometry outerArc = new ArcGeometry(outerBounds, (double)startAngle, (double)sweepAngle);
        path.lia(outerArc);
        if (!innerBounds.IsEmpty) {
            ArcGeometry innerArc = new ArcGeometry(innerBounds, (double)(startAngle + sweepAngle), (double)(-sweepAngle));
            path.lic(outerArc.igp(), innerArc.igo());
            path.lia(innerArc);
            path.lic(innerArc.igp(), outerArc.igo());
        } else {
            path.lhz(new PointF[]{
                outerArc.igp(),
                outerArc.ign(),
                outerArc.igo()
            });
        }
        path.lia(true);
        result.__nd6d824abba4afde81129c71d((PathElement)path);
        return result;
    }

    private static float[] GetValues(ChartSeries series) {
        float[] values = new float[series.utd()];
        for (int i = 0; i < series.utd(); i++) {
            values[i] = (float)((AxisLabel)series.utb().yih(i)).tgc();
        }
        return values;
    }

    /// <summary>
    /// Values 1, 2 and 3 total 6, giving 60 degrees per unit and sweeps of 60, 120 and 180. A zero
    /// total returns 0, so every sweep is 0 instead of the result of a division by zero.
    /// </summary>
    private static float GetDegreesPerUnit(float[] values) {
        float total = 0f;
        for (int i = 0; i < values.Length; i++) {
            total += values[i];
        }
        return (total == 0f) ? 0f : 360f / total;
    }
}
