/// <summary>
/// Multiplies a color's second channel by the filter amount and clamps the result, leaving the
/// other three channels unchanged.
/// </summary>
internal class SecondChannelScaler : ColorFilter
{
	public override Color Apply(Color color)
	{
		return new Color(color.GetFirst(), ColorMath.Clamp(color.GetSecond() * GetAmount().GetValue()), color.GetThird(), color.GetFourth());
	}

	protected override ColorFilter Clone()
	{
		return new SecondChannelScaler();
	}
}
