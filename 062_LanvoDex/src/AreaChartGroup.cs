class AreaChartGroup : ChartGroup, IAxisProvider
{
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.AreaChart;
    }

    internal SeriesStyle DropLines()
    {
        return (SeriesStyle)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines);
    }

    internal bool DropLinesVisible()
    {
        return (bool)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsDropLinesVisible);
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping GroupingMode()
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
    }

    internal void GroupingMode(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping value)
    {
        Attributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, value);
    }

    public ChartAxis XAxis()
    {
        return Axes().FindAxis((int)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
    }

    public ChartAxis YAxis()
    {
        return Axes().FindAxis((int)Attributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
    }
}
