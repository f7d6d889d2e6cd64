/// <summary>
/// Wraps a single inner node and hands resolution on to it.
/// </summary>
internal class NodeWrapper :
	ContainerNode,
	INodePipeline
{
	#region Fields

	private NodeContext node;

	#endregion

	#region Constructors

	/// <summary>
	/// Constructor.
	/// </summary>
	public NodeWrapper()
	{
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the wrapped node.
	/// </summary>
	public NodeContext Node
	{
		get
		{
			return node;
		}
		set
		{
			node = value;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Resolves the input through the wrapped node.
	/// Returns the empty result when no node is attached.
	/// </summary>
	protected override ResolveResult Resolve(ResolveInput input)
	{
		if(Node!=null)
			return Node.Resolve(input, (FilterBase)null);
		return ResolveResult.Empty;
	}

	/// <summary>
	/// Creates a copy of this wrapper together with a copy of the wrapped node.
	/// </summary>
	public override NodeContext Clone()
	{
		NodeWrapper copy = new NodeWrapper();
		// A wrapper with no attached node clones to a wrapper that also has none.
		if(Node!=null)
			copy.Node = Node.Clone();
		// Runs after the inner node is cloned, so the copy already holds its own inner node when
		// the base state is copied onto it.
		base.CopyTo(copy);
		return copy;
	}

	/// <summary>
	/// Attaches the given node as the wrapped node.
	/// </summary>
	public override void Attach(NodeContext context)
	{
		// Replaces any node already attached; passing null detaches it.
		Node = context;
	}

	#endregion
}
