/// <summary>
/// Adds no behaviour; it only passes the container to PageLayout.
/// </summary>
internal class StubWalker : PageLayout
{
	internal StubWalker(Container container)
		: base(container)
	{
	}
}
