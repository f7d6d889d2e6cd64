/*
 * Draws bar and column series on a cartesian plane and then adds data labels and trendlines. The
 * grouping decides the layout: clustered and standard bars sit side by side in each category,
 * while stacked and percent-stacked bars are chained from per-category start points. Every point
 * becomes a rectangle built from a shared slot width and an offset inside its category. In 2D the
 * rectangle is filled as a path; in 3D it is projected to front and back faces and drawn as a box,
 * pyramid, cylinder or cone inside its own layer. m_minBarWidth must be set by the grouping method
 * before any bounds are computed, and one projector per series index is cached for reuse.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;

internal class BarChartRenderer : ChartRendererBase
{
    #region Fields

    /// <summary>
    /// The same context object passed to the constructor, cast to the bar model.
    /// </summary>
    BarChartModel m_bar;
    /// <summary>
    /// Width of one bar slot. DrawClusterOrStandardType or DrawPercentOrStackType sets it, and
    /// GetBarBounds reads it.
    /// </summary>
    float m_minBarWidth;
    /// <summary>
    /// Projected centers of each category's stack total. They are filled once on the first stacked
    /// 3D bar and reused for every later bar of this renderer.
    /// </summary>
    PointF[] m_chartCenters;
    /// <summary>
    /// Projectors keyed by series index, so each series keeps the depth it got on its first bar.
    /// </summary>
    ProjectionCache m_projectors = new ProjectionCache();
    /// <summary>
    /// Midpoint between the projected front and back of the plane origin. It is recomputed for
    /// every stacked 3D bar.
    /// </summary>
    PointF m_gridlineCenter = PointF.Empty;

    #endregion

    public BarChartRenderer(ChartContext context)
        : base(context)
    {
        m_bar = (BarChartModel)context;
    }

    protected override void DrawCore(ChartElement element, RenderContext3 context)
    {
        // Any grouping that is not stacked, including unknown values, takes the side-by-side path.
        switch (m_bar.BarGrouping)
        {
            case Grouping.Clustered:
            case Grouping.Standard:
            default:
                DrawClusterOrStandardType((CartesianPlaneRenderer)element, context);
                break;
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                DrawPercentOrStackType((CartesianPlaneRenderer)element, context);
                break;
        }
        // Labels and trendlines are drawn only after every bar has been drawn.
        DataLabels.Draw(element, context);
        TrendlineRenderer.DrawTrendlines((ChartContext)m_bar, element, context);
    }

    /// <summary>
    /// Example with width 10, 3 bars, no overlap and no reversal: indexes 0, 1 and 2 give offsets
    /// 0, 10 and 20. An overlap of 50 pulls each bar toward the middle index by half a width,
    /// giving 5, 10 and 15. Reversal mirrors the order, so index 0 gives 20, and it flips the sign
    /// of the overlap term.
    /// </summary>
    internal static float CalculateBarOffset(float barWidth,
        int barCount,
        int barIndex,
        int overlap,
        bool isReversed)
    {
        float offset = isReversed ? barWidth * barCount - barWidth * (barIndex + 1) : barWidth * barIndex;
        offset += (isReversed ? 1 : -1) * barWidth * (barIndex - (barCount - 1) / 2f) * (overlap / 100f);
        return offset;
    }

    private void DrawClusterOrStandardType(CartesianPlaneRenderer plane, RenderContext3 context)
    {
        // In 3D standard grouping the series go into depth rather than side by side, so one slot
        // fills the category width.
        int barCount = m_bar.Is3D && m_bar.BarGrouping == Grouping.Standard ? 1 : m_bar.Serieses.Count;
        m_minBarWidth = plane.ComputeStepSize(barCount, m_bar.GapWidth, m_bar.Overlap);
        PointF origin = plane.Origin;
        for (int i = 0; i < m_bar.Serieses.Count; i++)
        {
            DataPoint2 series = (DataPoint2)m_bar.Serieses[i];
            for (int j = 0; j < series.PointCount; j++)
            {
                DataPoint category = series.Categories.Get(j);
                DataPoint value = series.Values.Get(j);
                // A point missing its category or value collapses to the origin, which gives a
                // zero-size bar that is still drawn and registered.
                PointF endPoint = category == null || value == null
                    ? origin
                    : plane.GetPoint(category.Value, value.Value);
                if (m_bar.Is3D)
                {
                    DrawBar3D(m_bar.Serieses.Count, i, j, origin, endPoint, series, (AxisLabelPainter)plane, context);
                }
                else
                {
                    DrawBar(m_bar.Serieses.Count, i, j, origin, endPoint, series, context);
                }
            }
        }
    }

    private void DrawPercentOrStackType(CartesianPlaneRenderer plane, RenderContext3 context)
    {
        // In 2D all series share the slot width. With an Overlap of 100, CalculateBarOffset
        // returns barWidth*(barCount-1)/2 for every index, so the segments line up in one column.
        // For example, width 10 and 3 series give 10 for each index.
        int barCount = m_bar.Is3D ? 1 : m_bar.Serieses.Count;
        m_minBarWidth = plane.ComputeStepSize(barCount, m_bar.GapWidth, m_bar.Overlap);
        // The start points are indexed by point index j, so no series may have more points than
        // CategoryCount.
        PointF[] startPoints = GetStackStartPoints(m_bar, plane);
        for (int i = 0; i < m_bar.Serieses.Count; i++)
        {
            DataPoint2 series = (DataPoint2)m_bar.Serieses[i];
            for (int j = 0; j < series.PointCount; j++)
            {
                DataPoint category = series.Categories.Get(j);
                DataPoint value = series.Values.Get(j);
                // Points with a missing, empty or untyped category or value are skipped. Their start point
                // is not advanced, so the next series stacks on the last drawn value.
                if (category == null || value == null
                    || category.IsEmpty || value.IsEmpty || category.ValueType == 0 || value.ValueType == 0)
                    continue;
                PointF endPoint = plane.GetPoint(category.Value, value.Value);
                if (m_bar.Is3D)
                {
                    // Stacked 3D bars all use bar index 0, so every series shares one slot and
                    // depth 0.
                    DrawBar3D(barCount, 0, j, startPoints[j], endPoint, series, (AxisLabelPainter)plane, context);
                }
                else
                {
                    DrawBar(barCount, i, j, startPoints[j], endPoint, series, context);
                }
                // The next series' segment for this category begins where this one ended.
                startPoints[j] = endPoint;
            }
        }
    }

    private static PointF[] GetStackStartPoints(BarChartModel bar, CartesianPlaneRenderer plane)
    {
        PointF[] points = new PointF[bar.CategoryCount];
        // Every category starts from the same point. GetBarBounds uses only the value coordinate
        // of a start point, so its category coordinate has no effect.
        PointF start = plane.GetPoint(bar.CategoryAxis.Scaling.Minimum, 0f);
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = start;
        }
        return points;
    }

    private void DrawBar(int barCount, int barIndex, int pointIndex,
        PointF startPoint, PointF endPoint, DataPoint2 series, RenderContext3 context)
    {
        // The point's own format fills the path, the path is added to the canvas, and an element
        // is registered with the bounds and both end points.
        RectangleF bounds = GetBarBounds(barCount, barIndex, startPoint, endPoint);
        GraphicsPath3 path = GraphicsPath3.FromRectangle(bounds);
        ChartDrawing.FillShape(path, series.Formats.GetFormat(pointIndex), (ChartDataSeries)context.Chart.DataSeries, series.Index);
        context.Canvas.Add((PdfElement2)path);
        BarElement element = BarElement.Create(Owner, pointIndex, series, bounds, startPoint, endPoint);
        AddElement(element);
    }

    private void DrawBar3D(int barCount, int barIndex, int pointIndex,
        PointF startPoint, PointF endPoint, DataPoint2 series, AxisLabelPainter painter, RenderContext3 context)
    {
        // Outside clustered grouping, a 3D bar takes a single slot and its series index becomes
        // its depth position. Clustered bars stay side by side at depth 0.
        barCount = IsClustered ? barCount : 1;
        int depthIndex = IsClustered ? 0 : barIndex;
        barIndex = IsClustered ? barIndex : 0;
        BarProjector projector = GetProjector(painter, series, context, depthIndex);
        RectangleF bounds = GetBarBounds(barCount, barIndex, startPoint, endPoint);
        RectangleF front = projector.ProjectFront(bounds);
        RectangleF back = projector.ProjectBack(front);
        // A negative extent means the end lies before the start along the value direction. The
        // cone and pyramid shapes use this to pick their apex.
        bool isNegative = IsHorizontal ? bounds.Width < 0f : bounds.Height < 0f;

        // Each branch opens one layer, which CloseLayer ends after the shape is drawn.
        // Non-negative stacked bars are appended, and standard bars are inserted at index 0.
        // Otherwise, non-negative or clustered bars are inserted at pointIndex +
        // (pointIndex+1)*barIndex; for example, point 2 of bar 1 goes to 5.
        if (IsStacked && !isNegative)
        {
            context.AddLayer(new PdfAnnotation());
        }
        else if (IsStandard)
        {
            context.InsertLayer(0, new PdfAnnotation());
        }
        else if (!isNegative || IsClustered)
        {
            context.InsertLayer(pointIndex + (pointIndex + 1) * barIndex, new PdfAnnotation());
        }
        else
        {
            context.InsertLayer(0, new PdfAnnotation());
        }

        // These centers must exist before the shape is drawn, because ScaleQuads reads both of
        // them.
        if (IsStacked)
        {
            CalculateStackCenters((ChartElement)painter, projector);
            CalculateOriginCenter((ChartElement)painter, projector);
        }

        switch (BarShape)
        {
            case Shape.Cone:
            case Shape.ConeToMax:
                DrawCone(front, back, projector, pointIndex, isNegative);
                break;
            case Shape.Cylinder:
                DrawCylinder(front, back, projector, pointIndex);
                break;
            case Shape.Pyramid:
            case Shape.PyramidToMax:
                DrawPyramid(front, back, projector, pointIndex, isNegative);
                break;
            case Shape.Box:
            default:
                DrawBox(front, back, projector, pointIndex);
                break;
        }

        context.CloseLayer();
        BarElement element = BarElement.Create(Owner, pointIndex, series, front,
            projector.ProjectFront(startPoint), projector.ProjectFront(endPoint));
        AddElement(element);
    }

    private void DrawBox(RectangleF front, RectangleF back, BarProjector projector, int pointIndex)
    {
        // A box keeps full-size end faces, so it skips ScaleQuads.
        BarQuad bottom = GetBottomQuad(back, front);
        BarQuad top = GetTopQuad(back, front);
        DrawPrism(top, bottom, projector, pointIndex);
    }

    private void DrawPyramid(RectangleF front, RectangleF back, BarProjector projector, int pointIndex, bool isNegative)
    {
        BarQuad top = GetTopQuad(back, front);
        BarQuad bottom = GetBottomQuad(back, front);
        ScaleQuads(pointIndex, isNegative, top, bottom);
        DrawPrism(top, bottom, projector, pointIndex);
    }

    private void DrawCylinder(RectangleF front, RectangleF back, BarProjector projector, int pointIndex)
    {
        BarQuad top = GetTopQuad(back, front);
        BarQuad bottom = GetBottomQuad(back, front);
        DrawRound(top, bottom, projector, pointIndex);
    }

    private void DrawCone(RectangleF front, RectangleF back, BarProjector projector, int pointIndex, bool isNegative)
    {
        BarQuad top = GetTopQuad(back, front);
        BarQuad bottom = GetBottomQuad(back, front);
        ScaleQuads(pointIndex, isNegative, top, bottom);
        DrawRound(top, bottom, projector, pointIndex);
    }

    private void ScaleQuads(int pointIndex, bool isNegative, BarQuad top, BarQuad bottom)
    {
        // A stacked bar tapers toward its category's total center, measured from the origin. A
        // non-stacked bar uses its own far face, chosen by sign. In the non-stacked case
        // bottomScale comes out 0 and topScale 1.
        PointF apex = IsStacked
            ? m_chartCenters[pointIndex]
            : (isNegative ? bottom.Center : top.Center);
        PointF baseCenter = IsStacked
            ? m_gridlineCenter
            : (isNegative ? top.Center : bottom.Center);
        PointF bottomCenter = bottom.Center;
        // The scale is the fraction of the distance from base to apex at each face. Example: base
        // 0, apex 100, face at 40 gives 0.4. A bar whose apex equals its base is left unscaled.
        float span = IsHorizontal ? apex.X - baseCenter.X : apex.Y - baseCenter.Y;
        if (span == 0f)
            return;
        float bottomScale = IsHorizontal
            ? (bottomCenter.X - baseCenter.X) / (apex.X - baseCenter.X)
            : (bottomCenter.Y - baseCenter.Y) / (apex.Y - baseCenter.Y);
        PointF topCenter = top.Center;
        float topScale = IsHorizontal
            ? (topCenter.X - baseCenter.X) / (apex.X - baseCenter.X)
            : (topCenter.Y - baseCenter.Y) / (apex.Y - baseCenter.Y);
        bottom.Scale(bottomScale);
        top.Scale(topScale);
    }

    /// <summary>
    /// The corners run back, front, front, back. For columns they lie along the top edges, and for
    /// horizontal bars along the right edges. DrawPrism relies on this order.
    /// </summary>
    private BarQuad GetTopQuad(RectangleF back, RectangleF front)
    {
        if (!IsHorizontal)
        {
            return new BarQuad(new PointF(back.Left, back.Top), new PointF(front.Left, front.Top),
                new PointF(front.Right, front.Top), new PointF(back.Right, back.Top));
        }
        return new BarQuad(new PointF(front.Right, front.Top), new PointF(front.Right, front.Bottom),
            new PointF(back.Right, back.Bottom), new PointF(back.Right, back.Top));
    }

    /// <summary>
    /// The corners use the same order as GetTopQuad, taken from the bottom edges for columns or the
    /// left edges for horizontal bars.
    /// </summary>
    private BarQuad GetBottomQuad(RectangleF back, RectangleF front)
    {
        if (!IsHorizontal)
        {
            return new BarQuad(new PointF(back.Left, back.Bottom), new PointF(front.Left, front.Bottom),
                new PointF(front.Right, front.Bottom), new PointF(back.Right, back.Bottom));
        }
        return new BarQuad(new PointF(front.Left, front.Top), new PointF(front.Left, front.Bottom),
            new PointF(back.Left, back.Bottom), new PointF(back.Left, back.Top));
    }

    private void DrawPrism(BarQuad top, BarQuad bottom, BarProjector projector, int pointIndex)
    {
        PointF[] sideFace = IsHorizontal
            ? new PointF[] { top.Point4, top.Point1, bottom.Point1, bottom.Point4 }
            : new PointF[] { top.Point2, top.Point1, bottom.Point1, bottom.Point2 };
        PointF[] otherSideFace = IsHorizontal
            ? new PointF[] { top.Point3, top.Point2, bottom.Point2, bottom.Point3 }
            : new PointF[] { top.Point3, top.Point4, bottom.Point4, bottom.Point3 };
        PointF[] frontFace = IsHorizontal
            ? new PointF[] { top.Point2, top.Point1, bottom.Point1, bottom.Point2 }
            : new PointF[] { top.Point3, top.Point2, bottom.Point2, bottom.Point3 };

        // Point1 is a back corner and Point2 or Point4 a front corner. Comparing them shows which
        // end cap the projection turns toward the viewer.
        bool isTopVisible = IsHorizontal
            ? top.Point1.X < top.Point4.X || bottom.Point1.X < bottom.Point4.X
            : top.Point1.Y < top.Point2.Y || bottom.Point1.Y < bottom.Point2.Y;
        // Faces are filled cap first, then a side, and the front face last.
        projector.FillFace(isTopVisible ? top.Points : bottom.Points, true, pointIndex, 50f);

        bool isSideVisible = IsHorizontal
            ? top.Point1.Y > top.Point4.Y || bottom.Point1.Y > bottom.Point4.Y
            : top.Point1.X < top.Point2.X || bottom.Point1.X < bottom.Point2.X;
        projector.FillFace(isSideVisible ? sideFace : otherSideFace, false, pointIndex, 25f);
        projector.FillFace(frontFace, false, pointIndex, 100f);
    }

    private void DrawRound(BarQuad top, BarQuad bottom, BarProjector projector, int pointIndex)
    {
        RectangleF topBounds = top.Bounds;
        RectangleF bottomBounds = bottom.Bounds;
        // The body is filled before the visible end ellipse, so the ellipse is drawn after it.
        projector.FillCylinder(topBounds, bottomBounds, pointIndex, IsHorizontal);
        bool isTopVisible = IsHorizontal
            ? top.Point1.X < top.Point4.X || bottom.Point1.X < bottom.Point4.X
            : top.Point1.Y < top.Point2.Y || bottom.Point1.Y < bottom.Point2.Y;
        projector.FillEllipse(isTopVisible ? topBounds : bottomBounds, pointIndex);
    }

    /// <summary>
    /// Column example: width 10, 3 bars and end X 100 give left = 100 - 15 = 85, and bar 1 with
    /// offset 10 starts at x = 95. Height is start Y minus end Y. For horizontal bars the offset is
    /// subtracted from Y, so a higher index moves toward smaller Y.
    /// </summary>
    private RectangleF GetBarBounds(int barCount, int barIndex, PointF startPoint, PointF endPoint)
    {
        float offset = CalculateBarOffset(m_minBarWidth, barCount, barIndex, m_bar.Overlap, m_bar.CategoryAxis.IsReversed);
        float left = IsHorizontal ? startPoint.X : endPoint.X - m_minBarWidth * barCount / 2f;
        float top = IsHorizontal ? endPoint.Y + m_minBarWidth * barCount / 2f - m_minBarWidth : startPoint.Y;
        float x = IsHorizontal ? left : left + offset;
        float y = IsHorizontal ? top - offset : endPoint.Y;
        float width = IsHorizontal ? endPoint.X - startPoint.X : m_minBarWidth;
        float height = IsHorizontal ? m_minBarWidth : startPoint.Y - endPoint.Y;
        return new RectangleF(x, y, width, height);
    }

    private void CalculateStackCenters(ChartElement element, BarProjector projector)
    {
        if (m_chartCenters != null)
            return;
        // Categories are read from the first series. Percent-stacked charts place each total at 1,
        // while stacked charts use the real category total.
        float[] totals = ChartDrawing.GetCategoryTotals((ChartContext)m_bar);
        m_chartCenters = new PointF[totals.Length];
        DataPoint2 series = (DataPoint2)m_bar.Serieses[0];
        for (int i = 0; i < totals.Length; i++)
        {
            DataPoint category = series.Categories.Get(i);
            float value = m_bar.BarGrouping == Grouping.PercentStacked ? 1f : totals[i];
            PointF point = element.GetPoint(category.Value, value);
            PointF front = projector.ProjectFront(point);
            PointF back = projector.ProjectBack(front);
            m_chartCenters[i] = new PointF((front.X + back.X) / 2f, (front.Y + back.Y) / 2f);
        }
    }

    private void CalculateOriginCenter(ChartElement element, BarProjector projector)
    {
        PointF origin = element.Origin;
        PointF front = projector.ProjectFront(origin);
        PointF back = projector.ProjectBack(front);
        m_gridlineCenter = new PointF((front.X + back.X) / 2f, (front.Y + back.Y) / 2f);
    }

    private BarProjector GetProjector(AxisLabelPainter painter, DataPoint2 series, RenderContext3 context, int depthIndex)
    {
        // The painter, context and depth index count only on the first call for a series index.
        // Later calls return the cached projector unchanged.
        BarProjector projector = (BarProjector)m_projectors.Get(series.Index);
        if (projector == null)
        {
            projector = new BarProjector(painter, series, context, depthIndex, GapDepth);
            m_projectors.Add(series.Index, projector);
        }
        return projector;
    }

    private bool IsStacked
    {
        get
        {
            return m_bar.BarGrouping == Grouping.PercentStacked
                || m_bar.BarGrouping == Grouping.Stacked;
        }
    }

    private bool IsClustered
    {
        get { return m_bar.BarGrouping == Grouping.Clustered; }
    }

    private bool IsStandard
    {
        get { return m_bar.BarGrouping == Grouping.Standard; }
    }

    private bool IsHorizontal
    {
        // BarDirection.Bar selects horizontal bars; any other direction draws vertical columns.
        get { return m_bar.BarDirection == BarDirection.Bar; }
    }

    private Shape BarShape
    {
        // The shape and gap depth are read from the chart attributes on each access and cast to
        // their types.
        get { return (Shape)m_bar.Attributes.GetValue(DmlChartAttrs.Shape); }
    }

    private int GapDepth
    {
        get { return (int)m_bar.Attributes.GetValue(DmlChartAttrs.GapDepth); }
    }
}
