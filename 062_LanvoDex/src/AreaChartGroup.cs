partial class AreaChartGroup : ChartGroup, IChartAxisPair
{
    /// <summary>
    /// Returns the area chart kind. The members below read and write this group's attribute store,
    /// unboxing each stored object to the type its key holds, so a null or differently typed value
    /// throws InvalidCastException or NullReferenceException.
    /// </summary>
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart;
    }

    internal SeriesStyle DropLines()
    {
        return (SeriesStyle)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines);
    }

    internal bool DropLinesVisible()
    {
        return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsDropLinesVisible);
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping GroupingMode()
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
    }

    /// <summary>
    /// Writes under the same Grouping key the getter reads, so a later GroupingMode() returns this
    /// value.
    /// </summary>
    internal void GroupingMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping value)
    {
        GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, value);
    }

    /// <summary>
    /// Resolves the axis through the integer id stored under AxIdX. YAxis does the same with AxIdY,
    /// so both rely on those ids naming axes held by GetAxes().
    /// </summary>
    public ChartAxis XAxis()
    {
        return GetAxes().GetAxis((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
    }

    public ChartAxis YAxis()
    {
        return GetAxes().GetAxis((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
    }
}
