/// <summary>
/// A no-op effect: Assign ignores its input, and Render returns the empty graphics state.
/// </summary>
internal class DefaultStyle : EffectBase, IBrushFactory
{
	public override void Assign(BrushState state)
	{
	}

	public override EffectBase Clone()
	{
		return new DefaultStyle();
	}

	public override GraphicsState Render(RenderContext context)
	{
		return GraphicsState.Empty;
	}
}
