// Written from its callers (SectionLayouter.LayoutContent): the page visitor a layout pass of the renderer works for.

internal partial class FontResolver
{
	/// <summary>
	/// The page visitor (the paginator or one of its header/footer DualPassVisitors) the current layout pass lays its
	/// blocks out for; SectionLayouter.LayoutContent sets it before the pass, as the twin LayoutArea.LayoutBody hands its
	/// ElementRenderer to ParagraphLayouter.SetRenderer.
	/// </summary>
	internal IPageLayoutVisitor Context { get; set; }
}

internal partial class ColumnBalancer
{
	/// <summary>
	/// The overflow flag under the name LayoutRemainingItems (.4.3) and ListParagraphLayout.2 set it by from the child
	/// layouter's (ejj): the out rendering ColumnBalancer.5.2 LayoutRemainingBody writes the same statement eik = item.eiv(), the
	/// 055 ParagraphLayoutElement.OnNotFitted Finished = item.IsFinished (the balancer's names are the table layouter's moved on
	/// by 14 letters: eip/eiq/eiw/eix = eib/eic/eii/eij), LayoutBase.IsOverflowing.
	/// </summary>
	protected bool eiy
	{
		get { return IsOverflowing; }
		set { IsOverflowing = value; }
	}
}

internal abstract partial class LayoutBase
{
	/// <summary>
	/// Whether the child layouter's pass ended NotFitted with an item taller than the area, as the column balancer reads it
	/// (.4.3 ejj; the table layouter's eiv).
	/// </summary>
	internal bool ejj()
	{
		return eiv();
	}
}
