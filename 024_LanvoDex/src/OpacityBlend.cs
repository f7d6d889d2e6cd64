/// <summary>
/// Builds a color from the input's channels, with the alpha increased by 255 times the factor's
/// value.
/// </summary>
internal	class	OpacityBlend
:	ChannelTransformBase
{
	public override ArgbColor ApplyOpacity(ArgbColor color)
	{
		return new ArgbColor(color.Red(), color.Alpha() + ColorMath.ToByte(255.0 * this.Factor().Value()), color.Green(), color.Blue());
	}

	protected override ChannelTransformBase CreateInstance()
	{
		return new OpacityBlend();
	}
}
