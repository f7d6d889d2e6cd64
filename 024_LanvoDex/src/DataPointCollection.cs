/// <summary>
/// Holds a list of ChartPoint values; the list-taking constructor copies the given items, and
/// Points returns that same list for direct changes.
/// </summary>
internal class DataPointCollection
{
	private System.Collections.Generic.List<ChartPoint> points;

	public DataPointCollection()
	{
		points = new System.Collections.Generic.List<ChartPoint>();
	}

	public DataPointCollection(System.Collections.Generic.IList<ChartPoint> items)
	{
		points = new System.Collections.Generic.List<ChartPoint>(items);
	}

	public System.Collections.Generic.List<ChartPoint> Points
	{
		get
		{
			return points;
		}
	}
}
