/// <summary>
/// Maps a chart's DmlChartType, read from __n5feceb66ffc86f38d952786c(), to one ChartRendererBase
/// subclass built over the same chart. The plain and 3D variants of area, line, bar and surface
/// each share a renderer, and pie, 3D pie and doughnut all share DoughnutSeriesRenderer. A type
/// with no case falls through the switch and raises an ArgumentException. The private constructor
/// leaves the static CreateChart as the only way in.
/// </summary>
internal class ChartFactory2
{
    private ChartFactory2()
        : base()
    {
    }

    internal static ChartRendererBase CreateChart(ChartBase chart)
    {
        // The type is read once, and every case returns at once, so the switch needs no break
        // statements and only unmatched types reach the throw below.
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType chartType = chart.__n5feceb66ffc86f38d952786c();

        switch (chartType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart:
                return new ChartSeriesRenderer2(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart:
                return new BezierCurveRenderer(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart:
                return new ArcRenderer(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart:
                return new RadarSeries(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart:
                return new StockChartRenderer(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart:
                return new DoughnutSeriesRenderer(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart:
                return new BarSeriesRenderer(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart:
                return new OfPieChart2(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart:
                return new SurfaceChartRenderer(chart);
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart:
                return new SeriesRenderer(chart);
        }
        // Reached for any DmlChartType not listed above; the caller gets no renderer and has to
        // handle the exception.
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 6));
    }
}
