// Written from its callers (the picture layouter PictureLayouter.Layout/.FitTabStops/.SplitRunToFit/.Positions and ColumnBalancer.LayoutObject,
// which read it on the layout data of the item laid out and of its paragraph, and ParagraphLayoutInfo.2, which sets it):
// the item's height is fixed (a paragraph in an exact-height row or an exact-height frame; its runs take it from their
// paragraph). The hashed renderings' #0 getter/setter: PictureLayouter.Positions names it HasFixedSize where CellFitLayout.11 and
// DocumentLayoutHelper.11 read <0>, and ParagraphLayoutInfo.2 sets HasFixedHeight where ParagraphLayoutFormatter sets <0>.
internal partial class LayoutContainer2
{
	internal bool HasFixedHeight { get; set; }
}
