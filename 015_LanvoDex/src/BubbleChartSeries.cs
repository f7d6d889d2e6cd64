using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BubbleChartSeries : DmlChartBase, IStyleProvider
{
	internal override DmlChartType GetChartType()
	{
		return DmlChartType.BubbleChart;
	}

	internal bool IsBubble3D()
	{
		return (bool)GetAttributes().aiwe(DmlChartAttrs.Bubble3D);
	}

	internal void SetBubble3D(bool value)
	{
		GetAttributes().aiwe(DmlChartAttrs.Bubble3D, value);
	}

	internal int BubbleScale()
	{
		return (int)GetAttributes().aiwe(DmlChartAttrs.BubbleScale);
	}

	internal void SetBubbleScale(int value)
	{
		GetAttributes().aiwe(DmlChartAttrs.BubbleScale, value);
	}

	internal bool ShowNegBubbles()
	{
		return (bool)GetAttributes().aiwe(DmlChartAttrs.ShowNegBubbles);
	}

	internal void SetShowNegBubbles(bool value)
	{
		GetAttributes().aiwe(DmlChartAttrs.ShowNegBubbles, value);
	}

	internal SizeRepresents SizeRepresents()
	{
		return (SizeRepresents)GetAttributes().aiwe(DmlChartAttrs.SizeRepresents);
	}

	internal void SetSizeRepresents(SizeRepresents value)
	{
		GetAttributes().aiwe(DmlChartAttrs.SizeRepresents, value);
	}

	public ChartAxis Leading()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(DmlChartAttrs.AxIdX));
	}

	public ChartAxis __n4e07408562bedb8b60ce05c1()
	{
		return GetAxes().alnq((int)GetAttributes().aiwe(DmlChartAttrs.AxIdY));
	}

	public BubbleChartSeries()
	{
	}
}
