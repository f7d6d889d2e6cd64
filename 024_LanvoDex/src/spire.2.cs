/// <summary>
/// Per-pixel color filters that keep each pixel's alpha while scaling saturation by the Amount
/// fraction or replacing hue, or that add to alpha; each filter is recreated through Create or
/// Clone.
/// </summary>
internal class ScaleEffect : ColorFilter
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		HslColor hslColor = new HslColor(A_0);
		hslColor.SetSaturation(hslColor.Saturation()*Amount().Fraction());
		return new ArgbColor(A_0.Alpha(), hslColor.ToColor());
	}

	protected override ColorFilter Create()
	{
		return new ScaleEffect();
	}
}
internal class HueAdjustment : ColorEffect
{
	private Angle hue;

	public Angle Hue()
	{
		return this.hue;
	}

	public void SetHue(Angle angle)
	{
		this.hue = angle;
	}

	public override ArgbColor Apply(ArgbColor A_0)
	{
		HslColor hslColor = new HslColor(A_0);
		// Replaces the hue rather than shifting it, mapping degrees onto a 0–1 scale, so 90°
		// becomes 0.25.
		hslColor.SetHue(Hue().Degrees()/360d);
		return new ArgbColor(A_0.Alpha(), hslColor.ToColor());
	}

	public override Copyable Clone()
	{
		HueAdjustment hueAdjustment = new HueAdjustment();
		hueAdjustment.SetHue(Hue());
		return hueAdjustment;
	}
}
internal class BrightnessEffect : ColorFilter
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		// Raises alpha by 255 times the fraction: 0.2 adds 51.
		return new ArgbColor(A_0.Alpha()+MathHelper.Round(255.0*Amount().Fraction()), A_0);
	}

	protected override ColorFilter Create()
	{
		return new BrightnessEffect();
	}
}
