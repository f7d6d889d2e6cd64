/*
 * Lays out and draws a possibly nested list onto either a bare canvas or a run of pages, placing a
 * marker (symbol, custom string, image, template or number) before each item's text. LayoutPages
 * runs one pass of LayoutItems per page. LayoutItems walks the items depth-first, pushing a
 * ListState onto listStates when an item has a sublist and popping it to restore the parent's
 * position, indent, marker width and drawing parameters. LayoutItem measures and draws one marker
 * and its text; when they don't fit, it stores the leftover text in the LayoutState so the next
 * page resumes there.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using LanvoDex;
using LanvoDex.Actions;

class ListLayouter : PdfLayoutEngine
{
	private PdfCanvas canvas;
	/// <summary>
	/// Set only by LayoutItems once every item, nested ones included, is laid out; it ends the page
	/// loop.
	/// </summary>
	private bool finished;
	private PdfListBase currentList;
	/// <summary>
	/// One entry per parent list entered, so its depth equals the nesting depth of currentList.
	/// </summary>
	private Stack<ListState> listStates;
	/// <summary>
	/// Index into currentList.Items; it survives across pages so layout resumes at the item that
	/// overflowed.
	/// </summary>
	private int itemIndex;
	/// <summary>
	/// Cumulative indent: the root list's Indent plus that of every sublist currently entered.
	/// </summary>
	private float indent;
	private float resultHeight;
	private RectangleF bounds;
	private PdfPageBase currentPage;
	/// <summary>
	/// Bounds size less the cumulative indent; LayoutItem further reduces its height by each item's
	/// height.
	/// </summary>
	private SizeF remainingSize;
	/// <summary>
	/// Cleared once a begin-page handler has run, so its bounds are not later replaced by
	/// PaginateBounds.
	/// </summary>
	private bool usePaginateBounds;
	/// <summary>
	/// The brush, pen, font and format fields hold inherited drawing parameters, overridden first
	/// by the list and then by the item.
	/// </summary>
	private PdfBrush currentBrush;
	private PdfPen currentPen;
	private PdfFontBase currentFont;
	private PdfStringFormat currentFormat;
	/// <summary>
	/// Width of the widest number in the current sorted list; every number gets this width so texts
	/// line up.
	/// </summary>
	private float markerMaxWidth;

	/// <summary>
	/// Returns null if the engine's widget is not a PdfListBase.
	/// </summary>
	public PdfListBase GetList()
	{
		return LayoutWidget() as PdfListBase;
	}
	public ListLayouter(PdfListBase list) : base(list)
	{
		listStates = new Stack<ListState>();
		usePaginateBounds = true;
	}
	/// <summary>
	/// An empty size makes LayoutPages have no page to size from, so no height limit applies.
	/// </summary>
	public void LayoutAtCoordinates(PdfCanvas graphics, float x, float y)
	{
		PointF point = new PointF(x, y);
		RectangleF layoutBounds = new RectangleF(point, SizeF.Empty);
		LayoutInBounds(graphics, layoutBounds);
	}
	public void LayoutAtPoint(PdfCanvas graphics, PointF point)
	{
		RectangleF layoutBounds = new RectangleF(point, SizeF.Empty);
		LayoutInBounds(graphics, layoutBounds);
	}
	/// <summary>
	/// No page is involved, so layout is forced to one page and drawn on the given canvas.
	/// </summary>
	public void LayoutInBounds(PdfCanvas graphics, RectangleF layoutBounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("\\p42\ud23d\u9fe2淤盆䅶嚸帺朼脾\ue0c0\u1802냄袆쌈蔊䌌桎脐\uf712\ude14ﰖ", 2));
		}
		canvas = graphics;
		PdfLayoutParams layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = layoutBounds;
		layoutParams.Format = new PdfTextLayout();
		layoutParams.Format.Layout = PdfLayoutType.OnePage;
		LayoutCore(layoutParams);
	}
	protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
	{
		LayoutState state;
		currentPage = param.Page;
		bounds = param.Bounds;
		RectangleF paramBounds = param.Bounds;
		// An empty size means "fill the page from the start point": a 500x700 client area with
		// bounds at (50,100) gives 450x600.
		if (paramBounds.Size == SizeF.Empty && currentPage != null)
		{
			bounds.Size = currentPage.GetClientSize();
			bounds.Width -= bounds.X;
			bounds.Height -= bounds.Y;
		}
		if (currentPage != null)
		{
			canvas = currentPage.Canvas;
		}
		state = new LayoutState();
		state.urc = false;
		state.urd = bounds.Y;
		currentList = GetList();
		indent = GetList().Indent;
		SetCurrentParameters(GetList());
		// These defaults fill gaps SetCurrentParameters left; pen and format may stay null.
		if (GetList().Brush == null)
		{
			currentBrush = PdfBrushes.Black;
		}
		if (GetList().Font == null)
		{
			currentFont = PdfNewDocument.DefaultFont;
		}
		if (currentList is PdfSortedList)
		{
			// Computed before any item is drawn, since every number in the list is given the same
			// width.
			markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listStates);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		// Each pass lays out one page.
		while (!finished)
		{
			bool cancel = BeginPageLayout(bounds, currentPage, currentList);
			// Read after the begin-page handler, which may have replaced bounds.
			state.urd = bounds.Y;
			ListEndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutItems(state);
				endArgs = EndPageLayout(bounds, currentPage, currentList);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// One-page layout or cancellation stops here even if items remain, leaving finished
			// false.
			if (onePage || cancel)
			{
				break;
			}
			if (currentPage == null || finished)
			{
				continue;
			}
			// An end-page handler may supply the next page; otherwise the engine supplies one.
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = ResolveNewPage(currentPage);
			}
			canvas = currentPage.Canvas;
			RectangleF pageBounds = param.Bounds;
			// The size is recomputed from the new page, as for the first one.
			if (pageBounds.Size == SizeF.Empty)
			{
				bounds.Size = currentPage.GetClientSize();
				bounds.Width -= bounds.X;
				bounds.Height -= bounds.Y;
			}
			// PaginateBounds are used only if no begin-page handler has supplied bounds.
			if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds)
			{
				bounds = param.Format.PaginateBounds;
			}
		}
		// Cleared so a later layout starts with no parent lists.
		listStates.Clear();
		// state.urd is the first page's top, or 0 after an overflow moved layout to a new page.
		RectangleF resultBounds = new RectangleF(bounds.X, state.urd, bounds.Width, resultHeight);
		return new PdfLayoutResult(currentPage, resultBounds);
	}
	/// <summary>
	/// Lays out every item's number at full remaining width and keeps the widest; an empty list
	/// yields -1. The number passed is index plus StartNumber, so with StartNumber 1 the third item
	/// gets 3.
	/// </summary>
	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListState> states)
	{
		float result = -1f;
		int index = 0;
		for (; index < list.Items.Count; index++)
		{
			PdfListItem item = list.Items[index];
			PdfStringLayoutResult markerResult = LayoutOrderedMarker(list, item, index + list.Marker.StartNumber, states, true);
			if (result < markerResult.ActualSize.Width)
			{
				result = markerResult.ActualSize.Width;
			}
		}
		return result;
	}
	/// <summary>
	/// Only non-null properties replace the current values, so unset ones stay inherited from the
	/// parent.
	/// </summary>
	private void SetCurrentParameters(PdfListBase list)
	{
		if (list.Brush != null)
		{
			currentBrush = list.Brush;
		}
		if (list.Pen != null)
		{
			currentPen = list.Pen;
		}
		if (list.Font != null)
		{
			currentFont = list.Font;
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
		if (item.Pen != null)
		{
			currentPen = item.Pen;
		}
		if (item.Font != null)
		{
			currentFont = item.Font;
		}
		if (item.StringFormat != null)
		{
			currentFormat = item.StringFormat;
		}
	}
	/// <summary>
	/// Returns early with state.urc set when an item overflows the page; otherwise runs to the end
	/// of all lists and sets finished.
	/// </summary>
	private LayoutState LayoutItems(LayoutState state)
	{
		PdfListItem item = null;
		float itemHeight = 0f;
		float totalHeight = 0f;
		float y = bounds.Y;
		float x = bounds.X;
		remainingSize = bounds.Size;
		remainingSize.Width -= indent;
		while (true)
		{
			// The current list is exhausted: return to the parent and resume after the item that
			// owned the sublist.
			if (itemIndex >= currentList.Items.Count)
			{
				if (listStates.Count == 0)
				{
					break;
				}
				ListState parentState = listStates.Pop();
				itemIndex = parentState.uqv() + 1;
				// Must run before currentList is switched back, because it removes the child
				// list's indent.
				indent -= currentList.Indent;
				remainingSize.Width += currentList.Indent;
				markerMaxWidth = parentState.uqu;
				currentBrush = parentState.uqz();
				currentPen = parentState.uqw();
				currentFont = parentState.ura();
				currentFormat = parentState.urb();
				currentList = parentState.uqx();
				continue;
			}
			item = currentList.Items[itemIndex];
			// Not raised when resuming an overflowed item, since its begin event fired on the
			// earlier page.
			if (currentPage != null && !state.urc)
			{
				BeginItemLayout(item, currentPage);
			}
			// LayoutItem updates itemHeight and y by reference; the next item is placed at y plus
			// this height.
			LayoutItem(ref state, x, currentList, itemIndex, indent, listStates, item, ref itemHeight, ref y);
			totalHeight += itemHeight;
			// itemIndex is not advanced, so the next page re-enters the same item with the stored
			// remainder.
			if (state.urc)
			{
				return state;
			}
			if (currentPage != null)
			{
				EndItemLayout(item, currentPage);
			}
			// Cleared so the next item's marker is drawn.
			state.urg = false;
			// The parent's state is saved before descending. For sorted lists it also saves this
			// item's number text and the marker width, which hierarchical numbers such as 2.1
			// build on.
			if (item.SubList != null && item.SubList.Items.Count > 0)
			{
				if (currentList is PdfSortedList)
				{
					PdfSortedList sortedList = currentList as PdfSortedList;
					// Sets the index so asug yields this item's number.
					sortedList.Marker.CurrentIndex = itemIndex;
					ListState listState = new ListState(currentList, itemIndex, sortedList.Marker.asug());
					listState.uqw(currentBrush);
					listState.uqw(currentFont);
					listState.uqw(currentFormat);
					listState.uqw(currentPen);
					listState.uqu = markerMaxWidth;
					listStates.Push(listState);
				}
				else
				{
					ListState listState = new ListState(currentList, itemIndex);
					listState.uqw(currentBrush);
					listState.uqw(currentFont);
					listState.uqw(currentFormat);
					listState.uqw(currentPen);
					listStates.Push(listState);
				}
				currentList = item.SubList;
				if (currentList is PdfSortedList)
				{
					markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listStates);
				}
				// -1 so the increment below makes the sublist start at item 0.
				itemIndex = -1;
				indent += currentList.Indent;
				remainingSize.Width -= currentList.Indent;
				// Item parameters apply first, then the sublist's own settings override them.
				SetCurrentParameters(item);
				SetCurrentParameters(currentList);
			}
			itemIndex++;
		}
		// Only the height summed during the final page pass is kept.
		resultHeight = totalHeight;
		finished = true;
		return state;
	}
	private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float itemIndent, Stack<ListState> states, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// The item starts below the previous item and right of the cumulative indent.
		float posY = height + y;
		float posX = itemIndent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = remainingSize;
		string text = item.Text;
		string markerText = null;
		// Item settings override the inherited values for this item only; the current fields are
		// left unchanged.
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
		// On a page, layout fails when the width left is not positive or is narrower than the font
		// size.
		if ((remainingSize.Width <= 0f || remainingSize.Width < font.Size) && currentPage != null)
		{
			throw new Exception(PdfNamedAction.b("\ud3f1\\㫒\u1253柛嶽漿߸娂᭤㱆焈撊膌㡎礐ⵒ吔鍖ᩘ怚ⱜ⹞啠⭢䱤峦褨翪潬帮欰熲൴ᵶ", 11));
		}
		remainingSize.Height -= height;
		PdfMarkerBase marker;
		// Any list that is not a PdfList is treated as a PdfSortedList.
		if (list is PdfList)
		{
			marker = ((PdfList)list).Marker;
		}
		else
		{
			marker = ((PdfSortedList)list).Marker;
		}
		// Resuming an overflowed item: the leftover text and marker text from the previous page
		// are used.
		if (state.urc)
		{
			text = state.ure;
			markerText = state.urf;
		}
		bool canDrawMarker = true;
		// A custom-string marker with leftover text has only that leftover laid out.
		if (markerText != null && marker is PdfMarker && ((PdfMarker)marker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), remainingSize);
			posX += markerResult.ActualSize.Width;
			state.urh = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDrawMarker = true;
		}
		else
		{
			markerResult = CreateMarkerResult(index, list, states, item);
			if (markerResult != null)
			{
				if (list is PdfSortedList)
				{
					// Sorted lists always advance by the widest number: if markers 9. and 10.
					// measure 8 and 12, both advance 12.
					posX += markerMaxWidth;
					state.urh = markerMaxWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					state.urh = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					// On a page the marker counts as drawable only if it fits the remaining
					// height.
					canDrawMarker = markerHeight < remainingSize.Height;
				}
				if (markerResult.Empty)
				{
					canDrawMarker = false;
				}
			}
			else
			{
				// A null result means an image or template marker, which takes a square the size
				// of the font.
				PdfMarker unorderedMarker = (PdfMarker)marker;
				posX += unorderedMarker.Size.Width;
				state.urh = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (currentPage != null)
				{
					canDrawMarker = markerHeight < remainingSize.Height;
				}
			}
		}
		// Unless leftover marker text exists, the text is laid out regardless of the height checks
		// above.
		if (markerText == null || markerText == string.Empty)
		{
			canDrawMarker = true;
		}
		if (text != null && canDrawMarker)
		{
			// Text width is the remaining width less the marker width and the text indent; for
			// example 400 − 12 − 5 = 383. A nonzero item TextIndent takes precedence over the
			// list's.
			textSize = remainingSize;
			textSize.Width -= state.urh;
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
				throw new Exception(PdfNamedAction.b("\ud3f1\\㫒\u1253柛嶽漿߸娂᭤㱆焈撊膌㡎礐ⵒ吔鍖ᩘ怚ⱜ⹞啠⭢䱤峦褨翪潬帮欰熲൴ᵶ", 11));
			}
			float textX = posX;
			// Right-to-left markers pull the text back by the marker width.
			if (marker.RightToLeft)
			{
				textX -= state.urh;
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					textX -= itemIndent;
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
			// Without a page, alignment is forced to left on a clone, so the shared format is not
			// changed.
			if (currentPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, font, format, textSize);
			RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
			canvas.btk(textResult, font, pen, brush, textBounds, format);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}
		// The item's height is the taller of its text and its marker.
		height = textHeight < markerHeight ? markerHeight : textHeight;
		// The item is complete only when neither text nor marker has a remainder and the marker
		// could be drawn.
		if ((textResult == null || IsNullOrEmpty(textResult.Remainder))
			&& (markerResult == null || IsNullOrEmpty(markerResult.Remainder))
			&& canDrawMarker)
		{
			state.urc = false;
		}
		else
		{
			// Overflow: y, height and bounds.Y are zeroed so the next page starts at its top, and
			// the remainders are saved for that page.
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.ure = textResult.Remainder;
				// If none of the text fitted, the marker is withheld here and drawn with the text
				// on the next page.
				if (textResult.Remainder == item.Text)
				{
					canDrawMarker = false;
				}
			}
			else if (canDrawMarker)
			{
				state.ure = null;
			}
			else
			{
				state.ure = item.Text;
			}
			if (markerResult != null)
			{
				state.urf = markerResult.Remainder;
			}
			else
			{
				state.urf = null;
			}
			state.urc = true;
			state.urd = 0f;
			bounds.Y = 0f;
		}
		// state.urj is the x reference the marker is drawn against, following the text's
		// alignment. With Center, posX 50, width 300 and text width 100, it is 50 + 150 − 50 =
		// 150.
		if (textResult != null)
		{
			state.urj = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
					case PdfTextAlignment.Center:
						state.urj = posX + textSize.Width / 2 - textResult.ActualSize.Width / 2;
						break;
					case PdfTextAlignment.Right:
						state.urj = posX + textSize.Width - textResult.ActualSize.Width;
						break;
				}
			}
			// Right to left, the marker goes after the end of the text plus its indent.
			if (marker.RightToLeft)
			{
				state.urj += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.urj += item.TextIndent;
				}
				else
				{
					state.urj += textIndent;
				}
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					state.urj -= itemIndent;
				}
			}
		}
		// Custom-string markers are drawn whenever laid out, ignoring canDrawMarker.
		if (marker is PdfMarker && ((PdfMarker)marker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, posY, state.urj);
				state.urg = true;
				state.urh = markerResult.ActualSize.Width;
			}
			return;
		}
		// state.urg stops a continued item's marker from being drawn a second time.
		if (canDrawMarker && !state.urg)
		{
			state.urg = DrawMarker(list, item, markerResult, posY, state.urj);
			if (list is PdfSortedList)
			{
				state.urh = markerResult.ActualSize.Width;
			}
			else
			{
				state.urh = ((PdfMarker)marker).Size.Width;
			}
		}
	}
	private static bool IsNullOrEmpty(String str)
	{
		if (str == null)
			return true;

		return str == string.Empty;
	}
	private void EndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(item, page);
		GetList().asut(e);
	}
	private void BeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(item, page);
		GetList().asut(e);
	}
	/// <summary>
	/// Returns null when the event is not raised; the caller treats null as not cancelled and as no
	/// next page.
	/// </summary>
	private ListEndPageLayoutEventArgs EndPageLayout(RectangleF pageBounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs e = null;
		if (GetList().RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult result = new PdfLayoutResult(page, pageBounds);
			e = new ListEndPageLayoutEventArgs(result, list);
			GetList().bhp(e);
		}
		return e;
	}
	/// <summary>
	/// A handler can cancel the page and replace bounds; afterwards PaginateBounds are no longer
	/// applied for this layouter.
	/// </summary>
	private bool BeginPageLayout(RectangleF pageBounds, PdfPageBase page, PdfListBase list)
	{
		bool result = false;
		if (GetList().RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs e = new ListBeginPageLayoutEventArgs(pageBounds, page, list);
			GetList().bhp(e);
			result = e.Cancel;
			bounds = e.Bounds;
			usePaginateBounds = false;
		}
		return result;
	}
	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListState> states, PdfListItem item)
	{
		if (!(list is PdfSortedList))
		{
			SizeF size = SizeF.Empty;
			// The size computed for image and template markers is discarded here; LayoutItem reads
			// marker.Size instead.
			return LayoutUnorderedMarker(list, item, ref size);
		}
		return LayoutOrderedMarker(list, item, index, states, false);
	}
	/// <summary>
	/// Custom strings are laid out as text, and image and template markers return null with a
	/// font-sized square. Other styles lay out the asxb symbol in ZapfDingbats; with a pen, ccl is
	/// widened by the pen width on each side, so 10 wide with pen 1 becomes 12.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = ((PdfList)list).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfUnorderedMarkerStyle style = marker.Style;
		switch (style)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				result = layouter.Layout(marker.Text, markerFont, markerFormat, remainingSize);
				break;
			case PdfUnorderedMarkerStyle.CustomImage:
				markerSize = new SizeF(markerFont.Size, markerFont.Size);
				marker.Size = markerSize;
				break;
			case PdfUnorderedMarkerStyle.CustomTemplate:
				markerSize = new SizeF(markerFont.Size, markerFont.Size);
				marker.Size = markerSize;
				break;
			default:
				PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
				result = layouter.Layout(marker.asxb(), symbolFont, null, remainingSize);
				marker.Size = result.ActualSize;
				if (marker.Pen != null)
				{
					float width = result.ActualSize.Width + 2f * marker.Pen.Width;
					result.ccl = new SizeF(width, result.ActualSize.Height + 2f * marker.Pen.Width);
				}
				break;
		}
		return result;
	}
	/// <summary>
	/// Builds the number text plus Suffix. With MarkerHierarchy set, parent numbers are prepended
	/// innermost first, so parent 2, delimiter "." and child "1." give "2.1.". The walk stops at a
	/// parent that is unsorted, has style None or has hierarchy off. Measuring uses the full width,
	/// while drawing uses markerMaxWidth and an adjusted format.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int index, Stack<ListState> states, bool findMaxWidth)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = sortedList.Marker.asug() + sortedList.Marker.Suffix;
		}
		if (sortedList.MarkerHierarchy)
		{
			ListState[] array = states.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				ListState parentState = array[i];
				sortedList = parentState.uqx() as PdfSortedList;
				if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
					break;
				marker = sortedList.Marker;
				text = parentState.uqy() + marker.Delimiter + text;
				if (!sortedList.MarkerHierarchy)
					break;
			}
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		sortedList = list as PdfSortedList;
		marker = sortedList.Marker;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
		SizeF restSize = new SizeF(remainingSize.Width, remainingSize.Height);
		if (!findMaxWidth)
		{
			restSize.Width = markerMaxWidth;
			markerFormat = AdjustMarkerFormat(marker, markerFormat);
		}
		return layouter.Layout(text, markerFont, markerFormat, restSize);
	}
	/// <summary>
	/// Works on a clone so the caller's format is not changed. Without a marker format, numbers are
	/// right-aligned (left for right-to-left) so they sit against the text; without a page,
	/// alignment is forced left.
	/// </summary>
	private PdfStringFormat AdjustMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format != null)
		{
			format = (PdfStringFormat)format.Clone();
		}
		else
		{
			format = new PdfStringFormat();
		}
		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				format.Alignment = PdfTextAlignment.Left;
			}
		}
		if (currentPage == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}
	/// <summary>
	/// When the list font is taller than the marker, the marker is centred vertically on it: font
	/// 12 and marker 8 move y down 2. The method returns true in every case.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list is PdfSortedList)
		{
			if (list.Font != null && markerResult != null)
			{
				if (list.Font.Size > markerResult.ccl.Height)
				{
					y += list.Font.Size / 2 - markerResult.ccl.Height / 2;
					markerResult.ccl.Height += y;
				}
			}
			DrawOrderedMarker(list, markerResult, item, x, y);
		}
		else
		{
			if (list.Font != null && markerResult != null)
			{
				if (list.Font.Size > markerResult.ccl.Height)
				{
					y += list.Font.Size / 2 - markerResult.ccl.Height / 2;
					markerResult.ccl.Height += y;
				}
			}
			DrawUnorderedMarker(list, markerResult, item, x, y);
		}
		return true;
	}
	/// <summary>
	/// The marker is placed to the left of x by its own width. Custom strings are drawn as text;
	/// other laid-out symbols are drawn by the marker with a ZapfDingbats font. A null result draws
	/// a font-sized image or template, and the method returns null in every case.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList unorderedList = (PdfList)list;
		PdfMarker marker = unorderedList.Marker;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush markerBrush = GetMarkerBrush(marker, item);
		PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
		if (markerResult != null)
		{
			PointF location = new PointF(x - markerResult.ActualSize.Width, y);
			marker.Size = markerResult.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
				canvas.btk(markerResult, markerFont, markerPen, markerBrush, markerBounds, markerFormat);
				return null;
			}
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
			marker.asxb(canvas, location, markerBrush, markerPen);
		}
		else
		{
			marker.Size = new SizeF(markerFont.Size, markerFont.Size);
			PointF location = new PointF(x - markerFont.Size, y);
			marker.asxb(canvas, location, markerBrush, markerPen);
		}
		return null;
	}
	/// <summary>
	/// The number is drawn in a box markerMaxWidth wide that ends at x, with alignment taken from
	/// AdjustMarkerFormat.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList sortedList = (PdfSortedList)list;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush markerBrush = GetMarkerBrush(marker, item);
		PointF location = new PointF(x - markerMaxWidth, y);
		RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
		markerBounds.Width = markerMaxWidth;
		markerFormat = AdjustMarkerFormat(marker, markerFormat);
		canvas.btk(markerResult, markerFont, markerPen, markerBrush, markerBounds, markerFormat);
		return markerResult;
	}
	/// <summary>
	/// Fallback order: marker, then item, then the current font. The result is written back into
	/// marker.Font, so later calls return it even for other items.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase font = marker.Font;
		if (font == null)
		{
			font = item.Font;
			if (item.Font == null)
			{
				font = currentFont;
			}
		}
		marker.Font = font;
		return font;
	}
	/// <summary>
	/// Same fallback as the font but with nothing written back; the pen and brush lookups below
	/// work the same way.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat format = marker.StringFormat;
		if (format == null)
		{
			format = item.StringFormat;
			if (item.StringFormat == null)
			{
				format = currentFormat;
			}
		}
		return format;
	}
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen pen = marker.Pen;
		if (pen == null)
		{
			pen = item.Pen;
			if (item.Pen == null)
			{
				pen = currentPen;
			}
		}
		return pen;
	}
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush brush = marker.Brush;
		if (brush == null)
		{
			brush = item.Brush;
			if (item.Brush == null)
			{
				brush = currentBrush;
			}
		}
		return brush;
	}
}
