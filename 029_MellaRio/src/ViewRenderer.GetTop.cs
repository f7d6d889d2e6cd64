// Written from its callers: the top edge of the plot grid (ChartLayout3.DrawSeries lays bar-chart categories down from it).
// ShapeRenderer2 sets OffsetX() to the bottom of the front face and Margin() to its height; Y grows downward.
internal partial class ViewRenderer
{
	internal float GetTop()
	{
		return OffsetX() - Margin();
	}
}
