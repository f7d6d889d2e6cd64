/*
 * A pie chart group that reports itself as a doughnut and keeps its hole size in the group's
 * attribute store.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class DoughnutChartDefinition : PieChartGroup
{
    internal override DmlChartType ChartType
    {
        get { return DmlChartType.DoughnutChart; }
    }

    internal int HoleSize
    {
        get { return (int)Attributes().Get(DmlChartAttrs.HoleSize); }
        set { Attributes().Set(DmlChartAttrs.HoleSize, value); }
    }
}
