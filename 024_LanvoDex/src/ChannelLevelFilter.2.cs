/// <summary>
/// Replaces the third channel with 255 times the parameter value, passed through ColorMath.Clamp;
/// other channels are kept as they are.
/// </summary>
internal class ChannelLevelFilter : ColorFilter
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.GetFirstChannel(), A_0.GetSecondChannel(), ColorMath.Clamp(255.0 * GetParameter().GetValue()), A_0.GetFourthChannel());
	}

	protected override ColorFilter CreateInstance()
	{
		return new ChannelLevelFilter();
	}
}
