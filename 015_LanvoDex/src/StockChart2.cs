/*
 * Exposes a stock chart's line, bar and visibility settings as typed reads from its attribute
 * store. It resolves its two axes by looking up the stored axis IDs in the chart's axis
 * collection.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class StockChart2 : DmlChartBase, IChartAxisPair
{
    internal override DmlChartType GetChartType()
    {
        return DmlChartType.StockChart;
    }

    internal ElementConfig DropLines()
    {
        return (ElementConfig)GetAttributes().GetValue(DmlChartAttrs.DropLines);
    }

    internal bool IsDropLinesVisible()
    {
        // This is an unboxing cast, so it throws if the attribute is missing or is not a bool.
        return (bool)GetAttributes().GetValue(DmlChartAttrs.IsDropLinesVisible);
    }

    internal ElementConfig HiLowLines()
    {
        return (ElementConfig)GetAttributes().GetValue(DmlChartAttrs.HiLowLines);
    }

    internal ChartElement2 UpDownBars()
    {
        return (ChartElement2)GetAttributes().GetValue(DmlChartAttrs.UpDownBars);
    }

    public ChartAxis Leading()
    {
        // The stored X axis ID is the key passed to GetAxis; Trailing does the same with the Y ID.
        return GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdX));
    }

    public ChartAxis Trailing()
    {
        return GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdY));
    }
}
