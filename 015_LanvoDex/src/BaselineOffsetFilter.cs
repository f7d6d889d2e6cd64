/// <summary>
/// Shifts a color's HSL lightness by GetAmount() and rebuilds the RGB color, keeping the original
/// alpha.
/// </summary>
internal class BaselineOffsetFilter : TransformBase
{
	protected override TransformBase CreateInstance()
	{
		return new BaselineOffsetFilter();
	}

	public override Color2 Transform(Color2 color)
	{
		HslColor2 hsl = new HslColor2(color);
		hsl.Lightness = hsl.Lightness + GetAmount().ToDouble();
		return new Color2(color.GetAlpha(), hsl.ToRgb());
	}
}
