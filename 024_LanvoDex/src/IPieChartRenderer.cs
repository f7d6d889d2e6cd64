/*
 * Lays out and draws a pie-of-pie or bar-of-pie chart, plus a default-colour series and an
 * index-keyed store of axis-line formats. Render splits the series into main-pie points and
 * secondary points, sizes the two areas side by side, and draws the main pie rotated so that one
 * combined slice faces the second chart. It then draws the secondary points as a smaller pie or a
 * stacked bar, and joins the two with a pair of series lines. The start angle and both rectangles
 * computed in Render feed every later drawing step, so that order must hold.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class OfPieChartLayout : ChartLayoutBase
{
    private OfPieChartGroup chartGroup;

    public OfPieChartLayout(ChartContext context) : base(context)
    {
        // The context object must itself be an OfPieChartGroup; the cast through object throws
        // InvalidCastException at runtime otherwise.
        chartGroup = (OfPieChartGroup)(object)context;
    }

    protected override void Render(Canvas3 canvas, RenderContext context)
    {
        DataPoint[] points, primaryPoints, secondaryPoints;
        PieChartRenderer renderer;
        RectangleF mainRect, secondRect;
        PieLabelLayout labels;
        double startAngle;

        points = GetChart().GetSeries().GetDataPoints();
        SplitPoints(points, out primaryPoints, out secondaryPoints);
        // As with the constructor, the canvas must really be a PieChartRenderer or this cast
        // throws.
        renderer = (PieChartRenderer)(object)canvas;
        ComputeRects(renderer, out mainRect, out secondRect);
        // One label layout is shared by both pie draws, so labels from the main and second pie are
        // placed together.
        labels = new PieLabelLayout(GetChart(), context);
        startAngle = ComputeStartAngle(primaryPoints, mainRect);
        DrawPie(primaryPoints, mainRect, startAngle, renderer, labels);
        if (IsPieOfPie)
        {
            DrawPie(secondaryPoints, secondRect, startAngle, renderer, labels);
        }
        else
        {
            DrawBar(secondaryPoints, secondRect, context);
        }
        DrawSeriesLines(startAngle, mainRect, secondRect, context);
    }

    private void DrawSeriesLines(double startAngle, RectangleF mainRect, RectangleF secondRect, RenderContext context)
    {
        PointF start1, start2, end1, end2;

        // startAngle is half the combined slice's sweep, so under 90 means that slice spans less
        // than 180 degrees and its two edge points can anchor the lines.
        if (startAngle < 90)
        {
            // The arc runs from -startAngle over 2*startAngle, i.e. exactly the combined slice, so
            // its end points are that slice's outer corners.
            ArcSegment arc = new ArcSegment(mainRect, -startAngle, 2 * startAngle);
            start1 = arc.GetStartPoint();
            start2 = arc.GetEndPoint();
            if (IsPieOfPie)
            {
                ComputeTangentPoints(secondRect, start1, start2, out end1, out end2);
            }
            else
            {
                end1 = new PointF(secondRect.Left, secondRect.Top);
                end2 = new PointF(secondRect.Left, secondRect.Bottom);
            }
        }
        else if (IsPieOfPie)
        {
            // When the combined slice is half the pie or more, lines instead run from the top and
            // bottom centre of the smaller circle to tangent points on the larger one.
            RectangleF smaller = mainRect.Height > secondRect.Height ? secondRect : mainRect;
            RectangleF larger = mainRect.Height > secondRect.Height ? mainRect : secondRect;
            start1 = new PointF((smaller.Left + smaller.Right) / 2f, smaller.Top);
            start2 = new PointF((smaller.Left + smaller.Right) / 2f, smaller.Bottom);
            ComputeTangentPoints(larger, start1, start2, out end1, out end2);
        }
        else
        {
            start1 = new PointF(secondRect.Left, secondRect.Top);
            start2 = new PointF(secondRect.Left, secondRect.Bottom);
            // A taller main pie gets tangent points; otherwise the lines meet the main pie's top
            // and bottom centre.
            if (mainRect.Height > secondRect.Height)
            {
                ComputeTangentPoints(mainRect, start1, start2, out end1, out end2);
            }
            else
            {
                end1 = new PointF((mainRect.Left + mainRect.Right) / 2f, mainRect.Top);
                end2 = new PointF((mainRect.Left + mainRect.Right) / 2f, mainRect.Bottom);
            }
        }
        DrawLine(start1, end1, context);
        DrawLine(start2, end2, context);
    }

    private static void ComputeTangentPoints(RectangleF circleRect, PointF point1, PointF point2, out PointF tangent1, out PointF tangent2)
    {
        PointF center;
        double distance, tangentLength, radius;
        PointF[] intersections1, intersections2;
        // A tangent from a point meets the radius at a right angle, so its length is sqrt(d^2 -
        // r^2); e.g. d = 5, r = 3 gives 4. Intersecting a circle of that length around each point
        // with the target circle yields the tangent points.
        center = new PointF((circleRect.Left + circleRect.Right) / 2f, (circleRect.Top + circleRect.Bottom) / 2f);
        distance = Math.Sqrt(Math.Pow(point1.X - center.X, 2) + Math.Pow(point1.Y - center.Y, 2));
        tangentLength = Math.Sqrt(Math.Pow(distance, 2) - Math.Pow(circleRect.Width / 2f, 2));
        radius = circleRect.Width / 2f;
        intersections1 = IntersectCircles(point1, tangentLength, center, radius);
        intersections2 = IntersectCircles(point2, tangentLength, center, radius);
        // Of each pair of intersections, the first line takes the upper one (smaller Y) and the
        // second the lower, so the two lines frame the circle.
        tangent1 = intersections1[0].Y < intersections1[1].Y ? intersections1[0] : intersections1[1];
        tangent2 = intersections2[0].Y > intersections2[1].Y ? intersections2[0] : intersections2[1];
    }

    private void DrawLine(PointF start, PointF end, RenderContext context)
    {
        TextElement line = TextElement.CreateLine(start, end);
        // Lines take the chart group's series-line format rather than any point format.
        FormatHelper.UpdateSeriesValues(line, chartGroup.GetSeriesLines(), null, (SeriesBase)context.GetState().GetLineSeries(), 0);
        context.GetElements().Add(line);
    }

    private void ComputeRects(PieChartRenderer renderer, out RectangleF mainRect, out RectangleF secondRect)
    {
        float radius, secondRadius, gap, totalWidth, scale, secondHalfWidth;
        PointF center;
        PointF mainCenter, secondCenter;

        radius = GetPieRadius(renderer.GetSize());
        // Second-pie size and gap width are percentages of the main radius; for a bar the second
        // radius is halved.
        secondRadius = radius * (chartGroup.GetSecondPieSize() / 100f);
        gap = radius * (chartGroup.GetGapWidth() / 100f);
        if (!IsPieOfPie)
        {
            secondRadius /= 2f;
        }
        // Example: radius 100, second 75, gap 100 gives totalWidth 450; bounds width 360 gives
        // scale 0.8, so radius 80, second 60, total 360. The scale only ever shrinks, never
        // enlarges.
        totalWidth = radius * 2f + secondRadius * 2f + gap;
        scale = renderer.GetBounds().Width / totalWidth;
        if (!IsPieOfPie)
        {
            // For a bar the height is also limited, using four times the halved second radius as
            // the needed height.
            scale = Math.Min(scale, renderer.GetBounds().Height / (secondRadius * 4f));
        }
        if (scale < 1f)
        {
            radius *= scale;
            secondRadius *= scale;
            totalWidth *= scale;
        }
        center = renderer.GetCenter();
        secondHalfWidth = IsPieOfPie ? secondRadius : secondRadius * 2f;
        // The whole group is centred horizontally; the main pie sits at its left end and the
        // second chart at its right end, both on the renderer's vertical centre.
        mainCenter = new PointF(renderer.GetBounds().Left + (renderer.GetBounds().Width - totalWidth) / 2f + radius, center.Y);
        secondCenter = new PointF(renderer.GetBounds().Left + (renderer.GetBounds().Width + totalWidth) / 2f - secondHalfWidth, center.Y);
        mainRect = ChartLayoutBase.RectFromCenter(mainCenter, radius, radius);
        secondRect = ChartLayoutBase.RectFromCenter(secondCenter, secondHalfWidth, secondRadius);
    }

    private void SplitPoints(DataPoint[] points, out DataPoint[] primaryPoints, out DataPoint[] secondaryPoints)
    {
        float total;
        int secondaryCount;
        int primaryIndex, secondaryIndex;

        total = Sum(points);
        secondaryCount = 0;
        for (int i = 0; i < points.Length; i++)
        {
            if (IsSecondary(points, i, total))
            {
                secondaryCount++;
            }
        }
        // With secondaries, the main pie gets one extra slot for a combined point holding their
        // sum; without any, the second chart gets a single zero-valued point so it is never empty.
        if (secondaryCount != 0)
        {
            primaryPoints = new DataPoint[points.Length - secondaryCount + 1];
            secondaryPoints = new DataPoint[secondaryCount];
        }
        else
        {
            primaryPoints = new DataPoint[points.Length];
            secondaryPoints = new DataPoint[1];
        }
        primaryIndex = 0;
        secondaryIndex = 0;
        for (int i = 0; i < points.Length; i++)
        {
            if (IsSecondary(points, i, total))
            {
                secondaryPoints[secondaryIndex] = points[i];
                secondaryIndex++;
            }
            else
            {
                primaryPoints[primaryIndex] = points[i];
                primaryIndex++;
            }
        }
        if (secondaryCount != 0)
        {
            // The combined point takes index points.Length, one past every real point index.
            primaryPoints[primaryPoints.Length - 1] = new ChartNumericValue(points.Length, (double)Sum(secondaryPoints), null);
        }
        else
        {
            secondaryPoints[0] = new ChartNumericValue(points.Length, 0d, null);
        }
    }

    private bool IsSecondary(DataPoint[] points, int index, float total)
    {
        SplitType splitType = chartGroup.GetSplitType();
        switch (splitType)
        {
            case SplitType.Custom:
                return StringUtil.ContainsIndex(chartGroup.GetCustomSplit(), points[index].GetIndex());
            case SplitType.Percentage:
                // Percentage compares each value's share of the total with the split position,
                // e.g. 5 of 200 is 2.5 and falls below a position of 3.
                return points[index].GetValue() / total * 100f < chartGroup.GetSplitPosition();
            case SplitType.Value:
                return points[index].GetValue() < chartGroup.GetSplitPosition();
        }
        // Any other split type takes the last N points, N being the split position truncated to an
        // int. A NaN position is set to 2 on the group, so with 5 points indexes 3 and 4 go to the
        // second chart.
        if (double.IsNaN(chartGroup.GetSplitPosition()))
        {
            chartGroup.SetSplitPosition(2.0);
        }
        return index >= points.Length - (int)chartGroup.GetSplitPosition();
    }

    private void DrawPie(DataPoint[] points, RectangleF rect, double startAngle, PieChartRenderer renderer, PieLabelLayout labels)
    {
        double angle;
        double[] sweepAngles;
        float halfWidth, total;
        int pointIndex;
        Record format;
        RectangleF sliceRect;
        ChartShape slice;

        halfWidth = rect.Width / 2f;
        total = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            total += points[i].GetValue();
        }
        angle = startAngle;
        // Each slice's transform applies its point's explosion, and the shape and label use the
        // moved rectangle.
        sweepAngles = ChartLayoutBase.ComputeSliceAngles(angle, points, total, rect);
        for (int i = 0; i < sweepAngles.Length; i++)
        {
            pointIndex = points[i].GetIndex();
            format = GetChart().GetPointFormats().GetFormat(pointIndex);
            TransformMatrix transform = ChartLayoutBase.CreateSliceTransform(angle, sweepAngles[i], halfWidth, halfWidth, format.GetExplosion(), renderer);
            sliceRect = transform.Transform(rect);
            // Zero-sweep slices still get a shape but no label.
            if (!MathHelper2.IsZero(sweepAngles[i]))
            {
                labels.AddLabel(angle, sweepAngles[i], sliceRect, RectangleF.Empty, pointIndex);
            }
            slice = ChartShape.CreateSlice(GetSeriesData(), pointIndex, GetChart(), sliceRect, rect, angle, sweepAngles[i]);
            base.AddShape(slice);
            // Slices follow one another from the start angle, so point order sets slice order.
            angle += sweepAngles[i];
        }
    }

    private void DrawBar(DataPoint[] points, RectangleF rect, RenderContext context)
    {
        float[] heights;
        float total, scale, top;
        int pointIndex;
        Record format;

        total = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            total += points[i].GetValue();
        }
        heights = new float[points.Length];
        // Segments are stacked from the top, each height proportional to its value; e.g. rect
        // height 200 with values 1 and 3 gives 50 then 150.
        scale = rect.Height / total;
        for (int i = 0; i < points.Length; i++)
        {
            heights[i] = points[i].GetValue() * scale;
        }
        top = rect.Top;
        for (int i = 0; i < heights.Length; i++)
        {
            pointIndex = points[i].GetIndex();
            format = GetChart().GetPointFormats().GetFormat(pointIndex);
            RectangleF segmentRect = RectangleF.FromLTRB(rect.Left, top, rect.Right, top + heights[i]);
            TextElement segment = TextElement.CreateRectangle(segmentRect);
            FormatHelper.UpdateSeries(segment, format, (SeriesBase)context.GetState().GetSeries(), pointIndex);
            context.GetElements().Add(segment);
            top += heights[i];
        }
    }

    private static float Sum(DataPoint[] points)
    {
        float total = 0f;
        foreach (DataPoint point in points)
        {
            total += point.GetValue();
        }
        return total;
    }

    private static double ComputeStartAngle(DataPoint[] points, RectangleF rect)
    {
        float total;
        double[] sweepAngles;
        total = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            total += points[i].GetValue();
        }
        // Sweeps are taken from 0 and half the last one is returned; if the sweeps add up to a
        // full turn, drawing from this angle centres the last, combined slice on angle 0.
        sweepAngles = ChartLayoutBase.ComputeSliceAngles(0d, points, total, rect);
        return sweepAngles[sweepAngles.Length - 1] / 2d;
    }

    private static PointF[] IntersectCircles(PointF center1, double radius1, PointF center2, double radius2)
    {
        double dx, dy, distance, along, baseX, baseY, offset, offsetX, offsetY;
        dx = center2.X - center1.X;
        dy = center2.Y - center1.Y;
        distance = Math.Sqrt(dy * dy + dx * dx);
        // Circles too far apart or nested give an empty array.
        if (distance > radius1 + radius2)
        {
            return new PointF[0];
        }
        if (distance < Math.Abs(radius1 - radius2))
        {
            return new PointF[0];
        }
        // along is the distance from center1 to where the line between the centres crosses the
        // common chord, offset is half that chord, and (-dy, dx) is perpendicular to that line.
        // Example: (0,0) r 4 and (5,0) r 3 give along 3.2, offset 2.4, points (3.2, 2.4) and (3.2,
        // -2.4).
        along = (radius1 * radius1 - radius2 * radius2 + distance * distance) / (2 * distance);
        baseX = center1.X + dx * along / distance;
        baseY = center1.Y + dy * along / distance;
        offset = Math.Sqrt(radius1 * radius1 - along * along);
        offsetX = -dy * (offset / distance);
        offsetY = dx * (offset / distance);
        return new PointF[2]
        {
            new PointF((float)(baseX + offsetX), (float)(baseY + offsetY)),
            new PointF((float)(baseX - offsetX), (float)(baseY - offsetY))
        };
    }

    private bool IsPieOfPie
    {
        // Any type other than Pie is drawn as a bar.
        get { return chartGroup.GetOfPieType() == OfPieType.Pie; }
    }
}

internal class DefaultColorSeries : SeriesBase
{
    /// <summary>
    /// Built once per type and shared by every instance; the constructor looks up its colours by
    /// the context's theme.
    /// </summary>
    private static readonly ThemeColorMap defaultColors;

    static DefaultColorSeries()
    {
        defaultColors = new ThemeColorMap();
        defaultColors.Add(1, new ColorSchemeEntry(null, null, null));
    }

    public DefaultColorSeries(RenderContext context) : base(context)
    {
        DataSource(defaultColors.Get(context.GetTheme()));
    }
}

internal class BandFormatList
{
    private readonly RecordTable items = new RecordTable();

    internal void SetItem(int index, AxisLine item)
    {
        items.SetValue(index, item);
    }

    /// <summary>
    /// When the table yields null for an index, a fresh AxisLine is returned but not stored, so
    /// changes to it are not kept.
    /// </summary>
    internal AxisLine GetItem(int index)
    {
        AxisLine item = (AxisLine)items.GetValue(index);
        return item ?? new AxisLine();
    }
}
