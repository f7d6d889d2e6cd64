/// <summary>
/// Rebuilds the color with unchanged space, components and pattern, plus a byte from
/// ChannelMath.ToByte of 255 times the parameter.
/// </summary>
internal class OpacityFilter : ColorFilter
{
	public override ColorValue Apply(ColorValue color)
	{
		return new ColorValue(color.GetSpace(), ChannelMath.ToByte(255.0 * GetParameter().ToDouble()), color.GetComponents(), color.GetPattern());
	}

	protected override ColorFilter Create()
	{
		return new OpacityFilter();
	}
}
