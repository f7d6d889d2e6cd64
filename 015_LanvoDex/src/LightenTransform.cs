/// <summary>
/// Multiplies the color's HSL hue by the transform parameter and converts back to RGB, keeping the
/// original alpha.
/// </summary>
internal class LightenTransform : TransformBase
{
	public override Color2 Transform(Color2 color)
	{
		HslColor2 hsl = new HslColor2(color);
		hsl.Hue(hsl.Hue() * GetParameter().GetValue());
		return new Color2(color.GetAlpha(), hsl.ToRgb());
	}

	protected override TransformBase Clone()
	{
		return new LightenTransform();
	}

	public LightenTransform()
	{
	}
}
