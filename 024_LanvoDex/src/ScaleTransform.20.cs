/// <summary>
/// Converts the color to HSL, sets saturation to its luminance times the factor, and returns RGB
/// with the original alpha.
/// </summary>
internal class ScaleTransform : ColorTransform
{
	public override Argb Apply(Argb color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetSaturation(hsl.GetLuminance() * GetFactor().GetValue());
		return new Argb(color.Alpha, hsl.ToRgb());
	}

	protected override ColorTransform Clone()
	{
		return new ScaleTransform();
	}
}
