/*
 * Lays out one content node, either a body or a header/footer, across successive pages. LayoutBody
 * asks the layout for each page's bounds and client area, lays the current content into that area,
 * and either commits the resulting item or holds it in pending lists while the page is split.
 * Footnotes are placed after the last page of a document. Between pages, TrimTrailingItems moves
 * certain trailing siblings to the next page. Several properties read state from the Target of the
 * Changed delegate cast to DocumentLayouter, so a handler with such a target must be attached
 * first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class LayoutPage : LayoutElement2
{
	#region Events

	public delegate void ChangeHandler(object sender, LayoutItem item);

	public event ChangeHandler Changed
	{
		add
		{
			// Lock-free subscribe: builds the combined delegate and stores it only if the field
			// still holds the value read; if another thread changed it meanwhile, the loop retries
			// with the newly returned value.
			ChangeHandler current = changed;
			while (true)
			{
				ChangeHandler expected = current;
				current = Interlocked.CompareExchange(ref changed, (ChangeHandler)Delegate.Combine(expected, value), expected);
				if ((object)current == expected)
				{
					break;
				}
			}
		}
		remove
		{
			// Same compare-exchange retry loop as add, using Delegate.Remove.
			ChangeHandler current = changed;
			while (true)
			{
				ChangeHandler expected = current;
				current = Interlocked.CompareExchange(ref changed, (ChangeHandler)Delegate.Remove(expected, value), expected);
				if ((object)current == expected)
				{
					break;
				}
			}
		}
	}

	#endregion

	#region Fields

	private RectangleF bounds;

	private FontResolver resolver;

	private RectangleF contentBounds;

	private bool isHeaderFooter;

	private TabLayout.TabStop style;

	private float verticalOffset;

	private RectangleF viewBounds;

	private PointF origin;

	private int pageIndex;

	private ChangeHandler changed;

	#endregion

	#region Properties

	public RectangleF Bounds
	{
		get
		{
			return bounds;
		}
		set
		{
			bounds = value;
		}
	}

	/// <summary>
	/// Needs a Changed handler whose Target is a DocumentLayouter; otherwise the cast gives null
	/// and the call throws.
	/// </summary>
	internal List<int> PageNumbers
	{
		get
		{
			return (changed.Target as DocumentLayouter).ejh();
		}
	}

	internal bool HasContent
	{
		get
		{
			return (changed.Target as DocumentLayouter).isCollectingPages;
		}
	}

	public FontResolver Resolver
	{
		get
		{
			return resolver;
		}
	}

	internal RectangleF ContentBounds2
	{
		get
		{
			return contentBounds;
		}
	}

	internal bool IsContinued
	{
		get
		{
			return (changed.Target as DocumentLayouter).isCollectingFields;
		}
	}

	internal RectangleF ViewBounds2
	{
		get
		{
			return viewBounds;
		}
		set
		{
			viewBounds = value;
		}
	}

	internal PointF Origin2
	{
		get
		{
			return origin;
		}
		set
		{
			origin = value;
		}
	}

	internal bool IsHeaderFooter2
	{
		get
		{
			return isHeaderFooter;
		}
	}

	internal TabLayout.TabStop Style2
	{
		get
		{
			// Created lazily on first read, so the getter never returns null, even after null is
			// assigned.
			return style ?? (style = new TabLayout.TabStop());
		}
		set
		{
			style = value;
		}
	}

	internal float VerticalOffset2
	{
		get
		{
			return verticalOffset;
		}
		set
		{
			verticalOffset = value;
		}
	}

	public int PageIndex2
	{
		get
		{
			return pageIndex;
		}
		set
		{
			pageIndex = value;
		}
	}

	public LayoutPage Self
	{
		get
		{
			return this;
		}
	}

	#endregion

	#region Methods

	public static void Flush()
	{
		ThreadState.GetInstance().ClearEntries();
	}

	/// <summary>
	/// Lays out content page by page until the layout supplies no more pages, the client area is
	/// empty, or the content is finished; afterwards it may shift some floating items down.
	/// </summary>
	public void LayoutBody(ContentNode content, LayoutBase layout, FontResolver fontResolver)
	{
		// Set before resolver.emq, which receives it.
		isHeaderFooter = content is HeaderFooter;
		bool isSplit = false;
		bool allowSplit = true;
		ContentNode current = content;
		List<ContentNode> pendingContents = new List<ContentNode>();
		List<LayoutItem> pendingItems = new List<LayoutItem>();
		RectangleF pageBounds;
		RectangleF clientBounds;

		resolver = fontResolver;
		resolver.emq(isHeaderFooter);
		resolver.emn(layout);
		// Passed by ref, so the layout advances the page index on each loop pass.
		pageIndex = 0;
		while (layout.__n5feceb66ffc86f38d952786c(out pageBounds, out clientBounds, ref pageIndex, ref isSplit, allowSplit) && !clientBounds.Equals(RectangleF.Empty))
		{
			contentBounds = clientBounds;
			Bounds = pageBounds;
			LayoutBase2 layouter = LayoutBase2.oyn((DocumentElement2)current, this, clientBounds.Width);
			LayoutItem item = layouter.oyn(clientBounds);
			// While a split is active, items are held back so they can be replayed or discarded;
			// otherwise they are committed and anything pending is dropped.
			if (isSplit)
			{
				pendingContents.Add(current);
				pendingItems.Add(item);
			}
			else
			{
				pendingContents.Clear();
				pendingItems.Clear();
				layout.__n5feceb66ffc86f38d952786c(item);
			}

			// Layout continues if oyr reports more, or if the layouter split and its remaining
			// element is an ElementWrapper whose child 0 is a Section.
			bool continues = layouter.oyr()
				|| (layouter.oyd() == LayoutState.Splitted
					&& layouter.oyc() is ElementWrapper
					&& (layouter.oyc() as ElementWrapper).__n5feceb66ffc86f38d952786c(0) is Section);
			if (!continues)
			{
				// Footnotes are laid out only for a Document, or a wrapper around one, in the area
				// left after the last content.
				if (current is Document || (current is ElementWrapper && (current as ElementWrapper).crh() is Document))
				{
					LayoutFootnotes(fontResolver, layouter.oyf().tnq(), layout);
				}
				break;
			}

			if (layouter.oyd() == LayoutState.Splitted && layouter.oyc() != null)
			{
				(changed.Target as DocumentLayouter).ejg(true);
			}
			TrimTrailingItems(layouter);
			ElementWrapper next = layouter.oyc() as ElementWrapper;
			bool replay = isSplit;
			// If the layout rejects the continuation, the item goes to the other layout call and
			// the loop restarts from the first pending content on the next page.
			if (!layout.__n5feceb66ffc86f38d952786c(next, layouter.oyd(), item, ref replay))
			{
				layout.__n6b86b273ff34fce19d6b804e(item);
				if (pendingContents.Count > 0)
				{
					current = pendingContents[0];
				}
				continue;
			}
			// Commits pending items in order: each pass takes index 0 and removes it, so with 3
			// pending items the loop runs 3 times and the lists end empty.
			if (replay && isSplit)
			{
				int count = pendingItems.Count;
				for (int i = 0; i < count; i++)
				{
					layout.__n5feceb66ffc86f38d952786c(pendingItems[0]);
					pendingContents.RemoveAt(0);
					pendingItems.RemoveAt(0);
				}
			}
			else if (isSplit)
			{
				layout.__n6b86b273ff34fce19d6b804e(item);
			}
			current = next;
		}

		// After layout, floating items may be moved down by the space between ljl and the top
		// margin.
		if (!resolver.emt())
		{
			return;
		}
		// For example, ljl 100 and top margin 72 give an offset of 28, so each collected item's Y
		// grows by 28; an offset of zero or less stops here.
		float offset = resolver.eiz().ljl() - resolver.eiz().ljb().Margins.Top;
		if (!(offset > 0f))
		{
			return;
		}
		List<DocumentObject> floatingObjects = new List<DocumentObject>();
		if (resolver.eiz().lii().ivk(0) != null)
		{
			resolver.__n5feceb66ffc86f38d952786c().CollectFloatingObjects(resolver.eiz().lii().ivk(0), offset, ref floatingObjects);
		}
		if (floatingObjects.Count <= 0)
		{
			return;
		}
		for (int i = 0; i < resolver.eiz().liv().Count; i++)
		{
			FloatingItem floating = resolver.eiz().liv()[i];
			// Only a floating item whose object is a TextBox or DocPicture in the collected list
			// is moved.
			bool moved = (floating.hjo() is TextBox && floatingObjects.Contains(floating.hjo() as TextBox))
				|| (floating.hjo() is DocPicture && floatingObjects.Contains(floating.hjo() as DocPicture));
			if (moved)
			{
				RectangleF area = floating.hjl();
				floating.hjm(new RectangleF(area.X, area.Y + offset, area.Width, area.Height));
			}
		}
	}

	/// <summary>
	/// Starts footnotes 12 points below the given area: an area at Y 500 with height 200 becomes Y
	/// 512 with height 188. A footnote that does not fit stores its partial item, gets the next
	/// page area shifted down 12 points, and lays out its remainder once. The next footnote then
	/// starts in the area left by the current one.
	/// </summary>
	private void LayoutFootnotes(FontResolver fontResolver, RectangleF area, LayoutBase layout)
	{
		bool isSplit = false;
		int index = 0;
		RectangleF pageBounds;
		area = new RectangleF(new PointF(area.Location.X, area.Location.Y + 12f), new SizeF(area.Width, area.Height - 12f));
		foreach (Footnote footnote in fontResolver.eml())
		{
			ContentNode body = footnote.TextBody;
			LayoutBase2 layouter = LayoutBase2.oyn((DocumentElement2)body, this, area.Width);
			LayoutItem item = layouter.oyn(area);
			if (layouter.oyr() || (layouter.oyd() == LayoutState.Splitted && layouter.oyc() != null))
			{
				fontResolver.eiz().lik().ivi(item);
				layout.__n5feceb66ffc86f38d952786c(out pageBounds, out area, ref index, ref isSplit, true);
				area.Y += 12f;
				body = layouter.oyc() as ContentNode;
				layouter = LayoutBase2.oyn((DocumentElement2)body, this, area.Width);
				item = layouter.oyn(area);
			}
			fontResolver.eiz().lik().ivi(item);
			area = layouter.oyf().tnq();
		}
	}

	/// <summary>
	/// When layout continues, this pulls qualifying siblings that precede the continuation element
	/// back onto the next page and removes their layout items from this page.
	/// </summary>
	private void TrimTrailingItems(LayoutBase2 layouter)
	{
		if (!layouter.oyr())
		{
			return;
		}
		DocumentElement2 element = layouter.oyc();
		ElementWrapper wrapper = null;
		// Descends through nested wrappers to the innermost element, keeping the deepest wrapper.
		while (element is ElementWrapper)
		{
			wrapper = element as ElementWrapper;
			element = wrapper.crg();
		}
		if (wrapper == null || !(element is DocumentObject) || !element.__n6b86b273ff34fce19d6b804e().__ne7f6c011776e8db7cd330b54())
		{
			return;
		}

		List<DocumentElement2> removed = new List<DocumentElement2>();
		int index = wrapper.__nd4735e3a265e16eee03f5971();
		DocumentElement2 first = element;
		DocumentElement2 previous = (first as DocumentObject).PreviousSibling as DocumentElement2;
		// Walks back through preceding siblings that pass the check; each step lowers the restart
		// index by one and records the sibling.
		while (previous != null && previous.__n6b86b273ff34fce19d6b804e().__n19581e27de7ced00ff1ce50b())
		{
			index--;
			first = previous;
			removed.Add(first);
			previous = (previous as DocumentObject).PreviousSibling as DocumentElement2;
		}
		// An unchanged index means no sibling qualified, so nothing is moved.
		if (index >= wrapper.__nd4735e3a265e16eee03f5971())
		{
			return;
		}
		wrapper.crg(index);
		wrapper.crg(first);

		LayoutItem paragraphItem = null;
		LayoutItem current = layouter.oyh();
		// Follows the last child at each level until it finds a Paragraph-owned item whose first
		// child is also Paragraph-owned.
		while (current != null && current.Children.Count > 0)
		{
			if (current.Owner is Paragraph && current.Children.Count > 0 && current.Children.ivk(0).Owner is Paragraph)
			{
				paragraphItem = current;
				break;
			}
			current = current.Children.ivk(current.Children.Count - 1);
		}
		if (paragraphItem == null)
		{
			return;
		}

		// Scans lines and items from the end, removing each item whose owner was recorded and
		// stopping once every recorded owner has been matched.
		for (int i = paragraphItem.Children.Count - 1; i >= 0 && removed.Count > 0; i--)
		{
			LayoutItem line = paragraphItem.Children.ivk(i);
			for (int j = line.Children.Count - 1; j >= 0 && removed.Count > 0; j--)
			{
				LayoutItem item = line.Children.ivk(j);
				DocumentElement2 owner = item.Owner;
				// Text box items are compared by their TextBox, because the recorded siblings are
				// document objects.
				if (owner is TextBoxLayout)
				{
					owner = (owner as TextBoxLayout).TextBox as DocumentElement2;
				}
				if (removed.Contains(owner))
				{
					line.Root.lih(item);
					line.Root.lil(item);
					line.Children.ivj(item);
					removed.Remove(owner);
				}
			}
		}
	}

	/// <summary>
	/// Raises Changed with this page and the item; nothing happens if no handler is attached.
	/// </summary>
	void LayoutElement2.__n5feceb66ffc86f38d952786c(LayoutItem item)
	{
		if (changed != null)
		{
			changed(this, item);
		}
	}

	#endregion
}
