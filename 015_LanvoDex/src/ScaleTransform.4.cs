/// <summary>
/// Returns a new color whose third component is scaled; the other components pass through
/// unchanged.
/// </summary>
internal class ScaleTransform : FilterBase
{
	public override Color Scale(Color color)
	{
		return new Color(color.ᜁ(), color.ᜃ(), ColorMath.ᜂ(color.ᜆ() * ᜂ().ᜀ()), color.ᜄ());
	}

	protected override FilterBase CreateInstance()
	{
		return new ScaleTransform();
	}
}
