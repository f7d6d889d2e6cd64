/// <summary>
/// Multiplies each of the red, green and blue channels by the parameter in unit space and clamps
/// the result to 0..1; alpha passes through unchanged.
/// </summary>
internal class ChannelScaleTransform : ColorTransformBase
{
	public ChannelScaleTransform()
	{
	}

	public ChannelScaleTransform(TransformParameter parameter)
	{
		SetParameter(parameter);
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		int red = Scale(color.Red());
		int green = Scale(color.Green());
		int blue = Scale(color.Blue());
		return new ArgbColor(color.Alpha(), red, green, blue);
	}

	/// <summary>
	/// Converts the channel to unit range, scales it, then clamps, so a factor above 1 can't push
	/// past the channel maximum.
	/// </summary>
	private int Scale(int channel)
	{
		double value = ChannelConverter.ToUnit(channel);
		value *= Parameter().Value();
		return ChannelConverter.ToChannel(MathUtil.Clamp(value, 0.0, 1.0));
	}

	protected override ColorTransformBase CreateInstance()
	{
		return new ChannelScaleTransform();
	}
}
