/*
 * Creates a new chart plot object for a DmlChartType. CreateChart maps each of sixteen listed
 * chart types to its own ChartBase subclass and returns a new instance on every call. Any other
 * value throws ArgumentException. The class holds no state, so callers need no setup before
 * calling CreateChart.
 */
using System;

internal class ChartFactory
{
    /// <summary>
    /// The private constructor stops the factory from being instantiated, so CreateChart is the
    /// only way in.
    /// </summary>
    private ChartFactory()
    {
    }

    internal static ChartBase CreateChart(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType chartType)
    {
        // Each case builds a new object, so two calls with the same type never share a plot. 3D
        // variants get their own class: Pie3DChart yields Pie3DChartStyle, while PieChart yields
        // PieChartModel.
        switch (chartType)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart:
                return new AreaChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Area3DChart:
                return new Area3DChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart:
                return new LineChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Line3DChart:
                return new Line3DChart2();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.StockChart:
                return new StockChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart:
                return new RadarChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.ScatterChart:
                return new ScatterChart2();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.PieChart:
                return new PieChartModel();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart:
                return new Pie3DChartStyle();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart:
                return new DoughnutChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BarChart:
                return new BarChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Bar3DChart:
                return new Bar3DChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.OfPieChart:
                return new OfPieChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart:
                return new SurfaceChart2();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart:
                return new Surface3DChartPlot();
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.BubbleChart:
                return new BubbleChartPlot();
        }
        // Reached for any value not listed above, including integers cast to DmlChartType that
        // match no member. No default chart is substituted.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 18));
    }
}
