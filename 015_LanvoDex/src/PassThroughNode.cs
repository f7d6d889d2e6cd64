/// <summary>
/// Effect node that adds nothing to its base, so all of its behavior comes from EffectRenderer.
/// </summary>
internal class PassThroughNode : EffectRenderer
{
	public PassThroughNode(IThemeResolver A_0)
		: base(A_0)
	{
	}
}
