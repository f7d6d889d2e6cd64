/// <summary>
/// Running passes tds() to qnb on context.zwz(); cloning builds a new SimpleNode and hands it to
/// tdu.
/// </summary>
internal class SimpleNode : ActionBase
{
	public override void __n4e07408562bedb8b60ce05c1(ExecutionContext context)
	{
		context.zwz().qnb(tds());
	}

	public override ActionBase __n4e07408562bedb8b60ce05c1()
	{
		SimpleNode node = new SimpleNode();
		tdu(node);
		return node;
	}
}
