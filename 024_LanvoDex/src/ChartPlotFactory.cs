/*
 * Chooses the plot object that draws a chart model, based on the model's chart type. The 2D and 3D
 * variants of one family share a class, as do the three pie-style types (doughnut, pie, 3D pie).
 * Create is the only entry point, and any type without a case below is rejected rather than mapped
 * to a default.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Ooxml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Ooxml;
using LanvoDex.General.Paper.Main;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class ChartPlotFactory
{
    /// <summary>
    /// The private constructor means no instance is ever made; callers use the static Create.
    /// </summary>
    private ChartPlotFactory()
    {
    }
    internal static ChartPlot Create(ChartModel chart)
    {
        // The chart type is read once and each case returns at once, so no case falls through to a
        // later one.
        switch (chart.ChartType())
        {
            case DmlChartType.AreaChart:
            case DmlChartType.Area3DChart:
                return new AreaPlot(chart);
            case DmlChartType.BarChart:
            case DmlChartType.Bar3DChart:
                return new BarChartPainter(chart);
            case DmlChartType.BubbleChart:
                return new BubblePlot(chart);
            case DmlChartType.DoughnutChart:
            case DmlChartType.PieChart:
            case DmlChartType.Pie3DChart:
                return new PiePlot(chart);
            case DmlChartType.LineChart:
            case DmlChartType.Line3DChart:
                return new SeriesRenderer2(chart);
            case DmlChartType.OfPieChart:
                return new OfPiePlot(chart);
            case DmlChartType.RadarChart:
                return new RadarPlot(chart);
            case DmlChartType.ScatterChart:
                return new ScatterPlot(chart);
            case DmlChartType.StockChart:
                return new LineDrawer(chart);
            case DmlChartType.Surface3DChart:
            case DmlChartType.SurfaceChart:
                return new SurfacePlot(chart);
        }
        // Any chart type with no case above ends here, so supporting a new type needs its own case
        // in the switch.
        throw new ArgumentException("chart.ChartType");
    }
}
