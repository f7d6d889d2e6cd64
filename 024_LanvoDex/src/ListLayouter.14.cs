/*
 * Lays out a list, including nested sublists, by drawing each item's marker and text onto a
 * canvas, either straight onto a canvas or across one or more PDF pages. The public Layout
 * overloads wrap the bounds in one-page layout parameters and hand them to jkk. The overridden
 * Layout runs the page loop, and LayoutOnPage walks the items on each page. LayoutOnPage enters
 * and leaves sublists with an explicit stack of ListLevelState instead of recursion. LayoutItem
 * measures and draws one item; when its text or marker does not fit, it stores the leftover in the
 * ListLayoutState so the next page resumes it. The walk position, indent, available size,
 * inherited styles and marker column width all live in instance fields shared by these methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// The walk position is kept in fields, not locals, so each page's LayoutOnPage call resumes
/// exactly where the previous page stopped.
/// </summary>
internal class ListLayouter : ElementLayouter
{
	/// <summary>
	/// Set by the public Layout overloads, and replaced by each page's canvas whenever a page is
	/// present.
	/// </summary>
	private PdfCanvas currentCanvas;

	/// <summary>
	/// Set to true only by LayoutOnPage, once every item at every nesting level is done; this is
	/// what ends the page loop.
	/// </summary>
	private bool finished;

	/// <summary>
	/// The list whose items are being walked; it becomes a sublist on descent and is restored from
	/// listLevels when that sublist is done.
	/// </summary>
	private PdfListBase currentList;

	/// <summary>
	/// Holds one entry per enclosing list while a sublist is walked: the parent list, the parent
	/// item index, its styles and its marker width.
	/// </summary>
	private Stack<ListLevelState> listLevels;

	/// <summary>
	/// The index into currentList.Items of the item being laid out; it is set to -1 on descent so
	/// the following increment starts the sublist at 0.
	/// </summary>
	private int currentIndex;

	/// <summary>
	/// The sum of the Indent of the root list and of each entered sublist, e.g. 10 plus 15 gives 25
	/// inside the first sublist.
	/// </summary>
	private float currentIndent;

	/// <summary>
	/// Written only when all items are finished, so it holds the summed item heights of the last
	/// page.
	/// </summary>
	private float resultHeight;

	private RectangleF currentBounds;

	private PdfPageBase currentPage;

	/// <summary>
	/// The space left for the current item: width minus currentIndent, height reduced by each
	/// earlier item's height on the page.
	/// </summary>
	private SizeF currentSize;

	/// <summary>
	/// Starts true and is turned off for good once a begin-page handler runs, so that handler's
	/// bounds are not replaced by PaginateBounds.
	/// </summary>
	private bool usePaginateBounds;

	private PdfBrush currentBrush;

	private PdfPen currentPen;

	private PdfFontBase currentFont;

	private PdfStringFormat currentFormat;

	/// <summary>
	/// The widest ordered marker of the current sorted list, so every number is drawn in a column
	/// of the same width and the text starts aligned.
	/// </summary>
	private float markerMaxWidth;

	/// <summary>
	/// Events and the Indent, Brush and Font defaults read this property; it is not changed when
	/// currentList switches to a sublist.
	/// </summary>
	public PdfListBase CurrentList
	{
		get
		{
			return jkh() as PdfListBase;
		}
	}

	public ListLayouter(PdfListBase list)
		: base(list)
	{
		listLevels = new Stack<ListLevelState>();
		usePaginateBounds = true;
	}

	/// <summary>
	/// A zero size is passed on; with no page, the overridden Layout leaves that size empty.
	/// </summary>
	public void Layout(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Layout(canvas, bounds);
	}

	public void Layout(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		Layout(canvas, bounds);
	}

	/// <summary>
	/// OnePage makes the page loop run at most once. The canvas is stored first because, without a
	/// page, the overridden Layout never replaces it.
	/// </summary>
	public void Layout(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("canvas");
		}
		currentCanvas = canvas;
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		jkk(pdfLayoutParams);
	}

	/// <summary>
	/// Each pass raises the begin-page event, lays out as much as fits, and raises the end-page
	/// event. It then moves to the handler's NextPage, or to the page from jkk, until the items are
	/// finished or a handler cancels.
	/// </summary>
	protected override PdfLayoutResult Layout(PdfLayoutParams param)
	{
		bool cancel = false;
		ListEndPageLayoutEventArgs endArgs = null;
		currentPage = param.Page;
		currentBounds = param.Bounds;
		RectangleF initialBounds = param.Bounds;
		// An empty size is filled from the page's client area minus the offset, e.g. client
		// 595x842 at X=40, Y=50 gives 555x792.
		if (initialBounds.Size == SizeF.Empty && currentPage != null)
		{
			currentBounds.Size = currentPage.GetClientSize();
			currentBounds.Width -= currentBounds.X;
			currentBounds.Height -= currentBounds.Y;
		}
		if (currentPage != null)
		{
			currentCanvas = currentPage.Canvas;
		}
		// wcs false means no item is carried over; wct records the top of the laid-out area for
		// the result.
		ListLayoutState state = new ListLayoutState();
		state.wcs = false;
		state.wct = currentBounds.Y;
		currentList = CurrentList;
		currentIndent = CurrentList.Indent;
		SetCurrentParameters(CurrentList);
		// These defaults come after SetCurrentParameters because that method copies only non-null
		// values.
		if (CurrentList.Brush == null)
		{
			currentBrush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			currentFont = PdfNewDocument.DefaultFont;
		}
		// The column width must be known before the first item is drawn.
		if (currentList is PdfSortedList)
		{
			markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listLevels);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!finished)
		{
			// The handler may replace currentBounds, so wct is re-read from it on the next line.
			cancel = RaiseBeginPageLayout(currentBounds, currentPage, currentList);
			state.wct = currentBounds.Y;
			endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(state);
				endArgs = RaiseEndPageLayout(currentBounds, currentPage, currentList);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (onePage || cancel)
			{
				break;
			}
			// With no page there is nothing to advance to, and a finished walk needs no new page,
			// so the loop goes straight back to its condition.
			if (currentPage == null || finished)
			{
				continue;
			}
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = jkk(currentPage);
			}
			currentCanvas = currentPage.Canvas;
			RectangleF bounds = param.Bounds;
			// The size test uses the caller's original bounds, so a new page is sized again only
			// when the caller gave no size.
			if (bounds.Size == SizeF.Empty)
			{
				currentBounds.Size = currentPage.GetClientSize();
				currentBounds.Width -= currentBounds.X;
				currentBounds.Height -= currentBounds.Y;
			}
			// PaginateBounds apply only to later pages and only while no begin-page handler has
			// run.
			if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds)
			{
				currentBounds = param.Format.PaginateBounds;
			}
		}
		// Clearing the stack drops the references to lists that the walk entered.
		listLevels.Clear();
		// The top is state.wct, which LayoutItem sets to 0 when an item spills onto a later page.
		RectangleF rectangleF = new RectangleF(currentBounds.X, state.wct, currentBounds.Width, resultHeight);
		PdfLayoutResult result = new PdfLayoutResult(currentPage, rectangleF);
		return result;
	}

	/// <summary>
	/// Measures every item's marker in measure-only mode and keeps the largest width; starts at -1,
	/// so a list with no items returns -1. Item i is numbered i + StartNumber, and each measurement
	/// also sets the marker's CurrentIndex.
	/// </summary>
	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListLevelState> levels)
	{
		float maxWidth = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, levels, true);
			if (maxWidth < result.ActualSize.Width)
			{
				maxWidth = result.ActualSize.Width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// Copies only the non-null styles, so any unset property keeps the value inherited from the
	/// enclosing level.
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

	/// <summary>
	/// Called before the sublist overload on descent, so the sublist's own styles override those of
	/// its parent item.
	/// </summary>
	private void SetCurrentParameters(PdfListItem listitem)
	{
		if (listitem.Brush != null)
		{
			currentBrush = listitem.Brush;
		}
		if (listitem.Pen != null)
		{
			currentPen = listitem.Pen;
		}
		if (listitem.Font != null)
		{
			currentFont = listitem.Font;
		}
		if (listitem.StringFormat != null)
		{
			currentFormat = listitem.StringFormat;
		}
	}

	/// <summary>
	/// Performs an iterative depth-first walk: it lays out the current item and, if that item has a
	/// non-empty sublist, pushes the current level and descends. When a list runs out, it pops back
	/// to the parent. It returns early when an item overflows the page (wcs true) and sets finished
	/// once the stack is empty.
	/// </summary>
	private ListLayoutState LayoutOnPage(ListLayoutState model)
	{
		float itemHeight = 0f;
		float totalHeight = 0f;
		float y = currentBounds.Y;
		float x = currentBounds.X;
		currentSize = currentBounds.Size;
		currentSize.Width -= currentIndent;
		while (true)
		{
			if (currentIndex < currentList.Items.Count)
			{
				PdfListItem pdfListItem = currentList.Items[currentIndex];
				// A carried-over item already had its begin event, so it is skipped; each item
				// gets one begin and one end event when a page is present.
				if (currentPage != null && !model.wcs)
				{
					RaiseBeginItemLayout(pdfListItem, currentPage);
				}
				// itemHeight carries the previous item's height into LayoutItem, which adds it to
				// y: with y=100 the first item at height 14 sits at 100, and the next sits at 114.
				LayoutItem(ref model, x, currentList, currentIndex, currentIndent, listLevels, pdfListItem, ref itemHeight, ref y);
				totalHeight += itemHeight;
				if (model.wcs)
				{
					return model;
				}
				if (currentPage != null)
				{
					RaiseEndItemLayout(pdfListItem, currentPage);
				}
				// Cleared so the next item's marker is drawn; LayoutItem sets it after drawing a
				// marker so a continuation page does not draw it again.
				model.wcw = false;
				if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
				{
					// CurrentIndex is set before awfo is read, so the saved value belongs to this
					// parent item; CreateOrderedMarkerResult later reads it back through wco for
					// hierarchical numbers. markerMaxWidth is saved in wck for restoring on the
					// way back up.
					if (currentList is PdfSortedList)
					{
						PdfSortedList pdfSortedList = currentList as PdfSortedList;
						pdfSortedList.Marker.CurrentIndex = currentIndex;
						ListLevelState sortedLevel = new ListLevelState(currentList, currentIndex, pdfSortedList.Marker.awfo());
						sortedLevel.wcm(currentBrush);
						sortedLevel.wcm(currentFont);
						sortedLevel.wcm(currentFormat);
						sortedLevel.wcm(currentPen);
						sortedLevel.wck = markerMaxWidth;
						listLevels.Push(sortedLevel);
					}
					else
					{
						ListLevelState level = new ListLevelState(currentList, currentIndex);
						level.wcm(currentBrush);
						level.wcm(currentFont);
						level.wcm(currentFormat);
						level.wcm(currentPen);
						listLevels.Push(level);
					}
					currentList = pdfListItem.SubList;
					if (currentList is PdfSortedList)
					{
						// This runs after the push, so the measured widths include the parent
						// prefixes of hierarchical numbers.
						markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listLevels);
					}
					currentIndex = -1;
					currentIndent += currentList.Indent;
					currentSize.Width -= currentList.Indent;
					SetCurrentParameters(pdfListItem);
					SetCurrentParameters(currentList);
				}
				currentIndex++;
			}
			else if (listLevels.Count != 0)
			{
				ListLevelState previousLevel = listLevels.Pop();
				currentIndex = previousLevel.wcl() + 1;
				currentIndent -= currentList.Indent;
				currentSize.Width += currentList.Indent;
				markerMaxWidth = previousLevel.wck;
				currentBrush = previousLevel.wcp();
				currentPen = previousLevel.wcm();
				currentFont = previousLevel.wcq();
				currentFormat = previousLevel.wcr();
				currentList = previousLevel.wcn();
			}
			else
			{
				resultHeight = totalHeight;
				finished = true;
				return model;
			}
		}
	}

	/// <summary>
	/// Resolves styles, takes the marker's width to find where the text starts, lays out and draws
	/// the text, then draws the marker beside it. The ref height returns the taller of text and
	/// marker. On overflow it stores the leftover text and marker in the model, sets wcs, and
	/// resets y and height for the next page.
	/// </summary>
	private void LayoutItem(ref ListLayoutState model, float x, PdfListBase list, int itemIndex, float listIndent, Stack<ListLevelState> levels, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// height still holds the previous item's height here, so posY lands just below that item.
		float posY = height + y;
		float posX = listIndent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = currentSize;
		string text = item.Text;
		string markerText = null;
		// Item overrides apply only to this item and leave the inherited current styles unchanged.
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
		// With a page, a width of zero or less than the font size is rejected with an exception.
		if ((currentSize.Width <= 0f || currentSize.Width < font.Size) && currentPage != null)
		{
			throw new Exception(PdfNamedAction.b("", 8));
		}
		// Shrinks the remaining height by the previous item's height, so later height checks see
		// only the space still free.
		currentSize.Height -= height;
		PdfMarkerBase marker = null;
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// On a continuation page, the leftovers stored by the previous page replace the item's
		// full text and marker.
		if (model.wcs)
		{
			text = model.wcu;
			markerText = model.wcv;
		}
		bool canDraw = true;
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), currentSize);
			posX += markerResult.ActualSize.Width;
			model.wcx = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// Sorted lists reserve the shared column width, while unordered markers use their own
			// measured width. A null result (custom image or template) uses the font-size square
			// stored in marker.Size.
			markerResult = CreateMarkerResult(itemIndex, list, levels, item);
			if (markerResult != null)
			{
				if (list is PdfSortedList)
				{
					posX += markerMaxWidth;
					model.wcx = markerMaxWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					model.wcx = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					// With a page, the marker must fit in the remaining height; an Empty layout
					// result also blocks drawing.
					canDraw = markerHeight < currentSize.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
			else
			{
				posX += (marker as PdfMarker).Size.Width;
				model.wcx = (marker as PdfMarker).Size.Width;
				markerHeight = (marker as PdfMarker).Size.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < currentSize.Height;
				}
			}
		}
		// markerText is null for every item that is not carried over, so canDraw is reset to true
		// for them; the height checks above take effect only on a continuation that has leftover
		// marker text.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			// Text width is the space minus the marker width and the item's TextIndent, or the
			// list's when the item's is 0, e.g. 400 - 20 - 5 = 375.
			textSize = currentSize;
			textSize.Width -= model.wcx;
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
				throw new Exception(PdfNamedAction.b("", 8));
			}
			float textX = posX;
			// Right-to-left text moves left by the marker width, and for right or center alignment
			// also by the list indent.
			if (marker.RightToLeft)
			{
				textX -= model.wcx;
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					textX -= listIndent;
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
			// Without a page, the text is forced to left alignment on a clone so the shared format
			// object is not changed.
			if (currentPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, font, format, textSize);
			RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
			currentCanvas.cdz(textResult, font, pen, brush, textBounds, format);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}
		// The item occupies the taller of its text and its marker.
		height = textHeight < markerHeight ? markerHeight : textHeight;
		// The item is complete only when neither text nor marker left a remainder and drawing was
		// allowed.
		if ((textResult == null || IsNullOrEmpty(textResult.Remainder)) && (markerResult == null || IsNullOrEmpty(markerResult.Remainder)) && canDraw)
		{
			model.wcs = false;
		}
		else
		{
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				model.wcu = textResult.Remainder;
				// A remainder equal to the full text means nothing fit; canDraw turns false so the
				// marker is not drawn on this page.
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				model.wcu = null;
			}
			else
			{
				model.wcu = item.Text;
			}
			if (markerResult != null)
			{
				model.wcv = markerResult.Remainder;
			}
			else
			{
				model.wcv = null;
			}
			model.wcs = true;
			model.wct = 0f;
			// The next page's layout starts at Y 0, matching the zeroed wct.
			currentBounds.Y = 0f;
		}
		// wcy is the marker's x, derived from where the text actually lands; centered text
		// example: posX 50, width 300, text 100 gives 50 + 150 - 50 = 150.
		if (textResult != null)
		{
			model.wcy = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
				case PdfTextAlignment.Center:
					model.wcy = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					model.wcy = posX + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}
			// For right-to-left text, the marker goes past the text's right end plus its indent,
			// less the list indent when the text is right-aligned or centered.
			if (marker.RightToLeft)
			{
				model.wcy += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					model.wcy += item.TextIndent;
				}
				else
				{
					model.wcy += textIndent;
				}
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					model.wcy -= listIndent;
				}
			}
		}
		// Custom string markers are drawn whenever a result exists, even on continuation pages;
		// other styles check wcw so they are drawn once.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, posY, model.wcy);
				model.wcw = true;
				model.wcx = markerResult.ActualSize.Width;
			}
		}
		else if (canDraw && !model.wcw)
		{
			model.wcw = DrawMarker(list, item, markerResult, posY, model.wcy);
			if (list is PdfSortedList)
			{
				model.wcx = markerResult.ActualSize.Width;
			}
			else
			{
				model.wcx = (marker as PdfMarker).Size.Width;
			}
		}
	}

	/// <summary>
	/// Treats null and empty alike.
	/// </summary>
	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
		{
			return text == string.Empty;
		}
		return true;
	}

	private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		CurrentList.awgf(args);
	}

	private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.awgf(args);
	}

	/// <summary>
	/// Returns null unless the list asks for the event and a page is present; the caller then
	/// treats the page as not cancelled with no chosen next page.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;
		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult pageLayoutResult = new PdfLayoutResult(page, bounds);
			listEndPageLayoutEventArgs = new ListEndPageLayoutEventArgs(pageLayoutResult, list);
			CurrentList.bsh(listEndPageLayoutEventArgs);
		}
		return listEndPageLayoutEventArgs;
	}

	/// <summary>
	/// The handler may change currentBounds; once it has run, PaginateBounds are no longer applied.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool result = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.bsh(listBeginPageLayoutEventArgs);
			result = listBeginPageLayoutEventArgs.Cancel;
			currentBounds = listBeginPageLayoutEventArgs.Bounds;
			usePaginateBounds = false;
		}
		return result;
	}

	/// <summary>
	/// Returns null for custom image and template markers, which have no text layout.
	/// </summary>
	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListLevelState> levels, PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (list is PdfSortedList)
		{
			result = CreateOrderedMarkerResult(list, item, index, levels, false);
		}
		else
		{
			SizeF emptySize = SizeF.Empty;
			result = CreateUnorderedMarkerResult(list, item, ref emptySize);
		}
		return result;
	}

	/// <summary>
	/// CustomString lays out marker.Text. Image and template markers get a font-size square in
	/// marker.Size and return null. Other styles lay out the string from awia in ZapfDingbats at
	/// the item font's size. A pen grows cki by twice its width, e.g. 8x9 with pen 1 becomes 10x11.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF size)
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
		case PdfUnorderedMarkerStyle.CustomImage:
			size = new SizeF(font.Size, font.Size);
			marker.Size = size;
			break;
		case PdfUnorderedMarkerStyle.CustomTemplate:
			size = new SizeF(font.Size, font.Size);
			marker.Size = size;
			break;
		default:
		{
			PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			result = layouter.Layout(marker.awia(), symbolFont, null, currentSize);
			marker.Size = result.ActualSize;
			if (marker.Pen != null)
			{
				result.cki = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Builds the number as awfo plus Suffix, or as empty for style None. With MarkerHierarchy it
	/// prefixes each parent's saved value and delimiter. Stack.ToArray yields the innermost parent
	/// first, so repeated prefixing puts the outermost first, e.g. "2" + "." + "1." gives "2.1.".
	/// It stops at a parent that is not sorted or has style None, and after a parent without
	/// MarkerHierarchy.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListLevelState> levels, bool measureOnly)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
		pdfOrderedMarker.CurrentIndex = index;
		string text = string.Empty;
		if (pdfSortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = pdfSortedList.Marker.awfo() + pdfSortedList.Marker.Suffix;
		}
		if (pdfSortedList.MarkerHierarchy)
		{
			ListLevelState[] levelArray = levels.ToArray();
			for (int i = 0; i < levelArray.Length; i++)
			{
				ListLevelState level = levelArray[i];
				pdfSortedList = level.wcn() as PdfSortedList;
				if (pdfSortedList == null || pdfSortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				pdfOrderedMarker = pdfSortedList.Marker;
				text = level.wco() + pdfOrderedMarker.Delimiter + text;
				if (!pdfSortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}
		PdfStringLayouter layouter = new PdfStringLayouter();
		// Resets to this list because the loop above reassigned both variables to parents.
		pdfSortedList = list as PdfSortedList;
		pdfOrderedMarker = pdfSortedList.Marker;
		PdfFontBase font = GetMarkerFont(pdfOrderedMarker, item);
		PdfStringFormat format = GetMarkerFormat(pdfOrderedMarker, item);
		SizeF size = new SizeF(currentSize.Width, currentSize.Height);
		// For drawing, the width is limited to the shared column and the alignment is adjusted;
		// measure-only mode keeps the full width.
		if (!measureOnly)
		{
			size.Width = markerMaxWidth;
			format = AdjustMarkerFormat(pdfOrderedMarker, format);
		}
		return layouter.Layout(text, font, format, size);
	}

	/// <summary>
	/// Works on a copy so the shared format is not changed. Without the marker's own format,
	/// numbers align right in the column, or left for right-to-left text; without a page they
	/// always align left.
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
	/// When the list font is taller than the marker, the marker moves down by half the difference,
	/// e.g. font 14 and marker 10 add 2. It always returns true, which LayoutItem stores in wcw.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list is PdfSortedList)
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cki.Height)
			{
				y += list.Font.Size / 2f - markerResult.cki.Height / 2f;
				markerResult.cki.Height += y;
			}
			DrawOrderedMarker(list, markerResult, item, x, y);
		}
		else
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cki.Height)
			{
				y += list.Font.Size / 2f - markerResult.cki.Height / 2f;
				markerResult.cki.Height += y;
			}
			DrawUnorderedMarker(list, markerResult, item, x, y);
		}
		return true;
	}

	/// <summary>
	/// x is the marker's right edge, so the marker is drawn ending at x; without a layout result, a
	/// font-size square ending at x is drawn.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker marker = pdfList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		if (markerResult != null)
		{
			PointF location = new PointF(x - markerResult.ActualSize.Width, y);
			marker.Size = markerResult.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
				currentCanvas.cdz(markerResult, font, pen, brush, bounds, format);
			}
			else
			{
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				marker.awia(currentCanvas, location, brush, pen);
			}
		}
		else
		{
			marker.Size = new SizeF(font.Size, font.Size);
			PointF point = new PointF(x - font.Size, y);
			marker.awia(currentCanvas, point, brush, pen);
		}
		return null;
	}

	/// <summary>
	/// Draws the number in a column markerMaxWidth wide that ends at x, so numbers of different
	/// widths line up. markerResult must be non-null; sorted lists always produce one.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
		PdfFontBase font = GetMarkerFont(pdfOrderedMarker, item);
		PdfStringFormat format = GetMarkerFormat(pdfOrderedMarker, item);
		PdfPen pen = GetMarkerPen(pdfOrderedMarker, item);
		PdfBrush brush = GetMarkerBrush(pdfOrderedMarker, item);
		PointF location = new PointF(x - markerMaxWidth, y);
		RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
		bounds.Width = markerMaxWidth;
		format = AdjustMarkerFormat(pdfOrderedMarker, format);
		currentCanvas.cdz(markerResult, font, pen, brush, bounds, format);
		return markerResult;
	}

	/// <summary>
	/// Falls back from the marker to the item to the inherited font and writes the result back to
	/// marker.Font, so later calls see it as the marker's own font.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase font = marker.Font;
		if (font == null)
		{
			font = item.Font;
			if (font == null)
			{
				font = currentFont;
			}
		}
		marker.Font = font;
		return font;
	}

	/// <summary>
	/// Same fallback order as GetMarkerFont, but nothing is written back to the marker.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat format = marker.StringFormat;
		if (format == null)
		{
			format = item.StringFormat;
			if (format == null)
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
			if (pen == null)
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
			if (brush == null)
			{
				brush = currentBrush;
			}
		}
		return brush;
	}
}
