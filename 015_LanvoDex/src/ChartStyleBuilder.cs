/// <summary>
/// Holds a LayoutState and creates ChartSeriesElement instances whose Data starts as a new
/// TransformMatrix, so Effect is non-null.
/// </summary>
internal class ChartStyleBuilder : ContainerNode2
{
	private LayoutState style;

	public LayoutState Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	protected override ChartElement CreateElement()
	{
		ChartSeriesElement element = new ChartSeriesElement();
		element.Data = new TransformMatrix();
		return element;
	}
}
