/*
 * Defines a pie chart model that reports its chart type, turns on varied colors, and keeps the
 * first slice angle among the chart attributes.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PieChartStyle : ChartModel
{
	internal override DmlChartType ChartType()
	{
		return DmlChartType.PieChart;
	}

	internal override bool VariesColors()
	{
		return true;
	}

	internal virtual int ReadFirstSliceAngle()
	{
		// The attribute value is cast directly to int, so it must hold a boxed int.
		return (int)ChartAttributes().GetValue(DmlChartAttrs.FirstSliceAng);
	}

	internal virtual void WriteFirstSliceAngle(int value)
	{
		ChartAttributes().SetValue(DmlChartAttrs.FirstSliceAng, value);
	}
}
