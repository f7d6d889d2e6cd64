/*
 * Scatter chart group: reports its type, stores scatter style as an attribute and finds its X and
 * Y axes by stored axis ids.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ScatterSeries : sprᷯ, IAxisProvider
{
	internal override DmlChartType GetChartType()
	{
		return DmlChartType.ScatterChart;
	}

	internal ScatterStyle GetScatterStyle()
	{
		return (ScatterStyle)ᜑ().ᜀ(DmlChartAttrs.ScatterStyle);
	}

	internal void SetScatterStyle(ScatterStyle style)
	{
		ᜑ().ᜀ(DmlChartAttrs.ScatterStyle, style);
	}

	public sprṌ GetXAxis()
	{
		return did().ᜀ((int)ᜑ().ᜀ(DmlChartAttrs.AxIdX));
	}

	public sprṌ GetYAxis()
	{
		return did().ᜀ((int)ᜑ().ᜀ(DmlChartAttrs.AxIdY));
	}

	/// <summary>
	/// The interface member returns the Y axis.
	/// </summary>
	sprṌ IAxisProvider.ᜂ()
	{
		return this.GetYAxis();
	}
}
