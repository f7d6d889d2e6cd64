/*
 * Lays out a list and its nested sub-lists item by item, drawing each item's text and marker on a
 * canvas and moving to further pages when an item does not fit. Layout runs a per-page loop around
 * LayoutOnPage, which walks the items depth first and uses the levels stack to save and restore
 * the parent list, item index, indent and inherited brush, pen, font and format. DrawItem measures
 * and draws one item and stores any leftover text and marker text in the LayoutState, so the next
 * page resumes that item. Because index, curList, indent and finished are fields, the walk keeps
 * its position across the LayoutOnPage calls for successive pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal class ListLayouter : LayouterBase
{
	private PdfCanvas canvas;

	/// <summary>
	/// Set true only when every item and every nested level has been drawn; it ends the page loop
	/// in Layout.
	/// </summary>
	private bool finished;

	/// <summary>
	/// List whose items are being walked; it switches to a sub-list when descending and is restored
	/// from levels when that sub-list ends.
	/// </summary>
	private PdfListBase curList;

	/// <summary>
	/// One entry per ancestor list above curList, each holding the state needed to resume that
	/// ancestor.
	/// </summary>
	private Stack<ListLevel> levels;

	/// <summary>
	/// Position of the next item in curList; it is kept when an item breaks across pages, so that
	/// item is resumed.
	/// </summary>
	private int index;

	/// <summary>
	/// Sum of the Indent values of curList and all its ancestors, used as the item's horizontal
	/// offset from bounds.X.
	/// </summary>
	private float indent;

	/// <summary>
	/// Sum of item heights from the LayoutOnPage pass that finished the list.
	/// </summary>
	private float resultHeight;

	private RectangleF bounds;

	private PdfPageBase currentPage;

	/// <summary>
	/// Area left for items: bounds size minus indent, with each drawn item's height taken off the
	/// height.
	/// </summary>
	private SizeF size;

	/// <summary>
	/// Cleared once a begin-page handler has run, so bounds set by that handler are not replaced by
	/// PaginateBounds.
	/// </summary>
	private bool usePaginateBounds;

	private PdfBrush currentBrush;

	private PdfPen currentPen;

	private PdfFontBase currentFont;

	private PdfStringFormat currentFormat;

	/// <summary>
	/// Widest ordered marker of the current sorted list, so every number in that list gets the same
	/// column width.
	/// </summary>
	private float markerMaxWidth;

	public PdfListBase CurrentList
	{
		get
		{
			// Casting with as gives null when the laid-out element is not a PdfListBase.
			return jpa() as PdfListBase;
		}
	}

	public ListLayouter(PdfListBase element)
		: base(element)
	{
		levels = new Stack<ListLevel>();
		usePaginateBounds = true;
	}

	public void LayoutAt(PdfCanvas graphics, float x, float y)
	{
		PointF location = new PointF(x, y);
		// An empty size lets Layout take the size from the page client area when a page is
		// present.
		RectangleF layoutBounds = new RectangleF(location, SizeF.Empty);
		LayoutInBounds(graphics, layoutBounds);
	}

	public void LayoutAtPoint(PdfCanvas graphics, PointF location)
	{
		RectangleF layoutBounds = new RectangleF(location, SizeF.Empty);
		LayoutInBounds(graphics, layoutBounds);
	}

	/// <summary>
	/// Lays out on the given canvas with OnePage layout, so Layout makes a single pass and never
	/// requests another page.
	/// </summary>
	public void LayoutInBounds(PdfCanvas graphics, RectangleF layoutBounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException("");
		}
		canvas = graphics;
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = layoutBounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		jpd(pdfLayoutParams);
	}

	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		LayoutState pageResult = null;
		bool isOnePage = false;
		bool cancel = false;
		ListEndPageLayoutEventArgs endArgs = null;
		currentPage = param.Page;
		bounds = param.Bounds;
		// With no size given, the area runs from the origin to the page edge; a 500x700 client
		// area with origin (50,20) gives 450x680.
		if (param.Bounds.Size == SizeF.Empty && currentPage != null)
		{
			bounds.Size = currentPage.GetClientSize();
			bounds.Width -= bounds.X;
			bounds.Height -= bounds.Y;
		}
		if (currentPage != null)
		{
			canvas = currentPage.Canvas;
		}
		// wrx false marks that no item is carried over from an earlier page.
		pageResult = new LayoutState();
		pageResult.wrx = false;
		pageResult.wry = bounds.Y;
		curList = CurrentList;
		indent = CurrentList.Indent;
		SetCurrentParameters(CurrentList);
		// These defaults apply only when the list itself sets no brush or font, after
		// SetCurrentParameters has copied the list's values.
		if (CurrentList.Brush == null)
		{
			currentBrush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			currentFont = PdfNewDocument.DefaultFont;
		}
		// The marker column width must be known before the first ordered item is drawn.
		if (curList is PdfSortedList)
		{
			markerMaxWidth = GetMarkerMaxWidth(curList as PdfSortedList, levels);
		}
		isOnePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!finished)
		{
			// A begin-page handler may cancel the page or replace bounds.
			cancel = BeforePageLayout(bounds, currentPage, curList);
			pageResult.wry = bounds.Y;
			endArgs = null;
			if (!cancel)
			{
				pageResult = LayoutOnPage(pageResult);
				endArgs = AfterPageLayouted(bounds, currentPage, curList);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// OnePage layout or a cancelled page stops after one pass, even when items remain.
			if (isOnePage || cancel)
			{
				break;
			}
			// When finished, continue lets the loop condition end the loop; without a page, the
			// next pass draws again on the same canvas.
			if (currentPage == null || finished)
			{
				continue;
			}
			// An end-page handler may supply the next page; otherwise the page returned by
			// jpd(currentPage) is used.
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = jpd(currentPage);
			}
			canvas = currentPage.Canvas;
			if (param.Bounds.Size == SizeF.Empty)
			{
				bounds.Size = currentPage.GetClientSize();
				bounds.Width -= bounds.X;
				bounds.Height -= bounds.Y;
			}
			// PaginateBounds replaces the bounds for following pages only if no begin-page handler
			// has run.
			if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds)
			{
				bounds = param.Format.PaginateBounds;
			}
		}
		// levels is emptied so a later call starts with no saved ancestors.
		levels.Clear();
		// The height comes from resultHeight, which only the finishing pass sets.
		RectangleF resultBounds = new RectangleF(bounds.X, pageResult.wry, bounds.Width, resultHeight);
		return new PdfLayoutResult(currentPage, resultBounds);
	}

	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListLevel> info)
	{
		// An empty list returns -1.
		float maxWidth = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			// Numbers run from StartNumber, so with StartNumber 1 and three items the values
			// measured are 1, 2 and 3; findMaxWidth true measures with the full width and the
			// unmodified format.
			PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, info, true);
			if (maxWidth < result.ActualSize.Width)
			{
				maxWidth = result.ActualSize.Width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// Only non-null values replace the inherited ones, so a list that sets nothing keeps its
	/// parent's brush, pen, font and format.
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
	/// Returns early with wrx set when an item does not fit. index still points at that item, so
	/// the next page resumes its remainder.
	/// </summary>
	private LayoutState LayoutOnPage(LayoutState pageResult)
	{
		float height = 0f;
		float totalHeight = 0f;
		float y = bounds.Y;
		float x = bounds.X;
		size = bounds.Size;
		size.Width -= indent;
		while (true)
		{
			if (index < curList.Items.Count)
			{
				PdfListItem item = curList.Items[index];
				// The begin-item event is skipped while resuming a carried-over item, so it is
				// raised only on the item's first attempt.
				if (currentPage != null && !pageResult.wrx)
				{
					BeforeItemLayout(item, currentPage);
				}
				DrawItem(ref pageResult, x, curList, index, indent, levels, item, ref height, ref y);
				totalHeight += height;
				// index is not advanced, so the same item is resumed on the next page.
				if (pageResult.wrx)
				{
					return pageResult;
				}
				if (currentPage != null)
				{
					AfterItemLayouted(item, currentPage);
				}
				// wsb is cleared so the next item draws its own marker; DrawItem skips the marker
				// while wsb is true.
				pageResult.wsb = false;
				// Descending into a sub-list pushes the parent's state so it can be restored when
				// the sub-list ends.
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					if (curList is PdfSortedList)
					{
						PdfSortedList sortedList = curList as PdfSortedList;
						// CurrentIndex is set before awxp() is called, and the value awxp()
						// returns is stored in the level.
						sortedList.Marker.CurrentIndex = index;
						ListLevel sortedLevel = new ListLevel(curList, index, sortedList.Marker.awxp());
						sortedLevel.wrr(currentBrush);
						sortedLevel.wrr(currentFont);
						sortedLevel.wrr(currentFormat);
						sortedLevel.wrr(currentPen);
						// The parent's marker column width is saved here and restored when the
						// level is popped.
						sortedLevel.wrp = markerMaxWidth;
						levels.Push(sortedLevel);
					}
					else
					{
						ListLevel level = new ListLevel(curList, index);
						level.wrr(currentBrush);
						level.wrr(currentFont);
						level.wrr(currentFormat);
						level.wrr(currentPen);
						levels.Push(level);
					}
					curList = item.SubList;
					if (curList is PdfSortedList)
					{
						markerMaxWidth = GetMarkerMaxWidth(curList as PdfSortedList, levels);
					}
					// -1 so the index++ below starts the sub-list at item 0.
					index = -1;
					indent += curList.Indent;
					size.Width -= curList.Indent;
					// The list's values are applied after the item's, so the sub-list's own
					// settings win.
					SetCurrentParameters(item);
					SetCurrentParameters(curList);
				}
				index++;
			}
			else if (levels.Count != 0)
			{
				// Resumes the parent after the item that owned the sub-list: a sub-list under item
				// 2 continues at item 3.
				ListLevel previous = levels.Pop();
				index = previous.wrq() + 1;
				// curList is still the finished sub-list here, so its Indent is the one removed.
				indent -= curList.Indent;
				size.Width += curList.Indent;
				markerMaxWidth = previous.wrp;
				currentBrush = previous.wru();
				currentPen = previous.wrr();
				currentFont = previous.wrv();
				currentFormat = previous.wrw();
				curList = previous.wrs();
			}
			else
			{
				resultHeight = totalHeight;
				finished = true;
				return pageResult;
			}
		}
	}

	/// <summary>
	/// posY is the incoming height plus y, so each item starts below the previous one. On return,
	/// height holds this item's height, or 0 when the item breaks to a new page.
	/// </summary>
	private void DrawItem(ref LayoutState pageResult, float x, PdfListBase list, int itemIndex, float itemIndent, Stack<ListLevel> info, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult result = null;
		float textIndent = list.TextIndent;
		float posY = height + y;
		float posX = itemIndent + x;
		float itemHeight = 0f;
		float markerHeight = 0f;
		SizeF itemSize = size;
		string text = item.Text;
		string markerText = null;
		PdfBrush itemBrush = currentBrush;
		if (item.Brush != null)
		{
			itemBrush = item.Brush;
		}
		PdfPen itemPen = currentPen;
		if (item.Pen != null)
		{
			itemPen = item.Pen;
		}
		PdfFontBase itemFont = currentFont;
		if (item.Font != null)
		{
			itemFont = item.Font;
		}
		PdfStringFormat itemFormat = currentFormat;
		if (item.StringFormat != null)
		{
			itemFormat = item.StringFormat;
		}
		// Only checked when drawing to a page: a width of zero or less, or one narrower than the
		// font size, throws.
		if ((size.Width <= 0f || size.Width < itemFont.Size) && currentPage != null)
		{
			throw new Exception("");
		}
		// The previous item's height is taken off the remaining height before this item is
		// measured.
		size.Height -= height;
		PdfMarkerBase marker;
		// Any list that is not a PdfList is treated as a PdfSortedList.
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// A carried-over item resumes with the leftover text and marker text from the earlier
		// page.
		if (pageResult.wrx)
		{
			text = pageResult.wrz;
			markerText = pageResult.wsa;
		}
		bool canDraw = true;
		PdfMarker unorderedMarker = marker as PdfMarker;
		// A custom-string marker with leftover text lays out only that leftover.
		if (markerText != null && unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), size);
			posX += markerResult.ActualSize.Width;
			pageResult.wsc = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// For image and template markers this result is null, and the marker size set while
			// creating the result is used below.
			markerResult = CreateMarkerResult(itemIndex, list, info, item);
			if (markerResult != null)
			{
				// Sorted lists reserve markerMaxWidth so item texts line up regardless of each
				// number's width.
				if (list is PdfSortedList)
				{
					posX += markerMaxWidth;
					pageResult.wsc = markerMaxWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					pageResult.wsc = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					// On a page the marker is drawn only if its height fits in the remaining
					// height.
					canDraw = markerHeight < size.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
			else
			{
				posX += unorderedMarker.Size.Width;
				pageResult.wsc = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < size.Height;
				}
			}
		}
		// With no carried-over marker text, canDraw is forced true and overrides the checks above.
		if (IsNullOrEmpty(markerText))
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			itemSize = size;
			// Text width is reduced by the marker width and the text indent; an item TextIndent of
			// 0 falls back to the list's TextIndent.
			itemSize.Width -= pageResult.wsc;
			if (item.TextIndent == 0f)
			{
				itemSize.Width -= textIndent;
			}
			else
			{
				itemSize.Width -= item.TextIndent;
			}
			if ((itemSize.Width <= 0f || itemSize.Width < itemFont.Size) && currentPage != null)
			{
				throw new Exception("");
			}
			float textX = posX;
			// For right-to-left markers the text moves left by the marker width, and also by the
			// indent when alignment is right or center.
			if (marker.RightToLeft)
			{
				textX -= pageResult.wsc;
				if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
				{
					textX -= itemIndent;
				}
			}
			else if (item.TextIndent == 0f)
			{
				textX += textIndent;
			}
			else
			{
				textX += item.TextIndent;
			}
			// Without a page the format is cloned before alignment is forced to Left, so the
			// shared format is not changed.
			if (currentPage == null && itemFormat != null)
			{
				itemFormat = (PdfStringFormat)itemFormat.Clone();
				itemFormat.Alignment = PdfTextAlignment.Left;
			}
			result = layouter.Layout(text, itemFont, itemFormat, itemSize);
			RectangleF textBounds = new RectangleF(textX, posY, itemSize.Width, itemSize.Height);
			canvas.ceb(result, itemFont, itemPen, itemBrush, textBounds, itemFormat);
			y = posY;
			itemHeight = result.ActualSize.Height;
		}
		// The row height is the larger of text and marker heights: text 14 and marker 10 give 14.
		height = (itemHeight < markerHeight) ? markerHeight : itemHeight;
		// The item is complete only when neither text nor marker has a remainder and the item
		// could be drawn.
		if ((result == null || IsNullOrEmpty(result.Remainder)) && (markerResult == null || IsNullOrEmpty(markerResult.Remainder)) && canDraw)
		{
			pageResult.wrx = false;
		}
		else
		{
			// Otherwise the item carries over: height and y are zeroed and bounds.Y is set to 0,
			// so the next page starts at its top.
			y = 0f;
			height = 0f;
			if (result != null)
			{
				pageResult.wrz = result.Remainder;
				// A remainder equal to the whole text means nothing was placed, so the marker is
				// not drawn on this page.
				if (result.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				pageResult.wrz = null;
			}
			else
			{
				// Nothing was drawn, so the whole text carries over.
				pageResult.wrz = item.Text;
			}
			if (markerResult != null)
			{
				pageResult.wsa = markerResult.Remainder;
			}
			else
			{
				pageResult.wsa = null;
			}
			pageResult.wrx = true;
			pageResult.wry = 0f;
			bounds.Y = 0f;
		}
		// wsd becomes the marker's x position. For center alignment with posX 100, width 300 and
		// text width 120 it is 100 + 150 - 60 = 190.
		if (result != null)
		{
			pageResult.wsd = posX;
			if (itemFormat != null)
			{
				switch (itemFormat.Alignment)
				{
				case PdfTextAlignment.Center:
					pageResult.wsd = posX + itemSize.Width / 2f - result.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					pageResult.wsd = posX + itemSize.Width - result.ActualSize.Width;
					break;
				}
			}
			// Right-to-left moves the marker past the text's right edge and text indent.
			if (marker.RightToLeft)
			{
				pageResult.wsd += result.ActualSize.Width;
				if (item.TextIndent == 0f)
				{
					pageResult.wsd += textIndent;
				}
				else
				{
					pageResult.wsd += item.TextIndent;
				}
				if (itemFormat != null && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
				{
					pageResult.wsd -= itemIndent;
				}
			}
		}
		// A custom-string marker is drawn whenever a result exists, even when canDraw or wsb would
		// stop other markers.
		if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, posY, pageResult.wsd);
				pageResult.wsb = true;
				pageResult.wsc = markerResult.ActualSize.Width;
			}
			return;
		}
		// The marker is skipped when the item could not be drawn or when it was already drawn on
		// an earlier page.
		if (!canDraw || pageResult.wsb)
		{
			return;
		}
		pageResult.wsb = DrawMarker(list, item, markerResult, posY, pageResult.wsd);
		if (list is PdfSortedList)
		{
			pageResult.wsc = markerResult.ActualSize.Width;
		}
		else
		{
			pageResult.wsc = unorderedMarker.Size.Width;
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

	private void AfterItemLayouted(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		CurrentList.awye(args);
	}

	private void BeforeItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.awye(args);
	}

	/// <summary>
	/// Returns null when the end-page flag is off or there is no page; Layout then goes on without
	/// cancelling and picks the next page itself.
	/// </summary>
	private ListEndPageLayoutEventArgs AfterPageLayouted(RectangleF currentBounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs args = null;
		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult result = new PdfLayoutResult(page, currentBounds);
			args = new ListEndPageLayoutEventArgs(result, list);
			CurrentList.bsb((EndPageLayoutEventArgs)args);
		}
		return args;
	}

	/// <summary>
	/// A handler can change bounds. Running it clears usePaginateBounds for the rest of the layout.
	/// </summary>
	private bool BeforePageLayout(RectangleF currentBounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(currentBounds, page, list);
			CurrentList.bsb((BeginPageLayoutEventArgs)args);
			cancel = args.Cancel;
			bounds = args.Bounds;
			usePaginateBounds = false;
		}
		return cancel;
	}

	private PdfStringLayoutResult CreateMarkerResult(int itemIndex, PdfListBase list, Stack<ListLevel> info, PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (!(list is PdfSortedList))
		{
			SizeF markerSize = SizeF.Empty;
			result = CreateUnorderedMarkerResult(list, item, ref markerSize);
		}
		else
		{
			result = CreateOrderedMarkerResult(list, item, itemIndex, info, false);
		}
		return result;
	}

	/// <summary>
	/// Custom strings are laid out as text. Images and templates return null and get a font-size
	/// square. Any other style lays out the axaf() string in ZapfDingbats.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();
		switch (marker.Style)
		{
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
		{
			PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			result = layouter.Layout(marker.axaf(), symbolFont, null, size);
			marker.Size = result.ActualSize;
			if (marker.Pen != null)
			{
				// ckn grows by the pen width on each side: an 8x10 result with a 1-point pen gives
				// 10x12.
				result.ckn = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Builds the marker text as the number plus Suffix, then, with MarkerHierarchy, prefixes
	/// ancestor values joined by each parent's Delimiter. Stack order puts the nearest parent
	/// first. If the parent and grandparent levels yield 2 and 1, "3." becomes "2.3." and then
	/// "1.2.3.". The walk stops at a parent that is not sorted, has style None or has
	/// MarkerHierarchy off.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int itemIndex, Stack<ListLevel> info, bool findMaxWidth)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = itemIndex;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = sortedList.Marker.awxp() + sortedList.Marker.Suffix;
		}
		if (sortedList.MarkerHierarchy)
		{
			ListLevel[] parents = info.ToArray();
			for (int i = 0; i < parents.Length; i++)
			{
				ListLevel level = parents[i];
				PdfSortedList parentList = level.wrs() as PdfSortedList;
				if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				text = level.wrt() + parentList.Marker.Delimiter + text;
				if (!parentList.MarkerHierarchy)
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
		SizeF markerSize = new SizeF(size.Width, size.Height);
		// When drawing, the width is limited to markerMaxWidth and the format is aligned so
		// numbers sit against the text.
		if (!findMaxWidth)
		{
			markerSize.Width = markerMaxWidth;
			format = SetMarkerStringFormat(marker, format);
		}
		return layouter.Layout(text, font, format, markerSize);
	}

	/// <summary>
	/// The format is always copied before alignment changes. It is right-aligned (left for
	/// right-to-left) when the marker has no StringFormat, and left-aligned when there is no page.
	/// </summary>
	private PdfStringFormat SetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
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
		if (currentPage == null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// When the list font is taller than the marker's ckn height, the marker moves down to center
	/// it: font 12 and height 8 shift it by 2.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float posY, float posX)
	{
		if (list is PdfSortedList)
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ckn.Height)
			{
				posY += list.Font.Size / 2f - markerResult.ckn.Height / 2f;
				markerResult.ckn.Height += posY;
			}
			DrawOrderedMarker(list, markerResult, item, posX, posY);
		}
		else
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ckn.Height)
			{
				posY += list.Font.Size / 2f - markerResult.ckn.Height / 2f;
				markerResult.ckn.Height += posY;
			}
			DrawUnorderedMarker(list, markerResult, item, posX, posY);
		}
		return true;
	}

	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float posX, float posY)
	{
		PdfList unorderedList = list as PdfList;
		PdfMarker marker = unorderedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		// An image or template marker is drawn as a font-size square that ends at posX.
		if (markerResult == null)
		{
			marker.Size = new SizeF(font.Size, font.Size);
			PointF point = new PointF(posX - font.Size, posY);
			marker.axaf(canvas, point, brush, pen);
			return null;
		}
		// The marker is placed immediately left of posX, one marker width away.
		PointF location = new PointF(posX - markerResult.ActualSize.Width, posY);
		marker.Size = markerResult.ActualSize;
		if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			marker.axaf(canvas, location, brush, pen);
		}
		else
		{
			RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
			canvas.ceb(markerResult, font, pen, brush, markerBounds, format);
		}
		return null;
	}

	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float posX, float posY)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		// The box starts markerMaxWidth left of posX and is that wide, so right alignment puts
		// every number flush against the text.
		PointF location = new PointF(posX - markerMaxWidth, posY);
		RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
		markerBounds.Width = markerMaxWidth;
		format = SetMarkerStringFormat(marker, format);
		canvas.ceb(markerResult, font, pen, brush, markerBounds, format);
		return markerResult;
	}

	/// <summary>
	/// Takes the marker's font, then the item's, then the current one. The choice is written back
	/// to marker.Font, so later calls for this marker return it whatever the item sets.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase font = marker.Font;
		if (marker.Font == null)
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
	/// Takes the marker's format, then the item's, then the current one, and leaves the marker
	/// unchanged.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat format = marker.StringFormat;
		if (marker.StringFormat == null)
		{
			format = item.StringFormat;
			if (item.StringFormat == null)
			{
				format = currentFormat;
			}
		}
		return format;
	}

	/// <summary>
	/// Same lookup order as the format: marker pen, then item pen, then currentPen.
	/// </summary>
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen pen = marker.Pen;
		if (marker.Pen == null)
		{
			pen = item.Pen;
			if (item.Pen == null)
			{
				pen = currentPen;
			}
		}
		return pen;
	}

	/// <summary>
	/// Same lookup order: marker brush, then item brush, then currentBrush.
	/// </summary>
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush brush = marker.Brush;
		if (marker.Brush == null)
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
