internal class OpacityEffect : ColorEffectBase
{
	/// <summary>
	/// Applies filter to source color.
	/// </summary>
	/// <param name="color">Source color.</param>
	/// <returns>Resulting color.</returns>
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.GetAlpha() + MathUtil.Round(255d * GetAmount().GetValue()), color);
	}

	protected override ColorEffectBase CreateNew()
	{
		return new OpacityEffect();
	}

	public OpacityEffect()
	{
	}
}
