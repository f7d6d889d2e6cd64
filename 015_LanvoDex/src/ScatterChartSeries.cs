/*
 * Exposes a scatter chart's type, its scatter style and its X and Y axes, all read from or written
 * to the chart's attribute store.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Shape.Format;

internal class ScatterChartSeries : DmlChartBase, IStyleProvider
{
	internal override DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return DmlChartType.ScatterChart;
	}

	internal ScatterStyle GetScatterStyle()
	{
		return (ScatterStyle)GetAttributes().aiwe(DmlChartAttrs.ScatterStyle);
	}

	internal void SetScatterStyle(ScatterStyle style)
	{
		GetAttributes().aiwe(DmlChartAttrs.ScatterStyle, style);
	}

	public ChartAxis Leading()
	{
		// Finds the axis through the id stored under AxIdX, and the accessor below does the same
		// with AxIdY.
		return GetAxes().alnq((int)GetAttributes().aiwe(DmlChartAttrs.AxIdX));
	}

	public ChartAxis __n4e07408562bedb8b60ce05c1()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(DmlChartAttrs.AxIdY));
	}
}
