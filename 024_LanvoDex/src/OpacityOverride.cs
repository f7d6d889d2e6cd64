/// <summary>
/// Builds a color from the input's red, green and blue and 255 times the factor, ignoring the
/// input's alpha.
/// </summary>
internal	class	OpacityOverride
:	ChannelTransformBase
{
	public override ArgbColor ApplyOpacity(ArgbColor color)
	{
		return new ArgbColor(color.Red(), ColorMath.ToByte(255.0 * this.Factor().Value()), color.Green(), color.Blue());
	}

	protected override ChannelTransformBase CreateInstance()
	{
		return new OpacityOverride();
	}
}
