internal partial class LayoutElement2 : ContainerNode2, IPageSource
{
	/// <summary>
	/// Returned by Page(); Accept resets it to null once the element needs no further visits, and
	/// Clone gives the copy its own Copy() of it.
	/// </summary>
	private TransformMatrix parentElement;

	private PsHyperlink pageContext;

	private LineShape elementStyle;

	public PsHyperlink GetPageContext()
	{
		return pageContext;
	}

	public void SetPageContext(PsHyperlink value)
	{
		pageContext = value;
	}

	public RectangleCell GetClipRegion()
	{
		return clipRegion;
	}

	public void SetClipRegion(RectangleCell value)
	{
		clipRegion = value;
	}

	public TransformMatrix Page()
	{
		return parentElement;
	}

	public void SetParentElement(TransformMatrix value)
	{
		parentElement = value;
	}

	public LineShape GetElementStyle()
	{
		return elementStyle;
	}

	public void SetElementStyle(LineShape value)
	{
		elementStyle = value;
	}

	/// <summary>
	/// Runs visitor.Visit, then base.Accept for the children, then visitor.Leave. Which of these
	/// runs depends on how the clip region relates to visitor.CurrentCell: with no region the
	/// element is always visited, with a region that contains the cell it is visited once, with no
	/// overlap it is skipped, and with a partial overlap it is visited while its tiles are tracked.
	/// </summary>
	public override void Accept(ExportState visitor)
	{
		if (GetClipRegion() == null)
		{
			visitor.Visit(this);
			base.Accept(visitor);
			visitor.Leave(this);
			return;
		}
		// A fully contained region is done after this single visit, so parentElement is cleared.
		if (GetClipRegion().Contains(visitor.CurrentCell))
		{
			visitor.Visit(this);
			base.Accept(visitor);
			visitor.Leave(this);
			if (TransformMatrix.NotEquals(Page(), null))
			{
				SetParentElement(null);
			}
			return;
		}
		// With no overlap the subtree is not visited at all, and parentElement is cleared.
		if (!GetClipRegion().Intersects(visitor.CurrentCell))
		{
			if (TransformMatrix.NotEquals(Page(), null))
			{
				SetParentElement(null);
			}
			return;
		}
		// A TileCount of 0 marks the first partial visit. If CountTiles returns 3, TileCount
		// becomes 3 and TileIndex becomes 1, and the element is added to visitor.Items. A result
		// of 0 or 1 is stored as a single tile.
		if (GetClipRegion().TileCount == 0)
		{
			int tileCount = GetClipRegion().CountTiles(visitor.CurrentCell);
			if (tileCount > 1)
			{
				GetClipRegion().TileCount = tileCount;
				GetClipRegion().TileIndex = 1;
				visitor.Items.Add(this);
			}
			else
			{
				GetClipRegion().TileCount = 1;
				GetClipRegion().TileIndex = 1;
			}
		}
		visitor.Visit(this);
		base.Accept(visitor);
		visitor.Leave(this);
		// parentElement is cleared only once TileIndex reaches TileCount. With a single tile, 1 <=
		// 1 clears it at once; with 3 tiles at index 1 it is kept.
		if (GetClipRegion().TileCount <= GetClipRegion().TileIndex && TransformMatrix.NotEquals(Page(), null))
		{
			SetParentElement(null);
		}
	}

	/// <summary>
	/// Inserts the nodes one after another from index, keeping their order; for example, index 2
	/// with three nodes fills positions 2, 3 and 4. An empty array inserts nothing.
	/// </summary>
	public void DrawChildren(int index, TreeNode[] nodes)
	{
		if (nodes.Length == 0)
		{
			return;
		}
		for (int i = 0; i < nodes.Length; i++)
		{
			Insert(index++, nodes[i]);
		}
	}

	/// <summary>
	/// A memberwise copy, so the copy refers to the same parentElement, pageContext and
	/// elementStyle objects as the original.
	/// </summary>
	public LayoutElement2 CreateCopy()
	{
		return (LayoutElement2)MemberwiseClone();
	}

	/// <summary>
	/// After base.Clone, parentElement is replaced with Page().Copy() and elementStyle with a
	/// clone, so the copy does not share those two objects with this element.
	/// </summary>
	public override TreeNode Clone()
	{
		LayoutElement2 copy = (LayoutElement2)base.Clone();
		if (TransformMatrix.NotEquals(Page(), null))
		{
			copy.SetParentElement(Page().Copy());
		}
		if (GetElementStyle() != null)
		{
			copy.SetElementStyle((LineShape)GetElementStyle().Clone());
		}
		return copy;
	}
}
