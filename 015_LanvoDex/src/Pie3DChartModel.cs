/*
 * Pie chart model that reports the 3D pie type and fixes its first slice angle at 0, ignoring any
 * value set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class Pie3DChartModel : PieChartModel
{
    internal override DmlChartType ChartType()
    {
        return DmlChartType.Pie3DChart;
    }
    internal override int FirstSliceAngle()
    {
        return 0;
    }
    internal override void SetFirstSliceAngle(int angle)
    {
    }
}
