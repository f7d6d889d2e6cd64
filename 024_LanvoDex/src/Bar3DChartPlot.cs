/*
 * Adds the 3D-only bar settings, gap depth and bar shape, to the bar chart plot. Like every other
 * setting, they are read from and written to the base chart's shared attribute bag.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Bar3DChartPlot : BarChartPlot, ISourceWrapper
{
	internal override DmlChartType GetChartType()
	{
		return DmlChartType.Bar3DChart;
	}
	internal int GetGapDepth()
	{
		return (int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth);
	}
	internal void SetGapDepth(int value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.GapDepth, value);
	}
	internal Shape GetShape()
	{
		return (Shape)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape);
	}
	internal void SetShape(Shape value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Shape, value);
	}
	/// <summary>
	/// Resolves the depth axis by looking up, in the plot area, the id stored under AxIdZ. That id
	/// is set by the third or fourth AddAxisId call.
	/// </summary>
	public ChartAxis Source()
	{
		return GetPlotArea().GetElement((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}
}
