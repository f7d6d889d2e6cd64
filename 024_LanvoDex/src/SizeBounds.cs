/// <summary>
/// An element with a width and a height, each starting as a zero GradientStopOffset rather than
/// null.
/// </summary>
class SizeBounds : ElementBase
{
	public SizeBounds(IThemeResolver resolver) : base(resolver)
	{
	}

	public GradientStopOffset Width
	{
		get { return width; }
		set { width = value; }
	}

	public GradientStopOffset Height
	{
		get { return height; }
		set { height = value; }
	}

	private GradientStopOffset width = new GradientStopOffset(0d);
	private GradientStopOffset height = new GradientStopOffset(0d);
}
