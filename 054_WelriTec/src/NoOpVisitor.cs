/// <summary>
/// Leaves every visited node alone; Visit ignores both context and index.
/// </summary>
internal class NoOpVisitor: NodeVisitor
{
	protected override void Visit(DocumentContext5 context, int index)
	{
	}
}
