internal class GreenChannelScaler : ScaledColorTransform
{
	public override ArgbColor ApplyScale(ArgbColor color)
	{
		// Only green is scaled; alpha, red and blue pass through unchanged.
		return new ArgbColor(color.Alpha(), color.Red(), MathUtil.RoundToInt(color.Green() * Factor().Value()), color.Blue());
	}

	protected override ScaledColorTransform CreateCopy()
	{
		return new GreenChannelScaler();
	}

	public GreenChannelScaler()
	{
	}
}
