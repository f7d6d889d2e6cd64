/// <summary>
/// Replaces the third channel with 255 times the parameter value, clamped via ClampToByte, so 0.5
/// yields 127.5 before clamping; others unchanged.
/// </summary>
internal class ThirdChannelSetter : ColorEffect
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.GetFirstChannel(), A_0.GetSecondChannel(), ColorMath.ClampToByte(255.0 * base.GetParameter().GetValue()), A_0.GetFourthChannel());
	}

	protected override ColorEffect CreateNew()
	{
		return new ThirdChannelSetter();
	}
}
