/// <summary>
/// Supplies the layout factory with a new DefaultObject as each line breaker.
/// </summary>
internal class DefaultObjectFactory : LayoutFactory
{
	public LineBreaker CreateLineBreaker() { return new DefaultObject(); }
}
