/*
 * Basic pie chart model that reports the PieChart type and stores its first slice angle in
 * Attributes, with a virtual property that subclasses may replace.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PieChartModel : ChartModel
{
	public PieChartModel()
	{
	}

	internal override DmlChartType ChartType
	{
		get
		{
			return DmlChartType.PieChart;
		}
	}

	internal virtual int FirstSliceAngle
	{
		get
		{
			return (int)Attributes.GetValue( DmlChartAttrs.FirstSliceAng );
		}
		set
		{
			Attributes.SetValue( DmlChartAttrs.FirstSliceAng, value );
		}
	}
}
