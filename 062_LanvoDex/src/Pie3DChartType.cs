/// <summary>
/// Reports the 3D pie chart type and pins the first slice angle at zero; any value assigned to that
/// angle is discarded.
/// </summary>
internal class Pie3DChartType : sprẩ
{
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.Pie3DChart;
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
