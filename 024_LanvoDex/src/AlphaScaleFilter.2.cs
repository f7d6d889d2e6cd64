/// <summary>
/// Replaces a color's second channel with the filter parameter times 255, keeping the other three
/// channels.
/// </summary>
internal class AlphaScaleFilter : ColorFilter
{
	public override ColorValue Transform(ColorValue color)
	{
		// For example, a parameter of 0.5 passes 127.5 to ToChannel.
		return new ColorValue(color.GetFirstChannel(), ColorMath.ToChannel(255.0 * GetParameter().GetValue()), color.GetThirdChannel(), color.GetFourthChannel());
	}

	protected override ColorFilter Clone()
	{
		return new AlphaScaleFilter();
	}

	public AlphaScaleFilter()
	{
	}
}
