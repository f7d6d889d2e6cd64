/// <summary>
/// Scales a colour's brightness by the filter's Amount parameter and keeps its hue, saturation and
/// alpha.
/// </summary>
internal class BrightnessFilter : ColorFilter
{
	public override Color Apply(Color A_0)
	{
		return new Color(A_0.Hue(), A_0.Saturation(), ColorMath.ToChannel(A_0.Brightness() * Parameters().Amount()), A_0.Alpha());
	}

	protected override ColorFilter CreateInstance()
	{
		return new BrightnessFilter();
	}
}
