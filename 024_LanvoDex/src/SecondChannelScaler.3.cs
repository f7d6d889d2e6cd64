/// <summary>
/// Multiplies a color's second channel by the effect parameter's value, clamping via ClampToByte;
/// other channels pass through, and CreateNew returns a fresh instance.
/// </summary>
internal class SecondChannelScaler : ColorEffect
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.GetFirstChannel(), ColorMath.ClampToByte(A_0.GetSecondChannel() * base.GetParameter().GetValue()), A_0.GetThirdChannel(), A_0.GetFourthChannel());
	}

	protected override ColorEffect CreateNew()
	{
		return new SecondChannelScaler();
	}
}
