/*
 * Draws a pie chart whose small values are moved into a secondary plot, drawn either as a second
 * pie or as a stacked bar. DrawSeries first splits the points, so the main pie gets one extra
 * aggregate point summing the moved values. It then lays both plots side by side and draws the
 * main slices from a start angle derived from that aggregate slice. Next comes the secondary plot,
 * and last two connector lines between the plots. Split settings, sizes and the pie/bar choice all
 * come from chartOptions.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class PieChartRenderer : DoughnutSeriesRenderer
{
    /// <summary>
    /// This is the same object as the constructor's context, viewed through its option getters.
    /// IsInSecondPlot may write a default split position back into it.
    /// </summary>
    private ChartOptions chartOptions;

    public PieChartRenderer(ChartContext context)
        : base(context)
    {
        // The cast throws InvalidCastException if the context is not a ChartOptions.
        this.chartOptions = (ChartOptions)(object)context;
    }

    protected override void DrawSeries(ChartElement element, RenderContext3 context)
    {
        DataPoint[] points = this.PlotStyle().Series().GetPoints();
        DataPoint[] firstPoints;
        DataPoint[] secondPoints;
        this.SplitPoints(points, out firstPoints, out secondPoints);
        PieChartSliceLayout slice = (PieChartSliceLayout)(object)element;
        RectangleF firstBounds;
        RectangleF secondBounds;
        this.GetPlotBounds(slice, out firstBounds, out secondBounds);
        SeriesDrawer drawer = new SeriesDrawer(this.PlotStyle(), context);
        // The start angle depends on the main plot's points, including the aggregate. The same
        // value is reused for the secondary pie and the connector lines, so all three stay
        // aligned.
        double startAngle = PieChartRenderer.GetStartAngle(firstPoints, firstBounds);
        this.DrawSlices(firstPoints, firstBounds, startAngle, slice, drawer);
        if (this.IsPieOfPie)
        {
            this.DrawSlices(secondPoints, secondBounds, startAngle, slice, drawer);
        }
        else
        {
            this.DrawBar(secondPoints, secondBounds, context);
        }

        this.DrawConnectorLines(startAngle, firstBounds, secondBounds, context);
    }

    /// <summary>
    /// The lines leave the main plot from the edges of an arc running from -angle to +angle. This
    /// happens only when that arc is under 180 (angle below 90). Otherwise they leave from the top
    /// and bottom midpoints of the smaller pie, or from the bar's left corners. Each line then ends
    /// on a tangent point of the other shape or on its edge midpoints.
    /// </summary>
    private void DrawConnectorLines(double angle, RectangleF firstBounds, RectangleF secondBounds, RenderContext3 context)
    {
        PointF s;
        PointF pointF;
        PointF f;
        PointF pointF2;
        if (angle < 90.0)
        {
            ArcGeometry arc = new ArcGeometry(firstBounds, 0.0 - angle, 2.0 * angle);
            s = arc.StartPoint();
            pointF = arc.EndPoint();
            if (this.IsPieOfPie)
            {
                PieChartRenderer.GetTangentPoints(secondBounds, s, pointF, out f, out pointF2);
            }
            else
            {
                f = new PointF(secondBounds.Left, secondBounds.Top);
                pointF2 = new PointF(secondBounds.Left, secondBounds.Bottom);
            }
        }
        else if (this.IsPieOfPie)
        {
            RectangleF smallerBounds;
            RectangleF largerBounds;
            if (firstBounds.Height > secondBounds.Height)
            {
                smallerBounds = secondBounds;
                largerBounds = firstBounds;
            }
            else
            {
                smallerBounds = firstBounds;
                largerBounds = secondBounds;
            }

            s = new PointF((smallerBounds.Left + smallerBounds.Right) / 2f, smallerBounds.Top);
            pointF = new PointF((smallerBounds.Left + smallerBounds.Right) / 2f, smallerBounds.Bottom);
            PieChartRenderer.GetTangentPoints(largerBounds, s, pointF, out f, out pointF2);
        }
        else
        {
            s = new PointF(secondBounds.Left, secondBounds.Top);
            pointF = new PointF(secondBounds.Left, secondBounds.Bottom);
            if (firstBounds.Height > secondBounds.Height)
            {
                PieChartRenderer.GetTangentPoints(firstBounds, s, pointF, out f, out pointF2);
            }
            else
            {
                f = new PointF((firstBounds.Left + firstBounds.Right) / 2f, firstBounds.Top);
                pointF2 = new PointF((firstBounds.Left + firstBounds.Right) / 2f, firstBounds.Bottom);
            }
        }

        this.DrawLine(s, f, context);
        this.DrawLine(pointF, pointF2, context);
    }

    /// <summary>
    /// The tangent length is computed once from the first point by Pythagoras, sqrt(d²−r²), using
    /// half the rectangle width as the radius. Circles of that length around each point are
    /// intersected with the target circle. For a circle at (0,0) with r=3 and a point at (5,0), the
    /// length is 4 and the intersections are (1.8,±2.4). The first point keeps the smaller-Y result
    /// and the second keeps the larger-Y one.
    /// </summary>
    private static void GetTangentPoints(RectangleF circle, PointF first, PointF second, out PointF firstTangent, out PointF secondTangent)
    {
        PointF center = new PointF((circle.Left + circle.Right) / 2f, (circle.Top + circle.Bottom) / 2f);
        double distance = Math.Sqrt(Math.Pow(first.X - center.X, 2.0) + Math.Pow(first.Y - center.Y, 2.0));
        double tangentLength = Math.Sqrt(Math.Pow(distance, 2.0) - Math.Pow(circle.Width / 2f, 2.0));
        PointF[] firstPoints = PieChartRenderer.IntersectCircles(first, tangentLength, center, circle.Width / 2f);
        PointF[] secondPoints = PieChartRenderer.IntersectCircles(second, tangentLength, center, circle.Width / 2f);
        PointF pointF2 = (firstPoints[0].Y < firstPoints[1].Y) ? firstPoints[0] : firstPoints[1];
        firstTangent = pointF2;
        pointF2 = ((secondPoints[0].Y > secondPoints[1].Y) ? secondPoints[0] : secondPoints[1]);
        secondTangent = pointF2;
    }

    /// <summary>
    /// Connector lines take their style from the series-line options and the theme's series-line
    /// style.
    /// </summary>
    private void DrawLine(PointF start, PointF end, RenderContext3 context)
    {
        GraphicsPath3 path = GraphicsPath3.FromLine(start, end);
        ChartDrawing.ApplyStyle(path, this.chartOptions.GetSeriesLines(), (PictureOptions)null, (ChartDataSeries)context.Theme().SeriesLineStyle(), 0);
        context.Output().Add((PdfElement2)path);
    }

    /// <summary>
    /// Sizes come from the main radius. The second plot is SecondPieSize percent of it, and the gap
    /// is GapWidth percent. For a bar, the second size is halved. For example, radius 100, size 75
    /// and gap 100 give a total width of 200+150+100=450. In a layout 360 wide, scale is 0.8,
    /// giving radius 80, second radius 60 and width 360.
    /// </summary>
    private void GetPlotBounds(PieChartSliceLayout layout, out RectangleF firstBounds, out RectangleF secondBounds)
    {
        float radius = base.ScaleRadius(layout.RadiusX());
        float secondRadius = radius * (this.chartOptions.GetSecondPieSize() / 100f);
        float gap = radius * (this.chartOptions.GetGapWidth() / 100f);
        if (!this.IsPieOfPie)
        {
            secondRadius /= 2f;
        }

        float totalWidth = radius * 2f + secondRadius * 2f + gap;
        float scale = layout.Bounds().Width / totalWidth;
        if (!this.IsPieOfPie)
        {
            // A bar occupies four second radii vertically, so the scale is also capped by the
            // layout height.
            scale = Math.Min(scale, layout.Bounds().Height / (secondRadius * 4f));
        }

        // The plots are only ever shrunk to fit, never enlarged.
        if (scale < 1f)
        {
            radius *= scale;
            secondRadius *= scale;
            totalWidth *= scale;
        }

        PointF center = layout.GetCenter();
        float secondHalfWidth = this.IsPieOfPie ? secondRadius : secondRadius * 2f;
        // The pair is centred horizontally in the layout. The main plot sits at the left end and
        // the secondary at the right, both on the layout's centre line.
        PointF firstCenter = new PointF(layout.Bounds().Left + (layout.Bounds().Width - totalWidth) / 2f + radius, center.Y);
        PointF secondCenter = new PointF(layout.Bounds().Left + (layout.Bounds().Width + totalWidth) / 2f - secondRadius, center.Y);
        firstBounds = DoughnutSeriesRenderer.BoundsFromCenter(firstCenter, radius, radius);
        secondBounds = DoughnutSeriesRenderer.BoundsFromCenter(secondCenter, secondHalfWidth, secondRadius);
    }

    /// <summary>
    /// Points are classified twice, once to count and once to fill, so the arrays can be sized
    /// exactly. The main array gets one extra slot for the aggregate point. With 5 points and 2
    /// moved, the main array holds 4 entries, the last one summing the 2 moved values. When nothing
    /// moves, the second array gets a single zero-valued placeholder so that later drawing has at
    /// least one point.
    /// </summary>
    private void SplitPoints(DataPoint[] points, out DataPoint[] firstPoints, out DataPoint[] secondPoints)
    {
        float total = PieChartRenderer.SumValues(points);
        int secondCount = 0;
        for (int i = 0; i < points.Length; i++)
        {
            if (this.IsInSecondPlot(points, i, total))
            {
                secondCount++;
            }
        }

        if (secondCount != 0)
        {
            firstPoints = new DataPoint[points.Length - secondCount + 1];
            secondPoints = new DataPoint[secondCount];
        }
        else
        {
            firstPoints = new DataPoint[points.Length];
            secondPoints = new DataPoint[1];
        }

        int firstIndex = 0;
        int secondIndex = 0;
        for (int j = 0; j < points.Length; j++)
        {
            if (this.IsInSecondPlot(points, j, total))
            {
                secondPoints[secondIndex] = points[j];
                secondIndex++;
            }
            else
            {
                firstPoints[firstIndex] = points[j];
                firstIndex++;
            }
        }

        if (secondCount != 0)
        {
            // The aggregate point uses index points.Length, one past the last real point index.
            firstPoints[firstPoints.Length - 1] = new ChartPoint(points.Length, (double)PieChartRenderer.SumValues(secondPoints), (string)null);
        }
        else
        {
            secondPoints[0] = new ChartPoint(points.Length, 0.0, (string)null);
        }
    }

    /// <summary>
    /// Custom mode checks whether the point's index is in the custom list. Percentage compares the
    /// point's share to the split value, so a value of 3 out of 100 with split 5 gives 3% &lt; 5
    /// and is moved. Value compares the raw value. Any other mode moves the last N points by
    /// position. A NaN position is replaced with 2 and stored back, so 6 points move indices 4 and
    /// 5.
    /// </summary>
    private bool IsInSecondPlot(DataPoint[] points, int index, float total)
    {
        SplitType splitType = this.chartOptions.GetSplitType();
        switch (splitType)
        {
            case SplitType.Custom:
                return FontNameHelper.ContainsIndex(this.chartOptions.GetCustomSplit(), points[index].Index());
            case SplitType.Percentage:
            case SplitType.Value:
                if (splitType == SplitType.Percentage)
                {
                    return points[index].Value() / total * 100f < this.chartOptions.GetSplitPosition();
                }

                return points[index].Value() < this.chartOptions.GetSplitPosition();
        }

        // This default is written on the first call, so both passes in SplitPoints see the same
        // split position.
        if (double.IsNaN(this.chartOptions.GetSplitPosition()))
        {
            this.chartOptions.SetSplitPosition(2.0);
        }

        return index >= points.Length - (int)this.chartOptions.GetSplitPosition();
    }

    /// <summary>
    /// Slices are laid out consecutively from startAngle, each sweep added to the running angle.
    /// Each slice's rectangle is derived by a transform built from its sweep, the plot radius and
    /// its format's angle.
    /// </summary>
    private void DrawSlices(DataPoint[] points, RectangleF bounds, double startAngle, PieChartSliceLayout layout, SeriesDrawer drawer)
    {
        float pieWidthMax = bounds.Width / 2f;
        float total = 0f;
        int i;
        for (i = 0; i < points.Length; i++)
        {
            total += points[i].Value();
        }

        double angle = startAngle;
        double[] sweeps = DoughnutSeriesRenderer.ComputeSliceAngles(angle, points, total, bounds);
        for (i = 0; i < sweeps.Length; i++)
        {
            int index = points[i].Index();
            SeriesFormatOptions seriesFormat = this.PlotStyle().SeriesFormats().GetFormat(index);
            AffineMatrix3 transform = DoughnutSeriesRenderer.GetSliceTransform(angle, sweeps[i], pieWidthMax, pieWidthMax, seriesFormat.Angle(), layout);
            RectangleF layoutRectangle = transform.TransformBounds(bounds);
            // Zero-sweep slices are not drawn, but every point still gets an element added below.
            if (!AngleMath.IsZero(sweeps[i]))
            {
                drawer.DrawSlice(angle, sweeps[i], layoutRectangle, RectangleF.Empty, index);
            }

            BarElement element = BarElement.Create(this.Chart(), index, this.PlotStyle(), layoutRectangle, bounds, angle, sweeps[i]);
            base.AddElement(element);
            angle += sweeps[i];
        }
    }

    /// <summary>
    /// Bar segments are stacked from the top, each with a height proportional to its value. With a
    /// height of 200 and values 1 and 3, the segments are 50 and 150 high. A zero sum sets the
    /// scale to 0 rather than dividing by zero, so every segment has zero height.
    /// </summary>
    private void DrawBar(DataPoint[] points, RectangleF bounds, RenderContext3 context)
    {
        float[] heights = new float[points.Length];
        float sum = PieChartRenderer.SumValues(points);
        float scale = sum == 0 ? 0 : bounds.Height / sum;
        int i = 0;
        while (i < points.Length)
        {
            heights[i] = (float)points[i].Value() * scale;
            i++;
        }

        float top = bounds.Top;
        int j = 0;
        while (j < heights.Length)
        {
            int index = points[j].Index();
            SeriesFormatOptions seriesFormat = this.PlotStyle().SeriesFormats().GetFormat(index);
            RectangleF segment = RectangleF.FromLTRB(bounds.Left, top, bounds.Right, top + heights[j]);
            GraphicsPath3 path = GraphicsPath3.FromRectangle(segment);
            ChartDrawing.ApplyStyle(path, seriesFormat, (ChartDataSeries)context.Theme().BarStyle(), index);
            context.Output().Add((PdfElement2)path);
            top += heights[j];
            j++;
        }
    }

    private static float SumValues(DataPoint[] points)
    {
        float total = 0f;
        DataPoint[] array = points;
        int i = 0;
        while (i < array.Length)
        {
            DataPoint point = array[i];
            total += (float)point.Value();
            i++;
        }

        return total;
    }

    /// <summary>
    /// Sweeps are recomputed from angle 0 only to read the last, aggregate slice's sweep. Half of
    /// it is returned, so a last sweep of 90 gives 45.
    /// </summary>
    private static double GetStartAngle(DataPoint[] points, RectangleF bounds)
    {
        float total = 0f;
        for (int i = 0; i < points.Length; i++)
        {
            total += (float)points[i].Value();
        }

        double[] sweeps = DoughnutSeriesRenderer.ComputeSliceAngles(0.0, points, total, bounds);
        return sweeps[sweeps.Length - 1] / 2.0;
    }

    /// <summary>
    /// The two circles share a chord. along is the distance from the first centre to the chord's
    /// midpoint along the line of centres, and height is half the chord length, offset
    /// perpendicular to that line. An empty array is returned when the circles are too far apart or
    /// one lies inside the other.
    /// </summary>
    private static PointF[] IntersectCircles(PointF firstCenter, double firstRadius, PointF secondCenter, double secondRadius)
    {
        double dx = secondCenter.X - firstCenter.X;
        double dy = secondCenter.Y - firstCenter.Y;
        double distance = Math.Sqrt(dy * dy + dx * dx);
        if (distance > firstRadius + secondRadius)
        {
            return new PointF[0];
        }

        if (distance < Math.Abs(firstRadius - secondRadius))
        {
            return new PointF[0];
        }

        double along = (firstRadius * firstRadius - secondRadius * secondRadius + distance * distance) / (2.0 * distance);
        double baseX = firstCenter.X + dx * along / distance;
        double baseY = firstCenter.Y + dy * along / distance;
        double height = Math.Sqrt(firstRadius * firstRadius - along * along);
        double offsetX = (0.0 - dy) * (height / distance);
        double offsetY = dx * (height / distance);
        return new PointF[2]
        {
            new PointF((float)(baseX + offsetX), (float)(baseY + offsetY)),
            new PointF((float)(baseX - offsetX), (float)(baseY - offsetY))
        };
    }

    /// <summary>
    /// Any of-pie type other than Pie is drawn as a bar.
    /// </summary>
    private bool IsPieOfPie
    {
        get
        {
            return this.chartOptions.GetOfPieType() == OfPieType.Pie;
        }
    }
}
