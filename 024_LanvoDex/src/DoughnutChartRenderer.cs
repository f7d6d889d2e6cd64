/*
 * Draws a pie or doughnut chart from the first series of the parent chart. The draw method lays
 * out center and radii from the plot, positions every label once, and lays out again if the plot
 * reports a change for those label bounds. It then walks the slices in DefaultSlices order,
 * drawing each one from an accumulating begin angle and shifting it outward when its options carry
 * a positive explosion order. The slice list and their sweep angles are computed once per renderer
 * and cached in fields.
 */
using System;
using System.Drawing;

internal class DoughnutChartRenderer : ChartRenderer
{
    /// <summary>
    /// Same object as the parent passed to the constructor; its chart type, iod() flag and series
    /// list steer every branch below.
    /// </summary>
    private readonly Chart _doughnutChart;

    /// <summary>
    /// Assigned at the top of each draw call; CalculateLayout, StartAngle and PositionLabels read
    /// it, so none of them may run before that assignment.
    /// </summary>
    private PlotModel _dpctx;

    private PointF _center;

    private float _holeWidth;

    private float _holeHeight;

    private float _actualRadius;

    /// <summary>
    /// _holeRect spans the center plus or minus the plot's two radii, while _chartRect is
    /// zero-sized at the center unless the chart type is doughnut.
    /// </summary>
    private RectangleF _holeRect;

    private RectangleF _chartRect;

    private AxisTick[] _defaultSlices;

    private double[] _absoluteSliceAngles;

    public DoughnutChartRenderer(ChartHost parent) : base(parent)
    {
        _doughnutChart = (Chart)parent;
    }

    protected override void __n5feceb66ffc86f38d952786c(IGraphicsPath path, RenderContext2 context)
    {
        _dpctx = (PlotModel)path;
        // CalculateLayout runs a second time, rereading center and radii from the plot, whenever
        // PositionLabels returns true.
        CalculateLayout();
        if (PositionLabels())
        {
            CalculateLayout();
        }

        SegmentRenderer renderer = new SegmentRenderer(PlotArea(), context);
        double beginAngle = StartAngle();
        // Angles are in degrees; slice i draws from beginAngle over SliceAngles()[i], and its
        // options come from the point index returned by waz(), not from i.
        for (int i = 0; i < SliceAngles().Length; i++)
        {
            int sliceIndex = DefaultSlices()[i].waz();
            SeriesOptions pointRenderState = PlotArea().apuh().rbd(sliceIndex);
            TransformMatrix slice = ComputeExplosionOffset(beginAngle, SliceAngles()[i], _holeWidth, _holeHeight, pointRenderState.Order(), _dpctx);
            RectangleF holeSliceBounds = slice.akov(_holeRect);
            RectangleF sliceBounds = slice.akov(_chartRect);

            // Slices whose sweep satisfies aiyl are not drawn, but a label layout is still built
            // for them.
            if (!MathHelper.aiyl(SliceAngles()[i]))
            {
                // render donut slice
                if (_doughnutChart.iod())
                {
                    renderer.DrawSectors(_actualRadius, beginAngle, SliceAngles()[i], holeSliceBounds, sliceIndex);
                }
                else
                {
                    renderer.DrawWedge(beginAngle, SliceAngles()[i], holeSliceBounds, sliceBounds, sliceIndex);
                }
            }

            // position the label within this slice
            Slice dmlDataLabelLayout = Slice.apsh(lhp(), sliceIndex, PlotArea(), holeSliceBounds, sliceBounds, beginAngle, SliceAngles()[i]);
            __n5feceb66ffc86f38d952786c(dmlDataLabelLayout);

            // proceed to next slice
            beginAngle += SliceAngles()[i];
        }

        SeriesRenderer.aodi(lhk);
        // Only non-doughnut chart types get their collected label layouts fitted to a chart area
        // afterwards.
        if (IsDoughnut())
        {
            return;
        }

        // The area used is the context's size when akjp() holds, otherwise the size of the plot's
        // bounds.
        SizeF chartArea = _dpctx.akjp() ? context.agtm() : _dpctx.Bounds().Size;
        foreach (Slice dmlLabelLayout in lhk)
        {
            dmlLabelLayout.apsh(chartArea);
        }
    }

