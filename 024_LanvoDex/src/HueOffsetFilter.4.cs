/// <summary>
/// Converts the color to HSL, adds the filter parameter to its current hue, and rebuilds the color
/// with the original alpha.
/// </summary>
internal class HueOffsetFilter : ColorFilterBase
{
	public override ArgbColor ApplyColorShift(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetHue(hsl.GetHue() + GetParameter().GetValue());
		return new ArgbColor(color.GetAlpha(), hsl.ToColor());
	}

	protected override ColorFilterBase CreateInstance()
	{
		return new HueOffsetFilter();
	}
}
