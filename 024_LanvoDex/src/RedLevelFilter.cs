/// <summary>
/// Replaces only the red channel with 255 times the filter parameter, passed through
/// ColorMath.ClampToByte, and keeps alpha, green and blue.
/// </summary>
internal class RedLevelFilter : ColorFilterBase
{
	public override ArgbColor ApplyRedLevel(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha(), ColorMath.ClampToByte(255d * GetParameter().GetValue()), color.GetGreen(), color.GetBlue());
	}

	protected override ColorFilterBase CreateInstance()
	{
		return new RedLevelFilter();
	}
}
