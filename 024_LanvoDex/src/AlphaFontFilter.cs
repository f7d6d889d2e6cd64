/// <summary>
/// Rebuilds each graphics state with its third argument set from 255 × ᜂ().ᜀ(), keeping the rest.
/// </summary>
internal class AlphaFontFilter : TransformBase
{
	public override GraphicsState ᜀ(GraphicsState state)
	{
		return new GraphicsState(state.ᜁ(), state.ᜃ(), AngleMath.ᜂ(255.0 * ᜂ().ᜀ()), state.ᜄ());
	}

	protected override TransformBase ᜀ()
	{
		return new AlphaFontFilter();
	}
}