    protected override void __n5feceb66ffc86f38d952786c(ElementWriter writer, RenderContext2 context)
    {
        // Each label string at index i is paired with an element that LabelWriter.vzp builds from
        // the options at that same index i.
        string[] dataPointLabels = ChartRenderer.__n5feceb66ffc86f38d952786c((ChartHost)_doughnutChart, PlotArea());

        for (int i = 0; i < dataPointLabels.Length; i++)
        {
            GraphicItemNode brush = LabelWriter.vzp(i, PlotArea().apuh().rbd(i), writer.aprn().acyn(), context);
            writer.apri((ChartElement)brush, dataPointLabels[i]);
        }
    }

    /// <summary>
    /// For center (100, 50), holeWidth 40 and holeHeight 30 this gives x 60, y 20, width 80, height
    /// 60.
    /// </summary>
    protected static RectangleF CreateCenteredRect(PointF centerPoint, float holeHeight, float holeWidth)
    {
        return new RectangleF(centerPoint.X - holeWidth, centerPoint.Y - holeHeight,
                              holeWidth*2, holeHeight*2);
    }

    /// <summary>
    /// Builds the same per-slice label layouts as the draw loop but only gathers them into one
    /// group, measures that group's bounds and returns what akji reports for them.
    /// </summary>
    private bool PositionLabels()
    {
        GraphicItemNode labelGroup = new GraphicItemNode();
        double beginAngle = StartAngle();
        for (int i = 0; i < SliceAngles().Length; i++)
        {
            int sliceIndex = DefaultSlices()[i].waz();
            SeriesOptions pointRenderState = PlotArea().apuh().rbd(sliceIndex);
            TransformMatrix slice = ComputeExplosionOffset(beginAngle, SliceAngles()[i], _holeWidth, _holeHeight, pointRenderState.Order(), _dpctx);
            RectangleF holeSliceBounds = slice.akov(_holeRect);
            RectangleF sliceBounds = slice.akov(_chartRect);

            Slice dmlDataLabelLayout = Slice.apsh(lhp(), sliceIndex, PlotArea(), holeSliceBounds, sliceBounds, beginAngle, SliceAngles()[i]);
            if (dmlDataLabelLayout != null)
            {
                dmlDataLabelLayout.apsh(labelGroup);
            }

            // proceed to next slice
            beginAngle += SliceAngles()[i];
        }

        BoundsCalculator calculator = new BoundsCalculator();
        RectangleF labelBounds = calculator.__nf5ca38f748a1d6eaf726b8a4((ChartElement)labelGroup);
        return _dpctx.akji(labelBounds);
    }

    private void CalculateLayout()
    {
        _center = _dpctx.CurrentPoint();

        // All three radii are shrunk first, so an exploded slice pushed outward still fits where
        // the unexploded chart would.
        _holeWidth = ScaleForExplosion(_dpctx.akjk());
        _holeHeight = ScaleForExplosion(_dpctx.akjl());
        _actualRadius = ScaleForExplosion(_dpctx.akjr());

        _holeRect = CreateCenteredRect(_center, _holeWidth, _holeHeight);
        _chartRect = CreateScaledRect(_center, _holeWidth, _holeHeight);
    }

    private RectangleF CreateScaledRect(PointF centerPoint, float holeHeight, float holeWidth)
    {
        // A zero-sized rectangle at the center is returned unless the chart type is doughnut; then
        // the two radii are scaled by aehf() as a percentage, so 50 turns a radius of 80 into 40.
        RectangleF result = new RectangleF(centerPoint, SizeF.Empty);
        if (IsDoughnut())
        {
            ChartStyle holeSized = (ChartStyle)_doughnutChart;
            float scaledHeight = holeHeight * holeSized.aehf() / 100f;
            float scaledWidth = holeWidth * holeSized.aehf() / 100f;
            result = new RectangleF(centerPoint.X - scaledWidth, centerPoint.Y - scaledHeight, scaledWidth * 2f, scaledHeight * 2f);
        }
        return result;
    }

