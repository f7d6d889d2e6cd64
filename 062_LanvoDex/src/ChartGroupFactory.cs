/*
 * Maps a DmlChartType value to a new, empty chart group object of the matching class through one
 * switch. A fresh instance is returned on every call. Any value the switch does not list,
 * including a value cast from an out-of-range integer, falls through to an ArgumentException
 * instead of returning null.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartGroupFactory
{
    /// <summary>
    /// The private constructor stops instances from being created, so CreateChart is used only as a
    /// static call.
    /// </summary>
    private ChartGroupFactory()
    {
    }

    internal static ChartGroup CreateChart(DmlChartType chartType)
    {
        switch (chartType)
        {
            case DmlChartType.AreaChart:
                return new AreaChartGroup();
            case DmlChartType.Area3DChart:
                return new Area3DChartGroup();
            case DmlChartType.LineChart:
                return new LineChartGroup();
            case DmlChartType.Line3DChart:
                return new Line3DChartGroup();
            case DmlChartType.StockChart:
                return new ChartGroupType();
            case DmlChartType.RadarChart:
                return new RadarChartGroup();
            case DmlChartType.ScatterChart:
                return new ScatterSeries();
            case DmlChartType.PieChart:
                return new PieChartGroup();
            case DmlChartType.Pie3DChart:
                return new Pie3DChartType();
            case DmlChartType.DoughnutChart:
                return new DoughnutChartDefinition();
            case DmlChartType.BarChart:
                return new BarChartGroup();
            case DmlChartType.Bar3DChart:
                return new Bar3DChartGroup();
            case DmlChartType.OfPieChart:
                return new OfPieChartGroup();
            case DmlChartType.SurfaceChart:
                return new SurfaceChart2();
            case DmlChartType.Surface3DChart:
                return new Surface3DChartGroup();
            case DmlChartType.BubbleChart:
                return new BubbleChartGroup();
        }
        // Only values with no case above reach this throw.
        throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
    }
}
