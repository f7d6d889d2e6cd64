/// <summary>
/// Multiplies the second channel by the parameter value and clamps the product to byte range,
/// keeping the other three channels unchanged.
/// </summary>
internal class ChannelScaleFilter : ColorFilter
{
	public override FilterColor Apply(FilterColor color)
	{
		return new FilterColor(color.GetFirstChannel(), Arithmetic.ClampToByte(color.GetSecondChannel() * base.GetParameter().GetValue()), color.GetThirdChannel(), color.GetFourthChannel());
	}

	protected override ColorFilter Clone()
	{
		return new ChannelScaleFilter();
	}
}
