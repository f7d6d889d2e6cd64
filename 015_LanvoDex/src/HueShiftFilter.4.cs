/// <summary>
/// Converts each pixel to HSL and sets its hue to the settings' degrees divided by 360, so 90
/// degrees gives 0.25, keeping alpha. Clone passes the same settings to the copy.
/// </summary>
internal class HueShiftFilter : ColorFilter
{
	private HueSettings settings;

	public HueSettings GetSettings()
	{
		return this.settings;
	}

	public void SetSettings(HueSettings value)
	{
		this.settings = value;
	}

	public override PixelColor Apply(PixelColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetHue(GetSettings().GetDegrees() / 360d);
		return new PixelColor(color.GetAlpha(), hsl.GetColor());
	}

	public override FilterBase Clone()
	{
		HueShiftFilter filter = new HueShiftFilter();
		filter.SetSettings(GetSettings());
		return filter;
	}
}
