/// <summary>
/// Scales red, green and blue by the factor and keeps alpha. ScaleChannel converts each channel to
/// a double, multiplies it, clamps the result to the range 0 to 1 and converts it back.
/// </summary>
internal class ChannelScaleTransform : ColorTransform
{
	public ChannelScaleTransform()
	{
	}

	public ChannelScaleTransform(TransformFactor factor)
	{
		SetFactor(factor);
	}

	public override Argb Apply(Argb color)
	{
		int red = ScaleChannel(color.Red);
		int green = ScaleChannel(color.Green);
		int blue = ScaleChannel(color.Blue);
		return new Argb(color.Alpha, red, green, blue);
	}

	private int ScaleChannel(int channel)
	{
		double value = ChannelConverter.Convert(channel);
		value *= GetFactor().GetValue();
		// Clamping stops a factor above one from pushing a channel past full, and a negative
		// factor from taking it below zero.
		return ChannelConverter.Convert(MathHelper.Clamp(value, 0.0, 1.0));
	}

	protected override ColorTransform Clone()
	{
		return new ChannelScaleTransform();
	}
}
