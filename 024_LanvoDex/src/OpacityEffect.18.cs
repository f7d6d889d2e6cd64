/// <summary>
/// Replaces a color's alpha with the effect parameter scaled to 0–255, keeping its kind, value and
/// modifiers.
/// </summary>
internal class OpacityEffect : ColorEffect {
	public override EffectColor Apply (EffectColor color)
	{
        // For example, parameter 0.5 gives 127.5, which ColorMath2.ToByte converts.
        int alpha = ColorMath2.ToByte(255.0 * GetParameter().GetValue());
        return new EffectColor(color.GetColorKind(), alpha, color.GetColorValue(), color.GetModifiers());
    }

	protected override ColorEffect CreateEffect ()
    {
        return new OpacityEffect();
	}
	public OpacityEffect ()
	{
	}
}
