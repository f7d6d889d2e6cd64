/// <summary>
/// Doughnut variant of the pie chart model that reports DoughnutChart as its type. Its hole size is
/// kept in the shared chart attributes and unboxed as int when read.
/// </summary>
internal class DoughnutChartPlot : PieChartModel
{
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType ChartType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.DoughnutChart;
        }
    }

    internal int GetHoleSize()
    {
        return (int)(GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HoleSize));
    }

    internal void SetHoleSize(int holeSize)
    {
        GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HoleSize, holeSize);
    }
}
