/*
 * Exposes an area chart's settings as typed accessors over the store from GetAttributes(), reading
 * each value by its DmlChartAttrs key and casting it. The two axes come from passing stored axis
 * ids to the plot area's aqnf.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class AreaChartOptions : ChartBase, IChannelPair
{
	internal override DmlChartType get_ChartType()
	{
		return DmlChartType.AreaChart;
	}
	internal ChartLines get_DropLines()
	{
		return (ChartLines)GetAttributes().anhu(DmlChartAttrs.DropLines);
	}
	internal bool get_IsDropLinesVisible()
	{
		// Unboxing throws if the stored value is null or is not a boxed bool.
		return (bool)GetAttributes().anhu(DmlChartAttrs.IsDropLinesVisible);
	}
	internal Grouping get_Grouping()
	{
		return (Grouping)GetAttributes().anhu(DmlChartAttrs.Grouping);
	}
	internal void set_Grouping(Grouping A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.Grouping, A_0);
	}
	public ChartAxis get_Primary()
	{
		return GetPlotArea().aqnf((int)GetAttributes().anhu(DmlChartAttrs.AxIdX));
	}
	public ChartAxis get_Secondary()
	{
		return GetPlotArea().aqnf((int)GetAttributes().anhu(DmlChartAttrs.AxIdY));
	}
}
