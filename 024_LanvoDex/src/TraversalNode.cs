/// <summary>
/// Accept calls one visitor method with this node, then rnh, then another.
/// </summary>
internal class TraversalNode : VisitableNode
{
	public override void Accept(INodeVisitor A_0)
	{
		A_0.__nd4735e3a265e16eee03f5971(this);
		rnh(A_0);
		A_0.__n6b86b273ff34fce19d6b804e(this);
	}
}
