/*
 * Picks the series builder for a chart from its ChartType and passes the chart to that builder's
 * constructor. Several types share one builder, for example line and 3D line charts. Any type not
 * listed throws an ArgumentException with an empty message.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

using System;

internal class ChartFactory
{
	/// <summary>
	/// The private constructor leaves the static method as the only way to use the class.
	/// </summary>
	private ChartFactory()
	{
	}

	internal static ChartSeriesBuilder CreateChart(DmlChartBase chart)
	{
		switch (chart.ChartType)
		{
			case DmlChartType.AreaChart:
			case DmlChartType.Area3DChart:
				return new BarChartRenderer(chart);
			case DmlChartType.LineChart:
			case DmlChartType.Line3DChart:
				return new CurveRenderer(chart);
			case DmlChartType.StockChart:
				return new ChartSeriesRenderer2(chart);
			case DmlChartType.RadarChart:
				return new RadarSeriesRenderer(chart);
			case DmlChartType.ScatterChart:
				return new ScatterSeriesRenderer(chart);
			case DmlChartType.PieChart:
			case DmlChartType.Pie3DChart:
			case DmlChartType.DoughnutChart:
			case DmlChartType.OfPieChart:
				return new DoughnutChartRenderer(chart);
			case DmlChartType.SurfaceChart:
			case DmlChartType.Surface3DChart:
				return new OutlineRenderer(chart);
			case DmlChartType.BubbleChart:
				return new SurfaceSeriesRenderer(chart);
			case DmlChartType.BarChart:
			case DmlChartType.Bar3DChart:
				return new BarChartRenderer2(chart);
			default:
				throw new ArgumentException("");
		}
	}
}
