/// <summary>
/// Returns the color rebuilt from color.ᜁ() with one component set to ᜂ().ᜀ(); ᜀ() creates a fresh
/// instance.
/// </summary>
internal class PointTransform : sprᮭ
{
	public override ArgbColor Transform(ArgbColor color)
	{
		ColorComponents components = new ColorComponents(color);
		components.ᜁ(ᜂ().ᜀ());
		return new ArgbColor(color.ᜁ(), components.ᜁ());
	}

	protected override sprᮭ ᜀ()
	{
		return new PointTransform();
	}

	public PointTransform()
	{
	}
}
