/// <summary>
/// Adds the factor from ᜂ().ᜀ() to a ColorComponents value, shifting rather than scaling it, and
/// rebuilds the color.
/// </summary>
internal class TranslateTransform : sprᮭ
{
	public override ArgbColor Transform(ArgbColor color)
	{
		ColorComponents components = new ColorComponents(color);
		components.ᜀ(components.ᜃ() + ᜂ().ᜀ());
		return new ArgbColor(color.ᜁ(), components.ᜁ());
	}

	protected override sprᮭ Create()
	{
		return new TranslateTransform();
	}
}
