/*
 * Draws a line chart group. For each series it takes the plane's points and strokes the curve as
 * straight segments or as cubic Bézier segments, then optionally adds markers and data labels, and
 * finally draws fill, lines and high-low lines. For smooth curves, the first control points come
 * from a tridiagonal system and the second control points are derived from them. CombinePoints
 * then interleaves them with the data points as P0, C1, C2, P1 and so on. The static Write methods
 * build legend entries: one per series, or one per label when the first series' axes are varied.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;

internal partial class BezierPathWriter : ChartPlotter
{
    /// <summary>
    /// Same object handed to the base constructor, kept under its line type so smooth, marker, fill
    /// and high-low queries are available; the cast throws for any other group kind.
    /// </summary>
    private readonly LineChartGroup group;

    public BezierPathWriter(ChartGroup chartGroup)
        : base(chartGroup)
    {
        group = (LineChartGroup)chartGroup;
    }

    /// <summary>
    /// Plots the primary group before the series, and adds the fill, line and high-low layers after
    /// every series; the plane must be a CartesianPlane or the cast below throws.
    /// </summary>
    internal override void Plot(IChartPlane plane, ChartContext2 context)
    {
        PrimaryGroup().Plot(plane, context);
        foreach (ChartModel series in group.Series())
        {
            PointF[] points = plane.PointsFor(series);
            WriteSeries(series, points, context);
        }
        CartesianPlane cartesian = (CartesianPlane)plane;
        if (group.HasFill())
        {
            DrawFilled(cartesian, context);
        }
        if (group.HasLines())
        {
            DrawLinear(cartesian, context);
        }
        if (group.HighLowLines().IsVisible())
        {
            DrawHighLowLines(cartesian, context);
        }
    }

    protected override void PlotValues(LegendLayout legend, ChartContext2 context)
    {
        WriteSegments(group, group.HasMarkers(), legend, context);
    }

    protected override void PlotSeries(LegendLayout legend, ChartContext2 context)
    {
        WriteAllSegments(group, group.HasMarkers(), legend, context);
    }

    /// <summary>
    /// With the first series' axes not varied, this falls back to one entry per series. Otherwise
    /// it adds one entry per label, styled by the first series' axis entry at the same index. It
    /// needs at least one series.
    /// </summary>
    internal static void WriteSegments(ChartGroup chartGroup, bool showMarkers, LegendLayout legend, ChartContext2 context)
    {
        ChartModel series = (ChartModel)chartGroup.Series()[0];
        if (!series.Axes().IsVaried())
        {
            WriteAllSegments(chartGroup, showMarkers, legend, context);
            return;
        }
        string[] labels = ChartPlotter.BuildLabels(chartGroup, series);
        for (int i = 0; i < labels.Length; i++)
        {
            DocumentNode shape = ShapeFactory.CreateLineShape(true, showMarkers, series.Index(), series.Axes().Get(i), legend.LeftPoint, legend.CenterPoint, legend.RightPoint, context);
            legend.AddEntries(shape, labels[i]);
        }
    }

    internal static void WriteAllSegments(ChartGroup chartGroup, bool showMarkers, LegendLayout legend, ChartContext2 context)
    {
        foreach (ChartModel series in chartGroup.Series())
        {
            DocumentNode shape = ShapeFactory.CreateLineShape(true, showMarkers, series.Index(), series.Options(), legend.LeftPoint, legend.CenterPoint, legend.RightPoint, context);
            legend.AddEntries(shape, series.Label());
        }
    }

    /// <summary>
    /// For each point index of the first series, this joins that point to the last series' point at
    /// the same index. An index is skipped if any of its four values is null, and nothing is drawn
    /// with fewer than two series.
    /// </summary>
    private void DrawHighLowLines(CartesianPlane plane, ChartContext2 context)
    {
        if (group.Series().Count <= 1)
        {
            return;
        }
        ChartModel first = (ChartModel)group.Series()[0];
        ChartModel last = (ChartModel)group.Series()[group.Series().Count - 1];
        float width = plane.GetLineWidth(1, group.HighLowLines().Format());
        for (int i = 0; i < first.PointCount(); i++)
        {
            ChartValue firstX = first.PrimarySeries().Get(i);
            ChartValue firstY = first.SecondarySeries().Get(i);
            ChartValue lastX = last.PrimarySeries().Get(i);
            ChartValue lastY = last.SecondarySeries().Get(i);
            if (firstX == null || firstY == null || lastX == null || lastY == null)
            {
                continue;
            }
            PointF start = plane.PointAt(firstX.Value(), firstY.Value());
            PointF end = plane.PointAt(lastX.Value(), lastY.Value());
            LineDrawer.DrawLine(start, end, width, group.HighLowLines(), context);
        }
    }

    /// <summary>
    /// Smoothing applies when the group is smooth or the series is enabled; here the curve is
    /// always built as separate segments, never as one path.
    /// </summary>
    private void WriteSeries(ChartModel series, PointF[] points, ChartContext2 context)
    {
        bool smooth;
        if (group.IsSmooth())
        {
            smooth = true;
        }
        else
        {
            smooth = series.IsEnabled();
        }
        StrokeCurve(points, context, series, false, smooth);
        if (group.HasMarkers())
        {
            EmitPoints(points, context, series);
        }
        DataLabelLayout[] labels = DataLabelLayout.CreateAll(series, group, context, points);
        AddElements(labels);
    }

    internal static void StrokeCurve(PointF[] points, ChartContext2 context, ChartModel series, bool singlePath, bool smooth)
    {
        DocumentNode node = BuildCurve(points, context, series, singlePath, smooth);
        context.CurrentState().Add3(node);
    }

    private static DocumentNode BuildCurve(PointF[] points, ChartContext2 context, ChartModel series, bool singlePath, bool smooth)
    {
        if (!singlePath)
        {
            return BuildSegmentedCurve(points, context, series, smooth);
        }
        return BuildSinglePathCurve(points, context, series, smooth);
    }

    private static DocumentNode BuildSegmentedCurve(PointF[] points, ChartContext2 context, ChartModel series, bool smooth)
    {
        DocumentNode node = new DocumentNode();
        if (smooth || series.IsEnabled())
        {
            AddBezierSegments(series, points, node, context);
        }
        else
        {
            AddLineSegments(series, points, node, context);
        }
        return node;
    }

    /// <summary>
    /// Iteration 0 runs from points[0] to itself, so there is one segment per point and segment i,
    /// ending at point i, uses axis entry i's format; an empty array throws at points[0].
    /// </summary>
    private static void AddLineSegments(ChartModel series, PointF[] points, DocumentNode node, ChartContext2 context)
    {
        PointF previous = points[0];
        for (int i = 0; i < points.Length; i++)
        {
            PathShape segment = PathShape.FromLine(previous, points[i]);
            node.Add3(segment);
            ChartDrawingHelper.AppendElements(segment, series.Axes().Get(i).Format(), (ThemedShapeBase)context.StyleResolver().SegmentTheme(), series.Index());
            previous = points[i];
        }
    }

    /// <summary>
    /// Each cubic segment takes four consecutive combined points and shares its end point with the
    /// next one's start, hence the step of 3. With 3 data points, the 7 combined points give
    /// segments at 0 and 3. pointIndex is incremented before use, so segment k takes the format of
    /// entry k+1, the point where it ends.
    /// </summary>
    private static void AddBezierSegments(ChartModel series, PointF[] points, DocumentNode node, ChartContext2 context)
    {
        PointF[] bezierPoints = GetBezierPoints(points);
        int pointIndex = 0;
        for (int i = 0; i < bezierPoints.Length - 3; i += 3)
        {
            PathShape segment = new PathShape();
            node.Add3(segment);
            pointIndex++;
            PointF[] part = new PointF[] { bezierPoints[i], bezierPoints[i + 1], bezierPoints[i + 2], bezierPoints[i + 3] };
            segment.Add3(PathFigure2.CreatePolylinePath(part));
            ChartDrawingHelper.AppendElements(segment, series.Axes().Get(pointIndex).Format(), (ThemedShapeBase)context.StyleResolver().SegmentTheme(), series.Index());
        }
    }

    /// <summary>
    /// One path for the whole series, styled by the series-wide options instead of per point.
    /// </summary>
    private static DocumentNode BuildSinglePathCurve(PointF[] points, ChartContext2 context, ChartModel series, bool smooth)
    {
        DocumentNode node = new DocumentNode();
        PathShape shape = new PathShape();
        PathFigure2 figure;
        if (smooth || series.IsEnabled())
        {
            figure = PathFigure2.CreatePolylinePath(GetBezierPoints(points));
        }
        else
        {
            figure = PathFigure2.CreateCurvePath(points, false);
        }
        shape.Add3(figure);
        ChartDrawingHelper.AppendElements(shape, series.Options().Format(), (ThemedShapeBase)context.StyleResolver().PathTheme(), series.Index());
        node.Add3(shape);
        return node;
    }

    internal static void EmitPoints(PointF[] points, ChartContext2 context, ChartModel series)
    {
        for (int i = 0; i < points.Length; i++)
        {
            MarkerRenderer.DrawMarkers(points[i], series.Axes().Get(i).Marker(), series.Index(), context);
        }
    }

    /// <summary>
    /// Null or fewer than two points are rejected, since a curve needs at least one segment.
    /// </summary>
    private static PointF[] GetBezierPoints(PointF[] points)
    {
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 2));
        }
        if (points.Length < 2)
        {
            throw new ArgumentException(PdfNamedAction.DecryptString(",!䖠 ਍ↅ⸷⼩㈫㌭㜯㠱⸳張◷❹㔻㨽渿爁猃猅漇㠉㔋桍㰏攑<が㠕桗㴙格鄛㈝わは", 2), PdfNamedAction.DecryptString("", 2));
        }
        PointF[] firstControlPoints = GetFirstControlPoints(points);
        PointF[] secondControlPoints = GetSecondControlPoints(points, firstControlPoints);
        return CombinePoints(points, firstControlPoints, secondControlPoints);
    }

    /// <summary>
    /// Returns one first control point per segment, which is points.Length - 1 of them. A single
    /// segment uses (2·P0 + P1)/3; otherwise X and Y are solved separately from the same right-hand
    /// side. For (0,0), (1,1), (2,0) the result is (1/3, 0.5) and (4/3, 1).
    /// </summary>
    private static PointF[] GetFirstControlPoints(PointF[] points)
    {
        int length = points.Length - 1;
        PointF[] result = new PointF[length];
        if (length == 1)
        {
            result[0] = new PointF((2f * points[0].X + points[1].X) / 3f, (2f * points[0].Y + points[1].Y) / 3f);
            return result;
        }
        PointF[] rightHandSide = GetRightHandSide(points);
        float[] xValues = new float[rightHandSide.Length];
        float[] yValues = new float[rightHandSide.Length];
        for (int i = 0; i < rightHandSide.Length; i++)
        {
            xValues[i] = rightHandSide[i].X;
            yValues[i] = rightHandSide[i].Y;
        }
        float[] x = SolveTridiagonal(xValues);
        float[] y = SolveTridiagonal(yValues);
        for (int i = 0; i < length; i++)
        {
            result[i] = new PointF(x[i], y[i]);
        }
        return result;
    }

    /// <summary>
    /// Lays out 3n+1 points for n segments, with data point i at index 3i followed by its two
    /// control points. The last data point gets no controls because 3n+1 equals the length.
    /// </summary>
    private static PointF[] CombinePoints(PointF[] points, PointF[] firstControlPoints, PointF[] secondControlPoints)
    {
        PointF[] result = new PointF[points.Length * 3 - 2];
        for (int i = 0; i < points.Length; i++)
        {
            int index = i * 3;
            result[index] = points[i];
            if (index + 1 < result.Length)
            {
                result[index + 1] = firstControlPoints[i];
                result[index + 2] = secondControlPoints[i];
            }
        }
        return result;
    }

    /// <summary>
    /// First row is P0 + 2·P1, middle rows are 4·Pi + 2·Pi+1, and the last row is (8·P(n-1) +
    /// Pn)/2. With two segments the loop is skipped and only the end rows are set.
    /// </summary>
    private static PointF[] GetRightHandSide(PointF[] points)
    {
        int length = points.Length - 1;
        PointF[] result = new PointF[length];
        for (int i = 1; i < length - 1; i++)
        {
            result[i] = new PointF(4f * points[i].X + 2f * points[i + 1].X, 4f * points[i].Y + 2f * points[i + 1].Y);
        }
        result[0] = new PointF(points[0].X + 2f * points[1].X, points[0].Y + 2f * points[1].Y);
        result[length - 1] = new PointF((8f * points[length - 1].X + points[length].X) / 2f, (8f * points[length - 1].Y + points[length].Y) / 2f);
        return result;
    }

    /// <summary>
    /// Forward elimination then back substitution for a tridiagonal system with off-diagonals 1 and
    /// a diagonal of 2 in the first row, 4 in middle rows and 3.5 in the last; temp holds each
    /// row's elimination factor. Right-hand side [2, 5] gives [1, 4/3] forward and [1/3, 4/3] after
    /// back substitution.
    /// </summary>
    private static float[] SolveTridiagonal(float[] values)
    {
        int length = values.Length;
        float[] solution = new float[length];
        float[] temp = new float[length];
        float divisor = 2f;
        solution[0] = values[0] / divisor;
        for (int i = 1; i < length; i++)
        {
            temp[i] = 1f / divisor;
            // 3.5 matches the halved last row of the right-hand side.
            divisor = (i < length - 1 ? 4f : 3.5f) - temp[i];
            solution[i] = (values[i] - solution[i - 1]) / divisor;
        }
        for (int i = 1; i < length; i++)
        {
            solution[length - i - 1] -= temp[length - i] * solution[length - i];
        }
        return solution;
    }
}
