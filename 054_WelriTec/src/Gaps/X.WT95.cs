// Written from its callers (SectionLayouter.LayoutContent) for WT95 (session 24): the page visitor a layout pass of the renderer works for.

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
	/// The rest of the pass under the name LayoutRemainingItems (.4.3) sets it by: the rest the child layouter left
	/// (its twin ColumnBalancer.4.2 CompleteChildLayout: RemainingElement = child.GetRemainder()), LayoutBase.eic.
	/// </summary>
	private object eiy
	{
		get { return eic; }
		set { eic = value; }
	}
}

internal abstract partial class LayoutBase
{
	/// <summary>
	/// The rest this layouter left for the next area, as the column balancer reads it from a child layouter (.4.3 ejj;
	/// the twin .4.2 calls it GetRemainder): the same as eja().
	/// </summary>
	internal object ejj()
	{
		return eja();
	}
}
