/// <summary>
/// Writes the effect parameter directly as the color's lightness, discarding the old lightness,
/// then rebuilds an EffectColor of the same kind.
/// </summary>
internal class SetLightnessEffect : ColorEffect {
	public override EffectColor Apply (EffectColor color)
	{
		ColorChannel channel = new ColorChannel(color);
		channel.SetLightness(GetParameter().GetValue());
		EffectColor result = new EffectColor(color.GetColorKind(), channel.GetColor());
		return result;
	}
	protected override ColorEffect CreateEffect ()
	{
        return new SetLightnessEffect();
	}
	public SetLightnessEffect ()
	{
	}
}
