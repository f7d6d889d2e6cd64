/// <summary>
/// Converts the color to HSL, adds the parameter to the current lightness, converts back to RGB and
/// restores the original alpha.
/// </summary>
internal class BrightenFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetLightness(hsl.GetLightness() + GetParameter().GetValue());
		return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
	}

	protected override ColorFilter CreateCopy()
	{
		return new BrightenFilter();
	}
}
