/// <summary>
/// Converts the color to HSL, replaces its lightness outright with the parameter value, converts
/// back to RGB and restores the original alpha.
/// </summary>
internal class SetLevelFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetLightness(GetParameter().GetValue());
		return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
	}

	protected override ColorFilter CreateCopy()
	{
		return new SetLevelFilter();
	}
}
