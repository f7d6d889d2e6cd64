/// <summary>
/// Passes each INode member defined here, except WriteText, to the node given to the constructor
/// and returns its result unchanged, so a subclass supplies only text writing while every other
/// query and ApplyState reach the wrapped node.
/// </summary>
internal abstract class ForwardingNode : INode
{
	private INode inner;

	EmptyContext INode.GetStream()
	{
		return inner.GetStream();
	}

	public ItemList GetItemList()
	{
		return inner.GetItemList();
	}

	public ResourceHolder IsOpen()
	{
		return inner.IsOpen();
	}

	public OperandStack Transform()
	{
		return inner.Transform();
	}

	public Placeholder Clip()
	{
		return inner.Clip();
	}

	public ErrorReporter Layer()
	{
		return inner.Layer();
	}

	public RenderMode Mode()
	{
		return inner.Mode();
	}

	public void ApplyState(SegmentedByteArray state)
	{
		inner.ApplyState(state);
	}

	public abstract void WriteText(string text);

	public ForwardingNode(INode inner)
	{
		this.inner = inner;
	}
}
