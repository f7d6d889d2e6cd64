/// <summary>
/// Holds one ScaleValue and two ColorSpaceInfo values through paired getter and setter methods.
/// Each value starts as a new default instance, and each setter replaces the stored reference with
/// its argument.
/// </summary>
internal class GraphicsState2 : ElementBase2
{
	private ScaleValue options = new ScaleValue();

	private ColorSpaceInfo position = new ColorSpaceInfo();

	private ColorSpaceInfo offset = new ColorSpaceInfo();

	public GraphicsState2(ActionContext context)
		: base(context)
	{
	}

	public ScaleValue Options()
	{
		return options;
	}

	public void SetOptions(ScaleValue value)
	{
		options = value;
	}

	public ColorSpaceInfo Position()
	{
		return position;
	}

	public void SetPosition(ColorSpaceInfo value)
	{
		position = value;
	}

	public ColorSpaceInfo Offset()
	{
		return offset;
	}

	public void SetOffset(ColorSpaceInfo value)
	{
		offset = value;
	}
}
