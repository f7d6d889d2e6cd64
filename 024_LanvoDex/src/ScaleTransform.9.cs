/// <summary>
/// Builds a new color that keeps the input's other three values and sets the second to
/// sprἔ.ᜂ(A_0.ᜃ() times base.ᜂ().ᜀ()).
/// </summary>
internal class ScaleTransform : TransformBase
{
	public override ColorRgb Apply(ColorRgb A_0)
	{
		return new ColorRgb(A_0.ᜁ(), sprἔ.ᜂ(A_0.ᜃ() * base.ᜂ().ᜀ()), A_0.ᜆ(), A_0.ᜄ());
	}

	protected override TransformBase CreateCopy()
	{
		return new ScaleTransform();
	}
}
