/*
 * Marks a chart as the 3D pie type, whose first slice angle always reads 0 and whose setter
 * discards the value.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class Pie3DChart : ChartTypeBase
{
    internal override DmlChartType ChartType
    {
        get { return DmlChartType.Pie3DChart; }
    }

    internal override int FirstSliceAngle
    {
        get { return 0; }
        set { }
    }
}
