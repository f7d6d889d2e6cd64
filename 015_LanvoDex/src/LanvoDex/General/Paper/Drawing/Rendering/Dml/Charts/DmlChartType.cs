/*
 * Sixteen chart kinds take implicit values in declared order, AreaChart is 0, and each 3D kind
 * directly follows its flat counterpart.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
	internal enum DmlChartType
	{
		AreaChart,
		Area3DChart,
		LineChart,
		Line3DChart,
		StockChart,
		RadarChart,
		ScatterChart,
		PieChart,
		Pie3DChart,
		DoughnutChart,
		BarChart,
		Bar3DChart,
		OfPieChart,
		SurfaceChart,
		Surface3DChart,
		BubbleChart
	}
}
