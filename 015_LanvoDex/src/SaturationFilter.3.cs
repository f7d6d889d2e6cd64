/// <summary>
/// Converts each pixel to HSL and multiplies its saturation by the settings percentage, so 0.5
/// halves it, keeping alpha.
/// </summary>
internal class SaturationFilter : ImageFilter
{
	public override PixelColor Apply(PixelColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetSaturation(hsl.GetSaturation() * GetSettings().GetPercentage());
		return new PixelColor(color.GetAlpha(), hsl.GetColor());
	}

	protected override ImageFilter Clone()
	{
		return new SaturationFilter();
	}
}
