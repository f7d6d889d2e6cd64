/*
 * Exposes an area chart's drop-line settings, series grouping and two axes. Every value is read or
 * written in the GetAttributes store through aiwe, keyed by DmlChartAttrs, and cast to the
 * expected type. Leading and Trailing pass the stored AxIdX and AxIdY values, unboxed to int, to
 * alnq on GetAxes.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DmlChartAdapter : DmlChartBase, IStyleProvider
{
	internal override DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return DmlChartType.AreaChart;
	}

	internal ElementConfig GetDropLines()
	{
		return (ElementConfig)GetAttributes().aiwe(DmlChartAttrs.DropLines);
	}

	internal bool HasDropLines()
	{
		return (bool)GetAttributes().aiwe(DmlChartAttrs.IsDropLinesVisible);
	}

	internal Grouping GetSeriesGrouping()
	{
		return (Grouping)GetAttributes().aiwe(DmlChartAttrs.Grouping);
	}

	internal void SetSeriesGrouping(Grouping grouping)
	{
		GetAttributes().aiwe(DmlChartAttrs.Grouping, grouping);
	}

	public ChartAxis Leading()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(DmlChartAttrs.AxIdX));
	}

	public ChartAxis Trailing()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(DmlChartAttrs.AxIdY));
	}
}
