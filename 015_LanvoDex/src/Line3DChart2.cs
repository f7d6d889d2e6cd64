/*
 * A 3D variant of the line chart.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class Line3DChart2 : DmlLineChart, IAxisProvider2
{
	internal override DmlChartType ChartType
	{
		get
		{
			return DmlChartType.Line3DChart;
		}
	}

	/// <summary>
	/// This hides the base AxisY and returns the stored GapDepth integer.
	/// </summary>
	internal new int AxisY
	{
		get
		{
			return (int)GetAttribute(DmlChartAttrs.GapDepth);
		}
	}

	internal int GapDepth
	{
		set
		{
			SetAttribute(DmlChartAttrs.GapDepth, value);
		}
	}

	/// <summary>
	/// Reads the AxIdZ id, and the same axis serves as ZAxis.
	/// </summary>
	public new ChartAxis AxisX => AxisCollection.GetAxis((int)GetAttribute(DmlChartAttrs.AxIdZ));

	ChartAxis IAxisProvider2.ZAxis => AxisX;
}
