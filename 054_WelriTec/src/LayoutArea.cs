/*
 * Lays out a document body or a header/footer range across successive areas supplied by an
 * ElementRenderer. LayoutBody asks the renderer for each next area, lays out the current range
 * with ParagraphLayouter2, and continues with the remaining element until nothing is left over.
 * While the renderer reports a pending state, blocks are held back until it decides to flush or
 * drop them. After the loop it lays out footnotes for document roots and shifts vertically aligned
 * page content. Several properties read renderer state through the layoutChanged delegate's
 * target, so a RendererBase handler must be registered before they are read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

internal class LayoutArea : ILayoutArea
{
	private RectangleF bounds;
	private FontResolver layouter;
	private RectangleF lastBounds;
	private bool isHeaderFooter;
	private TabLayoutInfo.TabStop layoutContext;
	private float topOffset;
	private RectangleF contentBounds;
	private PointF origin;
	private int pageIndex;
	private LayoutChangedHandler layoutChanged;

	/// <summary>
	/// Lock-free add: reads the current delegate, builds the combined one, and retries if another
	/// thread replaced the field in between.
	/// </summary>
	public void AddLayoutChanged(LayoutChangedHandler value)
	{
		LayoutChangedHandler left;
		LayoutChangedHandler right;
		do
		{
			left = this.layoutChanged;
			right = (LayoutChangedHandler)Delegate.Combine(left, value);
		}
		while (Interlocked.CompareExchange(ref this.layoutChanged, right, left) != left);
	}

	/// <summary>
	/// Same retry loop as AddLayoutChanged; removing a handler that is not registered leaves the
	/// list unchanged.
	/// </summary>
	public void RemoveLayoutChanged(LayoutChangedHandler value)
	{
		LayoutChangedHandler left;
		LayoutChangedHandler right;
		do
		{
			left = this.layoutChanged;
			right = (LayoutChangedHandler)Delegate.Remove(left, value);
		}
		while (Interlocked.CompareExchange(ref this.layoutChanged, right, left) != left);
	}

	public RectangleF Bounds
	{
		get
		{
			return this.bounds;
		}
		set
		{
			this.bounds = value;
		}
	}

	RectangleF ILayoutArea.Bounds
	{
		get
		{
			return this.Bounds;
		}
	}

	/// <summary>
	/// For a multicast delegate, Target is the last handler's target, so this reads from the most
	/// recently added RendererBase.
	/// </summary>
	internal List<int> ExtraIndices
	{
		get
		{
			return (this.layoutChanged.Target as RendererBase).GetExtraIndices();
		}
	}

	internal bool IsPaused
	{
		get
		{
			return (this.layoutChanged.Target as RendererBase).IsPaused;
		}
	}

	public FontResolver Layouter
	{
		get
		{
			return this.layouter;
		}
	}

	FontResolver ILayoutArea.Layouter
	{
		get
		{
			return this.Layouter;
		}
	}

	internal RectangleF LastBounds
	{
		get
		{
			return this.lastBounds;
		}
	}

	internal bool IsClipped
	{
		get
		{
			return (this.layoutChanged.Target as RendererBase).IsClipped;
		}
	}

	internal RectangleF ContentBounds
	{
		get
		{
			return this.contentBounds;
		}
		set
		{
			this.contentBounds = value;
		}
	}

	internal PointF Origin
	{
		get
		{
			return this.origin;
		}
		set
		{
			this.origin = value;
		}
	}

	internal bool IsHeaderFooter
	{
		get
		{
			return this.isHeaderFooter;
		}
	}

	/// <summary>
	/// Created lazily on first read, so the getter never returns null, even after null has been
	/// assigned.
	/// </summary>
	internal TabLayoutInfo.TabStop LayoutContext
	{
		get
		{
			if (this.layoutContext == null)
			{
				this.layoutContext = new TabLayoutInfo.TabStop();
			}
			return this.layoutContext;
		}
		set
		{
			this.layoutContext = value;
		}
	}

	internal float TopOffset
	{
		get
		{
			return this.topOffset;
		}
		set
		{
			this.topOffset = value;
		}
	}

	public int PageIndex
	{
		get
		{
			return this.pageIndex;
		}
		set
		{
			this.pageIndex = value;
		}
	}

	int ILayoutArea.PageIndex
	{
		get
		{
			return this.PageIndex;
		}
	}

	public LayoutArea Self
	{
		get
		{
			return this;
		}
	}

	LayoutArea ILayoutArea.Self
	{
		get
		{
			return this.Self;
		}
	}

	/// <summary>
	/// Static and acting on the shared singleton, so the reset affects every LayoutArea.
	/// </summary>
	public static void ResetLayoutRegistry()
	{
		LayoutRegistry.Instance.Reset();
	}

	public void LayoutBody(IRange range, ElementRenderer renderer, FontResolver layouter)
	{
		this.isHeaderFooter = (range is HeaderFooter);
		bool pending = false;
		bool allowNewArea = true;
		IRange current = range;
		List<IRange> pendingRanges = new List<IRange>();
		List<LayoutBlock> pendingBlocks = new List<LayoutBlock>();
		this.layouter = layouter;
		// The layouter runs in this mode only while a header or footer is being laid out.
		this.layouter.IsRunning = this.isHeaderFooter;
		this.layouter.SetRenderer(renderer);
		// Passed by ref so the renderer advances the page index as it hands out areas.
		this.pageIndex = 0;
		RectangleF pageBounds;
		RectangleF clientBounds;
		while (renderer.TryGetNextArea(out pageBounds, out clientBounds, ref this.pageIndex, ref pending, allowNewArea))
		{
			// An empty client rectangle from the renderer ends layout.
			if (clientBounds.Equals(RectangleF.Empty))
			{
				break;
			}
			this.lastBounds = clientBounds;
			this.Bounds = pageBounds;
			ParagraphLayouter2 paragraphLayouter = ParagraphLayouter2.Create((LayoutElement2)current, this, clientBounds.Width);
			LayoutBlock block = paragraphLayouter.Layout(clientBounds);
			// While pending, each range and its block are queued instead of added, so a later
			// rejection can restart from the first queued range.
			if (pending)
			{
				pendingRanges.Insert(pendingRanges.Count, current);
				pendingBlocks.Insert(pendingBlocks.Count, block);
			}
			else
			{
				pendingRanges.Clear();
				pendingBlocks.Clear();
				renderer.AddBlock(block);
			}
			// Another area is needed if content remains, or if a container that did not fit starts
			// with a Section.
			bool split = paragraphLayouter.HasRemainder;
			if (!split && paragraphLayouter.State == LayoutState.NotFitted && paragraphLayouter.RemainingElement is LayoutContainer)
			{
				split = (paragraphLayouter.RemainingElement as LayoutContainer).ChildAt(0) is Section;
			}
			if (!split)
			{
				// Footnotes are laid out only once, after the last area, and only when the range
				// is or is rooted in a Document.
				if (current is Document || (current is LayoutContainer && (current as LayoutContainer).Root is Document))
				{
					this.LayoutFootnotes(layouter, paragraphLayouter.Result.RemainingBounds, renderer);
				}
				break;
			}
			if (paragraphLayouter.State == LayoutState.NotFitted && paragraphLayouter.RemainingElement != null)
			{
				(this.layoutChanged.Target as RendererBase).SetContinued(true);
			}
			this.MoveKeepWithNextElements(paragraphLayouter);
			LayoutContainer next = paragraphLayouter.RemainingElement as LayoutContainer;
			// Starts as the pending state; CanContinue may change it to request a flush.
			bool flush = pending;
			bool canContinue = renderer.CanContinue(next, paragraphLayouter.State, block, ref flush);
			// On rejection, layout restarts in the next area from the first queued range; with
			// nothing queued, the same range is retried.
			if (!canContinue)
			{
				renderer.RemoveBlock(block);
				if (pendingRanges.Count > 0)
				{
					current = pendingRanges[0];
					pendingRanges.Clear();
					pendingBlocks.Clear();
				}
				continue;
			}
			if (flush && pending)
			{
				// The count is captured because the lists shrink; taking index 0 each time adds
				// the blocks in their queued order.
				int count = pendingBlocks.Count;
				for (int i = 0; i < count; i++)
				{
					renderer.AddBlock(pendingBlocks[0]);
					pendingRanges.RemoveAt(0);
					pendingBlocks.RemoveAt(0);
				}
			}
			else if (pending)
			{
				renderer.RemoveBlock(block);
			}
			current = next;
		}
		// Post-pass for vertically aligned pages: content is pushed down by the gap between the
		// content top and the top margin.
		if (!this.layouter.IsVerticallyAligned)
		{
			return;
		}
		// Example: ContentTop 172 and top margin 72 give an offset of 100, so shifted objects move
		// down 100.
		float offset = this.layouter.CurrentPage.ContentTop - this.layouter.CurrentPage.PageSetup.Margins.Top;
		if (!(offset > 0f))
		{
			return;
		}
		List<DocumentObject> shifted = new List<DocumentObject>();
		if (this.layouter.CurrentPage.Blocks.ItemAt(0) != null)
		{
			this.layouter.Aligner.Shift(this.layouter.CurrentPage.Blocks.ItemAt(0), offset, ref shifted);
		}
		if (shifted.Count <= 0)
		{
			return;
		}
		// Wrap shapes whose TextBox or DocPicture parent was shifted move by the same offset, so
		// text wrapping follows the moved object.
		for (int i = 0; i < this.layouter.CurrentPage.WrapShapes.Count; i++)
		{
			WrapShape shape = this.layouter.CurrentPage.WrapShapes[i];
			bool moved = (shape.Parent is TextBox && shifted.Contains(shape.Parent as TextBox))
				|| (shape.Parent is DocPicture && shifted.Contains(shape.Parent as DocPicture));
			if (moved)
			{
				RectangleF shapeBounds = shape.Bounds;
				shape.Bounds = new RectangleF(shapeBounds.X, shapeBounds.Y + offset, shapeBounds.Width, shapeBounds.Height);
			}
		}
	}

	/// <summary>
	/// Footnotes follow one another in the space left after the body, each starting where the
	/// previous ended. A footnote that overflows gets its first part added, then one more area from
	/// the renderer, using a local page index that starts at 0, for its remainder.
	/// </summary>
	private void LayoutFootnotes(FontResolver layouter, RectangleF bounds, ElementRenderer renderer)
	{
		bool pending = false;
		int index = 0;
		PointF location = bounds.Location;
		float x = location.X;
		PointF location2 = bounds.Location;
		// Leaves a 12-point gap above the footnotes: bounds at Y 500 with height 200 become Y 512
		// with height 188.
		bounds = new RectangleF(new PointF(x, location2.Y + 12f), new SizeF(bounds.Width, bounds.Height - 12f));
		foreach (Footnote footnote in layouter.Footnotes)
		{
			IRange range = footnote.TextBody;
			ParagraphLayouter2 paragraphLayouter = ParagraphLayouter2.Create((LayoutElement2)range, this, bounds.Width);
			LayoutBlock block = paragraphLayouter.Layout(bounds);
			if (paragraphLayouter.HasRemainder || (paragraphLayouter.State == LayoutState.NotFitted && paragraphLayouter.RemainingElement != null))
			{
				layouter.CurrentPage.FootnoteArea.Add(block);
				RectangleF pageBounds;
				renderer.TryGetNextArea(out pageBounds, out bounds, ref index, ref pending, true);
				bounds.Y += 12f;
				range = paragraphLayouter.RemainingElement as IRange;
				paragraphLayouter = ParagraphLayouter2.Create((LayoutElement2)range, this, bounds.Width);
				block = paragraphLayouter.Layout(bounds);
			}
			layouter.CurrentPage.FootnoteArea.Add(block);
			bounds = paragraphLayouter.Result.RemainingBounds;
		}
	}

	/// <summary>
	/// When layout splits, preceding siblings marked KeepWithNext are moved onto the continuation
	/// with the split element, and their blocks are removed from the current layout.
	/// </summary>
	private void MoveKeepWithNextElements(ParagraphLayouter2 paragraphLayouter)
	{
		if (!paragraphLayouter.HasRemainder)
		{
			return;
		}
		LayoutElement2 element = paragraphLayouter.RemainingElement;
		LayoutContainer container = null;
		// Climbs the chain of containers; container ends as the outermost one and element as its
		// owner.
		while (element != null && element is LayoutContainer)
		{
			container = element as LayoutContainer;
			element = container.Owner;
		}
		if (container == null || !(element is DocumentObject) || !element.GetLayoutInfo().AllowsKeepWithNext)
		{
			return;
		}
		List<LayoutElement2> moved = new List<LayoutElement2>();
		int offset = container.StartOffset;
		LayoutElement2 first = element;
		LayoutElement2 previous = (first as DocumentObject).PreviousSibling as LayoutElement2;
		// Each keep-with-next sibling moves the start back by one: StartOffset 5 with two such
		// siblings gives 3, and the owner becomes the earliest sibling.
		while (previous != null && previous.GetLayoutInfo().KeepWithNext)
		{
			offset--;
			first = previous;
			moved.Add(first);
			previous = (previous as DocumentObject).PreviousSibling as LayoutElement2;
		}
		// No keep-with-next predecessors, so nothing moves.
		if (offset >= container.StartOffset)
		{
			return;
		}
		container.StartOffset = offset;
		container.Owner = first;
		LayoutBlock target = null;
		LayoutBlock block = paragraphLayouter.RootBlock;
		// Descends along each block's last child to the first block where both it and its first
		// child are owned by paragraphs.
		while (block != null)
		{
			if (block.Children().Count <= 0)
			{
				break;
			}
			if (block.Owner() is Paragraph && block.Children().ItemAt(0).Owner() is Paragraph)
			{
				target = block;
				break;
			}
			block = block.Children().ItemAt(block.Children().Count - 1);
		}
		if (target == null)
		{
			return;
		}
		// Scans lines and their children from the end, removing blocks owned by moved elements; a
		// TextBoxShape is matched through its TextBox. It stops once every moved element is
		// matched.
		for (int i = target.Children().Count - 1; i >= 0 && moved.Count > 0; i--)
		{
			LayoutBlock line = target.Children().ItemAt(i);
			for (int j = line.Children().Count - 1; j >= 0; j--)
			{
				LayoutBlock child = line.Children().ItemAt(j);
				LayoutElement2 owner = child.Owner();
				if (owner is TextBoxShape)
				{
					owner = (owner as TextBoxShape).TextBox as LayoutElement2;
				}
				if (moved.Contains(owner))
				{
					line.Section.Unregister(child);
					line.Section.Detach(child);
					line.Children().Remove(child);
					moved.Remove(owner);
				}
				if (moved.Count <= 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Passes this area as sender; does nothing when no handler is registered.
	/// </summary>
	void ILayoutArea.OnLayoutChanged(LayoutBlock block)
	{
		if (this.layoutChanged != null)
		{
			this.layoutChanged(this, block);
		}
	}

	public LayoutArea()
	{
	}

	public delegate void LayoutChangedHandler(object sender, LayoutBlock block);
}
