/// <summary>
/// Raises or lowers a color's lightness by the effect parameter, working through a ColorChannel
/// view and rebuilding an EffectColor of the same kind.
/// </summary>
internal class AddLightnessEffect : ColorEffect {
	public override EffectColor Apply (EffectColor color)
	{
        ColorChannel channel = new ColorChannel(color);
        double lightness = channel.GetLightness();
        // Relative shift: for example, lightness 0.4 with parameter 0.1 becomes 0.5 before being
        // written back.
        lightness += GetParameter().GetValue();
        channel.SetLightness(lightness);
        EffectColor result = new EffectColor(color.GetColorKind(), channel.GetColor());
        return result;
    }
	protected override ColorEffect CreateEffect ()
    {
        return new AddLightnessEffect();
    }
	public AddLightnessEffect ()
	{
	}
}
