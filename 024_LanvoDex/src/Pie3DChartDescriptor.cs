/*
 * Describes a 3-D pie chart type whose first slice angle is always 0 and cannot be changed.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class Pie3DChartDescriptor : PieChartStyle
{
    internal override DmlChartType ChartType => DmlChartType.Pie3DChart;

    internal override int ReadFirstSliceAngle()
    {
        return 0;
    }

    internal override void WriteFirstSliceAngle(int value)
    { }

    public Pie3DChartDescriptor()
    {
    }
}
