/// <summary>
/// Builds a new PenColor whose second argument is ColorMath.ᜂ(A_0.ᜃ() times ᜂ().ᜀ()), copying the
/// rest.
/// </summary>
internal class ScaleSecondChannelEffect : ImageEffect
{
	public override PenColor Apply(PenColor A_0)
	{
		return new PenColor(A_0.ᜁ(), ColorMath.ᜂ(A_0.ᜃ() * ᜂ().ᜀ()), A_0.ᜇ(), A_0.ᜄ());
	}

	protected override ImageEffect Clone()
	{
		return new ScaleSecondChannelEffect();
	}
}
