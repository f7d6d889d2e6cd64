/*
 * Describes the 3D pie chart type, which reports Pie3DChart, always has z-order 0 and ignores any
 * attempt to set it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PieChart3DType : ChartTypeBase
{
    #region Properties

    internal override DmlChartType GetChartType()
    {
        return DmlChartType.Pie3DChart;
    }

    internal override int GetZOrder()
    {
        return 0;
    }

    internal override void SetZOrder(int value)
    {
    }

    #endregion
}
