/// <summary>
/// Builds a new Viewport from the input, keeping three values and replacing the second with a
/// converted product.
/// </summary>
internal class ScalingTransform : TransformBase
{
	public override Viewport Transform(Viewport viewport)
	{
		return new Viewport(viewport.ᜁ(), AngleConverter.ᜂ(viewport.ᜃ() * ᜂ().ᜀ()), viewport.ᜇ(), viewport.ᜄ());
	}

	protected override TransformBase Clone()
	{
		// The class declares no fields, so a fresh instance serves as the copy.
		return new ScalingTransform();
	}
}