    protected float ScaleForExplosion(float radius)
    {
        // A negative order leaves the radius as is; order 25 turns radius 100 into 100 / 1.25 =
        // 80.
        if (PlotArea().apug().Order() >= 0)
        {
            radius /= 1f + PlotArea().apug().Order() / 100f;
        }
        return radius;
    }

    protected static TransformMatrix ComputeExplosionOffset(double beginAngle, double sweepAngle, float radiusY, float radiusX, int explosion, PlotModel plot)
    {
        // Zero or negative explosion returns a fresh TransformMatrix with no translation applied.
        if (explosion <= 0)
        {
            return new TransformMatrix();
        }

        // StartAngle subtracted 90, so adding it back measures the middle direction from the top,
        // where sine gives x and negative cosine gives y.
        double startAngle = beginAngle + 90d;
        double middleAngle = MathHelper.aiym(startAngle + sweepAngle / 2d);
        // The push distance is explosion percent of each radius: explosion 20 on radius 100 gives
        // 20.
        float distanceX = radiusX * (explosion / 100f);
        float distanceY = radiusY * (explosion / 100f);
        float offsetX = distanceX * (float)Math.Sin(middleAngle);
        float offsetY = -distanceY * (float)Math.Cos(middleAngle);
        SizeF extent = ComputeSliceExtent(startAngle, sweepAngle, radiusY, radiusX);
        SizeF plotSize = plot.akjq();

        // If the slice extent plus the push passes half the plot width, the x offset is cut so the
        // edge just reaches it, keeping its sign, and y is recomputed along the same direction
        // line; plot width 200, extent 80 and offset 30 give an offset of 20.
        if (extent.Width + Math.Abs(offsetX) > plotSize.Width / 2f)
        {
            offsetX = (plotSize.Width / 2f - extent.Width) * (offsetX < 0f ? -1 : 1);
            offsetY = -offsetX / (float)Math.Tan(middleAngle);
        }

        // The height check runs second, so when both overflow the height clamp decides the final
        // pair.
        if (extent.Height + Math.Abs(offsetY) > plotSize.Height / 2f)
        {
            offsetY = (plotSize.Height / 2f - extent.Height) * (offsetY < 0f ? -1 : 1);
            offsetX = -offsetY * (float)Math.Tan(middleAngle);
        }

        TransformMatrix offset = new TransformMatrix();
        offset.akov(offsetX, offsetY);
        return offset;
    }

