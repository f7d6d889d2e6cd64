/// <summary>
/// Scales a color's HSL saturation by the effect's amount, then converts back while keeping the
/// original alpha.
/// </summary>
internal class SaturationEffect : ColorEffectBase
{
	public override ArgbColor Apply(ArgbColor color)
	{
		HslColor hslColor = new HslColor(color);
		// An amount of 0.5 halves the saturation.
		hslColor.SetSaturation(hslColor.GetSaturation() * GetAmount().GetValue());
		return new ArgbColor(color.GetAlpha(), hslColor.ToColor());
	}

	protected override ColorEffectBase CreateNew()
	{
		return new SaturationEffect();
	}

	public SaturationEffect()
	{
	}
}
