// Written from its callers for the table layouter (TableLayoutEngine.ApplyCellFrameLayout, .ArrangeCell HandleNotFitted) and
// the picture layouter (PictureLayouter.Layout/.SplitRunToFit/.Positions set IsOverflowing): members of the layouter base in the order the out 055
// LayoutItem2 declares them (UseSimpleLayout, ContentWidth, ContentHeight, Element, IsFinished = hashed eif, eis, eit, eiu, eiv; eiu is
// jfg; the first three under the 055 names, as eis is also a field name of the picture layouter, PictureLayouter.SplitRunToFit).
internal abstract partial class LayoutBase
{
	/// <summary>
	/// The layout area is made from the bounds alone, without the owner's paddings and margins (055 LayoutItem2.UseSimpleLayout);
	/// then no padding room is added back around the content. Nothing built sets it.
	/// </summary>
	protected bool UseSimpleLayout;

	/// <summary>
	/// Set when a pass ends NotFitted because the item is taller than the whole layout area, so it fits in no area of that size
	/// (PictureLayouter.Layout/.SplitRunToFit/.Positions; the out DocumentLayoutHelper.2/.8 set it as eik, the out ColumnBalancer.5.2 hands a child's on).
	/// </summary>
	protected bool IsOverflowing;

	/// <summary>
	/// The horizontal room of the owner's layout data: left and right paddings and margins (055 LayoutItem2.ContentWidth).
	/// </summary>
	internal double ContentWidth()
	{
		return eio().Paddings.Left + eio().Paddings.Right + eio().Margins.Left + eio().Margins.Right;
	}

	/// <summary>
	/// The vertical room of the owner's layout data: top and bottom paddings and margins (055 LayoutItem2.ContentHeight).
	/// </summary>
	internal double ContentHeight()
	{
		return eio().Paddings.Top + eio().Paddings.Bottom + eio().Margins.Top + eio().Margins.Bottom;
	}

	/// <summary>
	/// Whether the pass ended NotFitted with an item taller than the area (the cell layouter's HandleNotFitted tests it).
	/// </summary>
	internal bool eiv()
	{
		return IsOverflowing;
	}
}
