/*
 * Draws area-style chart series onto a plot area. Render picks stacked or independent drawing from
 * the grouping, then draws walls when present, axes and overlays. Flat series become closed
 * polygons dropped to the origin line. 3D series are split into the parts on each side of the
 * origin line and extruded into shaded faces by BuildBands. Stacked series share a baseline that
 * starts at the origin and takes each drawn series' points in turn. Every path also adds
 * data-label shapes placed halfway between each point and its base.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

using Grouping = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping;

class GroupedSeriesRenderer : ChartRendererBase
{
    private readonly ChartView view;

    public GroupedSeriesRenderer(ChartRenderContext context) : base(context)
    {
        this.view = (ChartView)context;
    }

    protected override void Render(Canvas2 plotArea, ChartOptions options)
    {
        switch (view.GroupingType())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                DrawStackedSeries(plotArea, options);
                break;
            default:
                DrawSeries(plotArea, options);
                break;
        }

        if (view.HasWalls())
        {
            // Walls need the plot area to be a CartesianChartRenderer; the cast throws otherwise.
            DrawWalls((CartesianChartRenderer)plotArea, options);
        }

        AxisRenderer().Draw(plotArea, options);
        ChartHelper.RenderOverlays((ChartRenderContext)view, plotArea, options);
    }

    private void DrawSeries(Canvas2 plotArea, ChartOptions options)
    {
        foreach (CategoryItem series in view.Series())
        {
            PointF[] points = plotArea.GetSeriesPoints(series);
            if (view.Is3D())
            {
                // The series index becomes the depth slot, so each series gets its own row in 3D.
                this.DrawSeriesBands((ChartAxisRenderer)plotArea, series, points, options, series.Index());
            }
            else
            {
                this.DrawFlatSeries(plotArea, series, points, options);
            }
        }
    }

    private void DrawFlatSeries(Canvas2 plotArea, CategoryItem series, PointF[] points, ChartOptions options)
    {
        ChartPath path = BuildArea(points, plotArea, options, series);
        options.Layer().Add((ChartDrawing)path);
        PointF[] labelPoints = MidPoints(plotArea, points);
        PathShape[] shapes = PathShape.Create(LabelContext(), series, labelPoints);
        base.AddShapes(shapes);
    }

    private void DrawSeriesBands(ChartAxisRenderer axis, CategoryItem series, PointF[] points, ChartOptions options, int depthIndex)
    {
        PointF origin = axis.Origin();
        // Each of the n-1 segments can add at most one crossing point, so n points need at most
        // 2n-1 slots; an empty series needs none.
        int capacity = points.Length == 0 ? 0 : points.Length * 2 - 1;
        PointPath upper = new PointPath(capacity);
        PointPath lower = new PointPath(capacity);

        for (int index = 0; index < points.Length; index++)
        {
            PointF current = points[index];
            // Top keeps the smaller of the point's Y and the origin Y, and bottom keeps the
            // larger. Each path holds the series clamped to one side of the origin line.
            PointF top = current.Y > origin.Y ? new PointF(current.X, origin.Y) : current;
            PointF bottom = current.Y < origin.Y ? new PointF(current.X, origin.Y) : current;
            upper.Add(top);
            lower.Add(bottom);

            if (index >= points.Length - 1)
            {
                continue;
            }

            PointF next = points[index + 1];
            // Strict comparisons mean a segment touching the origin line adds no crossing. Because
            // the two Ys differ here, the division below never divides by zero.
            bool crosses = (current.Y > origin.Y && next.Y < origin.Y) || (current.Y < origin.Y && next.Y > origin.Y);
            if (crosses)
            {
                // This finds the X where the segment meets the origin line. For example, with
                // (0,10) to (10,30) and origin Y 20: (0·30 − 10·10 − 20·(0−10)) / 20 = 5.
                float x = (current.X * next.Y - current.Y * next.X - origin.Y * (current.X - next.X)) / -(current.Y - next.Y);
                PointF crossing = new PointF(x, origin.Y);
                upper.Add(crossing);
                lower.Add(crossing);
            }
        }

        BandSet bands = this.BuildBands(axis, upper.ToArray(), lower.ToArray(), depthIndex, options, series);
        // Bands go at the front of the layer list, ahead of what is already there.
        options.Layer().Insert(0, (ChartDrawing)bands);
    }

    private BandSet BuildBands(ChartAxisRenderer axis, PointF[] upperPoints, PointF[] lowerPoints, int depthIndex, ChartOptions options, CategoryItem series)
    {
        BandBuilder builder = new BandBuilder(axis, series, options, depthIndex, this.GapDepth());
        PointF[] upperFront = builder.ProjectPoints(upperPoints);
        PointF[] upperBack = builder.DepthPoints(upperFront);
        PointF[] lowerFront = builder.ProjectPoints(lowerPoints);
        PointF[] lowerBack = builder.DepthPoints(lowerFront);
        float[] upperShades = BandBuilder.ComputeShades(upperFront);
        float[] lowerShades = BandBuilder.ComputeShades(lowerFront);

        BandSet bands = new BandSet();

        // The loop walks segments, so upperPoints and lowerPoints must have the same length. Both
        // callers ensure this by adding to the two paths in step or by sizing both arrays by the
        // point count.
        for (int index = 0; index < upperPoints.Length - 1; index++)
        {
            Quad upperQuad = new Quad(upperBack[index], upperFront[index], upperFront[index + 1], upperBack[index + 1]);
            Quad lowerQuad = new Quad(lowerBack[index], lowerFront[index], lowerFront[index + 1], lowerBack[index + 1]);

            PointF[] firstSide = new PointF[] { upperQuad.PointA(), upperQuad.PointB(), lowerQuad.PointB(), lowerQuad.PointA() };
            PointF[] secondSide = new PointF[] { upperQuad.PointC(), upperQuad.PointD(), lowerQuad.PointD(), lowerQuad.PointC() };
            PointF[] endSide = new PointF[] { upperQuad.PointC(), upperQuad.PointA(), lowerQuad.PointA(), lowerQuad.PointC() };

            // Bottom and top faces take per-segment shades computed from the projected front
            // points. The two side faces below use fixed shades of 25 and 100.
            bands.Add((ChartDrawing)builder.CreateFace(lowerQuad.Points(), true, series.Index(), lowerShades[index]));
            bands.Add((ChartDrawing)builder.CreateFace(upperQuad.Points(), true, series.Index(), upperShades[index]));

            // The side face is chosen from the X order of the lower front-back edge, so the face
            // built depends on which way the projection slants.
            bool reversed = lowerQuad.PointB().X < lowerQuad.PointA().X;
            PointF[] side = reversed ? firstSide : secondSide;

            bands.Add((ChartDrawing)builder.CreateFace(side, false, series.Index(), 25f));
            bands.Add((ChartDrawing)builder.CreateFace(endSide, false, series.Index(), 100f));
        }

        if (view.HasWalls())
        {
            PointF projectedOrigin = builder.ProjectPoint(axis.Origin());
            this.AddSideFaces(upperFront, projectedOrigin, options, bands);
        }

        // Labels follow the projected top edge, not the unprojected points.
        PointF[] labelPoints = MidPoints((Canvas2)axis, upperFront);
        PathShape[] shapes = PathShape.Create(LabelContext(), series, labelPoints);
        base.AddShapes(shapes);
        return bands;
    }

    /// <summary>
    /// Each label point keeps its X and takes the Y halfway to the origin line; a point at Y 100
    /// with origin Y 200 gives 150.
    /// </summary>
    private static PointF[] MidPoints(Canvas2 plotArea, PointF[] points)
    {
        PointF origin = plotArea.Origin();
        PointF[] result = new PointF[points.Length];

        for (int index = 0; index < points.Length; index++)
        {
            result[index] = new PointF(points[index].X, (origin.Y + points[index].Y) / 2f);
        }

        return result;
    }

    private void DrawStackedSeries(Canvas2 plotArea, ChartOptions options)
    {
        // Starts at the origin line and afterwards holds the points of the previously drawn
        // series.
        PointF[] baseline = this.Baseline(plotArea);

        foreach (CategoryItem series in view.Series())
        {
            PointF[] points = new PointF[view.PointCount()];
            PointF[] labelPoints = new PointF[view.PointCount()];

            for (int index = 0; index < view.PointCount(); index++)
            {
                float xValue = series.XValues().At(index).Value();
                float yValue = series.YValues().At(index).Value();
                points[index] = plotArea.ValueToPoint(xValue, yValue);
                // Labels sit halfway between the point and the running baseline, not the origin.
                labelPoints[index] = new PointF(points[index].X, (points[index].Y + baseline[index].Y) / 2f);
            }

            if (!view.Is3D())
            {
                // The flat stacked area still closes down to the origin line, not to the baseline.
                // It is inserted at the front of the layer list.
                ChartPath path = BuildArea(points, plotArea, options, series);
                options.Layer().Insert(0, (ChartDrawing)path);
                PathShape[] shapes = PathShape.Create(LabelContext(), series, labelPoints);
                base.AddShapes(shapes);
            }
            else
            {
                BandSet bands = this.BuildBands((ChartAxisRenderer)plotArea, points, baseline, 0, options, series);
                // Where this series' first point has a smaller Y than the baseline, its bands are
                // appended; otherwise they go to the front.
                if (points[0].Y < baseline[0].Y)
                {
                    options.Layer().Add((ChartDrawing)bands);
                }
                else
                {
                    options.Layer().Insert(0, (ChartDrawing)bands);
                }
            }

            // Copies the points into the baseline so the next series stacks on them; this must run
            // after drawing.
            points.CopyTo(baseline, 0);
        }
    }

    private PointF[] Baseline(Canvas2 plotArea)
    {
        PointF[] result = new PointF[view.PointCount()];
        // Needs at least one series; the X positions come from the first series only.
        CategoryItem firstSeries = (CategoryItem)view.Series()[0];
        PointF origin = plotArea.Origin();

        for (int index = 0; index < view.PointCount(); index++)
        {
            float xValue = firstSeries.XValues().At(index).Value();
            PointF point = plotArea.ValueToPoint(xValue, 0f);
            result[index] = new PointF(point.X, origin.Y);
        }

        return result;
    }

    private static ChartPath BuildArea(PointF[] points, Canvas2 plotArea, ChartOptions options, CategoryItem series)
    {
        // Two extra points drop the first and last X to the origin line, closing the polygon.
        // Empty points would throw at points[0].
        PointF[] outline = new PointF[points.Length + 2];
        points.CopyTo(outline, 1);
        PointF origin = plotArea.Origin();
        outline[0] = new PointF(points[0].X, origin.Y);
        outline[outline.Length - 1] = new PointF(points[points.Length - 1].X, origin.Y);

        ChartPath path = ChartPath.FromPoints(outline, true);
        ChartMath.ApplyFill(path, series.Style().FillType(), (ColorScheme)options.Theme().Colors(), series.Index());
        return path;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private int GapDepth()
    {
        // Reads the chart's gap-depth attribute and casts it straight to int for the band builder.
        return (int)view.Attributes().GetValue(DmlChartAttrs.GapDepth);
    }
}
