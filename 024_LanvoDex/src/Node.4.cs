internal partial class Node : NodeBase, INodeSource
{
	public INode Next
	{
		get
		{
			return next;
		}
		set
		{
			next = value;
		}
	}

	/// <summary>
	/// Forwards the request down the chain with a null state; a node with no Next yields
	/// Unresolved.
	/// </summary>
	protected override ResolveResult Resolve(ResolveRequest A_0)
	{
		if (Next != null)
		{
			return Next.Resolve(A_0, (ResolveState)null);
		}
		return ResolveResult.Unresolved;
	}

	public override INode Clone()
	{
		Node clone = new Node();
		if (Next != null)
		{
			// Cloning Next recursively copies the whole chain after this node.
			clone.Next = Next.Clone();
		}
		base.CopyTo(clone);
		return clone;
	}

	public override void Assign(INode A_0)
	{
		// Assign replaces the successor.
		Next = A_0;
	}
}
