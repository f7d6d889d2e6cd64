/// <summary>
/// Rebuilds each pixel from its color, passing alpha plus the truncated 255-scaled settings
/// percentage.
/// </summary>
internal class BrightnessFilter : ImageFilter
{
	public override PixelColor Apply(PixelColor color)
	{
		return new PixelColor(color.GetAlpha() + ColorMath.Truncate(255d * GetSettings().GetPercentage()), color);
	}

	protected override ImageFilter Clone()
	{
		return new BrightnessFilter();
	}
}
