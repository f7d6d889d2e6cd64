/// <summary>
/// Changes each of red, green and blue by the parameter value, keeping alpha. A positive amount a
/// maps fraction v to v·a + 1 − a, so a=0.25 and v=0.4 give 0.85. A zero or negative a scales v by
/// 1 + a, so a=−0.25 gives 0.3.
/// </summary>
internal class LightnessAdjuster : ColorTransform
{
	public LightnessAdjuster()
	{
	}

	public LightnessAdjuster(TransformParameter parameter)
	{
		SetParameter(parameter);
	}

	public override ColorValue Transform(ColorValue color)
	{
		int red = AdjustComponent(color.GetRed());
		int green = AdjustComponent(color.GetGreen());
		int blue = AdjustComponent(color.GetBlue());
		return new ColorValue(color.GetAlpha(), red, green, blue);
	}

	private int AdjustComponent(int component)
	{
		double value = ColorConversion.ToFraction(component);
		double amount = GetParameter().GetValue();
		if (amount > 0.0)
		{
			value = value * amount + (1.0 - amount);
		}
		else
		{
			value *= 1.0 + amount;
		}
		return ColorConversion.ToComponent(value);
	}

	protected override ColorTransform Clone()
	{
		return new LightnessAdjuster();
	}
}
