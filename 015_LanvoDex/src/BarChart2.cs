/*
 * Exposes bar chart settings as typed wrappers that each read or write one DmlChartAttrs key in
 * the shared attribute store. Axes are found only when asked for: an axis id stored by
 * AssignAxisId is looked up in the collection given to SetAxes, so both must run before Leading or
 * Trailing.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class BarChart2 : DmlChartBase, IChartAxisPair
{
    internal override DmlChartType GetChartType()
    {
        return
            DmlChartType.BarChart;
    }

    internal BarDirection GetBarDirection()
    {
        return (BarDirection)GetAttributes().GetValue(DmlChartAttrs.BarDir);
    }

    internal void SetBarDirection(BarDirection value)
    {
        GetAttributes().SetValue(DmlChartAttrs.BarDir, value);
    }

    internal int GetGapWidth()
    {
        return (int)GetAttributes().GetValue(DmlChartAttrs.GapWidth);
    }

    internal void SetGapWidth(int value)
    {
        GetAttributes().SetValue(DmlChartAttrs.GapWidth, value);
    }

    /// <summary>
    /// ComputeStackedTotals reads this value: Clustered or Standard leave the values as they are,
    /// and PercentStacked divides each running sum by the normalized value for that point.
    /// </summary>
    internal Grouping GetGrouping()
    {
        return (Grouping)GetAttributes().GetValue(DmlChartAttrs.Grouping);
    }

    internal void SetGrouping(Grouping value)
    {
        GetAttributes().SetValue(DmlChartAttrs.Grouping, value);
    }

    internal int GetOverlap()
    {
        return (int)GetAttributes().GetValue(DmlChartAttrs.Overlap);
    }

    internal void SetOverlap(int value)
    {
        GetAttributes().SetValue(DmlChartAttrs.Overlap, value);
    }

    internal ElementConfig GetSeriesLines()
    {
        return (ElementConfig)GetAttributes().GetValue(DmlChartAttrs.SerLines);
    }

    /// <summary>
    /// Uses the id from the first AssignAxisId call, stored under AxIdX; Trailing uses the second
    /// call's AxIdY.
    /// </summary>
    public ChartAxis Leading()
    {
        return
            GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdX));
    }

    public ChartAxis Trailing()
    {
        return
            GetAxes().GetAxis((int)GetAttributes().GetValue(DmlChartAttrs.AxIdY));
    }
}
