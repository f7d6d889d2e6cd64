internal class ScaleTransformer : ScaledColorTransform
{
	public ScaleTransformer()
	{
	}

	public ScaleTransformer(ScaledValue factor)
	{
		SetFactor(factor);
	}

	public override ArgbColor ApplyScale(ArgbColor color)
	{
		return new ArgbColor(color.Alpha, ScaleChannel(color.Red), ScaleChannel(color.Green), ScaleChannel(color.Blue));
	}

	/// <summary>
	/// Works in linear light. A positive factor blends toward white, for example 0.25 gives
	/// linear*0.25+0.75; a negative factor scales toward black, so -1 gives black.
	/// </summary>
	private int ScaleChannel(int channel)
	{
		double linear = SrgbConverter.ByteToLinear(channel);
		double factor = Factor().Value();
		if (factor > 0.0)
		{
			linear = linear * factor + (1.0 - factor);
		}
		else
		{
			linear *= 1.0 + factor;
		}
		return SrgbConverter.LinearToByte(linear);
	}

	protected override ScaledColorTransform CreateCopy()
	{
		return new ScaleTransformer();
	}
}