    private static SizeF ComputeSliceExtent(double startAngle, double sweepAngle, float radiusY, float radiusX)
    {
        double endAngle = startAngle + sweepAngle;
        double middleAngle = startAngle + sweepAngle / 2d;
        // Shifting by whole turns moves the middle angle into [0, 360) while start and end keep
        // their distance from it.
        double turns = Math.Floor(middleAngle / 360d) * 360d;
        startAngle -= turns;
        endAngle -= turns;
        middleAngle -= turns;

        // Start and end are clipped to the quadrant holding the middle angle; start 80 with sweep
        // 40 has middle 100, so the range becomes 90 to 120.
        if (middleAngle >= 0d && middleAngle <= 90d)
        {
            startAngle = startAngle < 0d ? 0d : startAngle;
            endAngle = endAngle > 90d ? 90d : endAngle;
        }
        else if (middleAngle > 90d && middleAngle <= 180d)
        {
            startAngle = startAngle < 90d ? 90d : startAngle;
            endAngle = endAngle > 180d ? 180d : endAngle;
        }
        else if (middleAngle > 180d && middleAngle <= 270d)
        {
            startAngle = startAngle < 180d ? 180d : startAngle;
            endAngle = endAngle > 270d ? 270d : endAngle;
        }
        else if (middleAngle > 270d && middleAngle <= 360d)
        {
            startAngle = startAngle < 270d ? 270d : startAngle;
            endAngle = endAngle > 360d ? 360d : endAngle;
        }

        double startRadians = MathHelper.aiym(startAngle);
        double endRadians = MathHelper.aiym(endAngle);
        // The extent is the largest absolute sine times radiusX and cosine times radiusY at the
        // clipped ends; for 90 to 120 that is the full radiusX and half of radiusY.
        float width = MaxAbs(radiusX * (float)Math.Sin(startRadians), radiusX * (float)Math.Sin(endRadians));
        float height = MaxAbs(radiusY * (float)Math.Cos(startRadians), radiusY * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    /// <summary>
    /// Gives each slice a share of the summed triangle areas matching its share of total, counting
    /// each area entry as one unit of sweep and carrying the fraction of the last entry over to the
    /// next slice. With four areas of 1, values 1.5 and 2.5 and total 4, the first slice reaches
    /// area 2 after two entries, overshoots by 0.5 and gets 1.5; the second gets 0.5 carried plus
    /// 2, giving 2.5. Values satisfying aiyl get a sweep of 0 and move nothing forward.
    /// </summary>
    protected static double[] ComputeSliceAngles(double beginAngle, AxisTick[] slices, float total, RectangleF bounds)
    {
        double[] areas = SegmentRenderer.ComputeTriangleAreas(beginAngle, bounds);
        double totalArea = 0d;
        for (int i = 0; i < areas.Length; i++)
        {
            totalArea += areas[i];
        }

        double[] angles = new double[slices.Length];
        int consumed = 0;
        float cumulative = 0f;
        double accumulated = 0d;
        double carry = 0d;
        for (int i = 0; i < angles.Length; i++)
        {
            if (MathHelper.aiyl(slices[i].wbc()))
            {
                angles[i] = 0d;
                continue;
            }

            cumulative += slices[i].wbc();
            double target = totalArea * (cumulative / total);
            int steps = 0;
            while (steps + consumed < areas.Length)
            {
                accumulated += areas[steps + consumed];
                steps++;
                if (accumulated >= target)
                {
                    break;
                }
            }

            consumed += steps;
            double overshoot = (accumulated - target) / areas[consumed - 1];
            carry += steps - overshoot;
            angles[i] = carry;
            carry = overshoot;
        }

        // Whatever fraction is still carried after the loop is added to the last slice, so the
        // sweeps sum to the entries consumed.
        if (angles.Length > 0)
        {
            angles[angles.Length - 1] += carry;
        }
        return angles;
    }

    protected ChartSeries PlotArea()
    {
        // The renderer uses only the first entry of inv(); any later entries are ignored here.
        return (ChartSeries)_doughnutChart.inv()[0];
    }

    private bool IsDoughnut()
    {
        return _doughnutChart.__n5feceb66ffc86f38d952786c() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
    }

    private double StartAngle()
    {
        // The plot's own angle replaces the chart's only when iod() and aaeo() both hold; 90 is
        // then subtracted, so an angle of 0 becomes -90.
        int angle = _doughnutChart.iod() && _dpctx.akjs().aaeo()
            ? _dpctx.akjs().aaen()
            : _doughnutChart.__n6b86b273ff34fce19d6b804e();
        return angle - 90;
    }

    private AxisTick[] DefaultSlices()
    {
        if (_defaultSlices == null)
        {
            _defaultSlices = PlotArea().apty().asmq();
        }
        return _defaultSlices;
    }

    private double[] SliceAngles()
    {
        // Computed once from the hole rectangle as it stood on the first call; CalculateLayout
        // does not clear this cache, so a second layout pass keeps the same sweeps.
        if (_absoluteSliceAngles == null)
        {
            _absoluteSliceAngles = ComputeSliceAngles(StartAngle(), DefaultSlices(), PlotArea().apty().asmr(), _holeRect);
        }
        return _absoluteSliceAngles;
    }
}
