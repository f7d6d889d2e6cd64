/*
 * Picks the renderer for a chart definition by switching on its chart type. Flat and 3D variants
 * of a type share one renderer: bar, line, surface and area each have two. Pie, 3D pie, doughnut
 * and of-pie charts all use the doughnut renderer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// Creates chart renderers.
/// </summary>
internal class ChartFactory
{
    private ChartFactory()
    {
    }

    /// <summary>
    /// Gets the renderer based on chart type
    /// </summary>
    /// <param name="chart"></param>
    /// <returns></returns>
    internal static ChartPlotter Create(ChartDefinition chart)
    {
        // Every returned renderer is built from the same chart, so the type check here is the only
        // thing that decides which one is used.
        switch (chart.GetChartType())
        {
            case DmlChartType.StockChart:
                return new StockChartRenderer(chart);

            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
                return new BarChartRenderer(chart);

            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
                return new BezierPathWriter(chart);

            case DmlChartType.RadarChart:
                return new RadarChartRenderer(chart);

            case DmlChartType.ScatterChart:
                return new ScatterChartPlotter(chart);

            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
                return new SeriesPointRenderer(chart);

            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.OfPieChart:
                return new DoughnutSeriesRenderer(chart);

            case DmlChartType.BubbleChart:
                return new BubbleSeriesRenderer(chart);

            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
                return new ChartSeriesRenderer(chart);

            // Any chart type without a case, including types added to the enum later, ends in an
            // ArgumentException.
            default:
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2));
        }
    }
}
