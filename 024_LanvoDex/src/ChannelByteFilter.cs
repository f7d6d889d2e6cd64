/// <summary>
/// Sets the third channel to the parameter value times 255, clamped to byte range, and keeps the
/// other three channels unchanged.
/// </summary>
internal class ChannelByteFilter : ColorFilter
{
	public override FilterColor Apply(FilterColor color)
	{
		return new FilterColor(color.GetFirstChannel(), color.GetSecondChannel(), Arithmetic.ClampToByte(255.0 * base.GetParameter().GetValue()), color.GetFourthChannel());
	}

	protected override ColorFilter Clone()
	{
		return new ChannelByteFilter();
	}
}
