/// <summary>
/// Returns a new Color whose second argument is 255 times the effect's value, keeping the other
/// three from the input.
/// </summary>
internal class AlphaAdjustment : EffectBase
{
	public override Color Apply(Color color)
	{
		return new Color(color.ᜁ(), sprᾣ.ᜂ(255.0 * this.ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
	}

	protected override EffectBase CreateCopy()
	{
		return new AlphaAdjustment();
	}
}
