// Written from its callers: one point of the in-cell sparkline renderers (TrendChartRenderer, ChartRenderer3,
// BarChartRenderer2 build a list of them: Position is the x of the point or bar, Score its value from the cell).
internal class Rank
{
    internal float Position;
    internal float Score;
}
