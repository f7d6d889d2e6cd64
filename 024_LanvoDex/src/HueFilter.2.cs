/// <summary>
/// Replaces a colour's hue with the filter's fraction by converting to HSL and back, keeping the
/// original alpha.
/// </summary>
internal class HueFilter : ColorFilter
{
	public override ColorValue Transform(ColorValue color)
	{
		HslColor hsl = new HslColor(color);
		hsl.Hue = this.Value.Fraction;
		return new ColorValue(color.Alpha, hsl.ToRgb());
	}

	protected override ColorFilter Clone()
	{
		return new HueFilter();
	}
}
