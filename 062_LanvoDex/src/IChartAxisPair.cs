// The X/Y axis pair of a chart group (written from its callers: 015 ChartPlotter.RenderSeries, 015 ChartLayout).
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal interface IChartAxisPair
{
    ChartAxis Leading();

    ChartAxis Trailing();
}
