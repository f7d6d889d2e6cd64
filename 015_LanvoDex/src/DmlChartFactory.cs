/*
 * Maps each DmlChartType value to a new instance of its chart class through one static switch. The
 * private constructor stops the class from being instantiated, so Create is the only entry point.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;


internal class DmlChartFactory {
    
    private DmlChartFactory() {
    }
    
    /// <summary>
    /// Every call returns a new object. For example, AreaChart yields a DmlChartAdapter and
    /// DoughnutChart yields a DoughnutChartModel. Any enum value not listed throws
    /// ArgumentException with an empty message.
    /// </summary>
    internal static DmlChartBase Create(DmlChartType A_0) {
        switch (A_0) {
            case DmlChartType.BarChart:
                return new BarChart2();
            case DmlChartType.Bar3DChart:
                return new Bar3DChart2();
            case DmlChartType.LineChart:
                return new LineChartModel();
            case DmlChartType.SurfaceChart:
                return new SurfaceChart2();
            case DmlChartType.Surface3DChart:
                return new Surface3DChart2();
            case DmlChartType.ScatterChart:
                return new ScatterChartSeries();
            case DmlChartType.BubbleChart:
                return new BubbleChartSeries();
            case DmlChartType.Line3DChart:
                return new Line3DChartModel();
            case DmlChartType.OfPieChart:
                return new OfPieChartModel();
            case DmlChartType.StockChart:
                return new StockChart2();
            case DmlChartType.AreaChart:
                return new DmlChartAdapter();
            case DmlChartType.Area3DChart:
                return new Area3DChart2();
            case DmlChartType.RadarChart:
                return new RadarChartModel();
            case DmlChartType.PieChart:
                return new PieChartModel();
            case DmlChartType.Pie3DChart:
                return new Pie3DChartModel();
            case DmlChartType.DoughnutChart:
                return new DoughnutChartModel();
            default:
                throw new ArgumentException("");
        }
    }
}
