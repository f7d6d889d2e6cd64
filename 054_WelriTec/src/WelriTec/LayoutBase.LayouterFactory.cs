// Written from its callers: the layouter factory LayoutBase.ejl (SectionLayouter, ColumnBalancer.LayoutObject, TableLayoutEngine.ArrangeCell) and the outcome of a layout pass (state, rest, split), the members the layouters share.
internal abstract partial class LayoutBase
{
	/// <summary>
	/// The layout state of the pass (DocumentLayoutHelper and TableLayoutEngine set it as eib, ColumnBalancer as eip,
	/// PictureLayouter as LayoutStatus).
	/// </summary>
	protected LayoutState eib;

	/// <summary>
	/// What is left of the owner to lay out in the next area (a window over the rest of a container, the second half of
	/// a split text): DocumentLayoutHelper and TableLayoutEngine set it as eic, ColumnBalancer as childArea, PictureLayouter
	/// as SplitRemainder.
	/// </summary>
	protected object eic;

	/// <summary>
	/// Set on a pass that lays the content out again and reuses the bounds the first pass cached (ColumnBalancer.PeekNextItem hands
	/// its own flag to each child layouter; PictureLayouter.LayoutPicture reads it from its balancer).
	/// </summary>
	private bool m_relayout;

	/// <summary>
	/// Makes the layouter for an item: a container of items (section, body, cell, window over the rest of one) gets the
	/// column balancer (a paragraph, or a window over the rest of one, the paragraph layouter over it), a table the table layouter, any other item (text, picture, shape, break, field mark) the leaf
	/// layouter. The layouter is made with the context of the caller, the listener it reports its blocks to (the section
	/// layouter every layouter of the pass works for; callers hand it over as eix, eij or LayoutContext); the width of the
	/// area the caller lays out in is read by no layouter (each makes its layout area from the bounds Layout is given).
	/// </summary>
	internal static LayoutBase ejl(LayoutElement2 item, object context, double width)
	{
		ILayoutListener2 listener = context as ILayoutListener2;
		if (item is ColumnSplitState)
		{
			return new TableLayoutEngine((ColumnSplitState)item, listener);
		}
		if (item is WelriTec.Table)
		{
			return new TableLayoutEngine(item, listener);
		}
		if (item is WelriTec.Documents.Paragraph || (item is ChildWindow && ((ChildWindow)item).Parent is WelriTec.Documents.Paragraph))
		{
			return new ListParagraphLayout((IIndexedCollection)item, listener);
		}
		if (item is IIndexedCollection)
		{
			return new ColumnBalancer((IIndexedCollection)item, listener);
		}
		return new PictureLayouter(item, listener);
	}

	/// <summary>
	/// The same for a floating item (shape, text box, group), made on a pass that may reuse the cached bounds.
	/// </summary>
	internal static LayoutBase ejl(LayoutElement2 item, object context, double width, bool relayout)
	{
		LayoutBase layouter = ejl(item, context, width);
		layouter.ejl(relayout);
		return layouter;
	}

	internal void ejl(bool relayout)
	{
		m_relayout = relayout;
	}

	internal bool ejk()
	{
		return m_relayout;
	}

	/// <summary>
	/// The layout state the pass ended in.
	/// </summary>
	internal LayoutState ejb()
	{
		return eib;
	}

	/// <summary>
	/// The rest of the owner left for the next area (null when all of it was laid out).
	/// </summary>
	internal object eja()
	{
		return eic;
	}

	/// <summary>
	/// Whether the pass stopped with a rest to lay out in the next area (split or broken at a page/column break); a pass
	/// that fitted, or laid nothing out, is not split.
	/// </summary>
	internal bool ejp()
	{
		return eic != null && (eib == LayoutState.Splitted || eib == LayoutState.Breaked);
	}
}

internal partial class PictureLayouter
{
	internal PictureLayouter(LayoutElement2 item, ILayoutListener2 listener) : base(item, listener) { }

	// The state and the rest under the names PictureLayouter.FitTextToLine/.SplitRunToFit/.Positions set them by.
	private LayoutState LayoutStatus
	{
		get { return eib; }
		set { eib = value; }
	}

	private object SplitRemainder
	{
		get { return eic; }
		set { eic = value; }
	}
}

internal partial class TableLayoutEngine
{
	internal TableLayoutEngine(LayoutElement2 item, ILayoutListener2 listener) : base(item, listener) { }
}

namespace WelriTec
{
	/// <summary>
	/// A container is laid out as the indexed collection of its items (the section layouter and the column balancer walk
	/// a body, a document's sections, a paragraph's items, a cell by index; the paginator hands a header/footer body or the
	/// document to the section layouter): the items are its child objects, a section's those of its body.
	/// </summary>
	public abstract partial class DocumentContainer : IIndexedCollection
	{
		internal virtual WelriTec.Collections.DocumentObjectCollection LayoutItems
		{
			get { return ChildObjects; }
		}

		int IIndexedCollection.Count
		{
			get { return LayoutItems.Count; }
		}

		LayoutElement2 IIndexedCollection.this[int index]
		{
			get { return LayoutItems[index]; }
		}

		int IIndexedCollection.IndexOf(WelriTec.Interface.IDocumentObject item)
		{
			return LayoutItems.IndexOf(item);
		}
	}

	public partial class Section
	{
		internal override WelriTec.Collections.DocumentObjectCollection LayoutItems
		{
			get { return Body.ChildObjects; }
		}
	}
}
