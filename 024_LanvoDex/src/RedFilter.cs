/// <summary>
/// Keeps alpha, green and blue, and replaces red with the filter parameter times 255 as a byte.
/// </summary>
internal class RedFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha(), ByteConverter.ToByte(255d * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
	}

	protected override ColorFilter CreateInstance()
	{
		return new RedFilter();
	}
}
