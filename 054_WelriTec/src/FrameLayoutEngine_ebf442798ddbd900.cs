internal partial class FrameLayoutEngine : TableLayoutBase
{
	/// <summary>
	/// Returns true only when the table is a frame and its owning text body is not a table cell, so
	/// a frame table nested inside a cell yields false.
	/// </summary>
	internal bool IsStandaloneFrameTable(WelriTec.Table table)
	{
		bool standalone = true;
		if (table.OwnerTextBody is WelriTec.TableCell)
			standalone = false;
		if (!table.IsFrame)
			return false;
		return standalone;
	}

	/// <summary>
	/// Reports blank when hyg.cwv() is null, when hyg.cvr() is empty, or when every child's item is
	/// a bookmark start or end, a field mark, or a text range whose text trims to empty. Any other
	/// item type makes the range non-blank.
	/// </summary>
	internal bool IsBookmarkRangeBlank()
	{
		if (hyg.cwv() == null)
			return true;
		if (hyg.cvr().Count <= 0)
			return true;
		for (int i = 0; i < hyg.cvr().Count; i++)
		{
			object item = hyg.cvr()[i].cwv();
			if (item is WelriTec.BookmarkStart || item is WelriTec.BookmarkEnd || item is WelriTec.Fields.FieldMark)
				continue;
			if (!(item is WelriTec.Fields.TextRange))
				return false;
			// Whitespace-only text counts as blank because Trim removes it, so "  " becomes empty
			// and the loop goes on.
			if ((item as WelriTec.Fields.TextRange).Text.Trim() != string.Empty)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Only a paragraph with at least one child in hyg.cvr() can qualify. The paragraph's widgets
	/// are scanned, and true is returned at the first one that passes either check below.
	/// </summary>
	internal bool ContainsColumnBreak()
	{
		if (!((object)hyg.cwv() is WelriTec.Documents.Paragraph))
			return false;
		if (hyg.cvr().Count <= 0)
			return false;
		WelriTec.Documents.Paragraph paragraph = (object)hyg.cwv() as WelriTec.Documents.Paragraph;
		WelriTec.Interface.IDocumentObjectCollection widgets = paragraph.WidgetCollection;
		foreach (object item in widgets)
		{
			// The extra DocumentObjectType test skips TextRange instances that report a different
			// object type.
			if (item is WelriTec.Fields.TextRange && (item as WelriTec.Fields.TextRange).DocumentObjectType == WelriTec.Documents.DocumentObjectType.TextRange)
				return true;
			// A column break only counts when it is the paragraph's single widget.
			if (widgets.Count == 1 && item is WelriTec.Break && (item as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
				return true;
		}
		return false;
	}

	/// <summary>
	/// An IF field matches only when its end marker exists and is owned by this same paragraph; a
	/// field ending in another paragraph does not count.
	/// </summary>
	internal bool HasIfFieldEnd()
	{
		if (!((object)hyg.cwv() is WelriTec.Documents.Paragraph))
			return false;
		if (hyg.cvr().Count <= 0)
			return false;
		WelriTec.Documents.Paragraph paragraph = (object)hyg.cwv() as WelriTec.Documents.Paragraph;
		WelriTec.Interface.IDocumentObjectCollection widgets = paragraph.WidgetCollection;
		foreach (object item in widgets)
		{
			if (!(item is WelriTec.Fields.IfField))
				continue;
			WelriTec.Fields.IfField field = item as WelriTec.Fields.IfField;
			if (field.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field && field.End != null && (object)field.End.Owner == (object)paragraph)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Non-text widgets are ignored, and a paragraph with no text ranges gives 0 == 0 and so
	/// returns true.
	/// </summary>
	internal bool HasHiddenTextRuns()
	{
		if (!((object)hyg.cwv() is WelriTec.Documents.Paragraph))
			return false;
		if (hyg.cvr().Count <= 0)
			return false;
		WelriTec.Documents.Paragraph paragraph = (object)hyg.cwv() as WelriTec.Documents.Paragraph;
		WelriTec.Interface.IDocumentObjectCollection widgets = paragraph.WidgetCollection;
		int hiddenCount = 0;
		int textRangeCount = 0;
		foreach (object item in widgets)
		{
			if (!(item is WelriTec.Fields.TextRange))
				continue;
			if ((item as WelriTec.Fields.TextRange).CharacterFormat.Hidden)
				hiddenCount++;
			textRangeCount++;
		}
		return hiddenCount == textRangeCount;
	}

	private void ArrangeTabStops()
	{
		if (csy.cvr().Count <= 0)
			return;
		// The tab context comes from the last child of csy; with no children, no such context, or
		// no hyg, bounds stay unchanged.
		LayoutContext2 tabContext = (object)csy.cvr()[csy.cvr().Count - 1].cwv().__n6b86b273ff34fce19d6b804e() as LayoutContext2;
		if (tabContext == null || hyg == null)
			return;
		if (tabContext.lj() == 0 || tabContext.lj() == WelriTec.Documents.TabJustification.Right)
			return;
		System.Drawing.RectangleF bounds = hyg.cwu();
		// Example: if lg returns 100 and the width is 40, Centered gives 100 - 20 = 80 and Decimal
		// gives 60, added to bounds.X.
		float offset = (float)tabContext.lg((double)bounds.X, (WelriTec.Documents.Paragraph)null);
		WelriTec.Documents.TabJustification justification = tabContext.lj();
		switch (justification)
		{
			case WelriTec.Documents.TabJustification.Centered:
				offset -= bounds.Width / 2f;
				break;
			case WelriTec.Documents.TabJustification.Right:
			case WelriTec.Documents.TabJustification.Decimal:
				offset -= bounds.Width;
				break;
		}
		// Only a positive offset is applied, so the bounds never move left; a Decimal offset of 30
		// with width 50 gives -20 and X stays.
		if (offset > 0f)
			bounds.X += offset;
		hyg.cwj(bounds);
	}

	private bool TrySplitCurrentPage()
	{
		if (csy.cvr().Count <= 0)
			return false;
		if (IsInTableCellContext())
			return false;
		LayoutItem2 item = csy.cvr()[csy.cvr().Count - 1].cwv();
		ParagraphLayout paragraphLayout = (object)item.__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
		if (paragraphLayout == null)
			return false;
		// On this path the state becomes Splitted but false is returned, and the last child stays
		// in csy.
		if (paragraphLayout.hfk())
		{
			item = FindPreviousLayoutElement(item, csy, csy.cvr().Count - 1);
			BindFrameCursor(item);
			csv = global::LayoutState.Splitted;
			return false;
		}
		if (!paragraphLayout.hfm())
			return false;
		if (hyh)
			return false;
		// Each removal from cvr() is paired with a decrement of hye, here and in the reflow loops.
		csy.cvr().RemoveAt(csy.cvr().Count - 1);
		hye--;
		if (paragraphLayout.hfi() < 0f)
			paragraphLayout.hgx();
		BindFrameCursor(item);
		csv = global::LayoutState.Splitted;
		return true;
	}

	/// <summary>
	/// Returns the element the backward walk ends on; when the walk stops at a predecessor whose
	/// layout does not report hfk(), the blocks after it are reflowed first. At index 0 the first
	/// child is removed and laid out again instead.
	/// </summary>
	private LayoutItem2 FindPreviousLayoutElement(LayoutItem2 item, LayoutElement container, int index)
	{
		System.Drawing.RectangleF bounds = container.cvr()[index].cwu();
		int lastIndex = index;
		ParagraphLayout paragraphLayout = (object)item.__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
		if (index == 0 && paragraphLayout.hfk())
		{
			LayoutElement first = container.cvr()[0];
			container.cvr().RemoveAt(0);
			LayoutChildren(first, true);
			hye--;
			return item;
		}
		while (paragraphLayout != null && index > 0)
		{
			if (!paragraphLayout.hfk())
				continue;
			int previousIndex = index - 1;
			LayoutElement previous = container.cvr()[previousIndex];
			System.Drawing.RectangleF previousBounds = previous.cwu();
			LayoutItem2 previousItem = previous.cwv();
			paragraphLayout = (object)previousItem.__n6b86b273ff34fce19d6b804e() as ParagraphLayout;
			if (paragraphLayout != null && !paragraphLayout.hfk())
			{
				ReflowBlocksAbove(bounds, container, previousIndex, lastIndex);
				return item;
			}
			item = previousItem;
			// When the walk reaches index 0 still on hfk() and ctm().lei().ogt() holds more than
			// two entries, the previous element is also reflowed, but only if the first entry ends
			// above its top.
			if (previousIndex == 0 && paragraphLayout != null && paragraphLayout.hfk() && ctm().lei() != null && ctm().lei().ogt().Count > 2)
			{
				System.Drawing.RectangleF firstBounds = ctm().lei().ogt()[0].cwu();
				if (firstBounds.Bottom < previousBounds.Top)
					ReflowBlocksAbove(bounds, container, previousIndex, lastIndex, true);
			}
			index--;
		}
		return item;
	}

	/// <summary>
	/// freeHeight is the distance from bounds.Bottom to the bottom of the element at index. The
	/// section comes from the container, a CellWrapper's lzc(), or ResolveSection.
	/// </summary>
	private void ReflowBlocksAbove(System.Drawing.RectangleF bounds, LayoutElement container, int index, int lastIndex, bool includePrevious)
	{
		int firstIndex;
		if (includePrevious)
			firstIndex = index - 1;
		else
			firstIndex = index;
		float bottom = bounds.Bottom;
		System.Drawing.RectangleF elementBounds = container.cvr()[index].cwu();
		float freeHeight = bottom - elementBounds.Bottom;
		WelriTec.Section section;
		if ((object)container.cwv() is WelriTec.Section)
			section = (object)container.cwv() as WelriTec.Section;
		else if ((object)container.cwv() is CellWrapper && (object)((object)container.cwv() as CellWrapper).lzc() is WelriTec.Section)
			section = (object)((object)container.cwv() as CellWrapper).lzc() as WelriTec.Section;
		else
			section = null;
		if (section == null)
		{
			LayoutItem2 item = container.cvr()[index].cwv();
			section = ResolveSection(container, ref item);
		}
		if (section == null)
			return;
		// Example: bottoms 700 and 400 give 300, below a ClientHeight of 650, so reflow proceeds;
		// NaN also returns here.
		if (!(freeHeight < section.PageSetup.ClientHeight))
			return;
		// Removing from the end keeps lower indices valid. With index 3 and lastIndex 5 this
		// removes 5 and 4, or also 3 when includePrevious is set.
		for (int i = lastIndex; i > firstIndex; i--)
		{
			LayoutElement element = container.cvr()[i];
			container.cvr().RemoveAt(i);
			LayoutChildren(element, true);
			hye--;
		}
	}

	private void ReflowBlocksAbove(System.Drawing.RectangleF bounds, LayoutElement container, int index, int lastIndex)
	{
		ReflowBlocksAbove(bounds, container, index, lastIndex, false);
	}

	private bool IsInTableCellContext()
	{
		// Anything but exactly one child in csy means not in cell context.
		if (csy.cvr().Count != 1)
			return false;
		bool inCell = (object)csy.cwv() is WelriTec.TableCell
			|| ((object)csy.cwv() is CellWrapper && (object)((object)csy.cwv() as CellWrapper).lzc() is WelriTec.TableCell);
		if (inCell)
		{
			// The cell's bkr() value minus two mvg() amounts is compared exactly with the Y of
			// ctd's hbi() bounds.
			double contentTop = ((object)csy.cwv().__n6b86b273ff34fce19d6b804e() as CellLayoutInfo2).bkr() - csy.cwv().__n6b86b273ff34fce19d6b804e().__n4fc82b26aecb47d2868c4efb().mvg() - csy.cwv().__n6b86b273ff34fce19d6b804e().__n4a44dc15364204a80fe80e90().mvg();
			System.Drawing.RectangleF contextBounds = ((object)ctd as LayoutContext).hbi();
			if (contentTop == contextBounds.Y)
				return true;
		}
		// Outside the equality case, only a direct TableCell returns false; a CellWrapper returns
		// true.
		return !((object)csy.cwv() is WelriTec.TableCell);
	}

	static FrameLayoutEngine()
	{
		// Both lists are static, created once and shared by every engine instance.
		hyi = new System.Collections.Generic.List<System.Drawing.RectangleF>();
		hyj = new System.Collections.Generic.List<WelriTec.Documents.TextWrappingStyle>();
	}
}
