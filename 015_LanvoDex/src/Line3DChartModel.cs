/*
 * Line chart model for the 3D variant. It keeps a gap depth and a Z axis id in the shared
 * attribute table.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class Line3DChartModel : LineChartModel, IBar3DChart
{
	internal override DmlChartType ChartType()
	{
		return DmlChartType.Line3DChart;
	}

	internal int GapDepth()
	{
		return (int)GetAttributes().GetValue(DmlChartAttrs.GapDepth);
	}

	internal void GapDepth(int A_0)
	{
		GetAttributes().SetValue(DmlChartAttrs.GapDepth, A_0);
	}

	public ChartAxis GetAxisIdZ()
	{
		// The Z axis is found by matching the stored id among the chart's axes.
		return GetAxes().FindById((int)GetAttributes().GetValue(DmlChartAttrs.AxIdZ));
	}
}
