/// <summary>
/// Lays out a list's items, with their markers and nested sub-lists, onto PDF pages or a bare
/// canvas. DoLayout runs a page loop: each pass raises the begin-page event, calls LayoutOnPage,
/// raises the end-page event, then moves to the next page unless the layout is one-page, canceled
/// or finished. LayoutOnPage walks the items depth-first. It pushes a ListNestingState onto
/// nestingStack when an item has a non-empty sub-list, and pops one to resume the parent. The
/// shared fields itemIndex, currentIndent, the current font, brush, pen and format, and
/// markerMaxWidth are saved and restored by that walk. LayoutItem measures and draws one item, and
/// records in LayoutState whatever must continue on the next page.
/// </summary>
internal class PdfListLayouter : GridLayouterBase
{
	private LanvoDex.Graphics.PdfCanvas canvas;

	/// <summary>
	/// Set by LayoutOnPage once every item at every nesting level has been laid out; it ends the
	/// page loop in DoLayout.
	/// </summary>
	private bool finished;

	/// <summary>
	/// The list whose items are being walked now; it is swapped to a sub-list on descent and
	/// restored from nestingStack on return.
	/// </summary>
	private LanvoDex.Lists.PdfListBase activeList;

	/// <summary>
	/// One entry per open parent list, holding the parent, the item index and the saved drawing
	/// settings; the top entry is the innermost parent.
	/// </summary>
	private System.Collections.Generic.Stack<ListNestingState> nestingStack;

	/// <summary>
	/// Index into activeList.Items of the item to lay out next; it is left unchanged when an item
	/// spills to another page, so that item is resumed.
	/// </summary>
	private int itemIndex;

	/// <summary>
	/// Sum of the root list's indent and the indent of each open sub-list, added to x to give every
	/// item's left edge.
	/// </summary>
	private float currentIndent;

	/// <summary>
	/// Total height of the items laid out in the pass that reached the end of the list; it is only
	/// written when layout finishes.
	/// </summary>
	private float resultHeight;

	/// <summary>
	/// Layout rectangle for the current page; its Y is reset to 0 when an item continues on a new
	/// page.
	/// </summary>
	private System.Drawing.RectangleF bounds;

	private LanvoDex.PdfPageBase currentPage;

	/// <summary>
	/// Bounds size minus currentIndent; its height shrinks by each laid-out item's height during a
	/// page pass.
	/// </summary>
	private System.Drawing.SizeF availableSize;

	/// <summary>
	/// Starts true and is cleared for good once a begin-page handler has supplied bounds, so
	/// PaginateBounds never override handler bounds.
	/// </summary>
	private bool applyPaginateBounds;

	private LanvoDex.Graphics.PdfBrush currentBrush;

	private LanvoDex.Graphics.PdfPen currentPen;

	private LanvoDex.Graphics.PdfFontBase currentFont;

	private LanvoDex.Graphics.PdfStringFormat currentFormat;

	/// <summary>
	/// Widest marker of the current sorted list; every marker in that list is given this width so
	/// all item texts start at the same x.
	/// </summary>
	private float markerMaxWidth;

	/// <summary>
	/// An as-cast, so a base element that is not a PdfListBase yields null.
	/// </summary>
	public LanvoDex.Lists.PdfListBase CurrentList()
	{
		return (jcg() as LanvoDex.Lists.PdfListBase);
	}

	public PdfListLayouter(LanvoDex.Lists.PdfListBase list)
		: base(list)
	{
		nestingStack = new System.Collections.Generic.Stack<ListNestingState>();
		applyPaginateBounds = true;
	}

