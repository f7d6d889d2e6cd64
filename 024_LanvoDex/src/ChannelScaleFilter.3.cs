/// <summary>
/// Multiplies the second channel by the parameter value, passes the product through
/// MathUtil.ClampToByte, and copies the other three channels unchanged; CreateInstance returns a
/// new instance of this type.
/// </summary>
internal class ChannelScaleFilter : Filter
{
	public override Color Apply(Color color)
	{
		return new Color(color.GetFirstChannel(), MathUtil.ClampToByte(color.GetSecondChannel() * GetParameter().GetValue()), color.GetThirdChannel(), color.GetFourthChannel());
	}

	protected override Filter CreateInstance()
	{
		return new ChannelScaleFilter();
	}
}
