/*
 * Pie chart model that reports PieChart as its type and keeps its first slice angle in the chart's
 * attribute table.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class PieChartModel : DmlChartBase
{
    #region 属性

    internal override DmlChartType ChartType
    {
        get
        {
            return DmlChartType.PieChart;
        }
    }

    internal virtual int FirstSliceAngle
    {
        get
        {
            // The stored value must be a boxed int.
            return (int)GetAttributes().GetValue(DmlChartAttrs.FirstSliceAng);
        }
        set
        {
            GetAttributes().SetValue(DmlChartAttrs.FirstSliceAng, value);
        }
    }

    #endregion
}
