/*
 * Exposes a stock chart's settings by reading values from its attribute store under DmlChartAttrs
 * keys and casting them: drop lines and their visibility, high-low lines, up-down bars, and two
 * axes looked up in the plot area by their stored ids.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class StockChart2 : ChartBase, IChannelPair
{
    internal override DmlChartType __n5feceb66ffc86f38d952786c
    {
        get { return DmlChartType.StockChart; }
    }

    internal ChartLines DropLines()
    {
        return (ChartLines)GetAttributes().anhu(DmlChartAttrs.DropLines);
    }

    internal bool HasDropLines()
    {
        // Unboxing to bool throws if the stored value is null or of another type.
        return (bool)this.GetAttributes().anhu(DmlChartAttrs.IsDropLinesVisible);
    }

    internal ChartLines HiLowLines()
    {
        return (ChartLines)GetAttributes().anhu(DmlChartAttrs.HiLowLines);
    }

    internal ChartAttributeValue UpDownBars()
    {
        return (ChartAttributeValue)GetAttributes().anhu(DmlChartAttrs.UpDownBars);
    }

    public ChartAxis Primary
    {
        // The id stored under AxIdX picks the primary axis, and AxIdY picks the secondary one.
        get { return GetPlotArea().aqnf((int)GetAttributes().anhu(DmlChartAttrs.AxIdX)); }
    }

    public ChartAxis Secondary
    {
        get { return GetPlotArea().aqnf((int)GetAttributes().anhu(DmlChartAttrs.AxIdY)); }
    }
}
