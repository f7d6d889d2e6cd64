/// <summary>
/// Multiplies the value a PositionCalculator reads from the color by the parameter factor, then
/// rebuilds the color with its original alpha.
/// </summary>
internal class SignalScaler : ColorEffect
{
	public override ArgbColor Apply(ArgbColor color)
	{
		PositionCalculator calculator = new PositionCalculator(color);
		calculator.SetValue(calculator.GetValue() * GetParameters().GetFactor());
		return new ArgbColor(color.GetAlpha(), calculator.ToArgb());
	}

	protected override ColorEffect CreateInstance()
	{
		return new SignalScaler();
	}
}
