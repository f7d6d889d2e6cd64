/// <summary>
/// Replaces only the blue channel with 255 times the filter parameter, passed through
/// ColorMath.ClampToByte, and keeps alpha, red and green.
/// </summary>
internal class BlueLevelFilter : ColorFilterBase
{
	public override ArgbColor ApplyRedLevel(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), ColorMath.ClampToByte(255d * GetParameter().GetValue()));
	}

	protected override ColorFilterBase CreateInstance()
	{
		return new BlueLevelFilter();
	}
}
