/// <summary>
/// Lightens a color by adding its amount, scaled by 255, to the lightness.
/// </summary>
internal class BrightenEffect : ColorFilter
{
	public override Color Lighten(Color A_0)
	{
		// Amount 0.2 adds 51; hue, saturation and alpha are passed along as read.
		return new Color(A_0.GetHue(), A_0.GetLightness() + ColorMath.Round(255.0 * this.GetAmount().GetValue()), A_0.GetSaturation(), A_0.GetAlpha());
	}

	protected override ColorFilter CreateInstance()
	{
		return new BrightenEffect();
	}

	public BrightenEffect()
	{
	}
}
