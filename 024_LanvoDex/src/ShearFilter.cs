/// <summary>
/// Scales the input color's second component by an effect value and passes the other three through.
/// </summary>
internal class ShearFilter : EffectBase
{
	public override Color ᜀ(Color color)
	{
		return new Color(color.ᜁ(), sprᾣ.ᜂ(color.ᜃ() * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override EffectBase ᜀ()
	{
		return new ShearFilter();
	}
}
