/// <summary>
/// Has the same surface-chart attributes and axis lookups as SurfaceChart2 and differs only in
/// reporting the Surface3DChart type.
/// </summary>
internal class Surface3DChart2 : SurfaceChart2
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
	}
}
