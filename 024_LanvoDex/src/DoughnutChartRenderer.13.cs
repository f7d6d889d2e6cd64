/*
 * Draws the first series of a pie or doughnut chart as slices and adds one legend item per
 * category. DrawSlices shrinks the radius to leave room for exploded slices and turns the series
 * values into sweep angles. For each point it builds an offset transform, a ring or wedge path,
 * styling and a point group, and advances the start angle. When a doughnut's hole bounds are
 * empty, a wedge is drawn instead of a ring.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutChartRenderer : SeriesRendererBase
{
    /// <summary>
    /// This is the model cast to PieChartModel. GetHoleBounds casts it further to
    /// DoughnutChartModel only when the chart type is DoughnutChart.
    /// </summary>
    private readonly PieChartModel chart;

    public DoughnutChartRenderer(ChartModel model) : base(model)
    {
        chart = (PieChartModel)(object)model;
    }

    /// <summary>
    /// Only the first entry of chart.ibm() is read, so every other series is ignored here.
    /// </summary>
    private DataPoint Series
    {
        get { return (DataPoint)chart.ibm()[0]; }
    }

    private bool IsDoughnut
    {
        get { return chart.__n5feceb66ffc86f38d952786c() == DmlChartType.DoughnutChart; }
    }

    internal override void DrawSlices(RenderContext renderContext, ChartContext context)
    {
        PieRenderContext pieContext = (PieRenderContext)(object)renderContext;
        PointF center = pieContext.__n35135aaa6cc23891b40cb3f3();
        float radius = GetRadius(pieContext);
        RectangleF pieBounds = GetPieBounds(center, radius);
        RectangleF holeBounds = GetHoleBounds(center, radius);
        float[] values = GetValues(Series);
        float degreesPerUnit = GetDegreesPerUnit(values);
        // The chart's start angle is shifted by −90. CreateExplosionTransform adds the 90 back
        // before it works out a slice's bisector.
        float startAngle = chart.__n6b86b273ff34fce19d6b804e() - 90;

        for (int i = 0; i < values.Length; i++)
        {
            // Example: values {1, 3} give a total of 4 and 90 degrees per unit, so the sweeps are
            // 90 and 270 and the second slice starts 90 degrees after the first.
            float sweepAngle = values[i] * degreesPerUnit;
            SeriesPoint point = Series.alnq().psj(i);
            ChartTransform transform = CreateExplosionTransform(startAngle, sweepAngle, radius, point.wcf(), pieContext);
            RectangleF outerBounds = transform.ahbp(pieBounds);
            RectangleF innerBounds = transform.ahbp(holeBounds);
            ExtensionData slice = CreateSliceShape(outerBounds, innerBounds, startAngle, sweepAngle);
            // The slice is styled and added before its point group is registered. The start angle
            // moves on only after both, so the group gets this slice's own angles.
            ChartMath.afcb(slice, point.wck(), (ChartStyle)context.adoo().njy(), i);
            context.adon().hvx((ChartDrawingElement)slice);
            PointGroup group = PointGroup.almg(i, Series, (ChartModel)chart, context, outerBounds, innerBounds, startAngle, sweepAngle);
            this.__n5feceb66ffc86f38d952786c(group);
            startAngle += sweepAngle;
        }
    }

    /// <summary>
    /// Adds one legend item per category name, built from the matching series point i.
    /// </summary>
    protected override void AddCategoryItems(PlotContext plot, ChartContext context)
    {
        string[] categoryNames = SeriesRendererBase.__n5feceb66ffc86f38d952786c((ChartModel)chart, Series);
        for (int i = 0; i < categoryNames.Length; i++)
        {
            ElementNode3 item = LegendEntryFactory.ubw(i, Series.alnq().psj(i), plot.allh(), context);
            plot.allu((ChartDrawingElement)item, categoryNames[i]);
        }
    }

    private RectangleF GetPieBounds(PointF center, float radius)
    {
        return new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
    }

    /// <summary>
    /// The hole radius is a percentage of the outer radius. For example, radius 100 with abnq() of
    /// 50 gives a hole radius of 50. For a plain pie the result stays RectangleF.Empty, and
    /// CreateSliceShape checks for that.
    /// </summary>
    private RectangleF GetHoleBounds(PointF center, float radius)
    {
        RectangleF bounds = RectangleF.Empty;
        if (IsDoughnut)
        {
            DoughnutChartModel doughnut = (DoughnutChartModel)(object)chart;
            float holeRadius = radius * doughnut.abnq() / 100f;
            bounds = new RectangleF(center.X - holeRadius, center.Y - holeRadius, holeRadius * 2f, holeRadius * 2f);
        }
        return bounds;
    }

    /// <summary>
    /// The radius is divided by 1 + wcf()/100 so that an offset slice still fits. For example, 120
    /// with 20 gives 100. A value of 0 leaves the radius unchanged.
    /// </summary>
    private float GetRadius(PieRenderContext context)
    {
        float radius = context.agxf();
        if (Series.alnp().wcf() >= 0)
        {
            radius /= 1f + Series.alnp().wcf() / 100f;
        }
        return radius;
    }

    /// <summary>
    /// A point with no positive explosion gets an identity transform. Otherwise the slice moves
    /// along its bisector by radius × explosion/100; for example, radius 100 with explosion 25
    /// gives 25 units. If the slice's extent plus the offset on one axis goes past half the plot
    /// area, that axis offset is cut down. The other axis is then recomputed through the tangent,
    /// so the slice stays on its bisector.
    /// </summary>
    private static ChartTransform CreateExplosionTransform(float startAngle, float sweepAngle, float radius, int explosion, PieRenderContext context)
    {
        if (explosion <= 0)
        {
            return new ChartTransform();
        }

        float angle = startAngle + 90f;
        double middle = MathUtil.afty(angle + sweepAngle / 2f);
        float distance = radius * (explosion / 100f);
        float offsetX = distance * (float)Math.Sin(middle);
        float offsetY = -distance * (float)Math.Cos(middle);
        SizeF extent = GetSliceExtent(angle, sweepAngle, radius);
        RectangleF plotArea = context.__ne7f6c011776e8db7cd330b54();

        if (extent.Width + Math.Abs(offsetX) > plotArea.Width / 2f)
        {
            offsetX = (plotArea.Width / 2f - extent.Width) * (offsetX < 0f ? -1 : 1);
            offsetY = -offsetX / (float)Math.Tan(middle);
        }
        if (extent.Height + Math.Abs(offsetY) > plotArea.Height / 2f)
        {
            offsetY = (plotArea.Height / 2f - extent.Height) * (offsetY < 0f ? -1 : 1);
            offsetX = -offsetY * (float)Math.Tan(middle);
        }

        ChartTransform transform = new ChartTransform();
        transform.ahbp(offsetX, offsetY);
        return transform;
    }

    /// <summary>
    /// The slice is limited to the quadrant that holds its bisector, and the largest |sin| and
    /// |cos| of the limited end angles, times the radius, are taken. For example, start −20 and
    /// sweep 60 give a bisector at 10, so the slice is clipped to 0–40. A bisector at 370 first
    /// loses one full turn of 360.
    /// </summary>
    private static SizeF GetSliceExtent(float startAngle, float sweepAngle, float radius)
    {
        float endAngle = startAngle + sweepAngle;
        float middleAngle = startAngle + sweepAngle / 2f;
        float turns = (float)Math.Floor(middleAngle / 360f) * 360f;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;

        if (middleAngle >= 0f && middleAngle <= 90f)
        {
            startAngle = startAngle < 0f ? 0f : startAngle;
            endAngle = endAngle > 90f ? 90f : endAngle;
        }
        else if (middleAngle > 90f && middleAngle <= 180f)
        {
            startAngle = startAngle < 90f ? 90f : startAngle;
            endAngle = endAngle > 180f ? 180f : endAngle;
        }
        else if (middleAngle > 180f && middleAngle <= 270f)
        {
            startAngle = startAngle < 180f ? 180f : startAngle;
            endAngle = endAngle > 270f ? 270f : endAngle;
        }
        else if (middleAngle > 270f && middleAngle <= 360f)
        {
            startAngle = startAngle < 270f ? 270f : startAngle;
            endAngle = endAngle > 360f ? 360f : endAngle;
        }

        double start = MathUtil.afty(startAngle);
        double end = MathUtil.afty(endAngle);
        float width = MaxAbs(radius * (float)Math.Sin(start), radius * (float)Math.Sin(end));
        float height = MaxAbs(radius * (float)Math.Cos(start), radius * (float)Math.Cos(end));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    /// <summary>
    /// A ring runs along the outer arc, then a segment to the inner arc, then the inner arc with a
    /// negative sweep, then a segment back. A wedge has no inner arc, so mzu is given three points
    /// from the outer arc instead.
    /// </summary>
    private static ExtensionData CreateSliceShape(RectangleF outerBounds, RectangleF innerBounds, float startAngle, float sweepAngle)
    {
        ExtensionData shape = new ExtensionData();
        PathBuilder path = new PathBuilder();
        ArcGeometry outerArc = new ArcGeometry(outerBounds, (double)startAngle, (double)sweepAngle);
        path.mzs(outerArc);

        if (!innerBounds.IsEmpty)
        {
            ArcGeometry innerArc = new ArcGeometry(innerBounds, (double)(startAngle + sweepAngle), (double)(-sweepAngle));
            path.mzr(outerArc.aipt(), innerArc.aiqa());
            path.mzs(innerArc);
            path.mzr(innerArc.aipt(), outerArc.aiqa());
        }
        else
        {
            path.mzu(new PointF[] { outerArc.aipt(), outerArc.aipz(), outerArc.aiqa() });
        }

        path.mzs(true);
        shape.hvx((ChartDrawingElement)path);
        return shape;
    }

    /// <summary>
    /// Every value is cast to NumericValue, and the count comes from alnj().
    /// </summary>
    private static float[] GetValues(DataPoint series)
    {
        float[] values = new float[series.alnj()];
        for (int i = 0; i < series.alnj(); i++)
        {
            values[i] = (float)((NumericValue)series.alnh().anzt(i)).afck();
        }
        return values;
    }

    private static float GetDegreesPerUnit(float[] values)
    {
        float total = 0f;
        for (int i = 0; i < values.Length; i++)
        {
            total += values[i];
        }
        // If the values add up to zero, this returns 0 and every sweep becomes 0, rather than
        // dividing by zero.
        return (total == 0f) ? 0f : 360f / total;
    }
}
