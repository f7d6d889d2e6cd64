/// <summary>
/// Adds the filter's fraction to the colour's existing HSL hue, then converts back to RGB with the
/// original alpha kept.
/// </summary>
internal class HueOffsetFilter : ColorFilter
{
	public override ColorValue Transform(ColorValue color)
	{
		HslColor hsl = new HslColor(color);
		hsl.Hue = hsl.Hue + this.Value.Fraction;
		return new ColorValue(color.Alpha, hsl.ToRgb());
	}

	protected override ColorFilter Clone()
	{
		return new HueOffsetFilter();
	}
}
