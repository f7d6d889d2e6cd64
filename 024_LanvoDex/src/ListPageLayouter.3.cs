/*
 * Lays out a plain or sorted list, including nested sub-lists, either across pages or onto a bare
 * canvas, and draws each item's marker and text. The public entry points build layout parameters
 * and call Layout, and LayoutPages runs the page loop: it raises the page events, calls
 * LayoutOnPage, and then moves to the next page. LayoutOnPage walks the items depth-first and uses
 * infoStack to save and restore the parent list, index and style when it enters and leaves a
 * sub-list. LayoutItem measures and draws one item. When the item does not fit, it stores the
 * leftover text in ItemLayoutState so the next page can resume it. The fields index, indent, size,
 * bounds, currentList, markerMaxWidth, finish and resultHeight persist across these calls.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Lists;
using LanvoDex;

internal partial class ListPageLayouter : GridLayoutBase {
	public PdfListBase ActiveList {
		get {
			// Uses an as-cast, so this is null when Element is not a PdfListBase.
			return Element as PdfListBase;
		}
	}

	public ListPageLayouter(PdfListBase list) : base(list) {
		// usePaginateBounds starts true and is cleared once a begin-page handler supplies its own
		// bounds.
		infoStack = new Stack<ListState>();
		usePaginateBounds = true;
	}

	public void LayoutAtCoordinates(PdfCanvas canvas, float x, float y) {
		PointF location = new PointF(x, y);
		// The size is empty and no page is set on the parameters. LayoutPages fills an empty size
		// only from a page, so with a canvas alone the size stays empty.
		RectangleF layoutBounds = new RectangleF(location, SizeF.Empty);
		this.LayoutInBounds(canvas, layoutBounds);
	}

	public void LayoutAtPoint(PdfCanvas canvas, PointF location) {
		RectangleF layoutBounds = new RectangleF(location, SizeF.Empty);
		this.LayoutInBounds(canvas, layoutBounds);
	}

	public void LayoutInBounds(PdfCanvas canvas, RectangleF layoutBounds) {
		PdfLayoutParams layoutParams;
		if (canvas == null) {
			throw new ArgumentNullException(nameof(canvas));
		}

		// graphics is set before Layout because, with no page, LayoutPages keeps drawing on this
		// canvas.
		graphics = canvas;
		layoutParams = new PdfLayoutParams();
		layoutParams.Bounds = layoutBounds;
		layoutParams.Format = new PdfTextLayout();
		// OnePage makes LayoutPages leave its loop after the first pass.
		layoutParams.Format.Layout = PdfLayoutType.OnePage;

		Layout(layoutParams);
	}

	protected override PdfLayoutResult LayoutPages(PdfLayoutParams param) {
		ItemLayoutState state;
		bool onePage;
		bool cancel;
		ListEndPageLayoutEventArgs endArgs;
		currentPage = param.Page;
		bounds = param.Bounds;
		RectangleF paramBounds = param.Bounds;
		// An empty size is filled from the page's client area less the origin. For example, a
		// 595x842 client area at (50,40) gives 545x802.
		if (paramBounds.Size == SizeF.Empty) {
			if (currentPage != null) {
				bounds.Size = currentPage.GetClientSize();
				bounds.Width -= bounds.X;
				bounds.Height -= bounds.Y;
			}
		}

		if (currentPage != null) {
			graphics = currentPage.Canvas;
		}

		state = new ItemLayoutState();
		state.Broken = false;
		state.Y = bounds.Y;
		currentList = ActiveList;
		indent = ActiveList.Indent;
		SetCurrentParameters(ActiveList);
		// SetCurrentParameters copied only the non-null values, so the defaults here cover a list
		// with no brush or font.
		if (ActiveList.Brush == null) {
			currentBrush = PdfBrushes.Black;
		}

		if (ActiveList.Font == null) {
			currentFont = PdfNewDocument.DefaultFont;
		}

		// Measures the widest number before drawing so that every number of this list right-aligns
		// in one column.
		if (currentList is PdfSortedList) {
			markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, infoStack);
		}

		onePage = (param.Format.Layout == PdfLayoutType.OnePage);
		while (!finish) {
			cancel = RaiseBeginPageLayout(bounds, currentPage, currentList);
			// Re-read after the begin-page event, because a handler may have replaced bounds.
			state.Y = bounds.Y;
			endArgs = null;
			if (!cancel) {
				state = LayoutOnPage(state);
				endArgs = RaiseEndPageLayout(bounds, currentPage, currentList);
				cancel = (endArgs != null && endArgs.Cancel);
			}

			if (onePage || cancel) {
				break;
			}

			// Without a page there is nothing to advance to, so the loop goes round again with the
			// same state.
			if (currentPage == null || finish) {
				continue;
			}

			// A NextPage supplied by the end-page handler takes precedence over GetNextPage.
			if (endArgs != null && endArgs.NextPage != null) {
				currentPage = endArgs.NextPage;
			}
			else {
				currentPage = GetNextPage(currentPage);
			}

			graphics = currentPage.Canvas;
			RectangleF nextBounds = param.Bounds;
			if (nextBounds.Size == SizeF.Empty) {
				bounds.Size = currentPage.GetClientSize();
				bounds.Width -= bounds.X;
				bounds.Height -= bounds.Y;
			}

			// Paginate bounds apply only if the format asks for them and no begin-page handler has
			// set bounds.
			if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds) {
				bounds = param.Format.PaginateBounds;
			}
		}

		// Clearing the stack lets a later layout start again at the top level.
		infoStack.Clear();
		// The height is the total from the final LayoutOnPage pass, and Y is where that pass
		// started.
		RectangleF resultBounds = new RectangleF(bounds.X, state.Y, bounds.Width, resultHeight);
		PdfLayoutResult result = new PdfLayoutResult(currentPage, resultBounds);
		return result;
	}

	/// <summary>
	/// Lays out each item's number at full width with findMax set and keeps the widest. An empty
	/// list returns -1. With StartNumber 9 and three items it measures 9, 10 and 11. The call also
	/// leaves marker.CurrentIndex set to the last number.
	/// </summary>
	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListState> info) {
		float maxWidth;
		int i;
		PdfStringLayoutResult result;
		maxWidth = -1f;
		for (i = 0; i < list.Items.Count; i++) {
			result = this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, info, true);
			if (maxWidth < result.ActualSize.Width) {
				maxWidth = result.ActualSize.Width;
			}
		}

		return maxWidth;
	}

	/// <summary>
	/// Only non-null values overwrite the current ones, so anything the list leaves unset is
	/// inherited from the enclosing context.
	/// </summary>
	private void SetCurrentParameters(PdfListBase list) {
		if (list.Font != null) {
			currentFont = list.Font;
		}

		if (list.Brush != null) {
			currentBrush = list.Brush;
		}

		if (list.StringFormat != null) {
			currentFormat = list.StringFormat;
		}

		if (list.Pen != null) {
			currentPen = list.Pen;
		}
	}

	private void SetCurrentParameters(PdfListItem item) {
		if (item.Font != null) {
			currentFont = item.Font;
		}

		if (item.Brush != null) {
			currentBrush = item.Brush;
		}

		if (item.StringFormat != null) {
			currentFormat = item.StringFormat;
		}

		if (item.Pen != null) {
			currentPen = item.Pen;
		}
	}

	/// <summary>
	/// Walks the items depth-first without recursion. index, indent and currentList are fields, so
	/// a walk interrupted by a page break resumes from them on the next call.
	/// </summary>
	private ItemLayoutState LayoutOnPage(ItemLayoutState state) {
		PdfListItem item;
		float height, totalHeight, y, x;
		PdfSortedList sortedList;
		ListState sortedState, plainState, parentState;
		height = 0f;
		totalHeight = 0f;
		y = bounds.Y;
		x = bounds.X;
		size = bounds.Size;
		// The usable width shrinks by the accumulated indent of every enclosing list.
		size.Width -= indent;
		while (true) {
			if (index < currentList.Items.Count) {
				item = currentList.Items[index];
				// A broken item is being continued, so its begin-item event was already raised on
				// the earlier page.
				if (currentPage != null && !state.Broken) {
					this.RaiseBeginItemLayout(item, currentPage);
				}

				this.LayoutItem(ref state, x, currentList, index, indent, infoStack, item, ref height, ref y);
				totalHeight += height;
				// Returns with index still on the broken item so the next page resumes it. finish
				// stays false and resultHeight is not updated.
				if (state.Broken) {
					return state;
				}

				if (currentPage != null) {
					RaiseEndItemLayout(item, currentPage);
				}

				// Resets the flag so the next item draws its own marker.
				state.MarkerWritten = false;
				if (item.SubList != null && item.SubList.Items.Count > 0) {
					if (currentList is PdfSortedList) {
						sortedList = currentList as PdfSortedList;
						// Pointing CurrentIndex at this item makes GetNumber return its number,
						// which is saved for hierarchical child markers such as "2.1".
						sortedList.Marker.CurrentIndex = index;
						sortedState = new ListState(currentList, index, sortedList.Marker.GetNumber());
						sortedState.Brush = currentBrush;
						sortedState.Font = currentFont;
						sortedState.Format = currentFormat;
						sortedState.Pen = currentPen;
						sortedState.MarkerWidth = markerMaxWidth;
						infoStack.Push(sortedState);
					}
					else {
						plainState = new ListState(currentList, index);
						plainState.Brush = currentBrush;
						plainState.Font = currentFont;
						plainState.Format = currentFormat;
						plainState.Pen = currentPen;
						infoStack.Push(plainState);
					}

					currentList = item.SubList;
					if (currentList is PdfSortedList) {
						markerMaxWidth = this.GetMarkerMaxWidth(currentList as PdfSortedList, infoStack);
					}

					// Set to -1 because the increment below brings it to 0, the sub-list's first
					// item.
					index = -1;
					indent += currentList.Indent;
					size.Width -= currentList.Indent;
					// The item's style is applied before the sub-list's, so the sub-list's own
					// values win.
					this.SetCurrentParameters(item);
					this.SetCurrentParameters(currentList);
				}

				index++;
			}
			else if (infoStack.Count != 0) {
				// Returning from a sub-list resumes at the item after its parent. The child's
				// Indent is removed before currentList is restored to the parent.
				parentState = infoStack.Pop();
				index = parentState.Index + 1;
				indent -= currentList.Indent;
				size.Width += currentList.Indent;
				markerMaxWidth = parentState.MarkerWidth;
				currentBrush = parentState.Brush;
				currentPen = parentState.Pen;
				currentFont = parentState.Font;
				currentFormat = parentState.Format;
				currentList = parentState.List;
			}
			else {
				break;
			}
		}

		resultHeight = totalHeight;
		// Reached only after every item at every level is done, which ends the loop in
		// LayoutPages.
		finish = true;
		return state;
	}

	private void LayoutItem(ref ItemLayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListState> info, PdfListItem item, ref float height, ref float y) {
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		bool markerDrawn = false;
		float textIndent = list.TextIndent;
		// height and y still hold the previous item's height and top, so this item starts directly
		// below it.
		float posY = height + y;
		float markerX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = size;
		string text = item.Text;
		string markerText = null;
		// The item's own brush, pen, font and format override the inherited ones for this item
		// only.
		PdfBrush itemBrush = currentBrush;
		if (item.Brush != null) {
			itemBrush = item.Brush;
		}

		PdfPen itemPen = currentPen;
		if (item.Pen != null) {
			itemPen = item.Pen;
		}

		PdfFontBase itemFont = currentFont;
		if (item.Font != null) {
			itemFont = item.Font;
		}

		PdfStringFormat itemFormat = currentFormat;
		if (item.StringFormat != null) {
			itemFormat = item.StringFormat;
		}

		// On a page, a remaining width that is zero or smaller than the font size raises an
		// exception.
		if ((size.Width <= 0f || size.Width < itemFont.Size) && currentPage != null) {
			throw new Exception();
		}

		// size is a field, so the remaining height shrinks cumulatively as items are placed.
		size.Height -= height;
		PdfMarkerBase marker;
		if (list is PdfList) {
			marker = (list as PdfList).Marker;
		}
		else {
			marker = (list as PdfSortedList).Marker;
		}

		// A continued item draws only the text and marker text left over from the earlier page.
		if (state.Broken) {
			text = state.ItemText;
			markerText = state.MarkerText;
		}

		bool canDraw = true;
		// A leftover custom-string marker is laid out again in the remaining space.
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString) {
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), size);
			markerX += markerResult.ActualSize.Width;
			state.MarkerWidth = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else {
			markerResult = this.CreateMarkerResult(index, list, info, item);
			if (markerResult != null) {
				// Sorted lists use the shared maximum width so the text starts in the same column
				// for every number.
				if (list is PdfSortedList) {
					markerX += markerMaxWidth;
					state.MarkerWidth = markerMaxWidth;
				}
				else {
					markerX += markerResult.ActualSize.Width;
					state.MarkerWidth = markerResult.ActualSize.Width;
				}

				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null) {
					// On a page, the marker counts as fitting only if it is shorter than the
					// remaining height.
					canDraw = (markerHeight < size.Height);
				}

				if (markerResult.Empty) {
					canDraw = false;
				}
			}
			else {
				// A null result comes from image and template markers, whose Size
				// CreateUnorderedMarkerResult set to a square the height of the font.
				markerX += (marker as PdfMarker).Size.Width;
				state.MarkerWidth = (marker as PdfMarker).Size.Width;
				markerHeight = (marker as PdfMarker).Size.Height;
				if (currentPage != null) {
					canDraw = (markerHeight < size.Height);
				}
			}
		}

		// When there is no leftover marker text, the text is always drawn, so the height checks
		// above only matter for continuations.
		if (markerText == null || markerText == string.Empty) {
			canDraw = true;
		}

		if (text != null && canDraw) {
			textSize = size;
			// For example, a width of 500 with a 20-wide marker and a text indent of 5 leaves 475.
			// The item's indent is used when it is nonzero, otherwise the list's.
			textSize.Width -= state.MarkerWidth;
			if (item.TextIndent != 0f) {
				textSize.Width -= item.TextIndent;
			}
			else {
				textSize.Width -= textIndent;
			}

			if ((textSize.Width <= 0f || textSize.Width < itemFont.Size) && currentPage != null) {
				throw new Exception();
			}

			float textX = markerX;
			// In right-to-left lists the text is placed to the left of the marker instead of after
			// it.
			if (marker.RightToLeft) {
				textX -= state.MarkerWidth;
				if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center)) {
					textX -= indent;
				}
			}
			else {
				if (item.TextIndent != 0f) {
					textX += item.TextIndent;
				}
				else {
					textX += textIndent;
				}
			}

			// With no page, left alignment is forced on a clone, so the shared format object is
			// not altered.
			if (currentPage == null && itemFormat != null) {
				itemFormat = (PdfStringFormat)itemFormat.Clone();
				itemFormat.Alignment = PdfTextAlignment.Left;
			}

			textResult = layouter.Layout(text, itemFont, itemFormat, textSize);
			RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
			graphics.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, textBounds, itemFormat);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}

		// The item's height is the taller of its text and its marker.
		if (textHeight < markerHeight) {
			height = markerHeight;
		}
		else {
			height = textHeight;
		}

		// The item is complete only if neither the text nor the marker left a remainder and
		// drawing was allowed.
		if ((textResult == null || IsNullOrEmptyText(textResult.Remainder)) && (markerResult == null || IsNullOrEmptyText(markerResult.Remainder)) && canDraw) {
			state.Broken = false;
		}
		else {
			// Zeroing y, height and bounds.Y makes the continuation start at the top of the next
			// page, unless paginate bounds replace bounds there.
			y = 0f;
			height = 0f;
			if (textResult != null) {
				state.ItemText = textResult.Remainder;
				// If none of the text fit, canDraw is cleared so the marker is not drawn on this
				// page either.
				if (textResult.Remainder == item.Text) {
					canDraw = false;
				}
			}
			else if (!canDraw) {
				state.ItemText = item.Text;
			}
			else {
				state.ItemText = null;
			}

			if (markerResult != null) {
				state.MarkerText = markerResult.Remainder;
			}
			else {
				state.MarkerText = null;
			}

			state.Broken = true;
			state.Y = 0f;
			bounds.Y = 0f;
		}

		// Moves the marker next to aligned text. For example, with centered text, markerX 70, box
		// width 400 and text width 100, MarkerX becomes 70 + 200 - 50 = 220.
		if (textResult != null) {
			state.MarkerX = markerX;
			if (itemFormat != null) {
				switch (itemFormat.Alignment) {
				case PdfTextAlignment.Center:
					state.MarkerX = markerX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					state.MarkerX = markerX + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}

			// For right-to-left text, the marker goes after the text, past its width and indent.
			if (marker.RightToLeft) {
				state.MarkerX += textResult.ActualSize.Width;
				if (item.TextIndent != 0f) {
					state.MarkerX += item.TextIndent;
				}
				else {
					state.MarkerX += textIndent;
				}

				if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center)) {
					state.MarkerX -= indent;
				}
			}
		}

		// Custom-string markers are drawn whenever a result exists, including on continuations,
		// and then the general drawing below is skipped.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString) {
			if (markerResult != null) {
				markerDrawn = this.DrawMarker(list, item, markerResult, posY, state.MarkerX);
				state.MarkerWritten = true;
				state.MarkerWidth = markerResult.ActualSize.Width;
			}

			return;
		}

		// MarkerWritten keeps a continued item from drawing its marker a second time.
		if (canDraw && !state.MarkerWritten) {
			markerDrawn = this.DrawMarker(list, item, markerResult, posY, state.MarkerX);
			state.MarkerWritten = markerDrawn;
			if (list is PdfSortedList) {
				state.MarkerWidth = markerResult.ActualSize.Width;
			}
			else {
				state.MarkerWidth = (marker as PdfMarker).Size.Width;
			}
		}
	}

	/// <summary>
	/// Returns true for both null and empty strings.
	/// </summary>
	private static bool IsNullOrEmptyText(string text) {
		if (text != null) {
			return text == string.Empty;
		}

		return true;
	}

	/// <summary>
	/// The event is raised on the top-level list, even for items that belong to sub-lists.
	/// </summary>
	private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page) {
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		this.ActiveList.OnEndItemLayout(args);
	}

	private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page) {
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		this.ActiveList.OnBeginItemLayout(args);
	}

	/// <summary>
	/// Returns null when the event is disabled or there is no page, and LayoutPages treats null as
	/// not cancelled.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF pageBounds, PdfPageBase page, PdfListBase list) {
		ListEndPageLayoutEventArgs args = null;
		if (this.ActiveList.RaiseEndPageLayout) {
			if (page != null) {
				PdfLayoutResult result = new PdfLayoutResult(page, pageBounds);
				args = new ListEndPageLayoutEventArgs(result, list);
				this.ActiveList.OnEndPageLayout(args);
			}
		}

		return args;
	}

	/// <summary>
	/// The handler may cancel the page or change its bounds. Once it has run, usePaginateBounds is
	/// cleared so its bounds survive onto later pages.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF pageBounds, PdfPageBase page, PdfListBase list) {
		bool cancel = false;
		if (this.ActiveList.RaiseBeginPageLayout) {
			if (page != null) {
				ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(pageBounds, page, list);
				this.ActiveList.OnBeginPageLayout(args);
				cancel = args.Cancel;
				bounds = args.Bounds;
				usePaginateBounds = false;
			}
		}

		return cancel;
	}

	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListState> info, PdfListItem item) {
		PdfStringLayoutResult result = null;
		if (list is PdfSortedList) {
			result = this.CreateOrderedMarkerResult(list, item, index, info, false);
		}
		else {
			SizeF markerSize = SizeF.Empty;
			result = this.CreateUnorderedMarkerResult(list, item, ref markerSize);
		}

		return result;
	}

	/// <summary>
	/// Custom strings are laid out in the current size. Image and template markers get a null
	/// result and a square the height of the font. Symbol styles are laid out in ZapfDingbats.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize) {
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = this.GetMarkerFont(marker, item);
		PdfStringFormat format = this.GetMarkerFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfFont symbolFont;
		switch (marker.Style) {
		case PdfUnorderedMarkerStyle.CustomString:
			result = layouter.Layout(marker.Text, font, format, size);
			break;
		case PdfUnorderedMarkerStyle.CustomImage:
			markerSize = new SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		case PdfUnorderedMarkerStyle.CustomTemplate:
			markerSize = new SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		default:
			symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			result = layouter.Layout(marker.GetMarkerText(), symbolFont, null, size);
			marker.Size = result.ActualSize;
			if (marker.Pen != null) {
				// The pen widens the reported size by twice its width on each axis, for example
				// 6x8 with a pen of 1 becomes 8x10. marker.Size keeps the unwidened size.
				result.actualSize = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
			}

			break;
		}

		return result;
	}

	/// <summary>
	/// Builds the number text and lays it out. findMax measures at full width for
	/// GetMarkerMaxWidth, while the drawing path uses markerMaxWidth and the ordered format.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListState> info, bool findMax) {
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfOrderedMarkerStyle.None) {
			text = sortedList.Marker.GetNumber() + sortedList.Marker.Suffix;
		}

		// Stack.ToArray returns the nearest parent first, so each ancestor's number is prepended.
		// With current "3.", parent "2", grandparent "1" and delimiter ".", the text becomes
		// "2.3." and then "1.2.3.".
		if (sortedList.MarkerHierarchy) {
			ListState[] states = info.ToArray();
			for (int i = 0; i < states.Length; i++) {
				ListState parentState = states[i];
				sortedList = parentState.List as PdfSortedList;
				// Stops at a non-sorted ancestor or one with no numbering style. An ancestor
				// without MarkerHierarchy contributes its own number and then stops the chain.
				if (sortedList == null || sortedList.Marker.Style == PdfOrderedMarkerStyle.None) {
					break;
				}

				marker = sortedList.Marker;
				text = parentState.Number + marker.Delimiter + text;
				if (!sortedList.MarkerHierarchy) {
					break;
				}
			}
		}

		PdfStringLayouter layouter = new PdfStringLayouter();
		// Re-read because the loop above reassigned sortedList and marker to ancestors.
		sortedList = list as PdfSortedList;
		marker = sortedList.Marker;
		PdfFontBase font = this.GetMarkerFont(marker, item);
		PdfStringFormat format = this.GetMarkerFormat(marker, item);
		SizeF markerSize = new SizeF(size.Width, size.Height);
		if (!findMax) {
			markerSize.Width = markerMaxWidth;
			format = this.GetOrderedMarkerFormat(marker, format);
		}

		PdfStringLayoutResult result = layouter.Layout(text, font, format, markerSize);
		return result;
	}

	/// <summary>
	/// Works on a clone or a new format so the marker's shared format is never modified. A marker
	/// without its own format is right-aligned, or left-aligned for right-to-left markers.
	/// </summary>
	private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format) {
		if (format != null) {
			format = (PdfStringFormat)format.Clone();
		}
		else {
			format = new PdfStringFormat();
		}

		if (marker.StringFormat == null) {
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft) {
				format.Alignment = PdfTextAlignment.Left;
			}
		}

		// With no page, left alignment is forced regardless of the choice above.
		if (currentPage == null && format != null) {
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}

		return format;
	}

	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x) {
		// Centres the marker vertically when the list font is taller than it. For example, a font
		// size of 12 with a marker height of 8 at y = 100 moves the marker to y = 102.
		if (list.Font != null && result != null && list.Font.Size > result.actualSize.Height) {
			y += list.Font.Size / 2f - result.actualSize.Height / 2f;
			result.actualSize.Height += y;
		}

		// Always returns true once the marker has been drawn.
		if (list is PdfSortedList) {
			this.DrawOrderedMarker(list, result, item, x, y);
		}
		else {
			this.DrawUnorderedMarker(list, result, item, x, y);
		}

		return true;
	}

	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y) {
		PdfList plainList = list as PdfList;
		PdfMarker marker = plainList.Marker;
		PdfFontBase font = this.GetMarkerFont(marker, item);
		PdfPen pen = this.GetMarkerPen(marker, item);
		PdfBrush brush = this.GetMarkerBrush(marker, item);
		PdfStringFormat format = this.GetMarkerFormat(marker, item);
		if (result != null) {
			// The marker is drawn so that its right edge sits at x, just before the text.
			PointF location = new PointF(x - result.ActualSize.Width, y);
			marker.Size = result.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString) {
				RectangleF markerBounds = new RectangleF(location, result.ActualSize);
				graphics.DrawStringLayoutResult(result, font, pen, brush, markerBounds, format);
			}
			else {
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				marker.Draw(graphics, location, brush, pen);
			}
		}
		else {
			// Image and template markers are drawn as a square the height of the font, ending at
			// x.
			marker.Size = new SizeF(font.Size, font.Size);
			PointF symbolLocation = new PointF(x - font.Size, y);
			marker.Draw(graphics, symbolLocation, brush, pen);
		}

		return null;
	}

	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y) {
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase font = this.GetMarkerFont(marker, item);
		PdfStringFormat format = this.GetMarkerFormat(marker, item);
		PdfPen pen = this.GetMarkerPen(marker, item);
		PdfBrush brush = this.GetMarkerBrush(marker, item);
		// The number fills a box markerMaxWidth wide ending at x, and the ordered format aligns it
		// inside that box.
		PointF location = new PointF(x - markerMaxWidth, y);
		RectangleF markerBounds = new RectangleF(location, result.ActualSize);
		markerBounds.Width = markerMaxWidth;
		format = this.GetOrderedMarkerFormat(marker, format);
		graphics.DrawStringLayoutResult(result, font, pen, brush, markerBounds, format);
		return result;
	}

	/// <summary>
	/// Picks the marker's font first, then the item's, then the current one. The choice is written
	/// back to marker.Font, so later calls for the same marker find it there first.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item) {
		PdfFontBase font;
		if (marker.Font != null) {
			font = marker.Font;
			marker.Font = font;
		}
		else {
			if (item.Font != null) {
				font = item.Font;
				marker.Font = font;
			}
			else {
				font = currentFont;
				marker.Font = font;
			}
		}

		return font;
	}

	/// <summary>
	/// Uses the same order as the font lookup: the marker's format, then the item's, then the
	/// current one, without writing it back.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item) {
		PdfStringFormat format;
		if (marker.StringFormat != null) {
			format = marker.StringFormat;
		}
		else {
			if (item.StringFormat != null) {
				format = item.StringFormat;
			}
			else {
				format = currentFormat;
			}
		}

		return format;
	}

	/// <summary>
	/// Picks the marker's pen, then the item's, then the current one.
	/// </summary>
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item) {
		PdfPen pen;
		if (marker.Pen != null) {
			pen = marker.Pen;
		}
		else {
			if (item.Pen != null) {
				pen = item.Pen;
			}
			else {
				pen = currentPen;
			}
		}

		return pen;
	}

	/// <summary>
	/// Picks the marker's brush, then the item's, then the current one.
	/// </summary>
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item) {
		PdfBrush brush;
		if (marker.Brush != null) {
			brush = marker.Brush;
		}
		else {
			if (item.Brush != null) {
				brush = item.Brush;
			}
			else {
				brush = currentBrush;
			}
		}

		return brush;
	}
}
