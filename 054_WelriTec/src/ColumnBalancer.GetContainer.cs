// Written from its callers: the layout area, layout info and layout start of the column balancer pieces (.19, .2.3, .3.3, .5.3), joined to the LayoutBase state.
internal partial class ColumnBalancer
{
	/// <summary>
	/// The layout area of the pass, as ComputeWrappedRectangle (.3.3: GetContainer) and Layout (.19: ejd) read it; the twin
	/// pieces .3.2/.18 read the same area as eip().
	/// </summary>
	private ClientLayoutArea GetContainer()
	{
		return layoutArea;
	}

	private ClientLayoutArea ejd()
	{
		return layoutArea;
	}

	/// <summary>
	/// The layout info of the item this balancer lays out (.3.3; the twin .3.2 reads it as eio()).
	/// </summary>
	private object GetLayoutInfo()
	{
		return ((LayoutElement2)GetOwner()).GetLayoutInfo();
	}
}

internal abstract partial class LayoutBase
{
	/// <summary>
	/// Makes the layout area for the bounds a layout pass starts in (.19 Layout). The flag tells whether the block is the
	/// first of its item; the plain area keeps no owner spacing, so it changes nothing here.
	/// </summary>
	protected void ejl(System.Drawing.RectangleF bounds, bool isFirst)
	{
		ejc(bounds);
	}

	/// <summary>
	/// Starts the block of the pass at the given point (.19 Layout, right after the area is made); the flag, as above, changes nothing without owner spacing.
	/// </summary>
	protected void ejl(System.Drawing.PointF location, bool isFirst)
	{
		SetLocation(location);
	}

	/// <summary>
	/// Lays the owner out in the given bounds and returns its block: SectionLayouter lays a frame out with it, and the
	/// column balancer (.2.3 BalanceColumns, .5.3 split handling) runs its own Layout again with it once it has reset its
	/// state and dropped its block.
	/// </summary>
	internal LayoutBlock Relayout(System.Drawing.RectangleF bounds)
	{
		return Layout(bounds);
	}
}
