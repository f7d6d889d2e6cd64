/*
 * Turns a DmlChartType value into a new instance of the matching chart class, returned as a
 * ChartBase; the private constructor leaves the static CreateChart as the only way to use it.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class ChartFactory
{
	private ChartFactory()
	{
	}

	/// <summary>
	/// Each call builds a fresh object, so two callers asking for the same type never share chart
	/// state.
	/// </summary>
	internal static ChartBase CreateChart(DmlChartType chartType)
	{
		switch (chartType)
		{
		case DmlChartType.AreaChart:
			return new DmlAreaChart();
		case DmlChartType.Area3DChart:
			return new DmlArea3DChart();
		case DmlChartType.LineChart:
			return new DmlLineChart();
		case DmlChartType.Line3DChart:
			return new DmlLine3DChart();
		case DmlChartType.StockChart:
			return new DmlStockChart();
		case DmlChartType.RadarChart:
			return new DmlRadarChart();
		case DmlChartType.ScatterChart:
			return new DmlScatterChart();
		case DmlChartType.PieChart:
			return new DmlPieChart();
		case DmlChartType.Pie3DChart:
			return new DmlPie3DChart();
		case DmlChartType.DoughnutChart:
			return new DmlDoughnutChart();
		case DmlChartType.BarChart:
			return new BarChart2();
		case DmlChartType.Bar3DChart:
			return new DmlBar3DChart();
		case DmlChartType.OfPieChart:
			return new DmlOfPieChart();
		case DmlChartType.SurfaceChart:
			return new DmlSurfaceChart();
		case DmlChartType.Surface3DChart:
			return new DmlSurface3DChart();
		case DmlChartType.BubbleChart:
			return new DmlBubbleChart();
		// Any value without a case, such as an integer cast to DmlChartType outside the listed
		// members, throws ArgumentException instead of returning null.
		default:
			throw new ArgumentException(PdfNamedAction.b("й錧蕩藫旭窯峱娳媵廷愹礻錽蔿藁敃", 1));
		}
	}
}
