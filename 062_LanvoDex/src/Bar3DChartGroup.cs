/*
 * Adds 3D settings to the bar chart group: gap depth and shape are kept in the inherited attribute
 * table, and the depth axis is found from the stored AxIdZ identifier.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Bar3DChartGroup : BarChartGroup, I3DChart
{
	internal override DmlChartType ChartType()
	{
		return DmlChartType.Bar3DChart;
	}

	internal int GetGapDepth()
	{
		return (int)this.GetAttributes().ᜀ(DmlChartAttrs.GapDepth);
	}

	internal void SetGapDepth(int value)
	{
		this.GetAttributes().ᜀ(DmlChartAttrs.GapDepth, value);
	}

	internal Shape XAxis()
	{
		return (Shape)this.GetAttributes().ᜀ(DmlChartAttrs.Shape);
	}

	internal void SetShape(Shape value)
	{
		this.GetAttributes().ᜀ(DmlChartAttrs.Shape, value);
	}

	public sprṌ YAxis()
	{
		// AxIdZ is written by ChartGroup.AddAxisId on its third call, so this lookup needs three
		// ids added and axes set through SetAxes.
		return this.GetAxes().ᜀ((int)this.GetAttributes().ᜀ(DmlChartAttrs.AxIdZ));
	}

	sprṌ I3DChart.ZAxis()
	{
		return this.YAxis();
	}
}
