/// <summary>
/// Builds a copy of the color with only green multiplied by the options' Amount and clamped to byte
/// range.
/// </summary>
internal class ChannelScaleTransform : OptionTransform
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), color.Red(), MathUtil.ClampByte(color.Green() * this.Options().Amount()), color.Blue());
	}

	protected override OptionTransform Clone()
	{
		return new ChannelScaleTransform();
	}

	public ChannelScaleTransform()
	{
	}
}
