/// <summary>
/// Builds a color from the input and a byte computed as 255 times the factor's value.
/// </summary>
internal	class	AlphaOverride
:	ChannelTransformBase
{
	public override ArgbColor ApplyOpacity(ArgbColor color)
	{
		return new ArgbColor(ColorMath.ToByte(255.0 * this.Factor().Value()), color);
	}

	protected override ChannelTransformBase CreateInstance()
	{
		return new AlphaOverride();
	}
}
