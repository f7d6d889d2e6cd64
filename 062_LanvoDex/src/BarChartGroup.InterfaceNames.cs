// The bar chart group's X and Y axes under the names of the chart groups' axis-pair interface IChartAxisPair (Leading = X, Trailing = Y,
// as 062 RadarChartGroup and AreaChartGroup implement it), which 015 AxisCollection.RenderSeries asks for.
partial class BarChartGroup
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
