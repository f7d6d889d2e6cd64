/// <summary>
/// Multiplies HSL lightness by Amount and keeps alpha, so Amount 0.5 halves lightness.
/// </summary>
internal class OpacityEffect : Effect
{
	public override Color2 Apply(Color2 color)
	{
		HslColor hsl = new HslColor(color);
		hsl.Lightness(hsl.Lightness() * Amount().Value());
		return new Color2(color.Alpha(), hsl.ToRgb());
	}

	protected override Effect Clone()
	{
		return new OpacityEffect();
	}
}
