/// <summary>
/// Adds the effect amount times 255, rounded, to a color's luminance, passing its alpha, hue and
/// saturation through.
/// </summary>
internal class BrightnessEffect : Effect
{
	public override Color Apply(Color color)
	{
		return new Color(color.GetAlpha(), color.GetHue(), color.GetLuminance() + ColorMath.RoundToInt(255.0 * GetAmount().GetValue()), color.GetSaturation());
	}

	protected override Effect CreateInstance()
	{
		return new BrightnessEffect();
	}
}
