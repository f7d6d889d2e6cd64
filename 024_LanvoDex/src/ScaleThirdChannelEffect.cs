/// <summary>
/// Builds a new PenColor whose third argument is ColorMath.ᜂ(255 times ᜂ().ᜀ()), independent of
/// A_0.ᜇ().
/// </summary>
internal class ScaleThirdChannelEffect : ImageEffect
{
	public override PenColor Apply(PenColor A_0) {
		return new PenColor(A_0.ᜁ(), A_0.ᜃ(), ColorMath.ᜂ((double)byte.MaxValue * ᜂ().ᜀ()), A_0.ᜄ());
	}


	protected override ImageEffect Clone() {
		return new ScaleThirdChannelEffect();
	}
}
