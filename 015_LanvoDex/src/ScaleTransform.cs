/// <summary>
/// Multiplies the color's HSL saturation by ᜂ().ᜀ(), then rebuilds the RGB color, keeping its ᜁ()
/// component.
/// </summary>
internal class ScaleTransform : TransformBase
{
	public override Color2 Scale(Color2 color)
	{
		HslColor2 hsl = new HslColor2(color);
		hsl.Saturation(hsl.Saturation() * ᜂ().ᜀ());
		return new Color2(color.ᜁ(), hsl.ToRgb());
	}

	protected override TransformBase Clone()
	{
		return new ScaleTransform();
	}
}
