/// <summary>
/// Radar chart model that reports DmlChartType.RadarChart and keeps its settings in the attribute
/// set from GetAttributes. RadarStyle is read by casting the stored object and written through the
/// unnamed setter. get_Primary and __n4e07408562bedb8b60ce05c1 resolve axes the same way: each
/// takes the integer id stored under AxIdX or AxIdY and looks it up through the plot area's aqnf.
/// </summary>
internal class RadarChart2 : ChartBase, IChannelPair {
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle RadarStyle()
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.RadarStyle);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.RadarStyle value)
	{
		GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.RadarStyle, (object)value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ChartAxis get_Primary()
	{
		return GetPlotArea().aqnf((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
	}
	[System.Runtime.CompilerServices.SpecialName]
	public ChartAxis __n4e07408562bedb8b60ce05c1()
	{
		return GetPlotArea().aqnf((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
	}
}
