/*
 * Gives typed get and set access to bar chart settings, all kept in the attribute table that
 * ChartGroup owns. Each getter casts the stored object back to its type. XAxis and YAxis turn the
 * stored axis ids into axes through the collection set on the group.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class BarChartGroup : ChartGroup, IChartAxisPair
{
	internal override DmlChartType GetChartType()
	{
		return DmlChartType.BarChart;
	}

	internal BarDirection GetBarDirection()
	{
		// Whatever was stored under BarDir must unbox to BarDirection, or this cast throws.
		return (BarDirection)this.GetAttributes().GetValue(DmlChartAttrs.BarDir);
	}

	internal void SetBarDirection(BarDirection value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.BarDir, value);
	}

	internal int GetGapWidth()
	{
		return (int)this.GetAttributes().GetValue(DmlChartAttrs.GapWidth);
	}

	internal void SetGapWidth(int value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.GapWidth, value);
	}

	internal Grouping GetGrouping()
	{
		return (Grouping)this.GetAttributes().GetValue(DmlChartAttrs.Grouping);
	}

	internal void SetGrouping(Grouping value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.Grouping, value);
	}

	internal int GetOverlap()
	{
		return (int)this.GetAttributes().GetValue(DmlChartAttrs.Overlap);
	}

	internal void SetOverlap(int value)
	{
		this.GetAttributes().SetValue(DmlChartAttrs.Overlap, value);
	}

	internal SeriesStyle GetSeriesLines()
	{
		return (SeriesStyle)this.GetAttributes().GetValue(DmlChartAttrs.SerLines);
	}

	public sprṌ XAxis()
	{
		// AddAxisId stores the first id as AxIdX and the second as AxIdY. GetAxes stays null until
		// SetAxes is called, so these lookups need both steps done first.
		return this.GetAxes().GetAxis((int)this.GetAttributes().GetValue(DmlChartAttrs.AxIdX));
	}

	public sprṌ YAxis()
	{
		return this.GetAxes().GetAxis((int)this.GetAttributes().GetValue(DmlChartAttrs.AxIdY));
	}
}
