/// <summary>
/// Renderer that only passes its theme resolver to the base constructor.
/// </summary>
internal class EffectRenderer : EffectRendererBase
{
	public EffectRenderer(ThemeResolver A_0)
		: base(A_0)
	{
	}
}
