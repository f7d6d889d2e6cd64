/// <summary>
/// Creates its shape as a series element holding a new transform matrix.
/// </summary>
internal class PathBuilder6 : ContainerNode2
{
	protected override ChartElement CreateShape()
	{
		ChartSeriesElement element = new ChartSeriesElement();
		element.Data(new TransformMatrix());
		return element;
	}
}
