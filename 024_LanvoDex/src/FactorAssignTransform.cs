/// <summary>
/// Converts the color to HSL, replaces its luminance with the factor value, and returns RGB with
/// the original alpha.
/// </summary>
internal class FactorAssignTransform : ColorTransform
{
	public override Argb Apply(Argb color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetLuminance(GetFactor().GetValue());
		return new Argb(color.Alpha, hsl.ToRgb());
	}

	protected override ColorTransform Clone()
	{
		return new FactorAssignTransform();
	}
}
