/// <summary>
/// Holds an ordered list of child style nodes in an untyped ArrayList, gives access to them by
/// index and count, and passes a visitor to each child in list order. Clone makes a member-wise
/// copy, then swaps in a new list holding each child's own Clone result, so the copy keeps the same
/// Parent value but does not share the original's list. Add appends a node and returns the index it
/// was placed at.
/// </summary>
internal abstract class StyleNodeContainer : IStyleNode
{
	#region Class Parts

	private Matrix2 parent;

	public IStyleNode this[int index]
	{
		get
		{
			return (IStyleNode)items[index];
		}
	}

	public int Count
	{
		get { return items.Count; }
	}

	public Matrix2 Parent
	{
		get
		{
			return this.parent;
		}
	}

	#endregion

	#region Methods

	public void SetParent(Matrix2 value)
	{
		this.parent = value;
		return;
	}

	public override void AcceptChildren(ElementVisitor visitor)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].__nef2d127de37b942baad06145(visitor);
		}
	}

	public override IStyleNode Clone()
	{
		StyleNodeContainer clone = (StyleNodeContainer)MemberwiseClone();
		System.Collections.ArrayList clonedItems = new System.Collections.ArrayList();

		for (int i = 0; i < items.Count; i++)
		{
			IStyleNode item = (IStyleNode)items[i];
			clonedItems.Insert(i, item.Clone());
		}

		clone.items = clonedItems;
		return clone;
	}

	public int Add(IStyleNode node)
	{
		return items.Add (node);
	}

	#endregion

	#region Class parts

	private System.Collections.ArrayList items =
		new System.Collections.ArrayList();

	#endregion

	#region Constructor

	protected StyleNodeContainer()
	{
	}

	#endregion
}
