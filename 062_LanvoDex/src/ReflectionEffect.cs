/// <summary>
/// An effect renderer that adds no members; it only forwards its constructor argument.
/// </summary>
internal class ReflectionEffect : EffectRendererBase
{
	public ReflectionEffect(sprὐ A_0)
		: base(A_0)
	{
	}
}
