/// <summary>
/// Reports the SurfaceChart type and offers typed access to values kept in the chart's attribute
/// store. Band formats and the wireframe flag are read and written through GetAttributes().aiwe
/// keyed by DmlChartAttrs, and reads are cast straight to ItemTable or bool. Each axis getter reads
/// an integer id stored under AxIdX, AxIdY or AxIdZ and resolves it to a ChartAxis through
/// GetAxes().alnq. The setters only store values, so the attributes must already hold values of the
/// expected types before the getters are used.
/// </summary>
internal class SurfaceChart2 : DmlChartBase, IBar3DChart
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType __n5feceb66ffc86f38d952786c()
	{
		return global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ItemTable GetBandFormats()
	{
		return (ItemTable)GetAttributes().aiwe(global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BandFmts);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetBandFormats(ItemTable bandFormats)
	{
		GetAttributes().aiwe(global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BandFmts, bandFormats);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetWireframe()
	{
		return (bool)GetAttributes().aiwe(global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Wireframe);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetWireframe(bool wireframe)
	{
		GetAttributes().aiwe(global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Wireframe, wireframe);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartAxis Leading()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartAxis GetAxisIdY()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChartAxis GetAxisIdZ()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}
}
