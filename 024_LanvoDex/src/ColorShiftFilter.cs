/// <summary>
/// Converts the color to HSL, overwrites its hue with the filter parameter, and rebuilds the color
/// with the original alpha.
/// </summary>
internal class ColorShiftFilter : ColorFilterBase
{
	public override ArgbColor ApplyColorShift(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetHue(GetParameter().GetValue());
		return new ArgbColor(color.GetAlpha(), hsl.ToColor());
	}

	protected override ColorFilterBase CreateInstance()
	{
		return new ColorShiftFilter();
	}
}
