/// <summary>
/// A ColorChoiceBase subclass that adds only a public parameterless constructor.
/// </summary>
internal class DefaultRenderingVisitor : ColorChoiceBase
{
	public DefaultRenderingVisitor()
	{
	}
}
