/*
 * Lays out one element into areas that a LayoutSink supplies, one area per loop pass, and can then
 * lay out the context's footnotes. While the sink reports a pending run, results are queued, and
 * later they are either flushed to the sink or rewound. Several properties read the SectionState
 * that is the target of the handler list, so a handler must be registered before those properties
 * are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Spire.Layouting;

internal class LayoutArea : ILayoutElement2
{
	private RectangleF clipBounds;
	private LayoutContext context;
	private RectangleF contentBounds;
	private bool isHeaderFooter;
	private spr᤻.bk renderState;
	private float scale;
	private RectangleF margin;
	private PointF origin;
	private int columnIndex;
	private LayoutChangedHandler layoutChanged;

	public delegate void LayoutChangedHandler(object sender, sprḲ area);

	/// <summary>
	/// Retries until CompareExchange finds the field still equal to the value read, so two
	/// concurrent adds cannot overwrite each other.
	/// </summary>
	public void AddLayoutChanged(LayoutChangedHandler handler)
	{
		LayoutChangedHandler current = layoutChanged;
		LayoutChangedHandler previous;
		do
		{
			previous = current;
			LayoutChangedHandler combined = (LayoutChangedHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref layoutChanged, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	public void RemoveLayoutChanged(LayoutChangedHandler handler)
	{
		LayoutChangedHandler current = layoutChanged;
		LayoutChangedHandler previous;
		do
		{
			previous = current;
			LayoutChangedHandler reduced = (LayoutChangedHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref layoutChanged, reduced, previous);
		}
		while ((object)current != (object)previous);
	}

	public RectangleF ClipBounds
	{
		get { return clipBounds; }
		set { clipBounds = value; }
	}

	RectangleF ILayoutElement2.ᜁ()
	{
		return this.ClipBounds;
	}

	internal List<int> SectionPageNumbers
	{
		// Delegate.Target on a combined list returns the last handler's target. If that target
		// isn't a SectionState, the cast yields null and this getter throws.
		get { return (layoutChanged.Target as SectionState).ᜨ(); }
	}

	internal bool IsTitlePage
	{
		get { return (layoutChanged.Target as SectionState).buv; }
	}

	public LayoutContext Context
	{
		get { return context; }
	}

	LayoutContext ILayoutElement2.ᜀ()
	{
		return this.Context;
	}

	internal RectangleF ContentBounds
	{
		get { return contentBounds; }
	}

	internal bool IsLastPage
	{
		get { return (layoutChanged.Target as SectionState).buw; }
	}

	internal RectangleF Margin
	{
		get { return margin; }
		set { margin = value; }
	}

	internal PointF Origin
	{
		get { return origin; }
		set { origin = value; }
	}

	internal bool IsHeaderFooterFlag
	{
		get { return isHeaderFooter; }
	}

	internal spr᤻.bk RenderState
	{
		get
		{
			if (renderState == null)
			{
				renderState = new spr᤻.bk();
			}
			return renderState;
		}
		set { renderState = value; }
	}

	internal float Scale
	{
		get { return scale; }
		set { scale = value; }
	}

	internal int ColumnIndex
	{
		get { return columnIndex; }
		set { columnIndex = value; }
	}

	public LayoutArea Self
	{
		get { return this; }
	}

	LayoutArea ILayoutElement2.ᜂ()
	{
		return this.Self;
	}

	public static void RefreshLayoutCache()
	{
		dw.ᜀ().ᜁ();
	}

	public void LayoutElement(Element element, LayoutSink sink, LayoutContext layoutContext)
	{
		isHeaderFooter = element is WelriTec.HeaderFooter;
		bool pending = false;
		Element current = element;
		List<Element> pendingElements = new List<Element>();
		List<sprḲ> pendingAreas = new List<sprḲ>();
		context = layoutContext;
		context.ᜃ(isHeaderFooter);
		context.ᜀ(sink);
		columnIndex = 0;
		RectangleF clip;
		RectangleF bounds;
		// columnIndex and pending are passed by reference, so the sink sets them on each pass.
		// Empty bounds end layout at once.
		while (sink.ᜀ(out clip, out bounds, ref columnIndex, ref pending, true))
		{
			if (bounds.Equals(RectangleF.Empty))
			{
				return;
			}
			contentBounds = bounds;
			this.ClipBounds = clip;
			LayoutResult result = LayoutResult.ᜀ((ElementBase)current, this, bounds.Width);
			sprḲ area = result.ᜀ(bounds);
			// While pending, the element and its area are queued in matching order rather than
			// sent to the sink. A pass that isn't pending drops any earlier queue.
			if (pending)
			{
				pendingElements.Insert(pendingElements.Count, current);
				pendingAreas.Insert(pendingAreas.Count, area);
			}
			else
			{
				pendingElements.Clear();
				pendingAreas.Clear();
				sink.ᜀ(area);
			}

			// Layout goes on when result.ᜠ() is true, or when the element didn't fit and its
			// remainder starts with a Section.
			bool continues;
			if (result.ᜠ())
			{
				continues = true;
			}
			else
			{
				CompositeElement remainder = result.ᜦ() as CompositeElement;
				continues = result.ᜢ() == LayoutState.NotFitted && remainder != null && remainder.ᜀ(0) is WelriTec.Section;
			}

			if (!continues)
			{
				// Footnotes are laid out only when the finished element is a Document, or is a
				// composite whose ᜁ() is a Document.
				CompositeElement composite = current as CompositeElement;
				if (current is WelriTec.Document || (composite != null && composite.ᜁ() is WelriTec.Document))
				{
					this.LayoutFootnotes(layoutContext, result.fcn().ᜆ(), sink);
				}
				return;
			}

			if (result.ᜢ() == LayoutState.NotFitted && result.ᜦ() != null)
			{
				(layoutChanged.Target as SectionState).ᜆ(true);
			}

			CompositeElement next = result.ᜦ() as CompositeElement;
			// keep starts as the pending flag, and the sink may change it. A false return passes
			// the area to sink.ᜁ and rewinds current to the first queued element, so that run is
			// laid out again.
			bool keep = pending;
			bool placed = sink.ᜀ(next, result.ᜢ(), area, ref keep);
			if (!placed)
			{
				sink.ᜁ(area);
				if (pendingElements.Count > 0)
				{
					current = pendingElements[0];
				}
				continue;
			}

			if (keep && pending)
			{
				// The count is taken first because each pass removes index 0. With three queued
				// areas, the loop sends them oldest first and empties both lists.
				int count = pendingAreas.Count;
				for (int i = 0; i < count; i++)
				{
					sink.ᜀ(pendingAreas[0]);
					pendingElements.RemoveAt(0);
					pendingAreas.RemoveAt(0);
				}
			}
			else if (!keep && pending)
			{
				sink.ᜁ(area);
			}
			current = next;
		}
	}

	private void LayoutFootnotes(LayoutContext layoutContext, RectangleF bounds, LayoutSink sink)
	{
		bool pending = false;
		int column = 0;
		// Moves the top 12 units down and takes 12 off the height, so (0, 100, 500, 300) becomes
		// (0, 112, 500, 288).
		bounds = new RectangleF(new PointF(bounds.Location.X, bounds.Location.Y + 12f), new SizeF(bounds.Width, bounds.Height - 12f));
		foreach (WelriTec.Fields.Footnote footnote in layoutContext.bxi())
		{
			Element body = footnote.TextBody;
			LayoutResult result = LayoutResult.ᜀ((ElementBase)body, this, bounds.Width);
			sprḲ area = result.ᜀ(bounds);
			// When a footnote overflows, its first part is sent and the sink is asked for new
			// bounds. The remainder starts 12 units below those bounds and is laid out once; that
			// second result isn't checked again.
			if (result.ᜠ() || (result.ᜢ() == LayoutState.NotFitted && result.ᜦ() != null))
			{
				layoutContext.bvt().ᜡ().ᜁ(area);
				RectangleF clip;
				sink.ᜀ(out clip, out bounds, ref column, ref pending, true);
				bounds.Y += 12f;
				body = result.ᜦ() as Element;
				result = LayoutResult.ᜀ((ElementBase)body, this, bounds.Width);
				area = result.ᜀ(bounds);
			}
			layoutContext.bvt().ᜡ().ᜁ(area);
			bounds = result.fcn().ᜆ();
		}
	}

	private void CheckUnequalColumns(LayoutResult result, int column, ref bool resetColumns, ref bool unequalColumns, bool isFirst)
	{
		WelriTec.Section section = null;
		CompositeElement next = result.ᜦ() as CompositeElement;
		// A section is looked for only on the first pass in column 0, before any unequal layout
		// has been found, and only when the remainder's first child is a composite that isn't a
		// Section.
		if (result.ᜠ() && !unequalColumns && isFirst && column == 0 && next != null
			&& !(next.ᜀ(0) is WelriTec.Section) && next.ᜀ(0) is CompositeElement)
		{
			section = (next.ᜀ(0) as CompositeElement).ᜁ() as WelriTec.Section;
		}
		if (section == null)
		{
			resetColumns = true;
			unequalColumns = false;
			return;
		}
		if (section.Columns.Count <= 1)
		{
			return;
		}
		// Widths of 100, 100 and 150 mark the columns unequal unless the page setup sets
		// EqualColumnWidth. With one column or none, the flags stay as they were passed in.
		float width = section.Columns[0].Width;
		bool equal = true;
		IEnumerator columns = section.Columns.GetEnumerator();
		try
		{
			while (columns.MoveNext())
			{
				WelriTec.Column sectionColumn = (WelriTec.Column)columns.Current;
				if (width != sectionColumn.Width)
				{
					equal = false;
					break;
				}
			}
		}
		finally
		{
			IDisposable disposable = columns as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (equal || section.PageSetup.EqualColumnWidth)
		{
			return;
		}
		resetColumns = false;
		unequalColumns = true;
	}

	void ILayoutElement2.ᜀ(sprḲ A_0)
	{
		// Copying the field to a local first means a concurrent remove cannot clear it between the
		// null check and the call.
		LayoutChangedHandler handler = layoutChanged;
		if (handler != null)
		{
			handler(this, A_0);
		}
	}
}
