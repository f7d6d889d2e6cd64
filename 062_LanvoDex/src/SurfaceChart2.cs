/// <summary>
/// Exposes a surface chart's settings as typed accessors over the attribute store from ᜑ(), each
/// getter or setter touching one DmlChartAttrs key. The axis methods read an integer id attribute
/// and look it up through did().ᜀ, and the I3DChart member answers with the series axis.
/// Surface3DChart reuses all of this, differing only in the chart type it reports.
/// </summary>
internal class SurfaceChart2 : sprᷯ, I3DChart
{
	internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.SurfaceChart;
	}
	
	internal EntryTable2 BandFormats()
	{
		return (EntryTable2) this.ᜑ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BandFmts);
	}
	
	internal void SetBandFormats(EntryTable2 A_0)
	{
		this.ᜑ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.BandFmts, A_0);
	}
	
	internal bool Wireframe()
	{
		// Unboxing to bool needs the attribute to hold a value; a null would throw.
		return (bool) this.ᜑ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Wireframe);
	}
	
	internal void SetWireframe(bool A_0)
	{
		this.ᜑ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Wireframe, A_0);
	}
	
	public sprṌ CategoryAxis()
	{
		return this.did().ᜀ((int) this.ᜑ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
	}
	
	public sprṌ ValueAxis()
	{
		return this.did().ᜀ((int) this.ᜑ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
	}
	
	public sprṌ SeriesAxis()
	{
		return this.did().ᜀ((int) this.ᜑ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
	}
	
	sprṌ I3DChart.ᜀ()
	{
		return this.SeriesAxis();
	}
}

internal class Surface3DChart : SurfaceChart2
{
	internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Surface3DChart;
	}
}
