/// <summary>
/// Theme-bound effect renderer holding a width and a height as ScaledValues, both 0.0 at first. The
/// height is read through Order.
/// </summary>
internal class SizeBounds : EffectRendererBase
{
	private ScaledValue width = new ScaledValue(0.0);

	private ScaledValue height = new ScaledValue(0.0);

	public SizeBounds(sprὐ theme)
		: base(theme)
	{
	}

	public ScaledValue get_Width()
	{
		return width;
	}

	public void set_Width(ScaledValue value)
	{
		width = value;
	}

	public ScaledValue Order()
	{
		return height;
	}

	public void set_Height(ScaledValue value)
	{
		height = value;
	}
}
