/// <summary>
/// Factory that creates drawing elements, each given a fresh transform matrix so its Source starts
/// non-null.
/// </summary>
internal class ElementFactory : ElementFactoryBase
{
	private BrushStyle brush;

	public BrushStyle Brush
	{
		get { return brush; }
		set { brush = value; }
	}

	protected override ElementBase CreateElement()
	{
		DrawingElement element = new DrawingElement();
		element.Next = new TransformMatrix();
		return element;
	}

	public ElementFactory()
	{
	}
}
