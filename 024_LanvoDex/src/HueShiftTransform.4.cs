/// <summary>
/// Shifts a color's HSL hue by a stored angle, given in degrees, after dividing it by 360 (90° adds
/// 0.25). The input's alpha is kept, and Clone copies the angle.
/// </summary>
internal class HueShiftTransform : ColorTransformBase
{
	private Angle hue;

	public Angle GetHue()
	{
		return hue;
	}

	public void SetHue(Angle value)
	{
		hue = value;
	}

	public override Color Apply(Color color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetHue(hsl.GetHue() + GetHue().GetDegrees() / 360.0);
		return new Color(color.GetAlpha(), hsl.ToColor());
	}

	public override ColorTransform Clone()
	{
		HueShiftTransform clone = new HueShiftTransform();
		clone.SetHue(GetHue());
		return clone;
	}

	public HueShiftTransform()
	{
		hue = new Angle();
	}
}
