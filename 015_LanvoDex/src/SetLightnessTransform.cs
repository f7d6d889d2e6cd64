/// <summary>
/// Replaces the color's HSL lightness with the transform parameter value and converts back to RGB,
/// keeping the original alpha.
/// </summary>
internal class SetLightnessTransform : TransformBase
{
	public override Color2 Transform(Color2 color)
	{
		HslColor2 hsl = new HslColor2(color);
		hsl.Lightness(GetParameter().GetValue());
		return new Color2(color.GetAlpha(), hsl.ToRgb());
	}

	protected override TransformBase Clone()
	{
		return new SetLightnessTransform();
	}

	public SetLightnessTransform()
	{
	}
}
