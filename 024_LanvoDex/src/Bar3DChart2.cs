/*
 * Adds gap depth and bar shape to the bar chart through the shared attribute bag, and reports
 * Bar3DChart so the base class treats it as three-dimensional.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Bar3DChart2 : BarChart2, IProvider
{
	public Bar3DChart2()
	{
	}

	internal override DmlChartType GetChartType()
	{
		return DmlChartType.Bar3DChart;
	}

	internal int GetGapDepth()
	{
		return (int)this.GetAttributes().GetValue(DmlChartAttrs.GapDepth);
	}

	internal void SetGapDepth(int value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.GapDepth, value);
	}

	internal Shape GetShape()
	{
		return (Shape)this.GetAttributes().GetValue(DmlChartAttrs.Shape);
	}

	internal void SetShape(Shape value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.Shape, value);
	}

	/// <summary>
	/// Resolves the axis id stored under AxIdZ, which the third or fourth AddAxisId call sets.
	/// </summary>
	public ChartAxis Source()
	{
		return this.Axes().GetAxis((int)this.GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
	}
}
