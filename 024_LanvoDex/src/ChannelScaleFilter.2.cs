/// <summary>
/// Multiplies the second channel by the parameter value and passes the result through
/// ColorMath.Clamp, so 100 with 1.5 gives 150; other channels are unchanged.
/// </summary>
internal class ChannelScaleFilter : ColorFilter
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.GetFirstChannel(), ColorMath.Clamp(A_0.GetSecondChannel() * GetParameter().GetValue()), A_0.GetThirdChannel(), A_0.GetFourthChannel());
	}

	protected override ColorFilter CreateInstance()
	{
		return new ChannelScaleFilter();
	}
}
