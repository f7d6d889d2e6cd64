/// <summary>
/// Doughnut chart type that reports DmlChartType.DoughnutChart and keeps its hole size in the
/// HoleSize attribute through anhu. The getter casts the stored object to int, and the setter
/// stores the value boxed.
/// </summary>
internal class DoughnutChart2 : ChartTypeBase {
	[System.Runtime.CompilerServices.SpecialName]
	internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int HoleSize()
	{
		return (int)GetAttributes().anhu(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HoleSize);
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void HoleSize(int value)
	{
		GetAttributes().anhu(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HoleSize, (object)value);
	}
}
