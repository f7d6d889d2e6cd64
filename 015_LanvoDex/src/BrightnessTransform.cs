/// <summary>
/// Scales the red, green and blue channels by the transform parameter, leaving alpha unchanged and
/// clamping each result to the valid channel range.
/// </summary>
internal class BrightnessTransform : TransformBase
{
	public BrightnessTransform()
	{
	}

	public BrightnessTransform(TransformParameter parameter)
	{
		SetParameter(parameter);
	}

	public override Color2 Transform(Color2 color)
	{
		int red = ScaleChannel(color.GetRed());
		int green = ScaleChannel(color.GetGreen());
		int blue = ScaleChannel(color.GetBlue());
		return new Color2(color.GetAlpha(), red, green, blue);
	}

	private int ScaleChannel(int value)
	{
		// Each channel is moved to the unit range, multiplied, then clamped to 0..1 before
		// converting back; for example, a factor of 1.5 on a channel at 0.8 gives 1.2, which
		// clamps to 1.
		double scaled = ColorChannel.ToUnit(value);
		scaled *= GetParameter().GetValue();
		return ColorChannel.ToByte(MathHelper.Clamp(scaled, 0d, 1d));
	}

	protected override TransformBase Clone()
	{
		return new BrightnessTransform();
	}
}
