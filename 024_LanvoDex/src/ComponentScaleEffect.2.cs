/// <summary>
/// Both effects copy an Outcome, replacing one value: the scale effect multiplies the second by
/// ᜂ().ᜀ(), the level effect sets the third to 255 times it.
/// </summary>
internal class ComponentScaleEffect : EffectBase
{
	public override Outcome Apply(Outcome A_0)
	{
		return new Outcome(A_0.ᜁ(), sprᾉ.ᜂ(A_0.ᜃ() * ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override EffectBase Create()
	{
		return new ComponentScaleEffect();
	}
}
internal class ComponentLevelEffect : EffectBase
{
	public override Outcome Apply(Outcome A_0)
	{
		// The old third value is discarded rather than scaled.
		return new Outcome(A_0.ᜁ(), A_0.ᜃ(), sprᾉ.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜄ());
	}

	protected override EffectBase Create()
	{
		return new ComponentLevelEffect();
	}
}
