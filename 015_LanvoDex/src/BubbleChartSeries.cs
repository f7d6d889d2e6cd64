/*
 * Exposes a bubble chart's settings as typed get/set pairs over the attribute bag from
 * GetAttributes, keyed by DmlChartAttrs, and turns its two stored axis IDs into ChartAxis objects
 * for IChartAxisPair.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BubbleChartSeries : DmlChartBase, IChartAxisPair
{
	internal override DmlChartType GetChartType()
	{
		return DmlChartType.BubbleChart;
	}

	internal bool IsBubble3D()
	{
		// The unboxing cast needs a boxed bool under this key; each getter here unboxes to the
		// same type its paired setter stores.
		return (bool)GetAttributes().GetValue(DmlChartAttrs.Bubble3D);
	}

	internal void SetBubble3D(bool value)
	{
		GetAttributes().SetValue(DmlChartAttrs.Bubble3D, value);
	}

	internal int BubbleScale()
	{
		return (int)GetAttributes().GetValue(DmlChartAttrs.BubbleScale);
	}

	internal void SetBubbleScale(int value)
	{
		GetAttributes().SetValue(DmlChartAttrs.BubbleScale, value);
	}

	internal bool ShowNegBubbles()
	{
		return (bool)GetAttributes().GetValue(DmlChartAttrs.ShowNegBubbles);
	}

	internal void SetShowNegBubbles(bool value)
	{
		GetAttributes().SetValue(DmlChartAttrs.ShowNegBubbles, value);
	}

	internal SizeRepresents SizeRepresents()
	{
		return (SizeRepresents)GetAttributes().GetValue(DmlChartAttrs.SizeRepresents);
	}

	internal void SetSizeRepresents(SizeRepresents value)
	{
		GetAttributes().SetValue(DmlChartAttrs.SizeRepresents, value);
	}

	public ChartAxis Leading()
	{
		// Reads AxIdX as an int and looks the axis up through GetAxes, so the series holds an axis
		// ID rather than an axis reference.
		return GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdX));
	}

	public ChartAxis Trailing()
	{
		return GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdY));
	}

	public BubbleChartSeries()
	{
	}
}
