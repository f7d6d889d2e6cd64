/*
 * Holds a bar chart plot's bar direction, gap width, grouping, overlap and series lines as typed
 * views over the attribute bag kept by ChartBase. It also resolves the plot's two axes by looking
 * up their stored ids in the plot area. The grouping written here is what BuildDataPoints in the
 * base class reads to decide whether values get stacked.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BarChartPlot : ChartBase, IChannelPair
{
	internal override DmlChartType GetChartType()
	{
		return DmlChartType.BarChart;
	}
	internal BarDirection GetBarDirection()
	{
		return (BarDirection)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BarDir);
	}
	internal void SetBarDirection(BarDirection value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BarDir, value);
	}
	internal int GetGapWidth()
	{
		return (int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapWidth);
	}
	internal void SetGapWidth(int value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapWidth, value);
	}
	internal Grouping GetGrouping()
	{
		return (Grouping)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
	}
	internal void SetGrouping(Grouping value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, value);
	}
	internal int GetOverlap()
	{
		return (int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Overlap);
	}
	internal void SetOverlap(int value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Overlap, value);
	}
	/// <summary>
	/// Series lines can only be read here; this class has no setter for them.
	/// </summary>
	internal ChartLines GetSerLines()
	{
		return (ChartLines)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.SerLines);
	}
	/// <summary>
	/// AxIdX is filled by the first AddAxisId call, so both that call and SetPlotArea must have run
	/// before this lookup.
	/// </summary>
	public ChartAxis get_Primary()
	{
		return GetPlotArea().GetElement((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
	}
	public ChartAxis get_Secondary()
	{
		return GetPlotArea().GetElement((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
	}
}
