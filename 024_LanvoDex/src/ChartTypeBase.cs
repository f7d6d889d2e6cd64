/*
 * Describes a pie chart with a single series and keeps its first slice angle as an int under
 * FirstSliceAng, virtual so that derived chart types can replace that handling.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class ChartTypeBase : ChartBase
{
	internal override DmlChartType get_ChartType()
	{
		return DmlChartType.PieChart;
	}
	internal override bool HasSingleSeries()
	{
		return true;
	}
	internal virtual int get_FirstSliceAngle()
	{
		return (int)GetAttributes().anhu(DmlChartAttrs.FirstSliceAng);
	}
	internal virtual void set_FirstSliceAngle(int A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.FirstSliceAng, A_0);
	}
}
