/// <summary>
/// A chart descriptor whose type method returns DmlChartType.Surface3DChart; everything else is
/// inherited from ChartBase.
/// </summary>
internal class Surface3DChartDescriptor : ChartBase
{
	internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
	}

	public Surface3DChartDescriptor()
	{
	}
}
