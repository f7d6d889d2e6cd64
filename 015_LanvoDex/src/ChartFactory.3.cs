/*
 * Creates a new chart series model for a DmlChartType through a single switch, with one case per
 * supported type, and returns it typed as ChartSeriesBase. Any value without a case falls past the
 * switch and raises ArgumentException with an empty message. The private constructor keeps code
 * outside the class from creating instances, so CreateChart is called statically.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartFactory
{
    ChartFactory()
    {

    }
    /// <summary>
    /// Every case returns directly, so reaching the throw after the switch means the type had no
    /// case.
    /// </summary>
    internal static ChartSeriesBase CreateChart(DmlChartType chartType)
    {
        switch (chartType)
        {
            case DmlChartType.AreaChart:
                return new AreaChartModel();
            case DmlChartType.Area3DChart:
                return new Area3DChartModel();
            case DmlChartType.LineChart:
                return new LineChartModel();
            case DmlChartType.Line3DChart:
                return new Line3DChartModel();
            case DmlChartType.StockChart:
                return new StockChartModel();
            case DmlChartType.RadarChart:
                return new RadarChartModel();
            case DmlChartType.ScatterChart:
                return new ScatterChartModel();
            case DmlChartType.PieChart:
                return new PieChartSeries();
            case DmlChartType.Pie3DChart:
                return new Pie3DChartModel();
            case DmlChartType.DoughnutChart:
                return new DoughnutChartModel();
            case DmlChartType.BarChart:
                return new BarChartModel();
            case DmlChartType.Bar3DChart:
                return new Bar3DChartModel();
            case DmlChartType.OfPieChart:
                return new OfPieChartModel();
            case DmlChartType.SurfaceChart:
                return new ChartTypeBase();
            case DmlChartType.Surface3DChart:
                return new Surface3DChartModel();
            case DmlChartType.BubbleChart:
                return new BubbleChartModel();
        }
        throw new ArgumentException("");

    }
}
