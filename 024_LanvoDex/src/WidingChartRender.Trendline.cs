/*
 * Turns the trendlines attached to a chart's jhj() items into line and curve paths. DrawTrendlines
 * first checks the chart type with IsTrendlineSupported, then builds a private instance that holds
 * the chart, plot area and render context, and sends each trendline through DrawTrendline to a
 * linear, curved or moving-average drawer. Each drawer maps the trendline's values to plot-area
 * coordinates with GetPoints, then adds a styled path to the context through DrawLine or
 * DrawCurve. DrawSeriesTrendlines and HasTrendlines are static and read the same chart data;
 * DrawSeriesTrendlines adds one named line shape per trendline to a ShapeCollection.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Drawing;

/// <summary>
/// Draws the trendlines of a chart's series.
/// </summary>
internal class TrendlineRenderer
{
    /// <summary>
    /// Kept so the drawing steps can read the chart type, its jhj() items and, for bar charts, its
    /// bar settings without passing them along.
    /// </summary>
    private readonly ChartContext _chart;
    /// <summary>
    /// Used for both the coordinate mapping in GetPoints and the bar step size; for bar charts it
    /// must also be a CartesianPlaneRenderer.
    /// </summary>
    private readonly ChartElement _plotArea;
    private readonly RenderContext3 _context;

    /// <summary>
    /// Private, so instances exist only inside DrawTrendlines, after the chart type has passed
    /// IsTrendlineSupported.
    /// </summary>
    private TrendlineRenderer(ChartContext chart, ChartElement plotArea, RenderContext3 context)
    {
        this._chart = chart;
        this._plotArea = plotArea;
        this._context = context;
    }

    /// <summary>
    /// Draws the trendlines of all series of the chart.
    /// </summary>
    internal static void DrawTrendlines(ChartContext chart, ChartElement plotArea, RenderContext3 context)
    {
        if (!IsTrendlineSupported(chart))
        {
            return;
        }

        var renderer = new TrendlineRenderer(chart, plotArea, context);
        renderer.DrawAllTrendlines();
    }

    /// <summary>
    /// Adds one line shape per trendline, named after the trendline.
    /// </summary>
    internal static void DrawSeriesTrendlines(ChartContext chart, ShapeCollection shapes, RenderContext3 context)
    {
        if (!IsTrendlineSupported(chart))
        {
            return;
        }

        // Items with an empty aqnx() collection are skipped and add no shapes.
        foreach (DataPoint2 series in chart.jhj())
        {
            if (series.aqnx().Count == 0)
            {
                continue;
            }

            foreach (Trendline trendline in series.aqnx())
            {
                string name = GetTrendlineName(trendline, series.aqob());
                // Both ends of each line come from shapes.aqlf(), so every trendline added here
                // gets the same two end points; only its style and name differ.
                GraphicsPath3 path = CreateLinePath(shapes.aqlf().adrx(), shapes.aqlf().adry(), trendline.Axes(), context);
                shapes.aqla((PdfElement2)path, name);
            }
        }
    }

    /// <summary>
    /// Returns whether any series of the chart has a trendline.
    /// </summary>
    internal static bool HasTrendlines(ChartContext chart)
    {
        if (!IsTrendlineSupported(chart))
        {
            return false;
        }

        // Stops at the first item with a non-empty aqnx(), so a chart with no items returns false.
        foreach (DataPoint2 series in chart.jhj())
        {
            if (series.aqnx().Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    private static string GetTrendlineName(Trendline trendline, string seriesName)
    {
        // An explicit trendline name is used as it stands whenever FontNameHelper.abqn accepts it;
        // otherwise the name is built from the kind.
        if (FontNameHelper.abqn(trendline.TrendlineName()))
        {
            return trendline.TrendlineName();
        }

        switch (trendline.Kind())
        {
            case TrendlineType.Exponential:
                return string.Format(PdfNamedAction.b("", 6), seriesName);
            case TrendlineType.Linear:
                return string.Format(PdfNamedAction.b("", 6), seriesName);
            case TrendlineType.Logarithmic:
                return string.Format(PdfNamedAction.b("", 6), seriesName);
            case TrendlineType.MovingAverage:
                // The moving-average format receives the period before the series name, unlike the
                // other kinds, which pass only the series name.
                return string.Format(PdfNamedAction.b("", 6), trendline.MovingAveragePeriod(), seriesName);
            case TrendlineType.Polynomial:
                return string.Format(PdfNamedAction.b("", 6), seriesName);
            case TrendlineType.Power:
                return string.Format(PdfNamedAction.b("", 6), seriesName);
            default:
                // Any kind outside the six handled above throws instead of returning a default
                // name.
                throw new ArgumentException(PdfNamedAction.b("", 6));
        }
    }

    /// <summary>
    /// Draws the trendlines of every series.
    /// </summary>
    private void DrawAllTrendlines()
    {
        // Indexed rather than foreach so that the position i can be handed on as the series index
        // for bar offsets.
        for (int i = 0; i < this._chart.jhj().Count; i++)
        {
            var series = (DataPoint2)this._chart.jhj()[i];
            if (series.aqnx().Count == 0)
            {
                continue;
            }

            foreach (Trendline trendline in series.aqnx())
            {
                this.DrawTrendline(trendline, i);
            }
        }
    }

    /// <summary>
    /// Draws a trendline by its type.
    /// </summary>
    private void DrawTrendline(Trendline trendline, int seriesIndex)
    {
        switch (trendline.Kind())
        {
            case TrendlineType.Linear:
                this.DrawLinearTrendline(trendline);
                break;
            case TrendlineType.Exponential:
            case TrendlineType.Logarithmic:
            case TrendlineType.Polynomial:
            case TrendlineType.Power:
                this.DrawNonLinearTrendline(trendline);
                break;
            case TrendlineType.MovingAverage:
                this.DrawMovingAverageTrendline(trendline, seriesIndex);
                break;
            default:
                // A kind with no drawer throws, so new TrendlineType values must be added here and
                // in GetTrendlineName.
                throw new ArgumentException(PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// Draws a moving average trendline.
    /// </summary>
    private void DrawMovingAverageTrendline(Trendline trendline, int seriesIndex)
    {
        int period = trendline.MovingAveragePeriod();
        // Needs more points than the period: with 5 points and period 3 there are 3 averages and 2
        // segments, while with period 5 there would be only one average and no segment, so the
        // method returns.
        if (period >= trendline.Points().aazt())
        {
            return;
        }

        PointF[] points = this.GetPoints(trendline.Points(), trendline);

        // On bar charts each series' bars sit at their own offset within a category group, so the
        // points are shifted to the centre of this series' bars before averaging.
        if (this._chart.__n5feceb66ffc86f38d952786c() == DmlChartType.BarChart)
        {
            // The casts rely on the type check above: a BarChart type is assumed to be a
            // BarChartModel with a CartesianPlaneRenderer plot area, and anything else throws
            // InvalidCastException.
            var barChart = (BarChartModel)(object)this._chart;
            int seriesCount = barChart.jhj().Count;
            float barWidth = ((CartesianPlaneRenderer)(object)this._plotArea).ComputeStepSize(seriesCount, barChart.jhv(), barChart.jhy());
            float groupWidth = barWidth * seriesCount;
            float barOffset = BarChartRenderer.__n5feceb66ffc86f38d952786c(barWidth, seriesCount, seriesIndex, barChart.jhy(), barChart.__nd4735e3a265e16eee03f5971().vba());
            var matrix = new AffineMatrix3();
            if (this.IsHorizontalBarChart)
            {
                // Shift is barOffset minus half the group plus half a bar; with barWidth 10, 3
                // series and barOffset 20 it is 20 - 15 + 5 = 10. Horizontal bars move along Y,
                // with the sign flipped.
                matrix.aliq(0f, -(barOffset - groupWidth / 2f + barWidth / 2f));
            }
            else
            {
                matrix.aliq(barOffset - groupWidth / 2f + barWidth / 2f, 0f);
            }
            matrix.aliq(points);
        }

        // Sliding window of period points: points.Length - period + 1 averages, the window
        // starting at each index in turn.
        var averages = new PointF[points.Length - (period - 1)];
        for (int i = 0; i < averages.Length; i++)
        {
            float x = 0f;
            float y = 0f;
            for (int k = 0; k < period; k++)
            {
                PointF point = points[i + k];
                // Horizontal bars average X and take Y from the window's last point; all other
                // charts average Y and keep the last point's X. Values 2, 4, 6 with period 3
                // average to 4.
                x = this.IsHorizontalBarChart ? x + point.X : point.X;
                y = this.IsHorizontalBarChart ? point.Y : y + point.Y;
            }
            x = this.IsHorizontalBarChart ? x / period : x;
            y = this.IsHorizontalBarChart ? y : y / period;
            averages[i] = new PointF(x, y);
        }

        // Averages are joined by straight segments, not by a curve as the other non-linear kinds
        // are.
        for (int i = 0; i < averages.Length - 1; i++)
        {
            this.DrawLine(averages[i], averages[i + 1], trendline.Axes());
        }
    }

    /// <summary>
    /// Draws an exponential, logarithmic, polynomial or power trendline.
    /// </summary>
    private void DrawNonLinearTrendline(Trendline trendline)
    {
        // GetPoints may interpolate within category values, so the curve passes through plot-area
        // positions rather than raw values.
        PointF[] points = this.GetPoints(trendline.Points(), trendline);
        this.DrawCurve(points, trendline.Axes());
    }

    /// <summary>
    /// Draws a linear trendline.
    /// </summary>
    private void DrawLinearTrendline(Trendline trendline)
    {
        PointF[] points = this.GetPoints(trendline.Points(), trendline);
        this.DrawLinearTrendline(trendline, points, trendline.Axes());
    }

    /// <summary>
    /// Draws one straight segment across the forecast-widened X range; the border argument is not
    /// used, the style comes from trendline.Axes().
    /// </summary>
    private void DrawLinearTrendline(Trendline trendline, PointF[] trendlineSource, ShapeProperties border)
    {
        double minX;
        double maxX;
        this.GetMaxMinPoint(trendlineSource, trendline, out minX, out maxX);
        double minY = 0d;
        double maxY = 0d;
        // Y values come from points whose X equals a bound exactly; the last match wins and a
        // bound with no match keeps Y at 0.
        foreach (var point in trendlineSource)
        {
            if (point.X == maxX)
            {
                maxY = point.Y;
            }
            if (point.X == minX)
            {
                minY = point.Y;
            }
        }
        this.DrawLine(new PointF((float)minX, (float)minY), new PointF((float)maxX, (float)maxY), trendline.Axes());
    }

    /// <summary>
    /// Gets the horizontal range of the points, widened by the forecasts.
    /// </summary>
    private void GetMaxMinPoint(PointF[] trendlineSource, Trendline trendline, out double minX, out double maxX)
    {
        // These start values are always replaced by the first point; they only matter if the array
        // is empty, which the check after the loop sets to 0.
        minX = int.MaxValue;
        maxX = int.MinValue;
        bool first = true;
        for (int j = 0; j < trendlineSource.Length; j++)
        {
            float x = trendlineSource[j].X;
            if (first)
            {
                minX = x;
                maxX = x;
                first = false;
            }
            if (x < minX)
            {
                minX = x;
            }
            if (x > maxX)
            {
                maxX = x;
            }
        }
        if (first)
        {
            minX = 0d;
            maxX = 0d;
        }
        // Forecasts widen the range on both sides: X from 10 to 50 with backward 2 and forward 3
        // gives 8 to 53.
        minX = minX - trendline.BackwardForecast();
        maxX = maxX + trendline.ForwardForecast();
    }

    /// <summary>
    /// Maps the trendline's values onto the plot area.
    /// </summary>
    private PointF[] GetPoints(PointSeries trendlineSource, Trendline trendline)
    {
        var result = new PointF[trendlineSource.aazt()];
        // The first value's wum() flag decides for all points whether X is a category position to
        // be replaced by a category value.
        bool mapToCategories = trendline.Series().atgi(0).wum();
        for (int i = 0; i < result.Length; i++)
        {
            float x = trendlineSource.aazt(i).X;
            if (mapToCategories)
            {
                // X is a 1-based position, so 2.25 reads index 1 and, with fraction 0.25, adds a
                // quarter of the step to index 2; a whole X reads only its own index.
                int index = (int)x - 1;
                float fraction = x - (int)x;
                float value = trendline.Series().atgi(index).__n6b86b273ff34fce19d6b804e();
                if (fraction > 0f)
                {
                    value += (trendline.Series().atgi(index + 1).__n6b86b273ff34fce19d6b804e() - trendline.Series().atgi(index).__n6b86b273ff34fce19d6b804e()) * fraction;
                }
                x = value;
            }
            // The plot area turns the possibly replaced X and the original Y into drawing
            // coordinates.
            result[i] = this._plotArea.__n44cb730c420480a0477b505a(x, trendlineSource.aazt(i).Y);
        }
        return result;
    }

    private void DrawCurve(PointF[] sourcePoints, ShapeProperties border)
    {
        // Control points from ChartSeriesRenderer give a smooth Bezier through the mapped points
        // instead of straight segments.
        PointF[] controlPoints = ChartSeriesRenderer.ComputeControlPoints(sourcePoints);
        var path = new GraphicsPath3();
        path.__n454f63ac30c8322997ef025e((PdfElement2)BezierSegment2.omn(controlPoints));
        // Styled from the border properties together with the value of ahnc().oyq(), which must be
        // a ChartDataSeries.
        path.jbm(ChartDrawing.aizy(border, (ChartDataSeries)this._context.ahnc().oyq(), 0));
        this._context.ahnb().__n454f63ac30c8322997ef025e((PdfElement2)path);
    }

    private void DrawLine(PointF startTrendline, PointF endTrendline, ShapeProperties border)
    {
        this._context.ahnb().__n454f63ac30c8322997ef025e((PdfElement2)CreateLinePath(startTrendline, endTrendline, border, this._context));
    }

    /// <summary>
    /// Static so that DrawSeriesTrendlines can build the same styled line without an instance.
    /// </summary>
    private static GraphicsPath3 CreateLinePath(PointF startTrendline, PointF endTrendline, ShapeProperties border, RenderContext3 context)
    {
        GraphicsPath3 path = GraphicsPath3.jbq(startTrendline, endTrendline);
        path.jbm(ChartDrawing.aizy(border, (ChartDataSeries)context.ahnc().oyq(), 0));
        return path;
    }

    /// <summary>
    /// Returns whether the chart type can show trendlines.
    /// </summary>
    private static bool IsTrendlineSupported(ChartContext chart)
    {
        // Charts for which jhr() or ChartDrawing.aizy return true never show trendlines, whatever
        // their type.
        if (chart.jhr())
        {
            return false;
        }
        if (ChartDrawing.aizy(chart))
        {
            return false;
        }

        switch (chart.__n5feceb66ffc86f38d952786c())
        {
            // Only these six types return true; every other type, listed or not, returns false.
            case DmlChartType.AreaChart:
            case DmlChartType.LineChart:
            case DmlChartType.StockChart:
            case DmlChartType.ScatterChart:
            case DmlChartType.BarChart:
            case DmlChartType.BubbleChart:
                return true;
            case DmlChartType.Area3DChart:
            case DmlChartType.Line3DChart:
            case DmlChartType.RadarChart:
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.Bar3DChart:
            case DmlChartType.OfPieChart:
            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Whether the chart is a bar chart with horizontal bars.
    /// </summary>
    private bool IsHorizontalBarChart
    {
        get
        {
            if (this._chart.__n5feceb66ffc86f38d952786c() == DmlChartType.BarChart)
            {
                // Reads the BarDir attribute from jhn(); only BarDirection.Bar counts as
                // horizontal, and every non-bar chart is vertical.
                var bdrType =
                    (BarDirection)
                        this._chart.jhn().anjc(DmlChartAttrs.BarDir);
                return bdrType == BarDirection.Bar;
            }
            return false;
        }
    }
}
