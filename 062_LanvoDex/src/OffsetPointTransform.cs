/// <summary>
/// Returns the color rebuilt from color.ᜁ() with one component raised by ᜂ().ᜀ(); ᜀ() creates a
/// fresh instance.
/// </summary>
internal class OffsetPointTransform : sprᮭ
{
	public override ArgbColor Transform(ArgbColor color)
	{
		ColorComponents components = new ColorComponents(color);
		components.ᜁ(components.ᜀ() + ᜂ().ᜀ());
		return new ArgbColor(color.ᜁ(), components.ᜁ());
	}

	protected override sprᮭ ᜀ()
	{
		return new OffsetPointTransform();
	}

	public OffsetPointTransform()
	{
	}
}
