/// <summary>
/// Scales the red, green and blue channels by the parameter value and clamps the result to the unit
/// range; alpha passes through unchanged. With a parameter of 2, a channel at 0.6 becomes 1.2 and
/// is clamped to 1.0.
/// </summary>
internal class ClampScaleOperator : Effect
{
	public ClampScaleOperator()
	{
	}

	public ClampScaleOperator(ColorSpaceInfo parameter)
	{
		this.SetParameter(parameter);
	}

	public override Color2 Apply(Color2 color)
	{
		int num = this.Scale(color.GetRed());
		int num2 = this.Scale(color.GetGreen());
		int num3 = this.Scale(color.GetBlue());
		return new Color2(color.GetAlpha(), num, num2, num3);
	}

	private int Scale(int channel)
	{
		double num = (double)ColorChannel.ToUnit(channel);
		num *= (double)this.GetParameter().GetValue();
		return ColorChannel.FromUnit(AngleMath.Clamp(num, 0.0, 1.0));
	}

	protected override Effect Clone()
	{
		return new ClampScaleOperator();
	}
}
