/// <summary>
/// Apply keeps ᜁ(), ᜃ() and ᜆ() unchanged and replaces ᜄ() with sprỴ.ᜂ of ᜄ() times ᜂ().ᜀ().
/// </summary>
internal class ScaleLastTransform : TransformBase
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		return new ArgbColor(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), sprỴ.ᜂ(A_0.ᜄ() * ᜂ().ᜀ()));
	}

	protected override TransformBase Clone()
	{
		return new ScaleLastTransform();
	}
}
