/*
 * Lays out a bulleted or numbered list, including nested sub-lists, onto one page or across pages,
 * and draws each item's marker and wrapped text. The public Draw methods set up a zero-size,
 * one-page layout on a bare canvas. LayoutPage is the per-page driver: it resolves bounds, raises
 * begin and end page events, and calls LayoutItems until the whole tree is done or the events
 * cancel. LayoutItems walks the tree without recursion, using listStack plus the itemIndex,
 * activeList, indent and current style fields. It calls LayoutItem per item, which carries any
 * text that did not fit in LayoutState so the next page can continue it.
 */
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class ListLayouter : ElementLayouterBase
{
	/// <summary>
	/// The layouted element viewed as a list; the as-cast yields null for any other element type.
	/// </summary>
	public PdfListBase CurrentList
	{
		get
		{
			return base.GetElement() as PdfListBase;
		}
	}

	public ListLayouter(PdfListBase list)
		: base(list)
	{
		// Holds one entry per open parent list while LayoutItems descends into sub-lists.
		listStack = new Stack<ListNestingEntry>();
		// Stays true until a begin-page handler supplies its own bounds, after which paginate
		// bounds from the format are no longer applied.
		applyPaginateBounds = true;
	}

	public void DrawAt(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		// A zero size means "no explicit size"; LayoutPage only fills it from the page when a page
		// is set, so on a bare canvas the list is laid out without a height limit from the page.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInRect(canvas, bounds);
	}

	public void DrawAtPoint(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInRect(canvas, bounds);
	}

	public void DrawInRect(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("canvas");
		}
		currentCanvas = canvas;
		// OnePage makes LayoutPage stop after the first pass instead of fetching further pages.
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		param.Format = new PdfTextLayout();
		param.Format.Layout = PdfLayoutType.OnePage;
		Layout(param);
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		LayoutState state = null;
		bool cancel = false;
		ListEndPageLayoutEventArgs endArgs = null;
		currentPage = param.Page;
		currentBounds = param.Bounds;
		RectangleF paramBounds = param.Bounds;
		// Empty size means use the rest of the page: e.g. client size 500x700 with bounds at
		// (50,40) gives a width of 450 and a height of 660.
		if (paramBounds.Size == SizeF.Empty && currentPage != null)
		{
			currentBounds.Size = currentPage.GetClientSize();
			currentBounds.Width -= currentBounds.X;
			currentBounds.Height -= currentBounds.Y;
		}
		if (currentPage != null)
		{
			currentCanvas = currentPage.Canvas;
		}
		state = new LayoutState();
		state.PageBreak = false;
		state.Y = currentBounds.Y;
		activeList = CurrentList;
		currentIndent = CurrentList.Indent;
		// The list's own brush, font, pen and format become the starting values; defaults below
		// fill only brush and font when the list sets none.
		SetCurrentParameters(CurrentList);
		if (CurrentList.Brush == null)
		{
			currentBrush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			currentFont = PdfNewDocument.DefaultFont;
		}
		if (activeList is PdfSortedList)
		{
			// Measured once per sorted list so every number in it gets the same column width and
			// the item texts line up.
			markerMaxWidth = GetMarkerMaxWidth(activeList as PdfSortedList, listStack);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		// finished is set by LayoutItems only when the last item of the outermost list has been
		// placed; itemIndex and activeList persist across iterations, so each pass resumes where
		// the previous page stopped.
		while (!finished)
		{
			// A begin-page handler may cancel the page or replace currentBounds, so state.Y is
			// reread afterwards.
			cancel = BeginPageLayout(currentBounds, currentPage, activeList);
			state.Y = currentBounds.Y;
			endArgs = null;
			if (!cancel)
			{
				state = LayoutItems(state);
				endArgs = EndPageLayout(currentBounds, currentPage, activeList);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (onePage || cancel)
			{
				break;
			}
			if (currentPage == null || finished)
			{
				continue;
			}
			// A handler of the end-page event can choose the next page; otherwise the default next
			// page is used.
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = GetNextPage(currentPage);
			}
			currentCanvas = currentPage.Canvas;
			RectangleF pageBounds = param.Bounds;
			if (pageBounds.Size == SizeF.Empty)
			{
				currentBounds.Size = currentPage.GetClientSize();
				currentBounds.Width -= currentBounds.X;
				currentBounds.Height -= currentBounds.Y;
			}
			// Paginate bounds from the format apply to continuation pages only, and only when no
			// begin-page handler has set bounds.
			if (param.Format != null && param.Format.UsePaginateBounds && applyPaginateBounds)
			{
				currentBounds = param.Format.PaginateBounds;
			}
		}
		// Clears leftover nesting entries if layout stopped early by cancel or one-page mode, so a
		// later layout starts from the outer list.
		listStack.Clear();
		RectangleF resultBounds = new RectangleF(currentBounds.X, state.Y, currentBounds.Width, resultHeight);
		return new PdfLayoutResult(currentPage, resultBounds);
	}

	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListNestingEntry> stack)
	{
		// Stays -1 for a list with no items.
		float result = -1f;
		PdfStringLayoutResult markerResult = null;
		for (int index = 0; index < list.Items.Count; index++)
		{
			// Numbers start at the marker's StartNumber: with StartNumber 1 and three items,
			// markers for 1, 2 and 3 are measured, each in measure-only mode against the full
			// current size.
			markerResult = LayoutOrderedMarker(list, list.Items[index], index + list.Marker.StartNumber, stack, true);
			if (result < markerResult.ActualSize.Width)
			{
				result = markerResult.ActualSize.Width;
			}
		}
		return result;
	}

	/// <summary>
	/// Only non-null settings overwrite the current ones, so anything unset is inherited from the
	/// enclosing list or item.
	/// </summary>
	private void SetCurrentParameters(PdfListBase list)
	{
		if (list.Brush != null)
		{
			currentBrush = list.Brush;
		}
		if (list.Font != null)
		{
			currentFont = list.Font;
		}
		if (list.Pen != null)
		{
			currentPen = list.Pen;
		}
		if (list.StringFormat != null)
		{
			currentFormat = list.StringFormat;
		}
	}

	private void SetCurrentParameters(PdfListItem item)
	{
		if (item.Brush != null)
		{
			currentBrush = item.Brush;
		}
		if (item.Font != null)
		{
			currentFont = item.Font;
		}
		if (item.Pen != null)
		{
			currentPen = item.Pen;
		}
		if (item.StringFormat != null)
		{
			currentFormat = item.StringFormat;
		}
	}

	/// <summary>
	/// height carries the previous item's height into LayoutItem, which uses y plus height as the
	/// next item's top; e.g. y 100 and height 20 place the next item at 120.
	/// </summary>
	private LayoutState LayoutItems(LayoutState state)
	{
		float height = 0f;
		float totalHeight = 0f;
		float y = currentBounds.Y;
		float x = currentBounds.X;
		currentSize = currentBounds.Size;
		// The available width shrinks by the accumulated indent of all open lists.
		currentSize.Width -= currentIndent;
		while (true)
		{
			if (itemIndex < activeList.Items.Count)
			{
				PdfListItem item = activeList.Items[itemIndex];
				if (currentPage != null && !state.PageBreak)
				{
					// Skipped when continuing an item split by the previous page, so the begin
					// event fires once per item.
					BeginItemLayout(item, currentPage);
				}
				LayoutItem(ref state, x, activeList, itemIndex, currentIndent, listStack, item, ref height, ref y);
				totalHeight += height;
				if (state.PageBreak)
				{
					// Returns with itemIndex unchanged, so the same item is resumed on the next
					// page from the text saved in state.
					return state;
				}
				if (currentPage != null)
				{
					EndItemLayout(item, currentPage);
				}
				state.MarkerDrawn = false;
				// Descends into a non-empty sub-list: the parent list, item index and current
				// style are pushed so they can be restored when the sub-list ends.
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					if (activeList is PdfSortedList)
					{
						PdfSortedList sortedList = activeList as PdfSortedList;
						// Setting CurrentIndex before GetNumber makes the stored number the parent
						// item's own number, which LayoutOrderedMarker later uses as a prefix for
						// hierarchical numbering.
						sortedList.Marker.CurrentIndex = itemIndex;
						ListNestingEntry sortedEntry = new ListNestingEntry(activeList, itemIndex, sortedList.Marker.GetNumber());
						sortedEntry.SetBrush(currentBrush);
						sortedEntry.SetFont(currentFont);
						sortedEntry.SetFormat(currentFormat);
						sortedEntry.SetPen(currentPen);
						sortedEntry.MarkerWidth = markerMaxWidth;
						listStack.Push(sortedEntry);
					}
					else
					{
						ListNestingEntry entry = new ListNestingEntry(activeList, itemIndex);
						entry.SetBrush(currentBrush);
						entry.SetFont(currentFont);
						entry.SetFormat(currentFormat);
						entry.SetPen(currentPen);
						listStack.Push(entry);
					}
					activeList = item.SubList;
					if (activeList is PdfSortedList)
					{
						markerMaxWidth = GetMarkerMaxWidth(activeList as PdfSortedList, listStack);
					}
					// Set to -1 because the increment below moves it to the sub-list's first item.
					itemIndex = -1;
					currentIndent += activeList.Indent;
					currentSize.Width -= activeList.Indent;
					// Item settings are applied before the sub-list's, so the sub-list's own
					// brush, font, pen and format win over those of the item that owns it.
					SetCurrentParameters(item);
					SetCurrentParameters(activeList);
				}
				itemIndex++;
			}
			else if (listStack.Count != 0)
			{
				// Sub-list exhausted: restore the parent's list, style and marker width, and
				// continue with the item after the one that owned the sub-list.
				ListNestingEntry parent = listStack.Pop();
				itemIndex = parent.GetIndex() + 1;
				currentIndent -= activeList.Indent;
				currentSize.Width += activeList.Indent;
				markerMaxWidth = parent.MarkerWidth;
				currentBrush = parent.GetBrush();
				currentPen = parent.GetPen();
				currentFont = parent.GetFont();
				currentFormat = parent.GetFormat();
				activeList = parent.GetList();
			}
			else
			{
				// Reached only when the outermost list is done and no parents remain.
				resultHeight = totalHeight;
				finished = true;
				return state;
			}
		}
	}

	private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListNestingEntry> stack, PdfListItem item, ref float height, ref float y)
	{
		PdfMarkerBase marker = null;
		bool canDraw = false;
		float textX = 0f;
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		float posY = height + y;
		float posX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = currentSize;
		string text = item.Text;
		string markerText = null;
		PdfBrush brush = currentBrush;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		PdfPen pen = currentPen;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		PdfFontBase font = currentFont;
		if (item.Font != null)
		{
			font = item.Font;
		}
		PdfStringFormat format = currentFormat;
		if (item.StringFormat != null)
		{
			format = item.StringFormat;
		}
		// On a page, an area narrower than the font size cannot hold text, so layout stops with an
		// exception instead of looping.
		if ((currentSize.Width <= 0f || currentSize.Width < font.Size) && currentPage != null)
		{
			throw new Exception("There is not enough space to lay out the list item.");
		}
		// Remaining height is reduced by the previous item's height so fit checks use what is left
		// on the page.
		currentSize.Height -= height;
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// Continuing an item split by a page break: only the leftover text and marker text are
		// laid out.
		if (state.PageBreak)
		{
			text = state.ItemText;
			markerText = state.MarkerText;
		}
		canDraw = true;
		// Leftover text of a custom-string marker is laid out again directly, and its width shifts
		// the text start.
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), currentSize);
			posX += markerResult.ActualSize.Width;
			state.MarkerWidth = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			markerResult = CreateMarkerResult(index, list, stack, item);
			if (markerResult != null)
			{
				if (list is PdfSortedList)
				{
					// Sorted lists reserve the common max marker width rather than this marker's
					// width, keeping item texts aligned.
					posX += markerMaxWidth;
					state.MarkerWidth = markerMaxWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					state.MarkerWidth = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < currentSize.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
			else
			{
				PdfMarker unorderedMarker = marker as PdfMarker;
				posX += unorderedMarker.Size.Width;
				state.MarkerWidth = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < currentSize.Height;
				}
			}
		}
		// When there is no carried marker text, which covers every fresh item, text is drawn
		// regardless of the marker fit checks above.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			textSize = currentSize;
			// Text width is the current width less marker width and text indent, the item's indent
			// taking precedence when non-zero: width 400, marker 20, indent 10 leaves 370.
			textSize.Width -= state.MarkerWidth;
			if (item.TextIndent != 0f)
			{
				textSize.Width -= item.TextIndent;
			}
			else
			{
				textSize.Width -= textIndent;
			}
			if ((textSize.Width <= 0f || textSize.Width < font.Size) && currentPage != null)
			{
				throw new Exception("There is not enough space to lay out the list item.");
			}
			textX = posX;
			// Right-to-left text starts left of the marker slot, and right or centered text is
			// also pulled back by the list indent.
			if (marker.RightToLeft)
			{
				textX -= state.MarkerWidth;
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					textX -= indent;
				}
			}
			else if (item.TextIndent != 0f)
			{
				textX += item.TextIndent;
			}
			else
			{
				textX += textIndent;
			}
			// Without a page the shared format is cloned before forcing left alignment, so the
			// caller's format object is not changed.
			if (currentPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, font, format, textSize);
			RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
			currentCanvas.DrawStringLayoutResult(textResult, font, pen, brush, textBounds, format);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}
		// The item's height is the taller of its text and marker.
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		// The item is complete only if neither text nor marker left a remainder and drawing was
		// allowed; otherwise its leftovers go into state and layout restarts at the top of the
		// next page.
		if ((textResult == null || IsNullOrEmpty(textResult.Remainder)) && (markerResult == null || IsNullOrEmpty(markerResult.Remainder)) && canDraw)
		{
			state.PageBreak = false;
		}
		else
		{
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.ItemText = textResult.Remainder;
				// If nothing of the text fit, the marker is not drawn here, so it appears on the
				// next page with the text.
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				state.ItemText = null;
			}
			else
			{
				state.ItemText = item.Text;
			}
			if (markerResult != null)
			{
				state.MarkerText = markerResult.Remainder;
			}
			else
			{
				state.MarkerText = null;
			}
			state.PageBreak = true;
			state.Y = 0f;
			currentBounds.Y = 0f;
		}
		// MarkerX is where the marker ends, next to the visible text: e.g. centered text 100 wide
		// in a 300-wide area with posX 50 gives 50 + 150 - 50 = 150.
		if (textResult != null)
		{
			state.MarkerX = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
				case PdfTextAlignment.Center:
					state.MarkerX = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					state.MarkerX = posX + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}
			// For right-to-left the marker goes after the text's right edge plus the text indent.
			if (marker.RightToLeft)
			{
				state.MarkerX += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.MarkerX += item.TextIndent;
				}
				else
				{
					state.MarkerX += textIndent;
				}
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					state.MarkerX -= indent;
				}
			}
		}
		// Custom-string markers are drawn whenever laid out, even on a continuation, and skip the
		// MarkerDrawn check below.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, posY, state.MarkerX);
				state.MarkerDrawn = true;
				state.MarkerWidth = markerResult.ActualSize.Width;
			}
			return;
		}
		// MarkerDrawn stops a marker from being drawn twice for the same item; LayoutItems resets
		// it after each completed item.
		if (canDraw && !state.MarkerDrawn)
		{
			state.MarkerDrawn = DrawMarker(list, item, markerResult, posY, state.MarkerX);
			if (list is PdfSortedList)
			{
				state.MarkerWidth = markerResult.ActualSize.Width;
			}
			else
			{
				state.MarkerWidth = (marker as PdfMarker).Size.Width;
			}
		}
	}

	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
		{
			return text == string.Empty;
		}
		return true;
	}

	private void EndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		CurrentList.OnEndItemLayout(args);
	}

	private void BeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.OnBeginItemLayout(args);
	}

	private ListEndPageLayoutEventArgs EndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;
		// Returns null when the event is not requested or there is no page, which LayoutPage
		// treats as "not cancelled, no next page given".
		if (CurrentList.RaiseEndPageLayout)
		{
			if (page != null)
			{
				PdfLayoutResult result = new PdfLayoutResult(page, bounds);
				listEndPageLayoutEventArgs = new ListEndPageLayoutEventArgs(result, list);
				CurrentList.OnEndPageLayout(listEndPageLayoutEventArgs);
			}
		}
		return listEndPageLayoutEventArgs;
	}

	private bool BeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.OnBeginPageLayout(listBeginPageLayoutEventArgs);
			cancel = listBeginPageLayoutEventArgs.Cancel;
			// The handler's bounds replace the current ones for this page.
			currentBounds = listBeginPageLayoutEventArgs.Bounds;
			applyPaginateBounds = false;
		}
		return cancel;
	}

	/// <summary>
	/// Unordered lists get their bullet laid out; sorted lists get their number laid out in the
	/// marker column.
	/// </summary>
	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListNestingEntry> stack, PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (!(list is PdfSortedList))
		{
			SizeF markerSize = SizeF.Empty;
			result = LayoutUnorderedMarker(list, item, ref markerSize);
		}
		else
		{
			result = LayoutOrderedMarker(list, item, index, stack, false);
		}
		return result;
	}

	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();
		switch (marker.Style)
		{
		case PdfUnorderedMarkerStyle.CustomString:
			result = layouter.Layout(marker.Text, font, format, currentSize);
			break;
		// Image and template markers produce no string result; only their size is set, a square of
		// the font size.
		case PdfUnorderedMarkerStyle.CustomImage:
			markerSize = new SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		case PdfUnorderedMarkerStyle.CustomTemplate:
			markerSize = new SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		default:
		{
			// Standard bullet styles are glyphs drawn with a ZapfDingbats font of the marker
			// font's size.
			PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			result = layouter.Layout(marker.GetMarkerText(), symbolFont, null, currentSize);
			marker.Size = result.ActualSize;
			if (marker.Pen != null)
			{
				SizeF actualSize = result.ActualSize;
				// A pen outline widens the layout size by one pen width on each side: 10x12 with a
				// 1-wide pen becomes 12x14.
				float width = actualSize.Width + 2f * marker.Pen.Width;
				result.LayoutSize = new SizeF(width, actualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int index, Stack<ListNestingEntry> stack, bool measureOnly)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		// GetNumber reads CurrentIndex, so it is set before the number text is built.
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = string.Concat(sortedList.Marker.GetNumber(), sortedList.Marker.Suffix);
		}
		// stack.ToArray lists the innermost parent first, so each prefix goes in front: inner text
		// "2." with parent number 3 and delimiter "." becomes "3.2.". The walk stops at a parent
		// that is not sorted or has no number style, and ends after the first parent that does not
		// itself use hierarchy.
		if (sortedList.MarkerHierarchy)
		{
			ListNestingEntry[] entries = stack.ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				ListNestingEntry entry = entries[i];
				sortedList = entry.GetList() as PdfSortedList;
				if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = sortedList.Marker;
				text = string.Concat(entry.GetNumber(), marker.Delimiter, text);
				if (!sortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		sortedList = list as PdfSortedList;
		marker = sortedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		SizeF layoutArea = new SizeF(currentSize.Width, currentSize.Height);
		// For drawing, the text is fitted to the shared marker column width with the ordered
		// marker's alignment; measuring uses the full current size.
		if (!measureOnly)
		{
			layoutArea.Width = markerMaxWidth;
			format = GetOrderedMarkerFormat(marker, format);
		}
		return layouter.Layout(text, font, format, layoutArea);
	}

	private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format != null)
		{
			format = (PdfStringFormat)format.Clone();
		}
		else
		{
			format = new PdfStringFormat();
		}
		// Without its own format the number is right-aligned so it sits against the item text, or
		// left-aligned for right-to-left.
		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				format.Alignment = PdfTextAlignment.Left;
				return format;
			}
		}
		// Without a page the alignment is forced to left.
		if (currentPage == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list is PdfSortedList)
		{
			// When the list font is taller than the marker, the marker is moved down to centre it:
			// font size 14 and marker height 10 move it 2 units.
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.LayoutSize.Height)
			{
				y += list.Font.Size / 2f - markerResult.LayoutSize.Height / 2f;
				markerResult.LayoutSize.Height += y;
			}
			DrawOrderedMarker(list, markerResult, item, x, y);
			return true;
		}
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.LayoutSize.Height)
		{
			y += list.Font.Size / 2f - markerResult.LayoutSize.Height / 2f;
			markerResult.LayoutSize.Height += y;
		}
		DrawUnorderedMarker(list, markerResult, item, x, y);
		return true;
	}

	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		if (markerResult != null)
		{
			// The marker is drawn ending at x, i.e. just left of where MarkerX puts the text edge.
			PointF location = new PointF(x - markerResult.ActualSize.Width, y);
			marker.Size = markerResult.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
				currentCanvas.DrawStringLayoutResult(markerResult, font, pen, brush, bounds, format);
			}
			else
			{
				// Non-string bullets are drawn by the marker itself using a ZapfDingbats font of
				// the marker font's size.
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				marker.Draw(currentCanvas, location, brush, pen);
			}
		}
		else
		{
			// Image or template markers have no layout result and are drawn as a font-size square
			// ending at x.
			marker.Size = new SizeF(font.Size, font.Size);
			PointF location = new PointF(x - font.Size, y);
			marker.Draw(currentCanvas, location, brush, pen);
		}
		return null;
	}

	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		// The number box spans the full marker column ending at x, so right alignment lines all
		// numbers up.
		PointF location = new PointF(x - markerMaxWidth, y);
		RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
		bounds.Width = markerMaxWidth;
		format = GetOrderedMarkerFormat(marker, format);
		currentCanvas.DrawStringLayoutResult(markerResult, font, pen, brush, bounds, format);
		return markerResult;
	}

	/// <summary>
	/// Falls back from the marker's font to the item's, then to the current font, and stores the
	/// result on the marker, so later calls return that stored font even for items with another
	/// font.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase pdfFontBase = marker.Font;
		if (pdfFontBase == null)
		{
			pdfFontBase = item.Font;
			if (pdfFontBase == null)
			{
				pdfFontBase = currentFont;
			}
		}
		marker.Font = pdfFontBase;
		return pdfFontBase;
	}

	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		// Same fallback order as the font, marker then item then current, but nothing is written
		// back to the marker.
		PdfStringFormat result = marker.StringFormat;
		if (result == null)
		{
			result = item.StringFormat;
			if (result == null)
			{
				result = currentFormat;
			}
		}
		return result;
	}

	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		// Marker pen, else item pen, else the current pen.
		PdfPen result = marker.Pen;
		if (result == null)
		{
			result = item.Pen;
			if (result == null)
			{
				result = currentPen;
			}
		}
		return result;
	}

	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		// Marker brush, else item brush, else the current brush.
		PdfBrush result = marker.Brush;
		if (result == null)
		{
			result = item.Brush;
			if (result == null)
			{
				result = currentBrush;
			}
		}
		return result;
	}
}
