/*
 * Draws chart trendlines and their legend entries, but only for the 2D, non-stacked chart kinds
 * that IsSupported accepts. Draw builds an instance that holds the chart, geometry builder and
 * context, walks each series' trendlines and picks a drawing routine by trendline type. Each
 * routine first maps the trendline's points into drawing coordinates through the geometry builder,
 * then adds stroked paths to the context's current state. DrawTrendlines adds one legend entry per
 * trendline instead, and HasTrendlines lets callers test first.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class TrendlineRenderer
{
    /// <summary>
    /// Set only by the private constructor, which only Draw calls.
    /// </summary>
    private readonly ChartBase chart;
    private readonly IGeometryBuilder geometryBuilder;
    private readonly ChartContext3 context;

    private TrendlineRenderer(ChartBase chart, IGeometryBuilder geometryBuilder, ChartContext3 context)
    {
        this.chart = chart;
        this.geometryBuilder = geometryBuilder;
        this.context = context;
    }

    /// <summary>
    /// Returns without drawing anything for unsupported charts, so callers need not check
    /// IsSupported themselves.
    /// </summary>
    internal static void Draw(ChartBase chart, IGeometryBuilder geometryBuilder, ChartContext3 context)
    {
        if (!IsSupported(chart))
        {
            return;
        }
        TrendlineRenderer renderer = new TrendlineRenderer(chart, geometryBuilder, context);
        renderer.DrawAllTrendlines();
    }

    /// <summary>
    /// Adds one legend entry per trendline, in series order; each entry's line runs from the start
    /// to the end of the canvas symbol line and uses the trendline's own line style.
    /// </summary>
    internal static void DrawTrendlines(ChartBase chart, Canvas6 canvas, ChartContext3 context)
    {
        if (!IsSupported(chart))
        {
            return;
        }
        foreach (ChartSeries series in chart.GetSeriesList())
        {
            if (series.GetTrendlines().Count == 0)
            {
                continue;
            }
            foreach (ChartMarker trendline in series.GetTrendlines())
            {
                string name = GetTrendlineName(trendline, series.GetName());
                ChartPath line = CreateLine(canvas.GetSymbolLine().GetStart(), canvas.GetSymbolLine().GetEnd(), trendline.GetLineStyle(), context);
                canvas.AddEntry((ChartElement)line, name);
            }
        }
    }

    /// <summary>
    /// Stops at the first series that has any trendline; unsupported charts give false even when
    /// their series carry trendlines.
    /// </summary>
    internal static bool HasTrendlines(ChartBase chart)
    {
        if (!IsSupported(chart))
        {
            return false;
        }
        bool result = false;
        foreach (ChartSeries series in chart.GetSeriesList())
        {
            if (series.GetTrendlines().Count > 0)
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// A non-empty custom name always wins. Otherwise a format string is chosen per type; the
    /// series name fills it, with the moving-average format also taking the period as argument 0
    /// and the series name as argument 1. An unknown type throws ArgumentException.
    /// </summary>
    private static string GetTrendlineName(ChartMarker trendline, string seriesName)
    {
        if (Guard.IsNotEmpty(trendline.GetCustomName()))
        {
            return trendline.GetCustomName();
        }
        switch (trendline.GetTrendlineType())
        {
            case TrendlineType.MovingAverage:
                return string.Format(PdfNamedAction.b("λΛƛʏ˥Ώ˝˞G\u0369ЁЙЗН|Ӄԁԍԉԅԑאؼٰڮܬވߪߦࠨ࠼ࡲࡴࢨࢪ", 10), trendline.GetPeriod(), seriesName);
            case TrendlineType.Linear:
                return string.Format(PdfNamedAction.b("Ăăąąćĉĉċĕĕė", 10), seriesName);
            case TrendlineType.Logarithmic:
                return string.Format(PdfNamedAction.b("Āăąąćĉĉċĕĕė", 10), seriesName);
            case TrendlineType.Exponential:
                return string.Format(PdfNamedAction.b("āăąąćĉĉċĕĕė", 10), seriesName);
            case TrendlineType.Polynomial:
                return string.Format(PdfNamedAction.b("Āăąąćĉĉċĕĕė", 10), seriesName);
            case TrendlineType.Power:
                return string.Format(PdfNamedAction.b("Ôăąąćĉĉċĕĕė", 10), seriesName);
            default:
                throw new ArgumentException(PdfNamedAction.b("Āāāćĉĉċĕĕė", 10));
        }
    }

    /// <summary>
    /// Uses an index loop because the series index is needed for the per-series bar offset in
    /// DrawMovingAverage.
    /// </summary>
    private void DrawAllTrendlines()
    {
        for (int i = 0; i < chart.GetSeriesList().Count; i++)
        {
            ChartSeries series = (ChartSeries)chart.GetSeriesList()[i];
            if (series.GetTrendlines().Count == 0)
            {
                continue;
            }
            foreach (ChartMarker item in series.GetTrendlines())
            {
                DrawTrendline(item, i);
            }
        }
    }

    /// <summary>
    /// Linear draws one straight segment over the X range, the four curve types share a Bezier
    /// curve through the points, and any other type throws.
    /// </summary>
    private void DrawTrendline(ChartMarker trendline, int seriesIndex)
    {
        switch (trendline.GetTrendlineType())
        {
            case TrendlineType.MovingAverage:
                DrawMovingAverage(trendline, seriesIndex);
                break;
            case TrendlineType.Linear:
                DrawLinear(trendline);
                break;
            case TrendlineType.Logarithmic:
            case TrendlineType.Exponential:
            case TrendlineType.Polynomial:
            case TrendlineType.Power:
                DrawCurve(trendline);
                break;
            default:
                throw new ArgumentException(PdfNamedAction.b("ĄąąĈĊĊČĖĖĘ", 16));
        }
    }

    /// <summary>
    /// Draws nothing unless there are more points than the period, since at least two averages are
    /// needed for one segment; for example 5 points with period 2 give 4 averages and 3 segments.
    /// </summary>
    private void DrawMovingAverage(ChartMarker trendline, int seriesIndex)
    {
        int period = trendline.GetPeriod();
        if (period >= trendline.GetPoints().Count())
        {
            return;
        }
        System.Drawing.PointF[] array = ToChartPoints(trendline.GetPoints(), trendline);
        // For bar charts the points sit at the group centre, so they are shifted to the centre of
        // this series' bar. The shift is position - groupWidth/2 + spacing/2, applied along X for
        // vertical bars and as a negated Y for horizontal bars. This path assumes the geometry
        // builder is a CartesianAxisRenderer.
        if (chart.GetChartType() == DmlChartType.BarChart)
        {
            BarChart2 barChart = (BarChart2)chart;
            int count = barChart.SeriesList().Count;
            float spacing = ((CartesianAxisRenderer)geometryBuilder).ComputeSpacing(count, barChart.GetGapWidth(), barChart.GetOverlap());
            float groupWidth = spacing * count;
            float position = BarChartRenderer.ComputeBarPosition(spacing, count, seriesIndex, barChart.GetOverlap(), barChart.Origin().GetPosition());
            TransformMatrix transform = new TransformMatrix();
            if (!IsHorizontalBar)
            {
                transform.Translate(position - groupWidth / 2f + spacing / 2f, 0f);
            }
            else
            {
                transform.Translate(0f, -(position - groupWidth / 2f + spacing / 2f));
            }
            transform.TransformPoints(array);
        }
        // Builds one average per full window of period points, so the count is n - period + 1.
        System.Drawing.PointF[] averages = new System.Drawing.PointF[array.Length - (period - 1)];
        for (int i = 0; i < averages.Length; i++)
        {
            float x = 0f;
            float y = 0f;
            for (int j = 0; j < period; j++)
            {
                System.Drawing.PointF point = array[i + j];
                // Only the value-axis coordinate is summed; the other coordinate is overwritten
                // each step and ends as the window's last point. For example, with period 3 and Y
                // values 2, 4 and 9, the average is Y 5 at the third point's X.
                if (IsHorizontalBar)
                {
                    x += point.X;
                    y = point.Y;
                }
                else
                {
                    x = point.X;
                    y += point.Y;
                }
            }
            if (IsHorizontalBar)
            {
                x /= period;
            }
            else
            {
                y /= period;
            }
            averages[i] = new System.Drawing.PointF(x, y);
        }
        // Consecutive averages are joined by separate straight segments, not one path.
        for (int i = 0; i < averages.Length - 1; i++)
        {
            AddLine(averages[i], averages[i + 1], trendline.GetLineStyle());
        }
    }

    private void DrawCurve(ChartMarker trendline)
    {
        System.Drawing.PointF[] array = ToChartPoints(trendline.GetPoints(), trendline);
        AddCurve(array, trendline.GetLineStyle());
    }

    private void DrawLinear(ChartMarker trendline)
    {
        System.Drawing.PointF[] array = ToChartPoints(trendline.GetPoints(), trendline);
        DrawLinearLine(trendline, array, trendline.GetLineStyle());
    }

    /// <summary>
    /// Ends the segment at the X range from GetXRange. Each end's Y comes from a point whose X
    /// exactly equals that end; when several points match, the later one wins.
    /// </summary>
    private void DrawLinearLine(ChartMarker trendline, System.Drawing.PointF[] points, LineStyle lineStyle)
    {
        GetXRange(points, trendline, out var minX, out var maxX);
        double minY = 0.0;
        double maxY = 0.0;
        foreach (System.Drawing.PointF point in points)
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
        AddLine(new System.Drawing.PointF((float)minX, (float)minY), new System.Drawing.PointF((float)maxX, (float)maxY), trendline.GetLineStyle());
    }

    /// <summary>
    /// Sets minX and maxX from the smallest and largest point X. An empty array yields 0 for both.
    /// The trendline's backward and forward amounts are then subtracted from or added to these
    /// drawing-space values; for example X values 10, 30 and 20 with backward 5 and forward 5 give
    /// 5 and 35.
    /// </summary>
    private void GetXRange(System.Drawing.PointF[] points, ChartMarker trendline, out double minX, out double maxX)
    {
        // These starting values are always replaced by the first point.
        minX = int.MaxValue;
        maxX = int.MinValue;
        bool flag = true;
        foreach (System.Drawing.PointF pointF in points)
        {
            float x = pointF.X;
            if (flag)
            {
                minX = (maxX = x);
                flag = false;
            }
            else
            {
                if (x < minX)
                {
                    minX = x;
                }
                if (x > maxX)
                {
                    maxX = x;
                }
            }
        }
        if (flag)
        {
            minX = 0.0;
            maxX = 0.0;
        }
        minX -= trendline.GetBackward();
        maxX += trendline.GetForward();
    }

    /// <summary>
    /// When the first category value is numeric, each point X is read as a 1-based category
    /// position and replaced by that category's numeric value. Fractional positions are
    /// interpolated linearly toward the next category: X 2.5 with categories 10, 20 and 40 gives 20
    /// + (40 - 20) * 0.5 = 30. The result is then mapped to drawing coordinates with the point's Y.
    /// At least one category value must exist.
    /// </summary>
    private System.Drawing.PointF[] ToChartPoints(PointCollection points, ChartMarker trendline)
    {
        var array = new System.Drawing.PointF[points.Count()];
        bool flag = trendline.GetCategoryValues().GetItem(0).IsNumeric();
        for (int i = 0; i < array.Length; i++)
        {
            float value = points.Item(i).X;
            if (flag)
            {
                int index = (int)value - 1;
                float fraction = value - (int)value;
                float y = trendline.GetCategoryValues().GetItem(index).GetNumericValue();
                if (fraction > 0f)
                {
                    y += (trendline.GetCategoryValues().GetItem(index + 1).GetNumericValue() - trendline.GetCategoryValues().GetItem(index).GetNumericValue()) * fraction;
                }
                value = y;
            }
            array[i] = geometryBuilder.MakePoint(value, points.Item(i).Y);
        }
        return array;
    }

    /// <summary>
    /// Builds a single Bezier figure from control points computed over all the points, and strokes
    /// it like the straight segments.
    /// </summary>
    private void AddCurve(System.Drawing.PointF[] points, LineStyle lineStyle)
    {
        System.Drawing.PointF[] controlPoints = ChartRenderer.ComputeBezierControlPoints(points);
        ChartPath shape = new ChartPath();
        shape.AddChild((ChartElement)PathFigure2.CreateBezier(controlPoints));
        shape.SetStroke(NumberFormatter.RenderGroupAt(lineStyle, (FillStyle2)context.StyleResolver().GetLineFill(), 0));
        context.CurrentState().AddChild((ChartElement)shape);
    }

    private void AddLine(System.Drawing.PointF start, System.Drawing.PointF end, LineStyle lineStyle)
    {
        context.CurrentState().AddChild((ChartElement)CreateLine(start, end, lineStyle, context));
    }

    /// <summary>
    /// Static so that the legend path in DrawTrendlines, which has no instance, can build the same
    /// stroked line.
    /// </summary>
    private static ChartPath CreateLine(System.Drawing.PointF start, System.Drawing.PointF end, LineStyle lineStyle, ChartContext3 context)
    {
        ChartPath result = ChartPath.CreateLine(start, end);
        result.SetStroke(NumberFormatter.RenderGroupAt(lineStyle, (FillStyle2)context.StyleResolver().GetLineFill(), 0));
        return result;
    }

    /// <summary>
    /// 3D and stacked charts are rejected before the type switch; only the six 2D types listed
    /// return true, and every other type, including unlisted ones, returns false.
    /// </summary>
    private static bool IsSupported(ChartBase chart)
    {
        if (chart.IsThreeDimensional())
        {
            return false;
        }
        if (NumberFormatter.IsStackedGrouping(chart))
        {
            return false;
        }
        switch (chart.GetChartType())
        {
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
    /// True only for bar charts whose BarDir attribute is Bar. Every other chart gives false, so
    /// moving averages there average Y.
    /// </summary>
    private bool IsHorizontalBar
    {
        get
        {
            if (chart.GetChartType() == DmlChartType.BarChart)
            {
                BarDirection direction = (BarDirection)chart.GetAttributes().GetValue(DmlChartAttrs.BarDir);
                return direction == BarDirection.Bar;
            }
            return false;
        }
    }
}
