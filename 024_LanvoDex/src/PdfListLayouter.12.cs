/*
 * Lays out a nested bulleted or numbered list onto one or more PDF pages, drawing each item's
 * marker and wrapped text. DrawAt, DrawAtPoint and DrawInBounds store the canvas and build
 * one-page layout params for jco, while LayoutPage runs a page loop that calls ProcessList once
 * per page until the list finishes or a page is cancelled. ProcessList walks items depth-first,
 * pushing a ListStateSnapshot for each item with a non-empty sublist and popping it when that
 * sublist ends. itemIndex, currentList, currentIndent, availableSize, maxMarkerWidth and the
 * inherited brush, pen, font and format live in fields, so they carry across pages. ProcessItem
 * measures and draws one item; when its text or marker does not fit, the leftovers go into the
 * ListLayoutState so the next page resumes that item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class PdfListLayouter : GridLayouterBase
{
	/// <summary>
	/// Casts jcl() with 'as', so a value that is not a PdfListBase yields null.
	/// </summary>
	public PdfListBase CurrentList
	{
		get { return jcl() as PdfListBase; }
	}

	/// <summary>
	/// The snapshot stack starts empty and isFirstPageLayout starts true; the flag is cleared once
	/// a begin-page handler runs, which stops PaginateBounds from being applied after that.
	/// </summary>
	public PdfListLayouter(PdfListBase list)
		: base(list)
	{
		stateStack = new Stack<ListStateSnapshot>();
		isFirstPageLayout = true;
	}

	/// <summary>
	/// A zero size tells LayoutPage the size is unspecified, so it fills the page's client area
	/// when a page is present.
	/// </summary>
	public void DrawAt(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInBounds(canvas, bounds);
	}

	public void DrawAtPoint(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInBounds(canvas, bounds);
	}

	/// <summary>
	/// Forces OnePage layout, so LayoutPage's loop stops after its first pass.
	/// </summary>
	public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		// Stored before layout because ProcessItem draws through this field, and LayoutPage
		// replaces it only when a page is supplied.
		this.canvas = canvas;
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		param.Format = new PdfTextLayout();
		param.Format.Layout = PdfLayoutType.OnePage;
		jco(param);
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		currentPage = param.Page;
		layoutBounds = param.Bounds;
		RectangleF bounds = param.Bounds;
		// An empty size means fill the page from the origin: client size 500x700 with bounds at
		// (50,100) gives a 450x600 area.
		if (bounds.Size == SizeF.Empty && currentPage != null)
		{
			layoutBounds.Size = currentPage.GetClientSize();
			layoutBounds.Width -= layoutBounds.X;
			layoutBounds.Height -= layoutBounds.Y;
		}
		if (currentPage != null)
		{
			canvas = currentPage.Canvas;
		}

		// A fresh state is not resuming a split item; uvg is the Y reported in the result bounds.
		ListLayoutState state = new ListLayoutState();
		state.uvf = false;
		state.uvg = layoutBounds.Y;
		currentList = CurrentList;
		currentIndent = CurrentList.Indent;
		ApplyListStyle(CurrentList);
		// These defaults apply only when the list has no value, because ApplyListStyle has already
		// copied any list-level values.
		if (CurrentList.Brush == null)
		{
			listBrush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			listFont = PdfNewDocument.DefaultFont;
		}
		// Numbered lists are measured up front so every marker in this level gets the width of the
		// widest number.
		if (currentList is PdfSortedList)
		{
			maxMarkerWidth = RenumberListItems(currentList as PdfSortedList, stateStack);
		}
		bool isOnePage = param.Format.Layout == PdfLayoutType.OnePage;

		// Each pass lays out one page; isListFinished is a field set by ProcessList once the root
		// list and all sublists are done.
		while (!isListFinished)
		{
			// A begin handler may cancel the page or replace layoutBounds, which is why uvg is
			// read again after it.
			bool cancel = RaiseBeginPageLayout(layoutBounds, currentPage, currentList);
			state.uvg = layoutBounds.Y;
			ListEndPageLayoutEventArgs args = null;
			if (!cancel)
			{
				state = ProcessList(state);
				args = RaiseEndPageLayout(layoutBounds, currentPage, currentList);
				cancel = args != null && args.Cancel;
			}
			// OnePage layouts, including every DrawInBounds call, stop after one pass even if
			// items remain.
			if (isOnePage || cancel)
			{
				break;
			}
			if (currentPage == null || isListFinished)
			{
				continue;
			}

			// An end-page handler can choose the next page; otherwise jco supplies it.
			if (args != null && args.NextPage != null)
			{
				currentPage = args.NextPage;
			}
			else
			{
				currentPage = jco(currentPage);
			}
			canvas = currentPage.Canvas;
			RectangleF pageBounds = param.Bounds;
			// Same page-filling rule as the first page, applied to the new page's client size.
			if (pageBounds.Size == SizeF.Empty)
			{
				layoutBounds.Size = currentPage.GetClientSize();
				layoutBounds.Width -= layoutBounds.X;
				layoutBounds.Height -= layoutBounds.Y;
			}
			// PaginateBounds replace the bounds on continuation pages only while no begin-page
			// handler has run.
			if (param.Format != null && param.Format.UsePaginateBounds && isFirstPageLayout)
			{
				layoutBounds = param.Format.PaginateBounds;
			}
		}

		// Drops any snapshots left over when layout stopped inside a sublist.
		stateStack.Clear();
		// usedHeight is set only when the list finishes, and it holds the item heights from the
		// last ProcessList call.
		RectangleF resultBounds = new RectangleF(layoutBounds.X, state.uvg, layoutBounds.Width, usedHeight);
		PdfLayoutResult result = new PdfLayoutResult(currentPage, resultBounds);
		return result;
	}

	/// <summary>
	/// Lays out every marker with measureOnly true, numbering from Marker.StartNumber, and returns
	/// the widest width. With start 1 and three items it measures the markers for 1, 2 and 3. An
	/// empty list returns -1.
	/// </summary>
	private float RenumberListItems(PdfSortedList list, Stack<ListStateSnapshot> sublistInfo)
	{
		float maxWidth = -1f;
		for (int n = 0; n < list.Items.Count; n++)
		{
			PdfStringLayoutResult markerResult = CreateOrderedMarkerResult(list, list.Items[n], n + list.Marker.StartNumber, sublistInfo, true);
			if (maxWidth < markerResult.ActualSize.Width)
			{
				maxWidth = markerResult.ActualSize.Width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// Only non-null values overwrite the fields, so a sublist without its own font keeps whatever
	/// the parent item or list left there.
	/// </summary>
	private void ApplyListStyle(PdfListBase list)
	{
		if (list.Brush != null)
		{
			listBrush = list.Brush;
		}
		if (list.Pen != null)
		{
			listPen = list.Pen;
		}
		if (list.Font != null)
		{
			listFont = list.Font;
		}
		if (list.StringFormat != null)
		{
			listStringFormat = list.StringFormat;
		}
	}

	/// <summary>
	/// Called for the parent item before the sublist's ApplyListStyle, so sublist values win and
	/// item values fill the gaps.
	/// </summary>
	private void ApplyItemStyle(PdfListItem item)
	{
		if (item.Brush != null)
		{
			listBrush = item.Brush;
		}
		if (item.Pen != null)
		{
			listPen = item.Pen;
		}
		if (item.Font != null)
		{
			listFont = item.Font;
		}
		if (item.StringFormat != null)
		{
			listStringFormat = item.StringFormat;
		}
	}

	/// <summary>
	/// Loops until ProcessItem sets uvf because the page is full, or until every level is done. A
	/// later page resumes from the same itemIndex and nesting level held in the fields.
	/// </summary>
	private ListLayoutState ProcessList(ListLayoutState state)
	{
		float itemHeight = 0f;
		float totalHeight = 0f;
		float y = layoutBounds.Y;
		float x = layoutBounds.X;
		availableSize = layoutBounds.Size;
		// The text area excludes the accumulated indent of all open levels.
		availableSize.Width -= currentIndent;

		while (true)
		{
			if (itemIndex < currentList.Items.Count)
			{
				PdfListItem item = currentList.Items[itemIndex];
				// The begin-item event fires only when an item starts fresh, not when a split item
				// resumes on a new page.
				if (currentPage != null && !state.uvf)
				{
					FireBeginLayoutListItem(item, currentPage);
				}
				ProcessItem(ref state, x, currentList, itemIndex, currentIndent, stateStack, item, ref itemHeight, ref y);
				totalHeight += itemHeight;
				// A split item leaves itemIndex unchanged, so the next page continues with the
				// same item.
				if (state.uvf)
				{
					return state;
				}
				if (currentPage != null)
				{
					FireEndLayoutListItem(item, currentPage);
				}
				// uvj stays set across a split so the continuation page draws no second marker; it
				// is cleared here once the item completes.
				state.uvj = false;

				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					// For a numbered parent, the snapshot keeps the parent's number text from
					// assw() and its marker width. They are restored after the sublist, and the
					// number is used as a prefix when MarkerHierarchy is on.
					if (currentList is PdfSortedList)
					{
						PdfSortedList sortedList = currentList as PdfSortedList;
						sortedList.Marker.CurrentIndex = itemIndex;
						ListStateSnapshot snapshot = new ListStateSnapshot(currentList, itemIndex, sortedList.Marker.assw());
						snapshot.uuz(listBrush);
						snapshot.uuz(listFont);
						snapshot.uuz(listStringFormat);
						snapshot.uuz(listPen);
						snapshot.uux = maxMarkerWidth;
						stateStack.Push(snapshot);
					}
					else
					{
						ListStateSnapshot snapshot = new ListStateSnapshot(currentList, itemIndex);
						snapshot.uuz(listBrush);
						snapshot.uuz(listFont);
						snapshot.uuz(listStringFormat);
						snapshot.uuz(listPen);
						stateStack.Push(snapshot);
					}

					currentList = item.SubList;
					if (currentList is PdfSortedList)
					{
						maxMarkerWidth = RenumberListItems(currentList as PdfSortedList, stateStack);
					}
					// Set to -1 because the itemIndex++ below makes the sublist start at 0.
					itemIndex = -1;
					// Indent accumulates per level: a parent indent of 10 and a sublist indent of
					// 15 give 25, and the available width shrinks by 15 more.
					currentIndent += currentList.Indent;
					availableSize.Width -= currentList.Indent;
					ApplyItemStyle(item);
					ApplyListStyle(currentList);
				}
				itemIndex++;
			}
			else if (stateStack.Count != 0)
			{
				// Resumes after the item that owned the sublist. The sublist's indent is undone
				// before currentList is restored, while currentList still refers to the sublist.
				ListStateSnapshot snapshot = stateStack.Pop();
				itemIndex = snapshot.uuy() + 1;
				currentIndent -= currentList.Indent;
				availableSize.Width += currentList.Indent;
				maxMarkerWidth = snapshot.uux;
				listBrush = snapshot.uvc();
				listPen = snapshot.uuz();
				listFont = snapshot.uvd();
				listStringFormat = snapshot.uve();
				currentList = snapshot.uva();
			}
			else
			{
				// usedHeight covers only the items laid out in this call, that is, on the last
				// page.
				usedHeight = totalHeight;
				isListFinished = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Draws one item's text at the current y and its marker to the left of the text start, and
	/// returns through itemHeight the taller of text and marker. If anything is left over, it sets
	/// uvf, stores the leftovers in uvh and uvi, and resets y and layoutBounds.Y to 0 for the next
	/// page.
	/// </summary>
	private void ProcessItem(ref ListLayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListStateSnapshot> levelWidths, PdfListItem item, ref float itemHeight, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// itemY lies below the previous item; y changes only when text is drawn.
		float itemY = itemHeight + y;
		float position = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = availableSize;
		string text = item.Text;
		string markerText = null;

		// Item-level brush, pen, font and format override the list-level ones for this item only,
		// and the fields are left unchanged.
		PdfBrush brush = listBrush;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		PdfPen pen = listPen;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		PdfFontBase font = listFont;
		if (item.Font != null)
		{
			font = item.Font;
		}
		PdfStringFormat stringFormat = listStringFormat;
		if (item.StringFormat != null)
		{
			stringFormat = item.StringFormat;
		}

		// Throws when indentation leaves no width, or less than one font size, but only when
		// drawing onto a page.
		if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null)
		{
			throw new Exception(PdfNamedAction.b("", 1));
		}
		// Remaining height shrinks by the previous item's height, so availableSize tracks how much
		// of the page is left.
		availableSize.Height -= itemHeight;

		PdfMarkerBase marker;
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		PdfMarker unorderedMarker = marker as PdfMarker;

		// When resuming a split item, the leftover text and marker from the previous page replace
		// the item's own text.
		if (state.uvf)
		{
			text = state.uvh;
			markerText = state.uvi;
		}

		bool canDrawText = true;
		// A custom-string marker that was split is laid out again from its remainder, and its
		// width shifts the text start.
		if (markerText != null && unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerStringFormat(marker, item), availableSize);
			position += markerResult.ActualSize.Width;
			state.uvk = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
		}
		else
		{
			markerResult = CreateMarkerResult(index, list, levelWidths, item);
			if (markerResult != null)
			{
				// Numbered lists shift the text by the shared widest-number width so all texts in
				// the level line up; bullets use their own width.
				if (list is PdfSortedList)
				{
					position += maxMarkerWidth;
					state.uvk = maxMarkerWidth;
				}
				else
				{
					position += markerResult.ActualSize.Width;
					state.uvk = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				// On a page, text is drawn only if the marker fits in the remaining height, and an
				// empty marker result also blocks it.
				if (currentPage != null)
				{
					canDrawText = markerHeight < availableSize.Height;
				}
				if (markerResult.Empty)
				{
					canDrawText = false;
				}
			}
			else
			{
				position += unorderedMarker.Size.Width;
				state.uvk = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (currentPage != null)
				{
					canDrawText = markerHeight < availableSize.Height;
				}
			}
		}

		// markerText is non-null only when resuming, so for a fresh item this always re-enables
		// text, whatever the marker checks decided.
		if (IsNullOrEmpty(markerText))
		{
			canDrawText = true;
		}

		if (text != null && canDrawText)
		{
			// Text width is what remains after the marker width and the text indent, and an item's
			// non-zero TextIndent replaces the list's. For example, 400 available, a 20 marker and
			// indent 5 give 375.
			textSize = availableSize;
			textSize.Width -= state.uvk;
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
				throw new Exception(PdfNamedAction.b("", 1));
			}

			float textX = position;
			// Right-to-left moves the text start back over the marker width and, for right or
			// centered text, also over the level indent.
			if (marker.RightToLeft)
			{
				textX -= state.uvk;
				if (stringFormat != null && (stringFormat.Alignment == PdfTextAlignment.Right || stringFormat.Alignment == PdfTextAlignment.Center))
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

			// Without a page, the format is cloned before forcing left alignment, so the caller's
			// format object is not changed.
			if (currentPage == null && stringFormat != null)
			{
				stringFormat = (PdfStringFormat)stringFormat.Clone();
				stringFormat.Alignment = PdfTextAlignment.Left;
			}

			textResult = layouter.Layout(text, font, stringFormat, textSize);
			RectangleF textBounds = new RectangleF(textX, itemY, textSize.Width, textSize.Height);
			canvas.bsw(textResult, font, pen, brush, textBounds, stringFormat);
			y = itemY;
			textHeight = textResult.ActualSize.Height;
		}

		// Text 24 high with a marker 12 high gives 24.
		itemHeight = textHeight < markerHeight ? markerHeight : textHeight;

		bool textFinished = textResult == null || IsNullOrEmpty(textResult.Remainder);
		bool markerFinished = markerResult == null || IsNullOrEmpty(markerResult.Remainder);
		// Anything left over, or text that was blocked, makes this item continue on the next page.
		if (textFinished && markerFinished && canDrawText)
		{
			state.uvf = false;
		}
		else
		{
			y = 0f;
			itemHeight = 0f;
			if (textResult != null)
			{
				state.uvh = textResult.Remainder;
				// If none of the text fit, text drawing counts as not done, which keeps a
				// non-custom-string marker from being drawn on this page.
				if (textResult.Remainder == item.Text)
				{
					canDrawText = false;
				}
			}
			else if (canDrawText)
			{
				state.uvh = null;
			}
			else
			{
				// Text that was blocked by the marker height check is carried whole to the next
				// page.
				state.uvh = item.Text;
			}
			state.uvi = markerResult != null ? markerResult.Remainder : null;
			state.uvf = true;
			// The next page lays out from its top.
			state.uvg = 0f;
			layoutBounds.Y = 0f;
		}

		// uvl is the x the marker ends at: the text start adjusted for alignment. Centered text
		// 100 wide in a 300-wide box at 50 gives 50 + 150 - 50 = 150.
		if (textResult != null)
		{
			state.uvl = position;
			if (stringFormat != null)
			{
				switch (stringFormat.Alignment)
				{
					case PdfTextAlignment.Center:
						state.uvl = position + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
						break;
					case PdfTextAlignment.Right:
						state.uvl = position + textSize.Width - textResult.ActualSize.Width;
						break;
				}
			}
			// For right-to-left, the anchor moves past the text's right end plus its indent, so
			// the marker lands on the right side of the text.
			if (marker.RightToLeft)
			{
				state.uvl += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.uvl += item.TextIndent;
				}
				else
				{
					state.uvl += textIndent;
				}
				if (stringFormat != null && (stringFormat.Alignment == PdfTextAlignment.Right || stringFormat.Alignment == PdfTextAlignment.Center))
				{
					state.uvl -= indent;
				}
			}
		}

		// Custom-string markers are drawn whenever a marker result exists, even when no text was
		// drawn, and the method ends here.
		if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, itemY, state.uvl);
				state.uvj = true;
				state.uvk = markerResult.ActualSize.Width;
			}
			return;
		}

		// Other markers are drawn once per item, because uvj stays true until ProcessList clears
		// it after the item completes.
		if (canDrawText && !state.uvj)
		{
			state.uvj = DrawMarker(list, item, markerResult, itemY, state.uvl);
			if (list is PdfSortedList)
			{
				state.uvk = markerResult.ActualSize.Width;
			}
			else
			{
				state.uvk = unorderedMarker.Size.Width;
			}
		}
	}

	private static bool IsNullOrEmpty(string s)
	{
		if (s == null)
		{
			return true;
		}
		return s == string.Empty;
	}

	/// <summary>
	/// Both item events go to CurrentList, the list this layouter was built for, even while a
	/// sublist is being laid out.
	/// </summary>
	private void FireEndLayoutListItem(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(item, page);
		CurrentList.astl(e);
	}

	private void FireBeginLayoutListItem(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(item, page);
		CurrentList.astl(e);
	}

	/// <summary>
	/// Raised only when the list asks for it and a page exists; otherwise it returns null, which
	/// LayoutPage treats as not cancelled and no next page.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs result = null;
		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult layoutResult = new PdfLayoutResult(page, bounds);
			result = new ListEndPageLayoutEventArgs(layoutResult, list);
			CurrentList.bgz(result);
		}
		return result;
	}

	/// <summary>
	/// The handler's Bounds replace layoutBounds, so it can move or shrink the page area; running
	/// it also turns off PaginateBounds for later pages.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool result = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.bgz(listBeginPageLayoutEventArgs);
			result = listBeginPageLayoutEventArgs.Cancel;
			layoutBounds = listBeginPageLayoutEventArgs.Bounds;
			isFirstPageLayout = false;
		}
		return result;
	}

	/// <summary>
	/// The local markerSize is discarded; the size that ProcessItem uses is the one
	/// CreateUnorderedMarkerResult writes to marker.Size.
	/// </summary>
	private PdfStringLayoutResult CreateMarkerResult(int itemNumber, PdfListBase list, Stack<ListStateSnapshot> levelWidths, PdfListItem item)
	{
		PdfStringLayoutResult result;
		if (list is PdfSortedList)
		{
			result = CreateOrderedMarkerResult(list, item, itemNumber, levelWidths, false);
		}
		else
		{
			SizeF markerSize = SizeF.Empty;
			result = CreateUnorderedMarkerResult(list, item, ref markerSize);
		}
		return result;
	}

	/// <summary>
	/// Returns null for image and template markers, which ProcessItem then places using
	/// marker.Size, set here to a square of the font size.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat markerStringFormat = GetMarkerStringFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();

		switch (marker.Style)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				result = layouter.Layout(marker.Text, markerFont, markerStringFormat, availableSize);
				break;
			case PdfUnorderedMarkerStyle.CustomImage:
			case PdfUnorderedMarkerStyle.CustomTemplate:
				markerSize = new SizeF(markerFont.Size, markerFont.Size);
				marker.Size = markerSize;
				break;
			default:
				// Built-in bullet styles are glyphs laid out in ZapfDingbats at the marker font
				// size. With a pen, cbk grows by the pen width on each side, so a 10x10 glyph with
				// a pen 1 wide gives 12x12.
				PdfFont glyphFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
				result = layouter.Layout(marker.asvn(), glyphFont, null, availableSize);
				marker.Size = result.ActualSize;
				if (marker.Pen != null)
				{
					float width = result.ActualSize.Width + 2f * marker.Pen.Width;
					result.cbk = new SizeF(width, result.ActualSize.Height + 2f * marker.Pen.Width);
				}
				break;
		}
		return result;
	}

	/// <summary>
	/// Builds the number from assw() plus Suffix. With MarkerHierarchy on, it prepends parent
	/// numbers from the snapshot stack, innermost first, each followed by that parent's Delimiter.
	/// It stops at a parent that is not numbered or that has MarkerHierarchy off, after adding that
	/// parent's number. Setting CurrentIndex first makes assw() reflect this item.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int itemNumber, Stack<ListStateSnapshot> levelWidths, bool measureOnly)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = itemNumber;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = sortedList.Marker.assw() + sortedList.Marker.Suffix;
		}

		if (sortedList.MarkerHierarchy)
		{
			ListStateSnapshot[] levels = levelWidths.ToArray();
			for (int i = 0; i < levels.Length; i++)
			{
				ListStateSnapshot level = levels[i];
				sortedList = level.uva() as PdfSortedList;
				if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = sortedList.Marker;
				text = level.uvb() + marker.Delimiter + text;
				if (!sortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}

		PdfStringLayouter layouter = new PdfStringLayouter();
		sortedList = list as PdfSortedList;
		marker = sortedList.Marker;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat markerStringFormat = GetMarkerStringFormat(marker, item);
		SizeF clientSize = new SizeF(availableSize.Width, availableSize.Height);
		// When drawing, the width is limited to the widest marker and the ordered-marker alignment
		// is applied; measurement uses the full available width.
		if (!measureOnly)
		{
			clientSize.Width = maxMarkerWidth;
			markerStringFormat = GetOrderedMarkerFormat(marker, markerStringFormat);
		}
		return layouter.Layout(text, markerFont, markerStringFormat, clientSize);
	}

	/// <summary>
	/// Always returns a new format object, so the item or list format is not changed. It is right
	/// aligned by default, left aligned for right-to-left, and left aligned whenever there is no
	/// page.
	/// </summary>
	private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker marker, PdfStringFormat stringFormat)
	{
		if (stringFormat != null)
		{
			stringFormat = (PdfStringFormat)stringFormat.Clone();
		}
		else
		{
			stringFormat = new PdfStringFormat();
		}
		if (marker.StringFormat == null)
		{
			stringFormat.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				stringFormat.Alignment = PdfTextAlignment.Left;
			}
		}
		if (currentPage == null)
		{
			stringFormat = (PdfStringFormat)stringFormat.Clone();
			stringFormat.Alignment = PdfTextAlignment.Left;
		}
		return stringFormat;
	}

	/// <summary>
	/// Centers a marker shorter than the list font size: with font 12 and a marker 8 high it moves
	/// down 2. Always returns true, and ProcessItem stores that in uvj.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cbk.Height)
		{
			y += list.Font.Size / 2f - markerResult.cbk.Height / 2f;
			markerResult.cbk.Height += y;
		}
		if (list is PdfSortedList)
		{
			DrawOrderedMarker(list, markerResult, item, x, y);
		}
		else
		{
			DrawUnorderedMarker(list, markerResult, item, x, y);
		}
		return true;
	}

	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker marker = pdfList.Marker;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush markerBrush = GetMarkerBrush(marker, item);
		PdfStringFormat markerStringFormat = GetMarkerStringFormat(marker, item);

		// Without a layout result, as for image and template markers, the marker is a font-size
		// square that ends at x.
		if (markerResult == null)
		{
			marker.Size = new SizeF(markerFont.Size, markerFont.Size);
			PointF markerLocation = new PointF(x - markerFont.Size, y);
			marker.asvn(canvas, markerLocation, markerBrush, markerPen);
			return null;
		}

		PointF location = new PointF(x - markerResult.ActualSize.Width, y);
		marker.Size = markerResult.ActualSize;
		if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
			marker.asvn(canvas, location, markerBrush, markerPen);
		}
		else
		{
			RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
			canvas.bsw(markerResult, markerFont, markerPen, markerBrush, layoutRectangle, markerStringFormat);
		}
		return null;
	}

	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker marker = pdfSortedList.Marker;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat stringFormat = GetMarkerStringFormat(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush markerBrush = GetMarkerBrush(marker, item);
		// The marker box spans the shared maximum width and ends at x, so right-aligned numbers
		// sit flush against the text.
		PointF location = new PointF(x - maxMarkerWidth, y);
		RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
		layoutRectangle.Width = maxMarkerWidth;
		stringFormat = GetOrderedMarkerFormat(marker, stringFormat);
		canvas.bsw(markerResult, markerFont, markerPen, markerBrush, layoutRectangle, stringFormat);
		return markerResult;
	}

	/// <summary>
	/// Falls back from the marker to the item to the current list font, and writes the choice back
	/// into marker.Font, so later lookups on this marker return it first.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase font = marker.Font;
		if (font == null)
		{
			font = item.Font;
			if (font == null)
			{
				font = listFont;
			}
		}
		marker.Font = font;
		return font;
	}

	/// <summary>
	/// Same marker, item, list order as the font lookup, but nothing is written back.
	/// </summary>
	private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat stringFormat = marker.StringFormat;
		if (stringFormat == null)
		{
			stringFormat = item.StringFormat;
			if (stringFormat == null)
			{
				stringFormat = listStringFormat;
			}
		}
		return stringFormat;
	}

	/// <summary>
	/// Marker pen first, then the item's pen, then the current list pen.
	/// </summary>
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen pen = marker.Pen;
		if (pen == null)
		{
			pen = item.Pen;
			if (pen == null)
			{
				pen = listPen;
			}
		}
		return pen;
	}

	/// <summary>
	/// Marker brush first, then the item's brush, then the current list brush.
	/// </summary>
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush brush = marker.Brush;
		if (brush == null)
		{
			brush = item.Brush;
			if (brush == null)
			{
				brush = listBrush;
			}
		}
		return brush;
	}
}
