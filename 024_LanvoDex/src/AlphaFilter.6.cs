/// <summary>
/// Keeps the input's alpha, red and green, and replaces the blue channel with the filter parameter
/// times 255 as a byte.
/// </summary>
internal class AlphaFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), ByteConverter.ToByte(255d * GetParameter().GetValue()));
	}

	protected override ColorFilter CreateInstance()
	{
		return new AlphaFilter();
	}
}
