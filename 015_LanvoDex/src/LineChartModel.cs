/*
 * Line chart model whose settings are all read from and written to one attribute table keyed by
 * DmlChartAttrs. The getters cast the stored object to the expected type, so an attribute holding
 * another type throws InvalidCastException. The axis accessors look up an axis by the id stored
 * under AxIdX or AxIdY.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class LineChartModel : DmlChartBase, IStyleProvider
{
	internal override DmlChartType ChartType()
	{
		return DmlChartType.LineChart;
	}

	internal ElementConfig DropLines()
	{
		return (ElementConfig)GetAttributes().GetValue(DmlChartAttrs.DropLines);
	}

	internal bool IsDropLinesVisible()
	{
		// If the table returns null here, unboxing to bool throws NullReferenceException.
		return (bool)GetAttributes().GetValue(DmlChartAttrs.IsDropLinesVisible);
	}

	internal Grouping Grouping()
	{
		return (Grouping)GetAttributes().GetValue(DmlChartAttrs.Grouping);
	}

	internal void Grouping(Grouping A_0)
	{
		GetAttributes().SetValue(DmlChartAttrs.Grouping, A_0);
	}

	internal ElementConfig HiLowLines()
	{
		return (ElementConfig)GetAttributes().GetValue(DmlChartAttrs.HiLowLines);
	}

	internal bool IsHiLowLinesVisible()
	{
		return (bool)GetAttributes().GetValue(DmlChartAttrs.IsHiLowLinesVisible);
	}

	internal bool ShowMarker()
	{
		return (bool)GetAttributes().GetValue(DmlChartAttrs.ShowMarker);
	}

	internal void ShowMarker(bool A_0)
	{
		GetAttributes().SetValue(DmlChartAttrs.ShowMarker, A_0);
	}

	internal bool Smooth()
	{
		return (bool)GetAttributes().GetValue(DmlChartAttrs.Smooth);
	}

	internal void Smooth(bool A_0)
	{
		GetAttributes().SetValue(DmlChartAttrs.Smooth, A_0);
	}

	internal ChartElement2 UpDownBars()
	{
		return (ChartElement2)GetAttributes().GetValue(DmlChartAttrs.UpDownBars);
	}

	/// <summary>
	/// This returns the axis whose id matches the stored AxIdX value.
	/// </summary>
	public ChartAxis Leading()
	{
		return GetAxes().FindById((int)GetAttributes().GetValue(DmlChartAttrs.AxIdX));
	}

	public ChartAxis GetAxisIdY()
	{
		return GetAxes().FindById((int)GetAttributes().GetValue(DmlChartAttrs.AxIdY));
	}
}
