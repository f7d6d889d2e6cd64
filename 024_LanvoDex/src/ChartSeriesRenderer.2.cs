/*
 * Draws trendlines for the series of a 2D, non-stacked chart of one of six types and builds named
 * line shapes for them. RenderChart creates a renderer bound to one chart, plane and context, then
 * walks each series' aqmt collection. Each trendline's aoym points are mapped through the plane
 * and drawn as a smoothed curve, a straight segment or a computed moving average into
 * context.ahlp(). RenderSeries instead adds one named line per trendline to a group, and
 * HasSeriesPoints tells whether any series has trendlines at all.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartSeriesRenderer
{
    private readonly ChartBase chart;

    /// <summary>
    /// Maps data coordinates to drawing points through OffsetPoint, and is cast to
    /// CartesianChartPlane for bar spacing, so bar charts need a Cartesian plane here.
    /// </summary>
    private readonly IPlaneLayout plane;

    private readonly ChartContext context;

    private ChartSeriesRenderer(ChartBase chart, IPlaneLayout plane, ChartContext context) {
        this.chart = chart;
        this.plane = plane;
        this.context = context;
    }

    /// <summary>
    /// Returns without drawing for unsupported charts, so the renderer only exists when
    /// SupportsTrendlines passes.
    /// </summary>
    internal static void RenderChart(ChartBase chart, IPlaneLayout plane, ChartContext context) {
        if (!SupportsTrendlines(chart)) {
            return;
        }
        ChartSeriesRenderer renderer = new ChartSeriesRenderer(chart, plane, context);
        renderer.RenderTrendlines();
    }

    /// <summary>
    /// Adds one line shape per trendline to the group under its GetTrendlineName name, using
    /// group.aqkb().adqs() and adqt() as the endpoints and the trendline's aoyb line format.
    /// </summary>
    internal static void RenderSeries(ChartBase chart, GroupContext group, ChartContext context) {
        if (!SupportsTrendlines(chart)) {
            return;
        }
        foreach (ChartSeries series in chart.GetSeries()) {
            if (series.aqmt().Count == 0) {
                continue;
            }
            foreach (ChartSeriesPair trendline in series.aqmt()) {
                string name = GetTrendlineName(trendline, series.aqmx());
                LineShape shape = CreateLine(group.aqkb().adqs(), group.aqkb().adqt(), trendline.aoyb(), context);
                group.aqjw(shape, name);
            }
        }
    }

    /// <summary>
    /// Returns true as soon as one series has a non-empty aqmt collection, and false for charts
    /// that SupportsTrendlines rejects.
    /// </summary>
    internal static bool HasSeriesPoints(ChartBase chart) {
        if (!SupportsTrendlines(chart)) {
            return false;
        }
        foreach (ChartSeries series in chart.GetSeries()) {
            if (series.aqmt().Count > 0) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A non-empty aoxy text is used as it stands; otherwise a format string is chosen by trendline
    /// type and filled with the series name, with the aoya period inserted first for moving
    /// averages. Unknown types throw ArgumentException.
    /// </summary>
    private static string GetTrendlineName(ChartSeriesPair trendline, string seriesName) {
        if (GeneralUtils.HasText(trendline.aoxy())) {
            return trendline.aoxy();
        }
        switch (trendline.aoyo()) {
            case TrendlineType.Exponential:
                return string.Format(PdfNamedAction.b("?", 4), seriesName);
            case TrendlineType.Linear:
                return string.Format(PdfNamedAction.b("?", 4), seriesName);
            case TrendlineType.Logarithmic:
                return string.Format(PdfNamedAction.b("?", 4), seriesName);
            case TrendlineType.MovingAverage:
                return string.Format(PdfNamedAction.b("?", 4), trendline.aoya(), seriesName);
            case TrendlineType.Polynomial:
                return string.Format(PdfNamedAction.b("?", 4), seriesName);
            case TrendlineType.Power:
                return string.Format(PdfNamedAction.b("?", 4), seriesName);
            default:
                throw new ArgumentException(PdfNamedAction.b("?", 4));
        }
    }

    /// <summary>
    /// Passes the series index along because moving averages on bar charts need it to find that
    /// series' bar offset.
    /// </summary>
    private void RenderTrendlines() {
        for (int seriesIndex = 0; seriesIndex < chart.GetSeries().Count; seriesIndex++) {
            ChartSeries series = (ChartSeries)chart.GetSeries()[seriesIndex];
            if (series.aqmt().Count == 0) {
                continue;
            }
            foreach (ChartSeriesPair trendline in series.aqmt()) {
                RenderTrendline(trendline, seriesIndex);
            }
        }
    }

    /// <summary>
    /// Exponential, logarithmic, polynomial and power trendlines share the curve path, since their
    /// aoym points are drawn as given. Linear draws one segment, and moving average derives new
    /// points from the aoym input.
    /// </summary>
    private void RenderTrendline(ChartSeriesPair trendline, int seriesIndex) {
        switch (trendline.aoyo()) {
            case TrendlineType.Exponential:
            case TrendlineType.Logarithmic:
            case TrendlineType.Polynomial:
            case TrendlineType.Power:
                RenderCurve(trendline);
                return;
            case TrendlineType.Linear:
                RenderLinear(trendline);
                return;
            case TrendlineType.MovingAverage:
                RenderMovingAverage(trendline, seriesIndex);
                return;
            default:
                throw new ArgumentException(PdfNamedAction.b("?", 12));
        }
    }

    private void RenderMovingAverage(ChartSeriesPair trendline, int seriesIndex) {
        int period = trendline.aoya();
        // At least period + 1 points are needed; with 3 points and period 3 nothing is drawn.
        if (period >= trendline.aoym().Count()) {
            return;
        }
        PointF[] points = GetPoints(trendline.aoym(), trendline);
        // On bar charts the points are shifted from the category centre to this series' bar. With
        // barWidth 10 and 3 series, groupWidth is 30, so an offset of 10 gives shift 10 - 15 + 5 =
        // 0.
        if (chart.__n5feceb66ffc86f38d952786c() == DmlChartType.BarChart) {
            BarChartPlot barChart = (BarChartPlot)chart;
            int seriesCount = barChart.GetSeries().Count;
            float barWidth = ((CartesianChartPlane)plane).ComputeAxisScale(seriesCount, barChart.GetGapWidth(), barChart.GetOverlap());
            float groupWidth = barWidth * seriesCount;
            float offset = BarSeriesRenderer.__n5feceb66ffc86f38d952786c(barWidth, seriesCount, seriesIndex, barChart.GetOverlap(), barChart.Primary.uzx());
            TransformMatrix2 matrix = new TransformMatrix2();
            float shift = offset - groupWidth / 2f + barWidth / 2f;
            // The shift goes along Y for horizontal bars and along X otherwise, matching the bar
            // direction.
            if (IsHorizontalBar) {
                matrix.alhe(0f, -shift);
            } else {
                matrix.alhe(shift, 0f);
            }
            matrix.alhe(points);
        }
        // A sliding window of period points yields points.Length - period + 1 averages; 5 points
        // with period 3 give 3 averages and 2 segments.
        PointF[] averaged = new PointF[points.Length - (period - 1)];
        for (int index = 0; index < averaged.Length; index++) {
            float x = 0f;
            float y = 0f;
            for (int offsetIndex = 0; offsetIndex < period; offsetIndex++) {
                PointF point = points[index + offsetIndex];
                // Only the value coordinate is summed and divided by period (X for horizontal
                // bars, Y otherwise); the other coordinate ends as that of the window's last
                // point.
                x = IsHorizontalBar ? x + point.X : point.X;
                y = IsHorizontalBar ? point.Y : y + point.Y;
            }
            x = IsHorizontalBar ? x / period : x;
            y = IsHorizontalBar ? y : y / period;
            averaged[index] = new PointF(x, y);
        }
        for (int index = 0; index < averaged.Length - 1; index++) {
            DrawLine(averaged[index], averaged[index + 1], trendline.aoyb());
        }
    }

    private void RenderCurve(ChartSeriesPair trendline) {
        PointF[] points = GetPoints(trendline.aoym(), trendline);
        DrawCurve(points, trendline.aoyb());
    }

    private void RenderLinear(ChartSeriesPair trendline) {
        PointF[] points = GetPoints(trendline.aoym(), trendline);
        DrawLinearTrend(trendline, points, trendline.aoyb());
    }

    /// <summary>
    /// Draws one segment across the X range extended by the trendline's aoxq and aoxw amounts.
    /// startY and endY come from points whose X equals minX or maxX; if no point matches an end,
    /// its Y stays 0.
    /// </summary>
    private void DrawLinearTrend(ChartSeriesPair trendline, PointF[] points, ChartLines lines) {
        double minX;
        double maxX;
        GetXRange(points, trendline, out minX, out maxX);
        double startY = 0d;
        double endY = 0d;
        foreach (PointF point in points) {
            if (point.X == maxX) {
                endY = point.Y;
            }
            if (point.X == minX) {
                startY = point.Y;
            }
        }
        DrawLine(new PointF((float)minX, (float)startY), new PointF((float)maxX, (float)endY), trendline.aoyb());
    }

    /// <summary>
    /// A range over no points becomes 0 to 0 before extension. For X values 10 to 50 with aoxq 5
    /// and aoxw 5, the result is 5 to 55.
    /// </summary>
    private void GetXRange(PointF[] points, ChartSeriesPair trendline, out double minX, out double maxX) {
        minX = 2147483647d;
        maxX = -2147483648d;
        bool first = true;
        for (int index = 0; index < points.Length; index++) {
            float x = points[index].X;
            // The first point seeds both bounds, so the initial int-range sentinels only matter
            // for an empty array.
            if (first) {
                minX = x;
                maxX = x;
                first = false;
            }
            if (x < minX) {
                minX = x;
            }
            if (x > maxX) {
                maxX = x;
            }
        }
        if (first) {
            minX = 0d;
            maxX = 0d;
        }
        minX = minX - trendline.aoxq();
        maxX = maxX + trendline.aoxw();
    }

    private PointF[] GetPoints(PointFList source, ChartSeriesPair trendline) {
        PointF[] result = new PointF[source.Count()];
        // When atff(0).wtl() is true, X is read as a 1-based category position and replaced by an
        // interpolated atff value. For x 2.5, category 1 and fraction 0.5 give atff(1) + (atff(2)
        // - atff(1)) * 0.5.
        bool categoryAxis = trendline.aoyk().atff(0).wtl();
        for (int index = 0; index < result.Length; index++) {
            float x = source.aayq(index).X;
            if (categoryAxis) {
                int category = (int)x - 1;
                float fraction = x - (int)x;
                float value = trendline.aoyk().atff(category).__n6b86b273ff34fce19d6b804e();
                // A whole-number X reads only atff(category), so atff(category + 1) is never read
                // for it.
                if (fraction > 0f) {
                    value += (trendline.aoyk().atff(category + 1).__n6b86b273ff34fce19d6b804e() - trendline.aoyk().atff(category).__n6b86b273ff34fce19d6b804e()) * fraction;
                }
                x = value;
            }
            result[index] = plane.OffsetPoint(x, source.aayq(index).Y);
        }
        return result;
    }

    /// <summary>
    /// The mapped points go through BezierCurveRenderer.SmoothControlPoints before becoming one
    /// curve path, styled like straight segments through BuildPlotElement.
    /// </summary>
    private void DrawCurve(PointF[] points, ChartLines lines) {
        PointF[] smoothed = BezierCurveRenderer.SmoothControlPoints(points);
        LineShape shape = new LineShape();
        shape.Add3(PdfPath2.CreateCurve(smoothed));
        shape.izr(ChartFormatHelper.BuildPlotElement(lines, (FillStyle)context.ahlq().oxk(), 0));
        context.ahlp().Add3(shape);
    }

    private void DrawLine(PointF start, PointF end, ChartLines lines) {
        context.ahlp().Add3(CreateLine(start, end, lines, context));
    }

    /// <summary>
    /// Static so RenderSeries can build shapes without a renderer instance. The line format comes
    /// from BuildPlotElement with context.ahlq().oxk() cast to FillStyle.
    /// </summary>
    private static LineShape CreateLine(PointF start, PointF end, ChartLines lines, ChartContext context) {
        LineShape shape = LineShape.izv(start, end);
        shape.izr(ChartFormatHelper.BuildPlotElement(lines, (FillStyle)context.ahlq().oxk(), 0));
        return shape;
    }

    /// <summary>
    /// 3D charts and stacked groupings are rejected before the type check; only area, line, stock,
    /// scatter, bar and bubble charts pass.
    /// </summary>
    private static bool SupportsTrendlines(ChartBase chart) {
        if (chart.Is3DChart()) {
            return false;
        }
        if (ChartFormatHelper.IsStackedGrouping(chart)) {
            return false;
        }
        switch (chart.__n5feceb66ffc86f38d952786c()) {
            case DmlChartType.AreaChart:
            case DmlChartType.LineChart:
            case DmlChartType.StockChart:
            case DmlChartType.ScatterChart:
            case DmlChartType.BarChart:
            case DmlChartType.BubbleChart:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// True only for bar charts whose BarDir attribute is BarDirection.Bar; every other chart type
    /// gives false.
    /// </summary>
    private bool IsHorizontalBar {
        get {
            if (chart.__n5feceb66ffc86f38d952786c() == DmlChartType.BarChart) {
                BarDirection direction = (BarDirection)chart.GetAttributes().anhu(DmlChartAttrs.BarDir);
                return direction == BarDirection.Bar;
            }
            return false;
        }
    }
}
