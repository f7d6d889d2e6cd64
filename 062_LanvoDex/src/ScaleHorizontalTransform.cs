/// <summary>
/// Multiplies the ColorComponents value read by ᜀ by the factor from ᜂ().ᜀ(), stores it through ᜁ,
/// and rebuilds the color.
/// </summary>
internal class ScaleHorizontalTransform : sprᮭ
{
	public override ArgbColor Transform(ArgbColor color)
	{
		ColorComponents components = new ColorComponents(color);
		components.ᜁ(components.ᜀ() * ᜂ().ᜀ());
		return new ArgbColor(color.ᜁ(), components.ᜁ());
	}

	protected override sprᮭ Create()
	{
		return new ScaleHorizontalTransform();
	}
}
