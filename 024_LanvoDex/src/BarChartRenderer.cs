/*
 * Renders bar and column charts into the geometry builder and drawing context, either as flat
 * rectangles or as projected 3D solids. Render picks a stacked or a clustered pass by grouping.
 * Each pass sets the shared bar width, turns every series point into a start and a tip point, and
 * hands them to DrawFlatBar or DrawSolidBar. Both size the bar through GetBarBounds and queue a
 * data label. Solid bars are projected through a per-series BezierSpline, split into two cap quads
 * and drawn as a box, cylinder, cone or pyramid. Once all bars are drawn, the base class's
 * Layout() result and then the trendlines are drawn.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BarChartRenderer : ChartRendererBase
{
    private BarChart2 chart;

    /// <summary>
    /// Width of one bar, set by RenderClustered or RenderStacked before any bar is drawn.
    /// GetBarBounds reads it, so the drawing methods depend on one of those passes having run
    /// first.
    /// </summary>
    private float barWidth;

    /// <summary>
    /// One projected point per category at the top of the whole stack. It is filled on the first
    /// stacked solid bar and then kept, so every segment of a stacked cone or pyramid tapers toward
    /// the same apex in ApplyTaper.
    /// </summary>
    private PointF[] stackTips;

    /// <summary>
    /// Splines keyed by series index, so every point of a series is projected with the same spline.
    /// </summary>
    private IntObjectMap splines = new IntObjectMap();

    /// <summary>
    /// Projected midpoint of the axis origin, reset for each stacked solid bar and used by
    /// ApplyTaper as the taper root.
    /// </summary>
    private PointF originTip = PointF.Empty;

    public BarChartRenderer(ChartBase source) :
            base(source)
    {
        // An explicit cast, so a source that is not a BarChart2 throws here.
        this.chart = ((BarChart2)(source));
    }

    protected override void Render(IGeometryBuilder builder, ChartContext3 context)
    {
        // Both branches cast the builder to CartesianAxisRenderer, so a builder of any other type
        // throws.
        switch (this.chart.GetGrouping())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                this.RenderStacked(((CartesianAxisRenderer)(builder)), context);
                break;
            default:
                this.RenderClustered(((CartesianAxisRenderer)(builder)), context);
                break;
        }

        this.Layout().Draw(builder, context);
        TrendlineRenderer.Draw(this.chart, builder, context);
    }

    /// <summary>
    /// Gets the distance of one series' bar from the starting edge of its category group. Without
    /// overlap this is barWidth*seriesIndex, counted from the far end when reversed. The overlap
    /// term then moves each bar toward the middle series by overlap percent of its distance from
    /// it. Example: width 10, 3 series, overlap 50, not reversed: index 0 gives 0+5=5, index 1
    /// gives 10, index 2 gives 20-5=15. A negative overlap spreads the bars apart instead.
    /// </summary>
    internal static float ComputeBarOffset(float barWidth, int seriesCount, int seriesIndex, int overlap, bool reversed)
    {
        float offset = reversed
                ? barWidth * seriesCount - barWidth * (seriesIndex + 1)
                : barWidth * seriesIndex;
        offset += (reversed ? 1 : -1) * barWidth * (seriesIndex - (seriesCount - 1) / 2f) * (overlap / 100f);
        return offset;
    }

    private void RenderClustered(CartesianAxisRenderer axis, ChartContext3 context)
    {
        // In 3D Standard grouping DrawSolidBar gives each series its own depth row, so the
        // category slot holds one bar width instead of one per series.
        int seriesCount = (this.chart.IsThreeDimensional() && this.chart.GetGrouping() == Grouping.Standard)
                ? 1
                : this.chart.SeriesList().Count;
        this.barWidth = axis.ComputeSpacing(seriesCount, this.chart.GetGapWidth(), this.chart.GetOverlap());
        // The axis current point is the common start of every bar. It is also the tip when a
        // category or value segment is missing, which gives a zero-length bar.
        PointF origin = axis.CurrentPoint();
        for (int seriesIndex = 0; seriesIndex < this.chart.SeriesList().Count; seriesIndex++)
        {
            ChartSeries series = ((ChartSeries)(this.chart.SeriesList()[seriesIndex]));
            for (int pointIndex = 0; pointIndex < series.PointCount(); pointIndex++)
            {
                AxisSegment category = series.Categories().GetSegment(pointIndex);
                AxisSegment value = series.Values().GetSegment(pointIndex);
                PointF tip = (category != null && value != null)
                        ? axis.MakePoint(category.GetNumericValue(), value.GetNumericValue())
                        : origin;
                if (this.chart.IsThreeDimensional())
                {
                    // The full series count is passed here; for non-clustered groupings
                    // DrawSolidBar reduces it to 1 itself.
                    this.DrawSolidBar(this.chart.SeriesList().Count, seriesIndex, pointIndex, origin, tip, series, ((CurveRenderer)(axis)), context);
                }
                else
                {
                    this.DrawFlatBar(this.chart.SeriesList().Count, seriesIndex, pointIndex, origin, tip, series, context);
                }
            }
        }
    }

    private void RenderStacked(CartesianAxisRenderer axis, ChartContext3 context)
    {
        // In 3D all stacked series share one bar slot, so the width is computed for a single bar.
        int seriesCount = this.chart.IsThreeDimensional() ? 1 : this.chart.SeriesList().Count;
        this.barWidth = axis.ComputeSpacing(seriesCount, this.chart.GetGapWidth(), this.chart.GetOverlap());
        // Keeps one running baseline per point index, so each series' bar for a point starts where
        // the previous series' bar ended. The array length is the chart's maximum point count, so
        // pointIndex must stay below it.
        PointF[] baselines = CreateBaselinePoints(this.chart, axis);
        for (int seriesIndex = 0; seriesIndex < this.chart.SeriesList().Count; seriesIndex++)
        {
            ChartSeries series = ((ChartSeries)(this.chart.SeriesList()[seriesIndex]));
            for (int pointIndex = 0; pointIndex < series.PointCount(); pointIndex++)
            {
                AxisSegment category = series.Categories().GetSegment(pointIndex);
                AxisSegment value = series.Values().GetSegment(pointIndex);
                if (category == null || value == null
                        || category.IsBlank() || value.IsBlank()
                        || category.GetValueType() == AxisValueType.None
                        || value.GetValueType() == AxisValueType.None)
                {
                    // A skipped point leaves its baseline unchanged, so the next series' bar for
                    // that point starts at the last drawn tip.
                    continue;
                }

                PointF tip = axis.MakePoint(category.GetNumericValue(), value.GetNumericValue());
                if (this.chart.IsThreeDimensional())
                {
                    // Series index 0 is passed so that every stacked series falls in the same slot
                    // and depth row.
                    this.DrawSolidBar(seriesCount, 0, pointIndex, baselines[pointIndex], tip, series, ((CurveRenderer)(axis)), context);
                }
                else
                {
                    this.DrawFlatBar(seriesCount, seriesIndex, pointIndex, baselines[pointIndex], tip, series, context);
                }

                baselines[pointIndex] = tip;
            }
        }
    }

    private static PointF[] CreateBaselinePoints(BarChart2 chart, CartesianAxisRenderer axis)
    {
        PointF[] points = new PointF[chart.GetMaxPointCount()];
        // All entries start at the same point: where the cross axis crosses, at value 0.
        PointF baseline = axis.MakePoint(chart.Origin().GetCrossAxis().GetCrossesAt(), 0f);
        for (int index = 0; index < points.Length; index++)
        {
            points[index] = baseline;
        }

        return points;
    }

    private void DrawFlatBar(int seriesCount, int seriesIndex, int pointIndex, PointF start, PointF end, ChartSeries series, ChartContext3 context)
    {
        RectangleF bounds = this.GetBarBounds(seriesCount, seriesIndex, start, end);
        ChartPath path = ChartPath.FromRectangle(bounds);
        // The path is styled from the point's own format, the scope's fill and the series index
        // before it is added to the surface.
        NumberFormatter.RenderSeriesSource(path, series.PointFormats().GetFormat(pointIndex), ((FillStyle2)(context.GetStyleScope().GetFill())), series.GetIndex());
        context.GetSurface().AddElement(((ChartElement)(path)));
        LabelPlacer2 label = LabelPlacer2.CreateAtPoint(this.RenderState(), pointIndex, series, bounds, start, end);
        this.AddLabel(label);
    }

    private void DrawSolidBar(int seriesCount, int seriesIndex, int pointIndex, PointF start, PointF end, ChartSeries series, CurveRenderer renderer, ChartContext3 context)
    {
        // Clustered keeps series side by side at depth 0. Every other grouping gives the bar the
        // whole slot (count 1, index 0) and its own depth row through depthIndex, which only
        // matters when the series' spline is first created.
        seriesCount = this.IsClustered ? seriesCount : 1;
        int depthIndex = this.IsClustered ? 0 : seriesIndex;
        seriesIndex = this.IsClustered ? seriesIndex : 0;
        BezierSpline spline = this.GetSpline(renderer, series, context, depthIndex);
        RectangleF bounds = this.GetBarBounds(seriesCount, seriesIndex, start, end);
        RectangleF front = spline.ProjectFront(bounds);
        RectangleF back = spline.ProjectBack(front);
        // A bar is negative when its tip lies left of its start (bars) or at a larger Y than its
        // start (columns), because GetBarBounds stores end minus start as the width or height.
        bool isNegative = this.IsHorizontal ? bounds.Width < 0f : bounds.Height < 0f;
        if (this.IsStacked && !isNegative)
        {
            context.BeginNode(new LayoutNode());
        }
        else if (this.IsStandard || (isNegative && !this.IsClustered))
        {
            context.BeginNode(0, new LayoutNode());
        }
        else
        {
            // Clustered bars get a per-bar node index. Example: point 2 of series 1 gives 2+3*1=5.
            context.BeginNode(pointIndex + (pointIndex + 1) * seriesIndex, new LayoutNode());
        }

        // Stack and origin tips must be set before the shape is drawn, because ApplyTaper reads
        // them.
        if (this.IsStacked)
        {
            this.ComputeStackTips(renderer, spline);
            this.ComputeOriginTip(renderer, spline);
        }

        // Cone and ConeToMax, and likewise Pyramid and PyramidToMax, take identical paths here.
        switch (this.BarShape)
        {
            case Shape.Cone:
            case Shape.ConeToMax:
                this.DrawCone(front, back, spline, pointIndex, isNegative);
                break;
            case Shape.Cylinder:
                this.DrawCylinder(front, back, spline, pointIndex);
                break;
            case Shape.Pyramid:
            case Shape.PyramidToMax:
                this.DrawPyramid(front, back, spline, pointIndex, isNegative);
                break;
            default:
                this.DrawBox(front, back, spline, pointIndex);
                break;
        }

        context.EndNode();
        // The label is anchored to the projected front face and the projected start and end
        // points.
        LabelPlacer2 label = LabelPlacer2.CreateAtPoint(this.RenderState(), pointIndex, series, front, spline.ProjectFront(start), spline.ProjectFront(end));
        this.AddLabel(label);
    }

    private void DrawBox(RectangleF front, RectangleF back, BezierSpline spline, int pointIndex)
    {
        PointQuad baseQuad = this.GetBaseQuad(back, front);
        PointQuad endQuad = this.GetEndQuad(back, front);
        // The end cap is passed first; DrawPrismFaces treats its first quad as the end cap when
        // picking the visible cap.
        this.DrawPrismFaces(endQuad, baseQuad, spline, pointIndex);
    }

    private void DrawPyramid(RectangleF front, RectangleF back, BezierSpline spline, int pointIndex, bool isNegative)
    {
        PointQuad endQuad = this.GetEndQuad(back, front);
        PointQuad baseQuad = this.GetBaseQuad(back, front);
        this.ApplyTaper(pointIndex, isNegative, endQuad, baseQuad);
        this.DrawPrismFaces(endQuad, baseQuad, spline, pointIndex);
    }

    private void DrawCylinder(RectangleF front, RectangleF back, BezierSpline spline, int pointIndex)
    {
        PointQuad endQuad = this.GetEndQuad(back, front);
        PointQuad baseQuad = this.GetBaseQuad(back, front);
        this.DrawRoundFaces(endQuad, baseQuad, spline, pointIndex);
    }

    private void DrawCone(RectangleF front, RectangleF back, BezierSpline spline, int pointIndex, bool isNegative)
    {
        PointQuad endQuad = this.GetEndQuad(back, front);
        PointQuad baseQuad = this.GetBaseQuad(back, front);
        this.ApplyTaper(pointIndex, isNegative, endQuad, baseQuad);
        this.DrawRoundFaces(endQuad, baseQuad, spline, pointIndex);
    }

    /// <summary>
    /// Stacked bars taper between the origin tip and the stack tip, so every segment scales as part
    /// of one shape. Other bars taper between their own caps. A positive bar has its base as the
    /// root and its end as the apex, giving a base ratio of 0 and an end ratio of 1. A negative bar
    /// swaps them, giving base 1 and end 0.
    /// </summary>
    private void ApplyTaper(int pointIndex, bool isNegative, PointQuad endQuad, PointQuad baseQuad)
    {
        PointF apex = this.IsStacked
                ? this.stackTips[pointIndex]
                : (isNegative ? baseQuad.GetCenter() : endQuad.GetCenter());
        PointF root = this.IsStacked
                ? this.originTip
                : (isNegative ? endQuad.GetCenter() : baseQuad.GetCenter());
        PointF baseCenter = baseQuad.GetCenter();
        // Position of a cap between root and apex, from 0 at the root to 1 at the apex. Example:
        // root 100, apex 0, cap centre 25 gives 0.75. A root equal to the apex leaves the caps
        // unscaled.
        if ((this.IsHorizontal ? apex.X - root.X : apex.Y - root.Y) == 0f)
        {
            return;
        }
        float baseRatio = this.IsHorizontal
                ? (baseCenter.X - root.X) / (apex.X - root.X)
                : (baseCenter.Y - root.Y) / (apex.Y - root.Y);
        PointF endCenter = endQuad.GetCenter();
        float endRatio = this.IsHorizontal
                ? (endCenter.X - root.X) / (apex.X - root.X)
                : (endCenter.Y - root.Y) / (apex.Y - root.Y);
        baseQuad.ScaleTo(baseRatio);
        endQuad.ScaleTo(endRatio);
    }

    /// <summary>
    /// Builds the cap at the tip end of the bar. For columns this is the Top edge, which in
    /// GetBarBounds' rectangle holds end.Y; for bars it is the Right edge, which holds end.X.
    /// Corner order for columns is back-left, front-left, front-right, back-right; for bars it is
    /// front-top, front-bottom, back-bottom, back-top. DrawPrismFaces relies on this order.
    /// </summary>
    private PointQuad GetEndQuad(RectangleF back, RectangleF front)
    {
        if (!this.IsHorizontal)
        {
            return new PointQuad(new PointF(back.Left, back.Top), new PointF(front.Left, front.Top), new PointF(front.Right, front.Top), new PointF(back.Right, back.Top));
        }

        return new PointQuad(new PointF(front.Right, front.Top), new PointF(front.Right, front.Bottom), new PointF(back.Right, back.Bottom), new PointF(back.Right, back.Top));
    }

    /// <summary>
    /// Uses the same corner order as GetEndQuad, taken at the Bottom edge (columns) or the Left
    /// edge (bars), where the bar's start lies.
    /// </summary>
    private PointQuad GetBaseQuad(RectangleF back, RectangleF front)
    {
        if (!this.IsHorizontal)
        {
            return new PointQuad(new PointF(back.Left, back.Bottom), new PointF(front.Left, front.Bottom), new PointF(front.Right, front.Bottom), new PointF(back.Right, back.Bottom));
        }

        return new PointQuad(new PointF(front.Left, front.Top), new PointF(front.Left, front.Bottom), new PointF(back.Left, back.Bottom), new PointF(back.Left, back.Top));
    }

    /// <summary>
    /// Joins matching corners of the end cap (first) and the base cap (second). For columns the
    /// side faces use corners 1-2 (left) or 3-4 (right); for bars they use 1-4 (top) or 2-3
    /// (bottom). The front face joins the front corners. Faces are drawn in the order cap, side,
    /// front.
    /// </summary>
    private void DrawPrismFaces(PointQuad first, PointQuad second, BezierSpline spline, int pointIndex)
    {
        PointF[] sideFace = this.IsHorizontal
                ? new PointF[] { first.GetFourthCorner(), first.GetFirstCorner(), second.GetFirstCorner(), second.GetFourthCorner() }
                : new PointF[] { first.GetSecondCorner(), first.GetFirstCorner(), second.GetFirstCorner(), second.GetSecondCorner() };
        PointF[] otherSideFace = this.IsHorizontal
                ? new PointF[] { first.GetThirdCorner(), first.GetSecondCorner(), second.GetSecondCorner(), second.GetThirdCorner() }
                : new PointF[] { first.GetThirdCorner(), first.GetFourthCorner(), second.GetFourthCorner(), second.GetThirdCorner() };
        PointF[] frontFace = this.IsHorizontal
                ? new PointF[] { first.GetSecondCorner(), first.GetFirstCorner(), second.GetFirstCorner(), second.GetSecondCorner() }
                : new PointF[] { first.GetThirdCorner(), first.GetSecondCorner(), second.GetSecondCorner(), second.GetThirdCorner() };
        // The end cap is drawn when, in either cap, the back edge lies above the front edge
        // (columns, smaller Y) or to its right (bars, larger X). Otherwise the base cap is drawn.
        bool firstVisible = this.IsHorizontal
                ? first.GetFirstCorner().X < first.GetFourthCorner().X || second.GetFirstCorner().X < second.GetFourthCorner().X
                : first.GetFirstCorner().Y < first.GetSecondCorner().Y || second.GetFirstCorner().Y < second.GetSecondCorner().Y;
        spline.DrawFace(firstVisible ? first.GetPoints() : second.GetPoints(), true, pointIndex, 50f);
        // For columns the left side is chosen when the back-left corner lies left of the
        // front-left corner. For bars the top is chosen when the back-top corner lies above the
        // front-top corner.
        bool sideVisible = this.IsHorizontal
                ? first.GetFirstCorner().Y > first.GetFourthCorner().Y || second.GetFirstCorner().Y > second.GetFourthCorner().Y
                : first.GetFirstCorner().X < first.GetSecondCorner().X || second.GetFirstCorner().X < second.GetSecondCorner().X;
        spline.DrawFace(sideVisible ? sideFace : otherSideFace, false, pointIndex, 25f);
        spline.DrawFace(frontFace, false, pointIndex, 100f);
    }

    private void DrawRoundFaces(PointQuad first, PointQuad second, BezierSpline spline, int pointIndex)
    {
        // Round shapes work from the quads' bounding rectangles. Both are passed to DrawCaps, then
        // the cap chosen by the same visibility test as DrawPrismFaces is drawn.
        RectangleF firstBounds = first.GetBounds();
        RectangleF secondBounds = second.GetBounds();
        spline.DrawCaps(firstBounds, secondBounds, pointIndex, this.IsHorizontal);
        bool firstVisible = this.IsHorizontal
                ? first.GetFirstCorner().X < first.GetFourthCorner().X || second.GetFirstCorner().X < second.GetFourthCorner().X
                : first.GetFirstCorner().Y < first.GetSecondCorner().Y || second.GetFirstCorner().Y < second.GetSecondCorner().Y;
        spline.DrawFace(firstVisible ? firstBounds : secondBounds, pointIndex);
    }

    /// <summary>
    /// Centres the group on the tip's category coordinate, with half of barWidth*seriesCount on
    /// each side. Example for a column: width 10, 3 series, overlap 0, end.X 100 gives left 85, so
    /// series 0 spans 85-95 and series 2 spans 105-115. For bars, top = end.Y+15-10, so series 0
    /// spans 105-115 and higher offsets move upward. The length may be negative.
    /// </summary>
    private RectangleF GetBarBounds(int seriesCount, int seriesIndex, PointF start, PointF end)
    {
        float offset = ComputeBarOffset(this.barWidth, seriesCount, seriesIndex, this.chart.GetOverlap(), this.chart.Origin().IsReversed());
        if (this.IsHorizontal)
        {
            float top = end.Y + this.barWidth * seriesCount / 2f - this.barWidth;
            return new RectangleF(start.X, top - offset, end.X - start.X, this.barWidth);
        }

        float left = end.X - this.barWidth * seriesCount / 2f;
        return new RectangleF(left + offset, end.Y, this.barWidth, start.Y - end.Y);
    }

    private void ComputeStackTips(IGeometryBuilder builder, BezierSpline spline)
    {
        // Computed only once; later calls keep the first result.
        if (this.stackTips != null)
        {
            return;
        }

        float[] totals = NumberFormatter.ComputeSeriesValues(this.chart);
        this.stackTips = new PointF[totals.Length];
        // Categories come from series 0 for every total, so that series needs a category segment
        // at each index.
        ChartSeries series = ((ChartSeries)(this.chart.SeriesList()[0]));
        for (int index = 0; index < totals.Length; index++)
        {
            AxisSegment category = series.Categories().GetSegment(index);
            // PercentStacked puts every tip at value 1; other groupings use the category's total.
            float total = (this.chart.GetGrouping() == Grouping.PercentStacked) ? 1f : totals[index];
            PointF point = builder.MakePoint(category.GetNumericValue(), total);
            PointF front = spline.ProjectFront(point);
            PointF back = spline.ProjectBack(front);
            // The midpoint of the front and back projections centres the tip in the bar's depth.
            this.stackTips[index] = new PointF((front.X + back.X) / 2f, (front.Y + back.Y) / 2f);
        }
    }

    private void ComputeOriginTip(IGeometryBuilder builder, BezierSpline spline)
    {
        PointF origin = builder.CurrentPoint();
        PointF front = spline.ProjectFront(origin);
        PointF back = spline.ProjectBack(front);
        // Uses the same depth-centred midpoint as the stack tips, but recomputed on each call with
        // the current series' spline.
        this.originTip = new PointF((front.X + back.X) / 2f, (front.Y + back.Y) / 2f);
    }

    private BezierSpline GetSpline(CurveRenderer renderer, ChartSeries series, ChartContext3 context, int depthIndex)
    {
        // The spline is created on the first request for a series index, using the given
        // depthIndex and GapDepth. Later calls return the cached spline and ignore depthIndex.
        BezierSpline spline = ((BezierSpline)(this.splines.Get(series.GetIndex())));
        if (spline == null)
        {
            spline = new BezierSpline(renderer, series, context, depthIndex, this.GapDepth);
            this.splines.Add(series.GetIndex(), spline);
        }

        return spline;
    }

    private bool IsStacked
    {
        get
        {
            return this.chart.GetGrouping() == Grouping.PercentStacked
                    || this.chart.GetGrouping() == Grouping.Stacked;
        }
    }

    private bool IsClustered
    {
        get
        {
            // Clustered and Standard are separate groupings; Standard takes the non-clustered
            // paths in DrawSolidBar.
            return this.chart.GetGrouping() == Grouping.Clustered;
        }
    }

    private bool IsStandard
    {
        get
        {
            return this.chart.GetGrouping() == Grouping.Standard;
        }
    }

    private bool IsHorizontal
    {
        get
        {
            // Only the Bar direction is horizontal; any other direction draws vertical columns.
            return this.chart.GetBarDirection() == BarDirection.Bar;
        }
    }

    private Shape BarShape
    {
        get
        {
            // Read from the chart attributes on each access; the cast assumes the stored value is
            // a Shape.
            return ((Shape)(this.chart.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape)));
        }
    }

    private int GapDepth
    {
        get
        {
            // Read on each access, but it only affects splines when they are first created in
            // GetSpline.
            return ((int)(this.chart.GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth)));
        }
    }
}
