internal class ScopeLink
{
	private readonly ScopeNode scope;

	private readonly ScopeItem item;

	private readonly int depth;

	/// <summary>
	/// Initializes a new instance of the <see cref="ScopeLink" /> class.
	/// </summary>
	/// <param name="scope">The scope.</param>
	/// <param name="item">The item.</param>
	/// <param name="depth">The depth.</param>
	public ScopeLink(ScopeNode scope, ScopeItem item, int depth)
	{
		if (scope != null)
		{
			this.scope = scope.Clone();
		}
		if (item != null)
		{
			this.item = item.Clone();
		}
		this.depth = depth;
	}

	public int Depth
	{
		get
		{
			return this.depth;
		}
	}

	public ScopeItem Item
	{
		get
		{
			return this.item;
		}
	}

	public ScopeNode Scope
	{
		get
		{
			return this.scope;
		}
	}
}