	public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas graphics, float x, float y)
	{
		// The zero size is kept by DoLayout only when there is no page; with a page, the page's
		// client size replaces it.
		System.Drawing.PointF location = new System.Drawing.PointF(x, y);
		System.Drawing.RectangleF layoutBounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		LayoutInBounds(graphics, layoutBounds);
	}

	public void LayoutAtLocation(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF location)
	{
		System.Drawing.RectangleF layoutBounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
		LayoutInBounds(graphics, layoutBounds);
	}

	public void LayoutInBounds(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF layoutBounds)
	{
		if (graphics == null)
		{
			throw new System.ArgumentNullException("canvas");
		}
		// Stored before layout because DoLayout only replaces the canvas when a page is present.
		canvas = graphics;
		LanvoDex.Graphics.PdfLayoutParams layoutParams = new LanvoDex.Graphics.PdfLayoutParams();
		layoutParams.Bounds = layoutBounds;
		layoutParams.Format = new LanvoDex.Graphics.PdfTextLayout();
		// OnePage makes DoLayout stop after its first pass, even if items remain.
		layoutParams.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
		jcj(layoutParams);
	}

	protected override LanvoDex.Graphics.PdfLayoutResult DoLayout(LanvoDex.Graphics.PdfLayoutParams param)
	{
		currentPage = param.Page;
		bounds = param.Bounds;
		System.Drawing.RectangleF paramBounds = param.Bounds;
		// With an empty size on a page, the client size minus the start offset is used; for
		// example, a 500x700 client area with a start at (50,100) gives 450x600.
		if (paramBounds.Size == System.Drawing.SizeF.Empty && currentPage != null)
		{
			bounds.Size = currentPage.GetClientSize();
			bounds.Width -= bounds.X;
			bounds.Height -= bounds.Y;
		}
		if (currentPage != null)
		{
			canvas = currentPage.Canvas;
		}
		// state.uuc starts at the layout top and becomes the Y of the returned rectangle.
		LayoutState state = new LayoutState();
		state.uub = false;
		state.uuc = bounds.Y;
		activeList = CurrentList();
		currentIndent = CurrentList().Indent;
		SetCurrentParameters(CurrentList());
		// List-level fallbacks: black brush and the document default font when the list sets none,
		// since SetCurrentParameters only copies non-null values.
		if (CurrentList().Brush == null)
		{
			currentBrush = LanvoDex.Graphics.PdfBrushes.Black;
		}
		if (CurrentList().Font == null)
		{
			currentFont = LanvoDex.PdfNewDocument.DefaultFont;
		}
		// For a numbered list, the widest marker is measured before any item is drawn, so the
		// first item already uses the shared width.
		if (activeList is LanvoDex.Lists.PdfSortedList)
		{
			markerMaxWidth = GetMarkerMaxWidth(activeList as LanvoDex.Lists.PdfSortedList, nestingStack);
		}
		bool onePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
		while (!finished)
		{
			// A begin-page handler can cancel the pass and can replace bounds before the items are
			// laid out.
			bool canceled = FireBeginPageLayout(bounds, currentPage, activeList);
			state.uuc = bounds.Y;
			LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;
			if (!canceled)
			{
				state = LayoutOnPage(state);
				endArgs = FireEndPageLayout(bounds, currentPage, activeList);
				canceled = endArgs != null && endArgs.Cancel;
			}
			// A one-page layout or a canceled page stops here even when items are left over.
			if (onePage || canceled)
			{
				break;
			}
			if (currentPage == null || finished)
			{
				continue;
			}
			// A next page supplied by the end-page handler wins over the one produced by jcj.
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = jcj(currentPage);
			}
			canvas = currentPage.Canvas;
			paramBounds = param.Bounds;
			// Bounds for the new page are derived from its client size the same way as for the
			// first page.
			if (paramBounds.Size == System.Drawing.SizeF.Empty)
			{
				bounds.Size = currentPage.GetClientSize();
				bounds.Width -= bounds.X;
				bounds.Height -= bounds.Y;
			}
			// PaginateBounds apply only when no begin-page handler has provided bounds.
			if (param.Format != null && param.Format.UsePaginateBounds && applyPaginateBounds)
			{
				bounds = param.Format.PaginateBounds;
			}
		}
		nestingStack.Clear();
		// The result spans the layout width, starts at state.uuc and is as tall as resultHeight.
		System.Drawing.RectangleF resultBounds = new System.Drawing.RectangleF(bounds.X, state.uuc, bounds.Width, resultHeight);
		return new LanvoDex.Graphics.PdfLayoutResult(currentPage, resultBounds);
	}

	/// <summary>
	/// Measures every item's number with ignoreMarkerWidth set, so each is laid out in the full
	/// available width. Numbers start at Marker.StartNumber; with StartNumber 1 and three items,
	/// indices 1, 2 and 3 are measured. An empty list returns -1. Marker.CurrentIndex is left at
	/// the last measured index, and later calls set it again per item.
	/// </summary>
	private float GetMarkerMaxWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListNestingState> stack)
	{
		float maxWidth = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
			if (maxWidth < pdfStringLayoutResult.ActualSize.Width)
			{
				maxWidth = pdfStringLayoutResult.ActualSize.Width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// Only non-null list values overwrite the current ones, so unset properties are inherited from
	/// the enclosing list or item.
	/// </summary>
	private void SetCurrentParameters(LanvoDex.Lists.PdfListBase list)
	{
		if (list.Font != null)
		{
			currentFont = list.Font;
		}
		if (list.Brush != null)
		{
			currentBrush = list.Brush;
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

	/// <summary>
	/// Same rule for an item; on descent this is applied before the sub-list's own values, so the
	/// sub-list's values win.
	/// </summary>
	private void SetCurrentParameters(LanvoDex.Lists.PdfListItem item)
	{
		if (item.Font != null)
		{
			currentFont = item.Font;
		}
		if (item.Brush != null)
		{
			currentBrush = item.Brush;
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
	/// Each loop turn does one of three things: lay out the next item, return from a finished
	/// sub-list, or end the layout when the root list is exhausted.
	/// </summary>
	private LayoutState LayoutOnPage(LayoutState state)
	{
		float height = 0f;
		float totalHeight = 0f;
		float y = bounds.Y;
		float x = bounds.X;
		// Reset at the start of each page pass, so the full page height is available again.
		availableSize = bounds.Size;
		availableSize.Width -= currentIndent;
		LanvoDex.Lists.PdfListItem pdfListItem = null;
		while (true)
		{
			if (itemIndex < activeList.Items.Count)
			{
				pdfListItem = activeList.Items[itemIndex];
				// The begin-item event is skipped when the item is continuing from a previous
				// page, so it fires once per item.
				if (currentPage != null && !state.uub)
				{
					RaiseBeginItemLayout(pdfListItem, currentPage);
				}
				// height and y are passed by reference, so each item starts below the previous
				// one.
				LayoutItem(ref state, x, activeList, itemIndex, currentIndent, nestingStack, pdfListItem, ref height, ref y);
				totalHeight += height;
				// The item did not fit; returning with itemIndex unchanged makes the next page
				// resume this same item from the remainders kept in state.
				if (state.uub)
				{
					return state;
				}
				if (currentPage != null)
				{
					RaiseEndItemLayout(pdfListItem, currentPage);
				}
				// Cleared once the item is complete, so the next item's marker can be drawn.
				state.uuf = false;
				if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
				{
					if (activeList is LanvoDex.Lists.PdfSortedList)
					{
						LanvoDex.Lists.PdfSortedList pdfSortedList = activeList as LanvoDex.Lists.PdfSortedList;
						// CurrentIndex is set to this item's index before asue() is read into the
						// saved state, together with the current drawing settings and the marker
						// width, for restoring on return.
						pdfSortedList.Marker.CurrentIndex = itemIndex;
						ListNestingState sortedState = new ListNestingState(activeList, itemIndex, pdfSortedList.Marker.asue());
						sortedState.utv(currentBrush);
						sortedState.utv(currentFont);
						sortedState.utv(currentFormat);
						sortedState.utv(currentPen);
						sortedState.utt = markerMaxWidth;
						nestingStack.Push(sortedState);
					}
					else
					{
						ListNestingState plainState = new ListNestingState(activeList, itemIndex);
						plainState.utv(currentBrush);
						plainState.utv(currentFont);
						plainState.utv(currentFormat);
						plainState.utv(currentPen);
						nestingStack.Push(plainState);
					}
					activeList = pdfListItem.SubList;
					if (activeList is LanvoDex.Lists.PdfSortedList)
					{
						markerMaxWidth = GetMarkerMaxWidth(activeList as LanvoDex.Lists.PdfSortedList, nestingStack);
					}
					// Set to -1 so the increment below makes the sub-list start at its first item.
					itemIndex = -1;
					// Indent grows by the sub-list's indent and the text width shrinks by the same
					// amount; both are undone on return.
					currentIndent += activeList.Indent;
					availableSize.Width -= activeList.Indent;
					SetCurrentParameters(pdfListItem);
					SetCurrentParameters(activeList);
				}
				itemIndex++;
			}
			else if (nestingStack.Count != 0)
			{
				// Indent and width are reduced using the child's Indent before activeList is
				// restored to the parent; swapping that order would subtract the parent's indent
				// instead. The index resumes at the parent item's next sibling.
				ListNestingState previous = nestingStack.Pop();
				itemIndex = previous.utu() + 1;
				currentIndent -= activeList.Indent;
				availableSize.Width += activeList.Indent;
				markerMaxWidth = previous.utt;
				currentBrush = previous.uty();
				currentPen = previous.utv();
				currentFont = previous.utz();
				currentFormat = previous.uua();
				activeList = previous.utw();
			}
			else
			{
				// Reached only when the root list and every sub-list are exhausted.
				resultHeight = totalHeight;
				finished = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Lays out and draws one item: resolves its drawing settings, builds the marker, lays out the
	/// text beside it, then either marks the item complete or stores the remaining text and marker
	/// in state for the next page. It finally works out the marker's x position from the text
	/// alignment and draws the marker.
	/// </summary>
	private void LayoutItem(ref LayoutState state, float x, LanvoDex.Lists.PdfListBase list, int index, float indent, System.Collections.Generic.Stack<ListNestingState> stack, LanvoDex.Lists.PdfListItem item, ref float height, ref float y)
	{
		LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
		LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
		LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
		bool markerDrawn = false;
		float textIndent = list.TextIndent;
		// top is the previous item's bottom: the incoming y plus the previous item's height.
		float top = height + y;
		float left = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		System.Drawing.SizeF textSize = availableSize;
		string text = item.Text;
		string markerText = null;
		// Each setting comes from the item when set, otherwise from the current list-level value.
		LanvoDex.Graphics.PdfBrush brush = currentBrush;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		LanvoDex.Graphics.PdfPen pen = currentPen;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		LanvoDex.Graphics.PdfFontBase font = currentFont;
		if (item.Font != null)
		{
			font = item.Font;
		}
		LanvoDex.Graphics.PdfStringFormat pdfStringFormat = currentFormat;
		if (item.StringFormat != null)
		{
			pdfStringFormat = item.StringFormat;
		}
		// On a page, a width below zero or narrower than the font size throws.
		if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null)
		{
			throw new System.Exception("Notreached!");
		}
		// The previous item's height is taken off what remains on this page.
		availableSize.Height -= height;
		LanvoDex.Lists.PdfMarkerBase pdfMarkerBase;
		if (list is LanvoDex.Lists.PdfList)
		{
			pdfMarkerBase = (list as LanvoDex.Lists.PdfList).Marker;
		}
		else
		{
			pdfMarkerBase = (list as LanvoDex.Lists.PdfSortedList).Marker;
		}
		// When continuing from a previous page, the text and marker text come from the remainders
		// stored in state.
		if (state.uub)
		{
			text = state.uud;
			markerText = state.uue;
		}
		bool canDraw = true;
		// A continuing custom-string marker is laid out again from its stored remainder.
		if (markerText != null && pdfMarkerBase is LanvoDex.Lists.PdfMarker && (pdfMarkerBase as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = pdfStringLayouter.Layout(markerText, GetMarkerFont(pdfMarkerBase, item), GetMarkerFormat(pdfMarkerBase, item), availableSize);
			left += markerResult.ActualSize.Width;
			state.uug = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// Sorted lists reserve markerMaxWidth rather than the item's own marker width, so all
			// texts line up.
			markerResult = CreateMarkerResult(index, list, stack, item);
			if (markerResult != null)
			{
				if (list is LanvoDex.Lists.PdfSortedList)
				{
					left += markerMaxWidth;
					state.uug = markerMaxWidth;
				}
				else
				{
					left += markerResult.ActualSize.Width;
					state.uug = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					// On a page, the marker must fit in the remaining height.
					canDraw = markerHeight < availableSize.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
			else
			{
				LanvoDex.Lists.PdfMarker pdfMarker = pdfMarkerBase as LanvoDex.Lists.PdfMarker;
				left += pdfMarker.Size.Width;
				state.uug = pdfMarker.Size.Width;
				markerHeight = pdfMarker.Size.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < availableSize.Height;
				}
			}
		}
		// markerText is only set when continuing, so for a fresh item this makes canDraw true
		// whatever the checks above decided.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			// Text width is the available width minus the marker width and the text indent (the
			// item's when non-zero, otherwise the list's); for example, 400 − 20 − 10 = 370.
			textSize = availableSize;
			textSize.Width -= state.uug;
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
				throw new System.Exception("Notreached!");
			}
			float textX = left;
			// Right-to-left text is moved left by the marker width, and by the indent for right or
			// center alignment; left-to-right text is moved right by the text indent.
			if (pdfMarkerBase.RightToLeft)
			{
				textX -= state.uug;
				if (pdfStringFormat != null && (pdfStringFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || pdfStringFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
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
			// Without a page, a cloned format with left alignment is used, so the shared format is
			// not altered.
			if (currentPage == null && pdfStringFormat != null)
			{
				pdfStringFormat = (LanvoDex.Graphics.PdfStringFormat)pdfStringFormat.Clone();
				pdfStringFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
			}
			textResult = pdfStringLayouter.Layout(text, font, pdfStringFormat, textSize);
			System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textX, top, textSize.Width, textSize.Height);
			// The laid-out text is passed to canvas.bry with the item's font, pen, brush and
			// format.
			canvas.bry(textResult, font, pen, brush, textBounds, pdfStringFormat);
			y = top;
			textHeight = textResult.ActualSize.Height;
		}
		// The item's height is the taller of its text and its marker.
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		// The item is complete only if neither text nor marker has a remainder and drawing was
		// allowed.
		bool textDone = textResult == null || IsEmptyText(textResult.Remainder);
		bool markerDone = markerResult == null || IsEmptyText(markerResult.Remainder);
		if (textDone && markerDone && canDraw)
		{
			state.uub = false;
		}
		else
		{
			// Continuation: y and height are zeroed so the next page starts at its top.
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.uud = textResult.Remainder;
				// If none of the text fit, the marker is not drawn on this page.
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				state.uud = null;
			}
			else
			{
				state.uud = item.Text;
			}
			if (markerResult == null)
			{
				state.uue = null;
			}
			else
			{
				state.uue = markerResult.Remainder;
			}
			// Flags a pending item and resets the top to 0 for the next page.
			state.uub = true;
			state.uuc = 0f;
			bounds.Y = 0f;
		}
		if (textResult != null)
		{
			// uuh is the x where the marker ends. Left alignment uses left. Center uses left +
			// (textWidth − laidWidth)/2, so left 60, width 300 and text 100 give 160. Right uses
			// left + 300 − 100 = 260.
			state.uuh = left;
			if (pdfStringFormat != null)
			{
				switch (pdfStringFormat.Alignment)
				{
				case LanvoDex.Graphics.PdfTextAlignment.Center:
					state.uuh = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case LanvoDex.Graphics.PdfTextAlignment.Right:
					state.uuh = left + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}
			// Right-to-left moves the marker past the text's end, plus the text indent, so it sits
			// to the right of the text.
			if (pdfMarkerBase.RightToLeft)
			{
				state.uuh += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.uuh += item.TextIndent;
				}
				else
				{
					state.uuh += textIndent;
				}
				if (pdfStringFormat != null && (pdfStringFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || pdfStringFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
				{
					state.uuh -= indent;
				}
			}
		}
		// Custom-string markers are drawn whenever they have a layout result; other markers are
		// drawn only when drawing is allowed and uuf shows the marker has not been drawn yet,
		// which keeps a spanning item from getting a second marker.
		if (pdfMarkerBase is LanvoDex.Lists.PdfMarker && (pdfMarkerBase as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				markerDrawn = DrawMarker(list, item, markerResult, top, state.uuh);
				state.uuf = true;
				state.uug = markerResult.ActualSize.Width;
			}
		}
		else if (canDraw && !state.uuf)
		{
			markerDrawn = DrawMarker(list, item, markerResult, top, state.uuh);
			state.uuf = markerDrawn;
			if (list is LanvoDex.Lists.PdfSortedList)
			{
				state.uug = markerResult.ActualSize.Width;
			}
			else
			{
				state.uug = (pdfMarkerBase as LanvoDex.Lists.PdfMarker).Size.Width;
			}
		}
	}

	/// <summary>
	/// Null and an empty string both count as no remainder.
	/// </summary>
	private static bool IsEmptyText(string text)
	{
		if (text != null)
		{
			return text == string.Empty;
		}
		return true;
	}

	/// <summary>
	/// Both item events are routed through the list's asur.
	/// </summary>
	private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
	{
		LanvoDex.Lists.EndItemLayoutEventArgs eventArgs = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
		CurrentList().asur(eventArgs);
	}

	private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
	{
		LanvoDex.Lists.BeginItemLayoutEventArgs eventArgs = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
		CurrentList().asur(eventArgs);
	}

	/// <summary>
	/// Returns null when the event is disabled or there is no page; DoLayout treats null as not
	/// canceled and gets the next page from jcj.
	/// </summary>
	private LanvoDex.Lists.ListEndPageLayoutEventArgs FireEndPageLayout(System.Drawing.RectangleF layoutBounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
	{
		LanvoDex.Lists.ListEndPageLayoutEventArgs result = null;
		if (CurrentList().RaiseEndPageLayout && page != null)
		{
			LanvoDex.Graphics.PdfLayoutResult pdfLayoutResult = new LanvoDex.Graphics.PdfLayoutResult(page, layoutBounds);
			LanvoDex.Lists.ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = new LanvoDex.Lists.ListEndPageLayoutEventArgs(pdfLayoutResult, list);
			CurrentList().bgp(listEndPageLayoutEventArgs);
			result = listEndPageLayoutEventArgs;
		}
		return result;
	}

	/// <summary>
	/// When raised, the handler's bounds replace the layout bounds and paginate bounds are disabled
	/// from then on.
	/// </summary>
	private bool FireBeginPageLayout(System.Drawing.RectangleF layoutBounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
	{
		bool result = false;
		if (CurrentList().RaiseBeginPageLayout && page != null)
		{
			LanvoDex.Lists.ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(layoutBounds, page, list);
			CurrentList().bgp(listBeginPageLayoutEventArgs);
			result = listBeginPageLayoutEventArgs.Cancel;
			bounds = listBeginPageLayoutEventArgs.Bounds;
			applyPaginateBounds = false;
		}
		return result;
	}

	/// <summary>
	/// Chooses unordered markers for any list that is not a PdfSortedList, and numbered markers
	/// otherwise, where the width is limited to markerMaxWidth.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<ListNestingState> stack, LanvoDex.Lists.PdfListItem item)
	{
		if (!(list is LanvoDex.Lists.PdfSortedList))
		{
			System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
			LanvoDex.Graphics.PdfStringLayoutResult result = CreateUnorderedMarkerResult(list, item, ref size);
			return result;
		}
		LanvoDex.Graphics.PdfStringLayoutResult result2 = CreateOrderedMarkerResult(list, item, index, stack, false);
		return result2;
	}

	/// <summary>
	/// A custom string is laid out as text. Images and templates get no result, so null is
	/// returned, and a font-size square Size is set; for example, 12pt gives 12x12. Other styles
	/// are laid out with a ZapfDingbats font at the marker font size, and with a pen caz grows by
	/// twice the pen width in each dimension, so 10x10 with a width-1 pen becomes 12x12.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF size)
	{
		LanvoDex.Lists.PdfMarker pdfMarker = (list as LanvoDex.Lists.PdfList).Marker;
		LanvoDex.Graphics.PdfStringLayoutResult result = null;
		LanvoDex.Graphics.PdfFontBase pdfFontBase = GetMarkerFont(pdfMarker, item);
		LanvoDex.Graphics.PdfStringFormat pdfStringFormat = GetMarkerFormat(pdfMarker, item);
		LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
		LanvoDex.Lists.PdfUnorderedMarkerStyle style = pdfMarker.Style;
		switch (style)
		{
		case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
			result = pdfStringLayouter.Layout(pdfMarker.Text, pdfFontBase, pdfStringFormat, availableSize);
			break;
		case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
		case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
			size = new System.Drawing.SizeF(pdfFontBase.Size, pdfFontBase.Size);
			pdfMarker.Size = size;
			break;
		default:
		{
			LanvoDex.Graphics.PdfFont font = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
			result = pdfStringLayouter.Layout(pdfMarker.aswt(), font, null, availableSize);
			pdfMarker.Size = result.ActualSize;
			if (pdfMarker.Pen != null)
			{
				result.caz = new System.Drawing.SizeF(result.ActualSize.Width + 2f * pdfMarker.Pen.Width, result.ActualSize.Height + 2f * pdfMarker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Builds the marker text from asue() and Suffix unless the style is None. With
	/// MarkerHierarchy, each parent from innermost outward adds its saved utx() value and its
	/// Delimiter in front, so own text T under parent value A with delimiter D gives A D T. The
	/// walk stops at a parent that is not sorted or has style None, and stops after a parent
	/// without MarkerHierarchy.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult CreateOrderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int index, System.Collections.Generic.Stack<ListNestingState> stack, bool ignoreMarkerWidth)
	{
		LanvoDex.Lists.PdfSortedList pdfSortedList = list as LanvoDex.Lists.PdfSortedList;
		LanvoDex.Lists.PdfOrderedMarker marker = pdfSortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (pdfSortedList.Marker.Style != LanvoDex.PdfNumberStyle.None)
		{
			text = string.Concat(pdfSortedList.Marker.asue(), pdfSortedList.Marker.Suffix);
		}
		if (pdfSortedList.MarkerHierarchy)
		{
			ListNestingState[] array = stack.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				ListNestingState nestingState = array[i];
				pdfSortedList = (nestingState.utw() as LanvoDex.Lists.PdfSortedList);
				if (pdfSortedList == null || pdfSortedList.Marker.Style == LanvoDex.PdfNumberStyle.None)
				{
					break;
				}
				marker = pdfSortedList.Marker;
				text = string.Concat(nestingState.utx(), marker.Delimiter, text);
				if (!pdfSortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}
		LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
		// Fetched again because the loop above reassigned pdfSortedList to parent lists.
		pdfSortedList = (list as LanvoDex.Lists.PdfSortedList);
		marker = pdfSortedList.Marker;
		LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
		LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
		System.Drawing.SizeF size = new System.Drawing.SizeF(availableSize.Width, availableSize.Height);
		// For drawing, the width is limited to the shared marker width and the format is adjusted;
		// for measuring, the full width is kept.
		if (!ignoreMarkerWidth)
		{
			size.Width = markerMaxWidth;
			format = SetMarkerStringFormat(marker, format);
		}
		LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = pdfStringLayouter.Layout(text, font, format, size);
		return pdfStringLayoutResult;
	}

	/// <summary>
	/// Works on a clone or a new format, so the caller's format is unchanged. Without the marker's
	/// own format, numbers align right, or left for right-to-left, against the text. Canvas-only
	/// layout forces left alignment.
	/// </summary>
	private LanvoDex.Graphics.PdfStringFormat SetMarkerStringFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format)
	{
		if (format != null)
		{
			format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
		}
		else
		{
			format = new LanvoDex.Graphics.PdfStringFormat();
		}
		if (marker.StringFormat == null)
		{
			format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
			}
		}
		if (currentPage == null && format != null)
		{
			format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
			format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// When the list font is taller than the marker, y moves down by half the difference; font 14
	/// and marker 10 give +2. caz.Height is then increased by the new y. The method returns true in
	/// both branches.
	/// </summary>
	private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list is LanvoDex.Lists.PdfSortedList)
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.caz.Height)
			{
				y += list.Font.Size / 2f - markerResult.caz.Height / 2f;
				markerResult.caz.Height += y;
			}
			DrawOrderedMarker(list, markerResult, item, x, y);
		}
		else
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.caz.Height)
			{
				y += list.Font.Size / 2f - markerResult.caz.Height / 2f;
				markerResult.caz.Height += y;
			}
			DrawUnorderedMarker(list, markerResult, item, x, y);
		}
		return true;
	}

	/// <summary>
	/// The marker is placed so it ends at x. With no layout result, a font-size square is drawn at
	/// x minus the font size through aswt. This method returns null in all paths.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
	{
		LanvoDex.Lists.PdfList pdfList = list as LanvoDex.Lists.PdfList;
		LanvoDex.Lists.PdfMarker marker = pdfList.Marker;
		LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
		LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
		LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush(marker, item);
		LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
		if (markerResult != null)
		{
			System.Drawing.PointF location = new System.Drawing.PointF(x - markerResult.ActualSize.Width, y);
			marker.Size = markerResult.ActualSize;
			if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
			{
				System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
				canvas.bry(markerResult, font, pen, brush, markerBounds, format);
			}
			else
			{
				// Non-string markers get a ZapfDingbats UnicodeFont at the marker font size and
				// are drawn through aswt.
				marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
				marker.aswt(canvas, location, brush, pen);
			}
		}
		else
		{
			marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
			System.Drawing.PointF location = new System.Drawing.PointF(x - font.Size, y);
			marker.aswt(canvas, location, brush, pen);
		}
		return null;
	}

	/// <summary>
	/// Draws the number in a box markerMaxWidth wide that ends at x, using the adjusted marker
	/// format.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
	{
		LanvoDex.Lists.PdfSortedList pdfSortedList = list as LanvoDex.Lists.PdfSortedList;
		LanvoDex.Lists.PdfOrderedMarker marker = pdfSortedList.Marker;
		LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
		LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
		LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
		LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush(marker, item);
		System.Drawing.PointF location = new System.Drawing.PointF(x - markerMaxWidth, y);
		System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
		markerBounds.Width = markerMaxWidth;
		format = SetMarkerStringFormat(marker, format);
		canvas.bry(markerResult, font, pen, brush, markerBounds, format);
		return markerResult;
	}

	/// <summary>
	/// Falls back from the marker to the item to the current font, and writes the choice back to
	/// marker.Font, so later items reuse it.
	/// </summary>
	private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfFontBase pdfFontBase = marker.Font;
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

	/// <summary>
	/// Same fallback order as the font, without writing back to the marker.
	/// </summary>
	private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfStringFormat pdfStringFormat = marker.StringFormat;
		if (pdfStringFormat == null)
		{
			pdfStringFormat = item.StringFormat;
			if (pdfStringFormat == null)
			{
				pdfStringFormat = currentFormat;
			}
		}
		return pdfStringFormat;
	}

	/// <summary>
	/// Marker pen, else the item pen, else the current pen.
	/// </summary>
	private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfPen pdfPen = marker.Pen;
		if (pdfPen == null)
		{
			pdfPen = item.Pen;
			if (pdfPen == null)
			{
				pdfPen = currentPen;
			}
		}
		return pdfPen;
	}

	/// <summary>
	/// Marker brush, else the item brush, else the current brush.
	/// </summary>
	private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfBrush pdfBrush = marker.Brush;
		if (pdfBrush == null)
		{
			pdfBrush = item.Brush;
			if (pdfBrush == null)
			{
				pdfBrush = currentBrush;
			}
		}
		return pdfBrush;
	}
}
