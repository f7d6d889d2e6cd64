/// <summary>
/// Rebuilds each graphics state, scaling its second argument by ᜂ().ᜀ() and taking the rest from
/// the state.
/// </summary>
internal class HorizontalScaleFilter : TransformBase
{
	public override GraphicsState ᜀ(GraphicsState state)
	{
		return new GraphicsState(state.ᜁ(), AngleMath.ᜂ(state.ᜃ() * ᜂ().ᜀ()), state.ᜆ(), state.ᜄ());
	}

	protected override TransformBase ᜀ()
	{
		return new HorizontalScaleFilter();
	}
}
