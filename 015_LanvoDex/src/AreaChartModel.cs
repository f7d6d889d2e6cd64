/*
 * Exposes an area chart's settings as typed getters and setters over the attribute store inherited
 * from ChartBase, and resolves its two axes by looking up the stored axis ids in the chart's axis
 * collection.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;




using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
internal class AreaChartModel :ChartBase,IAxisProvider {
    internal override DmlChartType ChartType()
    {
        return DmlChartType.AreaChart;
    }
    internal ChartLines DropLines()
    {
        return (ChartLines)this.Attributes().Get(DmlChartAttrs.DropLines);
    }
    /// <summary>
    /// Unboxes the stored value, so a missing entry fails at the cast rather than reading as false.
    /// </summary>
    internal bool DropLinesVisible()
    {
        return (bool)this.Attributes().Get(DmlChartAttrs.IsDropLinesVisible);
    }
    internal Grouping ChartGrouping()
    {
        return (Grouping)this.Attributes().Get(DmlChartAttrs.Grouping);
    }
    internal void ChartGrouping(Grouping A_0)
	{
		Attributes().Set(DmlChartAttrs.Grouping, A_0);
	}
    public ChartAxis XAxis()
    {
        return this.Axes().Find((int)this.Attributes().Get(DmlChartAttrs.AxIdX));
    }
    public ChartAxis YAxis()
    {
        return this.Axes().Find((int)this.Attributes().Get(DmlChartAttrs.AxIdY));
    }}
