// Written from its callers: a split text piece as a laid-out leaf item (FloatingLayoutChecker.2 takes the piece as IMeasurable, PictureLayouter.Layout as DocElement, DocumentPaginator.HeaderFooters as IHasIdentity).
using System.Drawing;

internal partial class TextSegment : IMeasurable, DocElement
{
	// The piece's layout data is its run's (Layout).
	LayoutContainer2 IHasIdentity.Identity()
	{
		return Layout as LayoutContainer2;
	}

	// A text piece draws in its widget steps (LayoutElement2), as a text run does: nothing around its child nodes.
	void IHasIdentity.RenderBefore(FontResolver painter, LayoutBlock node)
	{
	}

	void IHasIdentity.RenderAfter(FontResolver painter, LayoutBlock node)
	{
	}

	void DocElement.__n5feceb66ffc86f38d952786c(FontResolver painter, LayoutBlock block)
	{
		((LayoutElement2)this).RenderBackground(painter, block);
	}

	void DocElement.__n6b86b273ff34fce19d6b804e(FontResolver painter, LayoutBlock block)
	{
		((LayoutElement2)this).RenderDecorations(painter, block);
	}

	// The piece's size: its own Measure (its text in its run's format).
	SizeF DocElement.__nd4735e3a265e16eee03f5971(FontResolver painter)
	{
		return Measure(painter);
	}
}
