/*
 * Extends the pie chart settings for the OfPieChart type, storing the of-pie type, gap width,
 * split type and position, custom split array and second pie size under their own attribute keys,
 * and exposing series lines read-only.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class OfPieChartOptions : ChartTypeBase
{
	internal override DmlChartType get_ChartType()
	{
		return DmlChartType.OfPieChart;
	}
	/// <summary>
	/// The first slice angle is fixed here: the getter always returns 0 and the setter discards its
	/// value, so whatever is stored under FirstSliceAng is neither read nor changed through this
	/// type.
	/// </summary>
	internal override int get_FirstSliceAngle()
	{
		return 0;
	}
	internal override void set_FirstSliceAngle(int A_0)
	{
	}
	internal OfPieType get_OfPieType()
	{
		return (OfPieType)GetAttributes().anhu(DmlChartAttrs.OfPieType);
	}
	internal void set_OfPieType(OfPieType A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.OfPieType, A_0);
	}
	internal int get_GapWidth()
	{
		return (int)GetAttributes().anhu(DmlChartAttrs.GapWidth);
	}
	internal void set_GapWidth(int A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.GapWidth, A_0);
	}
	internal SplitType get_SplitType()
	{
		return (SplitType)GetAttributes().anhu(DmlChartAttrs.SplitType);
	}
	internal void set_SplitType(SplitType A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.SplitType, A_0);
	}
	internal double get_SplitPos()
	{
		// Cast as double, so a value stored as another boxed numeric type, such as an int, throws
		// on unboxing.
		return (double)GetAttributes().anhu(DmlChartAttrs.SplitPos);
	}
	internal void set_SplitPos(double A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.SplitPos, A_0);
	}
	internal int[] get_CustSplit()
	{
		return (int[])GetAttributes().anhu(DmlChartAttrs.CustSplit);
	}
	internal void set_CustSplit(int[] A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.CustSplit, A_0);
	}
	internal int get_SecondPieSize()
	{
		return (int)GetAttributes().anhu(DmlChartAttrs.SecondPieSize);
	}
	internal void set_SecondPieSize(int A_0)
	{
		GetAttributes().anhu(DmlChartAttrs.SecondPieSize, A_0);
	}
	internal ChartLines get_SerLines()
	{
		return (ChartLines)GetAttributes().anhu(DmlChartAttrs.SerLines);
	}
}
