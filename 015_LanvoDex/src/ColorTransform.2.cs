/// <summary>
/// Rebuilds each color with its third Argb argument set to ColorMath.ᜂ(255 * ᜂ().ᜀ()), keeping the
/// other three, and CreateNew supplies fresh instances.
/// </summary>
internal class ColorTransform : ColorEffect
{
	public override Argb Transform(Argb color)
	{
		return new Argb(color.ᜁ(), color.ᜃ(), ColorMath.ᜂ(255d * ᜂ().ᜀ()), color.ᜄ());
	}

	protected override ColorEffect CreateNew()
	{
		return new ColorTransform();
	}
}
