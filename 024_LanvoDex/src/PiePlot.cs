/*
 * Lays out and draws a pie, 3D pie or doughnut chart from the first series of the chart style.
 * Rendering first sizes the ellipse from the renderer, then measures the outlines of all slices
 * and lets the renderer refit the plot area, recomputing the ellipse when it does. Slice sweeps
 * are spread over the outer ellipse by value through triangle areas and cached on first use. Each
 * slice is then drawn in turn from the start angle, shifted by its explosion percentage, and added
 * as a child path. Non-doughnut charts finish by drawing leader lines on those child paths.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PiePlot : ChartPlot
{
    private readonly PieChartStyle pieStyle;
    private PieChartRenderer renderer;
    /// <summary>
    /// Geometry set by ComputeGeometry: the ellipse centre, the scaled radii and depth, the outer
    /// ellipse bounds and the hole bounds, which RenderCore and FitPlotArea transform for each
    /// slice.
    /// </summary>
    private PointF center;
    private float radiusY;
    private float radiusX;
    private float depth;
    private RectangleF outerBounds;
    private RectangleF innerBounds;
    /// <summary>
    /// Filled lazily by DataPoints and SliceAngles and never reset, so they keep their first values
    /// for the life of this plot.
    /// </summary>
    private DataPoint2[] dataPoints;
    private double[] sliceAngles;

    public PiePlot(ChartModel model)
        : base(model)
    {
        // The model must be a PieChartStyle, and the doughnut path later casts it further to
        // DoughnutChartStyle; any other model makes this cast throw.
        pieStyle = (PieChartStyle)model;
    }

    protected override void RenderCore(ChartDrawContext context, RenderContext3 renderContext)
    {
        // The renderer must be set before ComputeGeometry and StartAngle, because both read it.
        renderer = (PieChartRenderer)context;
        ComputeGeometry();
        // A true result from FitToBounds means the plot area changed, so the radii and bounds are
        // computed again; the slice angles cached during the fit keep the first outerBounds.
        if (FitPlotArea())
        {
            ComputeGeometry();
        }

        SectorDrawer drawer = new SectorDrawer(Chart, renderContext);
        // Slices run one after another, each starting where the previous sweep ended.
        double angle = StartAngle;
        for (int i = 0; i < SliceAngles.Length; i++)
        {
            int pointIndex = DataPoints[i].Index();
            ChartColorScheme scheme = Chart.Writer.GetColorScheme(pointIndex);
            TransformMatrix3 offset = ComputeLabelOffset(angle, SliceAngles[i], radiusY, radiusX, scheme.ExplosionPercent(), renderer);
            RectangleF outer = offset.TransformRect(outerBounds);
            RectangleF inner = offset.TransformRect(innerBounds);
            // A zero sweep is not drawn, but it still goes through ChartPath.Create and AddChild,
            // and its angle is still added.
            if (!MathUtil.IsZero(SliceAngles[i]))
            {
                // 3D slices use the extruded span with depth and ignore the inner rect; 2D slices
                // use both rects, and without a hole the inner rect is a zero-size point at the
                // centre.
                if (pieStyle.Is3D())
                {
                    drawer.DrawArcSpan(depth, angle, SliceAngles[i], outer, pointIndex);
                }
                else
                {
                    drawer.DrawArcSegment(angle, SliceAngles[i], outer, inner, pointIndex);
                }
            }
            ChartPath path = ChartPath.Create(RenderContext, pointIndex, Chart, outer, inner, angle, SliceAngles[i]);
            AddChild(path);
            angle += SliceAngles[i];
        }

        PageLayout3.Process(children);
        // Doughnut slices stop here, before any leader lines are drawn.
        if (IsDoughnut)
        {
            return;
        }

        // Leader lines are bounded either by the page size or by the plot bounds, as the renderer
        // chooses.
        SizeF size = renderer.UsesPageSize() ? renderContext.PageSize() : renderer.PlotBounds().Size;
        foreach (ChartPath child in children)
        {
            child.DrawLeaderLine(size);
        }
    }

    protected override void RenderCategories(ChartLegend legend, RenderContext3 renderContext)
    {
        // Legend entries go by category position, so the colour scheme is looked up by that
        // position rather than by a data point index.
        string[] categoryNames = ChartPlot.GetCategoryNames(pieStyle, Chart);
        for (int i = 0; i < categoryNames.Length; i++)
        {
            ShapeGroup2 symbol = ChartShapeBuilder.BuildRectangleChart(i, Chart.Writer.GetColorScheme(i), legend.EntryLayout().SymbolBounds(), renderContext);
            legend.AddEntry(symbol, categoryNames[i]);
        }
    }

    /// <summary>
    /// Centre (100,50) with radiusY 20 and radiusX 40 gives the rect (60,30,80,40).
    /// </summary>
    protected static RectangleF CreateCenteredRect(PointF center, float radiusY, float radiusX)
    {
        return new RectangleF(center.X - radiusX, center.Y - radiusY, radiusX * 2f, radiusY * 2f);
    }

    private bool FitPlotArea()
    {
        // Builds the same per-slice paths as RenderCore, without drawing them, only to measure
        // their combined bounds; null paths are skipped.
        ShapeGroup2 group = new ShapeGroup2();
        double angle = StartAngle;
        for (int i = 0; i < SliceAngles.Length; i++)
        {
            int pointIndex = DataPoints[i].Index();
            ChartColorScheme scheme = Chart.Writer.GetColorScheme(pointIndex);
            TransformMatrix3 offset = ComputeLabelOffset(angle, SliceAngles[i], radiusY, radiusX, scheme.ExplosionPercent(), renderer);
            RectangleF outer = offset.TransformRect(outerBounds);
            RectangleF inner = offset.TransformRect(innerBounds);
            ChartPath path = ChartPath.Create(RenderContext, pointIndex, Chart, outer, inner, angle, SliceAngles[i]);
            if (path != null)
            {
                path.ApplyNode(group);
            }
            angle += SliceAngles[i];
        }

        BoundsCalculator2 calculator = new BoundsCalculator2();
        RectangleF bounds = calculator.Measure(group);
        return renderer.FitToBounds(bounds);
    }

    private void ComputeGeometry()
    {
        // ScaleValue shrinks the radii and depth to leave room for labels, and both rects are
        // built from the shrunk radii.
        center = renderer.PlotCenter();
        radiusY = ScaleValue(renderer.HalfHeight());
        radiusX = ScaleValue(renderer.HalfWidth());
        depth = ScaleValue(renderer.Depth());
        outerBounds = CreateCenteredRect(center, radiusY, radiusX);
        innerBounds = CreateInnerRect(center, radiusY, radiusX);
    }

    private RectangleF CreateInnerRect(PointF center, float radiusY, float radiusX)
    {
        RectangleF rect = new RectangleF(center, SizeF.Empty);
        if (IsDoughnut)
        {
            DoughnutChartStyle doughnut = (DoughnutChartStyle)pieStyle;
            // HoleSize is a percentage of each radius: 50 with radiusX 40 gives holeX 20, a hole
            // 40 wide.
            float holeY = radiusY * doughnut.HoleSize() / 100f;
            float holeX = radiusX * doughnut.HoleSize() / 100f;
            rect = new RectangleF(center.X - holeX, center.Y - holeY, holeX * 2f, holeY * 2f);
        }
        return rect;
    }

    protected float ScaleValue(float value)
    {
        // An offset of 25 divides by 1.25, so 100 becomes 80; zero leaves the value unchanged, and
        // negative offsets are ignored.
        if (Chart.Labels.Offset() >= 0)
        {
            value /= 1f + Chart.Labels.Offset() / 100f;
        }
        return value;
    }

    protected static TransformMatrix3 ComputeLabelOffset(double startAngle, double sweepAngle, float radiusY, float radiusX, int explosion, PieChartRenderer renderer)
    {
        // A slice that is not exploded gets a new matrix with no translation applied.
        if (explosion <= 0)
        {
            return new TransformMatrix3();
        }

        // Adds back the 90 that StartAngle subtracted, so in this frame 0 points up: the shift is
        // (d·sin, −d·cos), and a middle of 90 moves the slice along +X.
        double shiftedStart = startAngle + 90d;
        double middle = MathUtil.ToRadians(shiftedStart + sweepAngle / 2d);
        // Explosion is a percentage of each radius: 10 with radiusX 200 allows a shift of up to 20
        // along X.
        float distanceX = radiusX * (explosion / 100f);
        float distanceY = radiusY * (explosion / 100f);
        float offsetX = distanceX * (float)Math.Sin(middle);
        float offsetY = -distanceY * (float)Math.Cos(middle);
        SizeF extent = ComputeSliceExtent(shiftedStart, sweepAngle, radiusY, radiusX);
        SizeF plotSize = renderer.PlotSize();

        // If the slice reach plus the shift would pass half the plot width, the X shift is cut to
        // the room left, keeping its sign, and Y is recomputed along the same direction with the
        // tangent; the height check below does the same for Y.
        if (extent.Width + Math.Abs(offsetX) > plotSize.Width / 2f)
        {
            offsetX = (plotSize.Width / 2f - extent.Width) * (offsetX < 0f ? -1 : 1);
            offsetY = -offsetX / (float)Math.Tan(middle);
        }
        if (extent.Height + Math.Abs(offsetY) > plotSize.Height / 2f)
        {
            offsetY = (plotSize.Height / 2f - extent.Height) * (offsetY < 0f ? -1 : 1);
            offsetX = -offsetY * (float)Math.Tan(middle);
        }

        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.Translate(offsetX, offsetY);
        return matrix;
    }

    /// <summary>
    /// Reach of the arc, clipped to the quadrant that holds its middle angle. With start 30 and
    /// sweep 40, the ends are 30 and 70, giving width radiusX·sin70 and height radiusY·cos30.
    /// Angles are first shifted by whole turns so the middle lies in 0..360.
    /// </summary>
    private static SizeF ComputeSliceExtent(double startAngle, double sweepAngle, float radiusY, float radiusX)
    {
        double endAngle = startAngle + sweepAngle;
        double middle = startAngle + sweepAngle / 2d;
        // A middle of 400 gives turns 360, which moves start, end and middle down together so the
        // middle becomes 40; a middle of −30 shifts by −360 to 330.
        double turns = Math.Floor(middle / 360d) * 360d;
        startAngle -= turns;
        endAngle -= turns;
        middle -= turns;

        // Each branch clips the arc to the quadrant of its middle, so the extent counts only the
        // reach in that quadrant.
        if (middle >= 0d && middle <= 90d)
        {
            startAngle = startAngle < 0d ? 0d : startAngle;
            endAngle = endAngle > 90d ? 90d : endAngle;
        }
        else if (middle > 90d && middle <= 180d)
        {
            startAngle = startAngle < 90d ? 90d : startAngle;
            endAngle = endAngle > 180d ? 180d : endAngle;
        }
        else if (middle > 180d && middle <= 270d)
        {
            startAngle = startAngle < 180d ? 180d : startAngle;
            endAngle = endAngle > 270d ? 270d : endAngle;
        }
        else if (middle > 270d && middle <= 360d)
        {
            startAngle = startAngle < 270d ? 270d : startAngle;
            endAngle = endAngle > 360d ? 360d : endAngle;
        }

        double startRadians = MathUtil.ToRadians(startAngle);
        double endRadians = MathUtil.ToRadians(endAngle);
        // Width comes from sine and height from cosine because 0 points up in this frame.
        float width = MaxAbs(radiusX * (float)Math.Sin(startRadians), radiusX * (float)Math.Sin(endRadians));
        float height = MaxAbs(radiusY * (float)Math.Cos(startRadians), radiusY * (float)Math.Cos(endRadians));
        return new SizeF(width, height);
    }

    private static float MaxAbs(float first, float second)
    {
        return Math.Max(Math.Abs(first), Math.Abs(second));
    }

    protected static double[] DistributeAngles(double startAngle, DataPoint2[] points, float total, RectangleF bounds)
    {
        // Each area entry is one unit of sweep: a slice's angle is the number of entries its share
        // of the value covers, fractional at the edges.
        double[] areas = SectorDrawer.ComputeTriangleAreas(startAngle, bounds);
        double totalArea = 0d;
        for (int k = 0; k < areas.Length; k++)
        {
            totalArea += areas[k];
        }

        double[] angles = new double[points.Length];
        int consumed = 0;
        float sum = 0f;
        double accumulated = 0d;
        double carry = 0d;
        for (int i = 0; i < angles.Length; i++)
        {
            // Zero-valued points get no sweep and leave the cursor and the carry unchanged.
            if (MathUtil.IsZero((double)points[i].Value()))
            {
                angles[i] = 0d;
                continue;
            }

            sum += points[i].Value();
            // Targets are cumulative, so each slice ends where its running share of totalArea is
            // reached, and rounding does not build up across slices.
            double target = totalArea * (sum / total);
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
            // The overshoot is the part of the last entry that belongs to the next slice. With
            // areas [2,2,2,2] and values 3 and 5, the first target 3 stops after two entries at 4,
            // giving overshoot 0.5 and angle 1.5; the second slice then gets 0.5 + 2 = 2.5.
            double overshoot = (accumulated - target) / areas[consumed - 1];
            carry += steps - overshoot;
            angles[i] = carry;
            carry = overshoot;
        }

        if (angles.Length > 0)
        {
            // Any carry left over goes to the last slice, even a zero-valued one, so the angles
            // add up to the number of entries consumed.
            angles[angles.Length - 1] += carry;
        }
        return angles;
    }

    protected ChartSeries Chart
    {
        // Only the first series is used, and it must be a ChartSeries.
        get { return (ChartSeries)pieStyle.Series()[0]; }
    }

    private bool IsDoughnut
    {
        get { return pieStyle.ChartType == DmlChartType.DoughnutChart; }
    }

    private double StartAngle
    {
        get
        {
            int angle;
            // A 3D chart with an X rotation starts at that rotation; every other chart starts at
            // the first slice angle.
            if (pieStyle.Is3D() && renderer.View3D().HasRotationX())
            {
                angle = renderer.View3D().RotationX();
            }
            else
            {
                angle = pieStyle.ReadFirstSliceAngle();
            }
            // ComputeLabelOffset adds this 90 back, and a first slice angle of 0 yields −90.
            return angle - 90;
        }
    }

    private DataPoint2[] DataPoints
    {
        get
        {
            if (dataPoints == null)
            {
                dataPoints = Chart.SecondaryData.Points();
            }
            return dataPoints;
        }
    }

    private double[] SliceAngles
    {
        get
        {
            if (sliceAngles == null)
            {
                // Computed on first use from the outerBounds and StartAngle current at that
                // moment, then kept.
                sliceAngles = DistributeAngles(StartAngle, DataPoints, Chart.SecondaryData.Total(), outerBounds);
            }
            return sliceAngles;
        }
    }
}
