// The area chart group's X and Y axes under the names of the chart groups' axis-pair interface IChartAxisPair (Leading = X, Trailing = Y,
// as 062 RadarChartGroup and 015 BarChart2 implement it), which 015 AxisCollection.RenderSeries asks for.
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

partial class AreaChartGroup
{
    ChartAxis IChartAxisPair.Leading()
    {
        return XAxis();
    }

    ChartAxis IChartAxisPair.Trailing()
    {
        return YAxis();
    }
}
