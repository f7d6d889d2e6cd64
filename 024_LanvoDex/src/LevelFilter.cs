/// <summary>
/// Copies three of the input color's components and sets the third from 255 times an effect value.
/// </summary>
internal class LevelFilter : EffectBase
{
	public override Color ᜀ(Color color)
	{
		return new Color(color.ᜁ(), color.ᜃ(), sprᾣ.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
	}

	protected override EffectBase ᜀ()
	{
		return new LevelFilter();
	}
}
