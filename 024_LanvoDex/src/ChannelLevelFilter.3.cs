/// <summary>
/// Sets the third channel to 255 times the parameter value, passed through MathUtil.ClampToByte,
/// and copies the other three channels unchanged.
/// </summary>
internal class ChannelLevelFilter : Filter
{
	public override Color Apply(Color color)
	{
		return new Color(color.GetFirstChannel(), color.GetSecondChannel(), MathUtil.ClampToByte(255.0 * GetParameter().GetValue()), color.GetFourthChannel());
	}

	protected override Filter CreateInstance()
	{
		return new ChannelLevelFilter();
	}
}
