/// <summary>
/// Rotates each color's hue by the stored angle: the color is converted to HSL, degrees divided by
/// 360 are added to the hue (90 degrees adds 0.25), and the result is converted back with the
/// original alpha; Clone copies the angle.
/// </summary>
internal class HueRotate : PixelFilter
{
	public Angle GetAngle()
	{
		return this.angle;
	}

	public void SetAngle(Angle value)
	{
		this.angle = value;
	}

	public override ArgbColor Apply(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetHue(hsl.GetHue() + this.GetAngle().GetDegrees() / 360.0);
		return new ArgbColor(color.GetAlpha(), hsl.ToRgb());
	}

	public override Filter Clone()
	{
		HueRotate clone = new HueRotate();
		clone.SetAngle(this.GetAngle());
		return clone;
	}

	public HueRotate()
	{
		this.angle = new Angle();
	}

	private Angle angle;
}
