/*
 * A pie chart model that reports its type as a 3D pie, with the first-slice angle fixed at zero
 * and any assignment ignored.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class Pie3DChartStyle : PieChartModel
{
    internal override DmlChartType ChartType
    {
        get
        {
            return DmlChartType.Pie3DChart;
        }
    }

    internal override int FirstSliceAngle
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }
}
