/*
 * Lays out a list and its nested sublists onto a canvas or across PDF pages, drawing a marker and
 * wrapped text for each item. The drawing entry points build one-page layout parameters and pass
 * them to jtx. LayoutPage loops page by page: it raises the begin and end page events and calls
 * LayoutOnPage until every item is done, or until the layout is one-page or cancelled.
 * LayoutOnPage walks the items depth-first. It pushes a ListLevelState when an item has a sublist
 * and pops it to restore the parent's position and style. DrawItem measures and draws a single
 * item, and on overflow it stores the leftover text in the LayoutState so the next page resumes
 * mid-item.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class ListLayouter : GridLayouterBase
{
	/// <summary>
	/// Target for all drawing. It is replaced by the page's canvas whenever a page is present.
	/// </summary>
	private PdfCanvas canvas;

	/// <summary>
	/// Set by LayoutOnPage once the root list and every open sublist are exhausted; it ends
	/// LayoutPage's loop.
	/// </summary>
	private bool finished;

	/// <summary>
	/// List whose items are being walked now: the root list at first, switched to a sublist on
	/// descent and back on pop.
	/// </summary>
	private PdfListBase activeList;

	/// <summary>
	/// One saved parent state per open sublist, with the nearest parent on top; a count of zero
	/// means the root list is active.
	/// </summary>
	private Stack<ListLevelState> levels;

	/// <summary>
	/// Index of the next item in activeList.Items. It is set to -1 before descending so that the
	/// increment at the end of the loop lands on 0.
	/// </summary>
	private int itemIndex;

	/// <summary>
	/// Sum of the root indent and the indent of every open sublist. The marker column starts this
	/// far right of the bounds X.
	/// </summary>
	private float currentIndent;

	private float resultHeight;

	/// <summary>
	/// Area being filled on the current page; DrawItem sets its Y to 0 after an overflow so the
	/// next page starts at the top.
	/// </summary>
	private RectangleF currentBounds;

	/// <summary>
	/// Null when drawing straight to a canvas, which turns off the size checks, the item and page
	/// events, and pagination.
	/// </summary>
	private PdfPageBase currentPage;

	/// <summary>
	/// Space left for the current item: the width less currentIndent, and the height reduced by
	/// each previous item's height.
	/// </summary>
	private SizeF availableSize;

	/// <summary>
	/// Cleared once a begin-page handler has run, so PaginateBounds no longer overwrite the bounds
	/// the handler supplied.
	/// </summary>
	private bool keepPaginateBounds;

	/// <summary>
	/// Brush, pen, font and format fields hold the style that items inherit when they set none of
	/// their own; they are saved and restored per nesting level.
	/// </summary>
	private PdfBrush currentBrush;

	private PdfPen currentPen;

	private PdfFontBase currentFont;

	private PdfStringFormat currentFormat;

	/// <summary>
	/// Width of the widest ordered marker in the active sorted list, so all numbers in that list
	/// share one column; -1 for a sorted list with no items.
	/// </summary>
	private float markerMaxWidth;

	[System.Runtime.CompilerServices.SpecialName]
	public PdfListBase CurrentList()
	{
		// The as-cast yields null if jtu returns something that is not a PdfListBase.
		return this.jtu() as PdfListBase;
	}

	public ListLayouter(PdfListBase list)
		: base(list)
	{
		this.levels = new Stack<ListLevelState>();
		// Starts true so PaginateBounds apply to later pages until a begin-page handler replaces
		// the bounds.
		this.keepPaginateBounds = true;
	}

	public void DrawListAtCoordinates(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		// A zero size means that, when a page is present, LayoutPage fills the page's client area
		// from this point.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.DrawListInRectangle(canvas, bounds);
	}

	public void DrawListAtPoint(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		this.DrawListInRectangle(canvas, bounds);
	}

	public void DrawListInRectangle(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			// Rejects a null canvas before any layout state is touched.
			throw new ArgumentNullException(PdfNamedAction.b("sqB꾆ﳌ񏆖𠉠ꚢ팤佦램﷪򬢬𢣮惰똲说쇶", 12));
		}
		this.canvas = canvas;
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		// One-page layout makes LayoutPage stop after a single pass even if items remain.
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		this.jtx(pdfLayoutParams);
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		this.currentPage = param.Page;
		this.currentBounds = param.Bounds;
		RectangleF bounds = param.Bounds;
		// An empty size means fill the rest of the page: a 500x700 client area with bounds at
		// (50,100) gives a 450x600 area.
		if (bounds.Size == SizeF.Empty && this.currentPage != null)
		{
			this.currentBounds.Size = this.currentPage.GetClientSize();
			this.currentBounds.Width -= this.currentBounds.X;
			this.currentBounds.Height -= this.currentBounds.Y;
		}
		if (this.currentPage != null)
		{
			this.canvas = this.currentPage.Canvas;
		}
		LayoutState state = new LayoutState();
		state.wwq = false;
		state.wwr = this.currentBounds.Y;
		this.activeList = this.CurrentList();
		this.currentIndent = this.CurrentList().Indent;
		this.SetCurrentParameters(this.CurrentList());
		// These fallbacks apply only when the list sets no brush or font, since
		// SetCurrentParameters has already copied any value the list does set.
		if (this.CurrentList().Brush == null)
		{
			this.currentBrush = PdfBrushes.Black;
		}
		if (this.CurrentList().Font == null)
		{
			this.currentFont = PdfNewDocument.DefaultFont;
		}
		// A root sorted list needs its marker column width before the first item is drawn.
		if (this.activeList is PdfSortedList)
		{
			this.markerMaxWidth = this.GetMarkerMaxWidth(this.activeList as PdfSortedList, this.levels);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!this.finished)
		{
			bool cancel = this.BeforePageLayout(this.currentBounds, this.currentPage, this.activeList);
			// The start Y is re-read on each page because a begin-page handler or an overflow may
			// have changed the bounds.
			state.wwr = this.currentBounds.Y;
			ListEndPageLayoutEventArgs listEndPageLayoutEventArgs = null;
			if (!cancel)
			{
				state = this.LayoutOnPage(state);
				listEndPageLayoutEventArgs = this.AfterPageLayout(this.currentBounds, this.currentPage, this.activeList);
				cancel = listEndPageLayoutEventArgs != null && listEndPageLayoutEventArgs.Cancel;
			}
			// A one-page layout or a cancellation ends the loop even though finished may still be
			// false.
			if (onePage || cancel)
			{
				break;
			}
			// Without a page there is no next page to move to, so the loop runs LayoutOnPage again
			// on the same canvas.
			if (this.currentPage == null || this.finished)
			{
				continue;
			}
			// A next page supplied by the end-page handler takes priority over the one jtx
			// returns.
			if (listEndPageLayoutEventArgs != null && listEndPageLayoutEventArgs.NextPage != null)
			{
				this.currentPage = listEndPageLayoutEventArgs.NextPage;
			}
			else
			{
				this.currentPage = this.jtx(this.currentPage);
			}
			this.canvas = this.currentPage.Canvas;
			RectangleF pageBounds = param.Bounds;
			// With no caller-given size, the new page's client size is used, less the current X
			// and Y; Y is 0 after an overflow.
			if (pageBounds.Size == SizeF.Empty)
			{
				this.currentBounds.Size = this.currentPage.GetClientSize();
				this.currentBounds.Width -= this.currentBounds.X;
				this.currentBounds.Height -= this.currentBounds.Y;
			}
			if (param.Format != null && param.Format.UsePaginateBounds && this.keepPaginateBounds)
			{
				this.currentBounds = param.Format.PaginateBounds;
			}
		}
		this.levels.Clear();
		// Y is state.wwr, which is 0 after an overflow and otherwise the starting Y; the height is
		// the total from the last page only.
		RectangleF value = new RectangleF(this.currentBounds.X, state.wwr, this.currentBounds.Width, this.resultHeight);
		return new PdfLayoutResult(this.currentPage, value);
	}

	/// <summary>
	/// Measures each item's full marker text in measure-only mode, so the width is not capped, and
	/// keeps the widest. For example, with items numbered 1 to 12, "12." outweighs "9." and sets
	/// the column width. As a side effect, the marker's CurrentIndex is left on the last item.
	/// </summary>
	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListLevelState> levels)
	{
		float result = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult pdfStringLayoutResult = this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, levels, true);
			if (result < pdfStringLayoutResult.ActualSize.Width)
			{
				result = pdfStringLayoutResult.ActualSize.Width;
			}
		}
		return result;
	}

	/// <summary>
	/// Only non-null values override, so any property the list leaves unset keeps the style
	/// inherited from the parent level.
	/// </summary>
	private void SetCurrentParameters(PdfListBase list)
	{
		if (list.Brush != null)
		{
			this.currentBrush = list.Brush;
		}
		if (list.Font != null)
		{
			this.currentFont = list.Font;
		}
		if (list.StringFormat != null)
		{
			this.currentFormat = list.StringFormat;
		}
		if (list.Pen != null)
		{
			this.currentPen = list.Pen;
		}
	}

	private void SetCurrentParameters(PdfListItem item)
	{
		if (item.Brush != null)
		{
			this.currentBrush = item.Brush;
		}
		if (item.Font != null)
		{
			this.currentFont = item.Font;
		}
		if (item.StringFormat != null)
		{
			this.currentFormat = item.StringFormat;
		}
		if (item.Pen != null)
		{
			this.currentPen = item.Pen;
		}
	}

	/// <summary>
	/// Draws items until they are all done, which sets finished, or until one overflows the page,
	/// which returns with state.wwq set so LayoutPage can continue on the next page.
	/// </summary>
	private LayoutState LayoutOnPage(LayoutState state)
	{
		float height = 0f;
		float totalHeight = 0f;
		float y = this.currentBounds.Y;
		float x = this.currentBounds.X;
		this.availableSize = this.currentBounds.Size;
		this.availableSize.Width -= this.currentIndent;
		while (true)
		{
			// The active list is exhausted: either the whole layout is finished, or control
			// returns to the parent level.
			if (this.itemIndex >= this.activeList.Items.Count)
			{
				if (this.levels.Count == 0)
				{
					this.resultHeight = totalHeight;
					this.finished = true;
					return state;
				}
				ListLevelState levelState = this.levels.Pop();
				// Resumes at the item after the one that owned the sublist. The sublist's indent
				// must be subtracted before activeList is switched back to the parent.
				this.itemIndex = levelState.wwj() + 1;
				this.currentIndent -= this.activeList.Indent;
				this.availableSize.Width += this.activeList.Indent;
				this.markerMaxWidth = levelState.wwi;
				this.currentBrush = levelState.wwn();
				this.currentPen = levelState.wwk();
				this.currentFont = levelState.wwo();
				this.currentFormat = levelState.wwp();
				this.activeList = levelState.wwl();
				continue;
			}
			PdfListItem pdfListItem = this.activeList.Items[this.itemIndex];
			// When an item continues onto a new page, the begin event is skipped, so it fires once
			// per item.
			if (this.currentPage != null && !state.wwq)
			{
				this.BeforeItemLayout(pdfListItem, this.currentPage);
			}
			// The previous item's height is passed in by reference and added to y to give this
			// item's top. For example, y 100 with height 20 puts the next item at 120.
			this.DrawItem(ref state, x, this.activeList, this.itemIndex, this.currentIndent, this.levels, pdfListItem, ref height, ref y);
			totalHeight += height;
			if (state.wwq)
			{
				return state;
			}
			if (this.currentPage != null)
			{
				this.AfterItemLayout(pdfListItem, this.currentPage);
			}
			// A finished item clears the marker-drawn flag, so the next item's marker is drawn.
			state.wwu = false;
			if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
			{
				if (this.activeList is PdfSortedList)
				{
					PdfSortedList pdfSortedList = this.activeList as PdfSortedList;
					// Records this item's number and its rendered marker text so nested markers
					// can prefix the parent's number.
					pdfSortedList.Marker.CurrentIndex = this.itemIndex;
					ListLevelState sortedState = new ListLevelState(this.activeList, this.itemIndex, pdfSortedList.Marker.axlv());
					sortedState.wwk(this.currentBrush);
					sortedState.wwk(this.currentFont);
					sortedState.wwk(this.currentFormat);
					sortedState.wwk(this.currentPen);
					sortedState.wwi = this.markerMaxWidth;
					this.levels.Push(sortedState);
				}
				else
				{
					ListLevelState listState = new ListLevelState(this.activeList, this.itemIndex);
					listState.wwk(this.currentBrush);
					listState.wwk(this.currentFont);
					listState.wwk(this.currentFormat);
					listState.wwk(this.currentPen);
					this.levels.Push(listState);
				}
				this.activeList = pdfListItem.SubList;
				if (this.activeList is PdfSortedList)
				{
					this.markerMaxWidth = this.GetMarkerMaxWidth(this.activeList as PdfSortedList, this.levels);
				}
				this.itemIndex = -1;
				this.currentIndent += this.activeList.Indent;
				this.availableSize.Width -= this.activeList.Indent;
				// The item's style is applied first and the sublist's own settings after it, so
				// the sublist's settings win.
				this.SetCurrentParameters(pdfListItem);
				this.SetCurrentParameters(this.activeList);
			}
			this.itemIndex++;
		}
	}

	private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListLevelState> levels, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter pdfLayouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// The item's top is the previous item's bottom; position starts at the marker column and
		// moves past the marker to where the text begins.
		float top = height + y;
		float position = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = this.availableSize;
		string text = item.Text;
		string markerText = null;
		// Item-level brush, pen, font and format override the inherited style for this draw only,
		// without changing the current fields.
		PdfBrush pdfBrush = this.currentBrush;
		if (item.Brush != null)
		{
			pdfBrush = item.Brush;
		}
		PdfPen pdfPen = this.currentPen;
		if (item.Pen != null)
		{
			pdfPen = item.Pen;
		}
		PdfFontBase pdfFontBase = this.currentFont;
		if (item.Font != null)
		{
			pdfFontBase = item.Font;
		}
		PdfStringFormat pdfStringFormat = this.currentFormat;
		if (item.StringFormat != null)
		{
			pdfStringFormat = item.StringFormat;
		}
		// With a page present, the remaining width must exceed zero and be at least the font size,
		// or layout stops with an exception.
		if ((this.availableSize.Width <= 0f || this.availableSize.Width < pdfFontBase.Size) && this.currentPage != null)
		{
			throw new Exception(PdfNamedAction.b("琹笆砪琲听瑦茬承畸笪婪钸崮沰妳瀴晶妸眺理砼妾琰聈瑶粌妲笆", 13));
		}
		this.availableSize.Height -= height;
		PdfMarkerBase marker = null;
		// Any list that is not a PdfList is treated as a PdfSortedList.
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// When an item continues from the previous page, layout resumes with the leftover text and
		// leftover marker text.
		if (state.wwq)
		{
			text = state.wws;
			markerText = state.wwt;
		}
		bool canDraw = true;
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = pdfLayouter.Layout(markerText, this.GetMarkerFont(marker, item), this.GetMarkerFormat(marker, item), this.availableSize);
			position += markerResult.ActualSize.Width;
			state.wwv = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// Ordered markers advance by the shared markerMaxWidth so that text aligns across the
			// list; unordered markers advance by their own width.
			markerResult = this.CreateMarkerResult(index, list, levels, item);
			if (markerResult != null)
			{
				if (list is PdfSortedList)
				{
					position += this.markerMaxWidth;
					state.wwv = this.markerMaxWidth;
				}
				else
				{
					position += markerResult.ActualSize.Width;
					state.wwv = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (this.currentPage != null)
				{
					// The marker must fit strictly inside the remaining height.
					canDraw = markerHeight < this.availableSize.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
			else
			{
				// A null result comes from image or template markers, whose size
				// CreateUnorderedMarkerResult set to a square of the font size.
				position += (marker as PdfMarker).Size.Width;
				state.wwv = (marker as PdfMarker).Size.Width;
				markerHeight = (marker as PdfMarker).Size.Height;
				if (this.currentPage != null)
				{
					canDraw = markerHeight < this.availableSize.Height;
				}
			}
		}
		// markerText is non-null only when resuming, so on a first pass this turns drawing back on
		// whatever the height checks above decided.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			// Text width is the available width less the marker width and the item's text indent,
			// or the list's if the item's is zero. For example, 400 - 20 - 10 = 370.
			textSize = this.availableSize;
			textSize.Width -= state.wwv;
			if (item.TextIndent != 0f)
			{
				textSize.Width -= item.TextIndent;
			}
			else
			{
				textSize.Width -= textIndent;
			}
			if ((textSize.Width <= 0f || textSize.Width < pdfFontBase.Size) && this.currentPage != null)
			{
				throw new Exception(PdfNamedAction.b("琹笆砪琲听瑦茬承畸笪婪钸崮沰妳瀴晶妸眺理砼妾琰聈瑶粌妲笆", 13));
			}
			float left = position;
			// In right-to-left lists the text moves left by the marker width, and also by the
			// indent when the text is aligned right or centred.
			if (marker.RightToLeft)
			{
				left -= state.wwv;
				if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
				{
					left -= indent;
				}
			}
			else if (item.TextIndent != 0f)
			{
				left += item.TextIndent;
			}
			else
			{
				left += textIndent;
			}
			// Without a page, alignment is forced to Left on a clone, so the shared format object
			// stays unchanged.
			if (this.currentPage == null && pdfStringFormat != null)
			{
				pdfStringFormat = (PdfStringFormat)pdfStringFormat.Clone();
				pdfStringFormat.Alignment = PdfTextAlignment.Left;
			}
			textResult = pdfLayouter.Layout(text, pdfFontBase, pdfStringFormat, textSize);
			RectangleF rectangle = new RectangleF(left, top, textSize.Width, textSize.Height);
			this.canvas.cef(textResult, pdfFontBase, pdfPen, pdfBrush, rectangle, pdfStringFormat);
			y = top;
			textHeight = textResult.ActualSize.Height;
		}
		// The row height is the taller of the text and the marker.
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		bool textFits = textResult == null || IsNullOrEmpty(textResult.Remainder);
		bool markerFits = markerResult == null || IsNullOrEmpty(markerResult.Remainder);
		if (textFits && markerFits && canDraw)
		{
			state.wwq = false;
		}
		else
		{
			// On overflow, y and height are zeroed so that the next page starts at the top, and
			// the remainders are kept for resuming. A remainder equal to the whole text means
			// nothing was drawn, so the marker is held back too.
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.wws = textResult.Remainder;
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				state.wws = null;
			}
			else
			{
				state.wws = item.Text;
			}
			if (markerResult != null)
			{
				state.wwt = markerResult.Remainder;
			}
			else
			{
				state.wwt = null;
			}
			state.wwq = true;
			state.wwr = 0f;
			this.currentBounds.Y = 0f;
		}
		if (textResult != null)
		{
			// The marker anchor follows the text's actual extent. For centred text with position
			// 70, width 370 and text 100 wide, it is 70 + 185 - 50 = 205.
			state.www = position;
			if (pdfStringFormat != null)
			{
				switch (pdfStringFormat.Alignment)
				{
				case PdfTextAlignment.Center:
					state.www = position + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					state.www = position + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}
			// In right-to-left lists the anchor moves past the text's right edge plus the text
			// indent, so the marker sits to the right of the text.
			if (marker.RightToLeft)
			{
				state.www += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.www += item.TextIndent;
				}
				else
				{
					state.www += textIndent;
				}
				if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
				{
					state.www -= indent;
				}
			}
		}
		// Custom-string markers are drawn whenever a layout result exists, even when the text did
		// not fit.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				this.DrawMarker(list, item, markerResult, top, state.www);
				state.wwu = true;
				state.wwv = markerResult.ActualSize.Width;
			}
			return;
		}
		// state.wwu stays true while an item spans pages, so the marker is drawn only on the first
		// page of that item.
		if (canDraw && !state.wwu)
		{
			state.wwu = this.DrawMarker(list, item, markerResult, top, state.www);
			if (list is PdfSortedList)
			{
				state.wwv = markerResult.ActualSize.Width;
			}
			else
			{
				state.wwv = (marker as PdfMarker).Size.Width;
			}
		}
	}

	private static bool IsNullOrEmpty(string value)
	{
		return value == null || value == string.Empty;
	}

	/// <summary>
	/// Item events are raised through axmi on CurrentList, not on the sublist being drawn.
	/// </summary>
	private void AfterItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs e = new EndItemLayoutEventArgs(item, page);
		this.CurrentList().axmi(e);
	}

	private void BeforeItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs e = new BeginItemLayoutEventArgs(item, page);
		this.CurrentList().axmi(e);
	}

	private ListEndPageLayoutEventArgs AfterPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs result = null;
		// Returns null when the event is off or there is no page, which LayoutPage treats as no
		// cancel and no next page.
		if (this.CurrentList().RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult layoutResult = new PdfLayoutResult(page, bounds);
			result = new ListEndPageLayoutEventArgs(layoutResult, list);
			this.CurrentList().bsu(result);
		}
		return result;
	}

	private bool BeforePageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		if (this.CurrentList().RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
			this.CurrentList().bsu(listBeginPageLayoutEventArgs);
			bool cancel = listBeginPageLayoutEventArgs.Cancel;
			// A begin-page handler may change the bounds; its values replace currentBounds, and
			// PaginateBounds are then no longer applied.
			this.currentBounds = listBeginPageLayoutEventArgs.Bounds;
			this.keepPaginateBounds = false;
			return cancel;
		}
		return false;
	}

	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListLevelState> levels, PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (list is PdfSortedList)
		{
			result = this.CreateOrderedMarkerResult(list, item, index, levels, false);
		}
		else
		{
			SizeF markerSize = SizeF.Empty;
			result = this.CreateUnorderedMarkerResult(list, item, ref markerSize);
		}
		return result;
	}

	/// <summary>
	/// CustomString lays out the marker's own text. Image and template styles return null and set
	/// the marker size to a font-size square. Other styles lay out the axom() string in
	/// ZapfDingbats. With a pen, ckz grows by twice the pen width in each dimension, for example
	/// 8x10 with pen width 1 becomes 10x12.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult pdfStringLayoutResult = null;
		PdfFontBase pdfFontBase = this.GetMarkerFont(marker, item);
		PdfStringFormat pdfStringFormat = this.GetMarkerFormat(marker, item);
		PdfStringLayouter pdfLayouter = new PdfStringLayouter();
		switch (marker.Style)
		{
		case PdfUnorderedMarkerStyle.CustomString:
			pdfStringLayoutResult = pdfLayouter.Layout(marker.Text, pdfFontBase, pdfStringFormat, this.availableSize);
			break;
		case PdfUnorderedMarkerStyle.CustomImage:
		case PdfUnorderedMarkerStyle.CustomTemplate:
			markerSize = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
			marker.Size = markerSize;
			break;
		default:
		{
			PdfFont font = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
			pdfStringLayoutResult = pdfLayouter.Layout(marker.axom(), font, null, this.availableSize);
			marker.Size = pdfStringLayoutResult.ActualSize;
			if (marker.Pen != null)
			{
				float width = pdfStringLayoutResult.ActualSize.Width + 2f * marker.Pen.Width;
				pdfStringLayoutResult.ckz = new SizeF(width, pdfStringLayoutResult.ActualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		}
		return pdfStringLayoutResult;
	}

	/// <summary>
	/// Builds the number plus suffix, unless the style is None. With MarkerHierarchy set, it
	/// prefixes each parent's saved text (wwm) and delimiter, nearest parent first. It stops at a
	/// parent that is not sorted, has style None, or lacks MarkerHierarchy. For example, "2" with
	/// "." and "3." gives "2.3.".
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListLevelState> levels, bool measureOnly)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker marker = pdfSortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (pdfSortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = pdfSortedList.Marker.axlv() + pdfSortedList.Marker.Suffix;
		}
		if (pdfSortedList.MarkerHierarchy)
		{
			ListLevelState[] array = levels.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				ListLevelState levelState = array[i];
				pdfSortedList = levelState.wwl() as PdfSortedList;
				if (pdfSortedList == null || pdfSortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = pdfSortedList.Marker;
				text = levelState.wwm() + marker.Delimiter + text;
				if (!pdfSortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}
		PdfStringLayouter pdfLayouter = new PdfStringLayouter();
		pdfSortedList = list as PdfSortedList;
		marker = pdfSortedList.Marker;
		PdfFontBase font = this.GetMarkerFont(marker, item);
		PdfStringFormat format = this.GetMarkerFormat(marker, item);
		// Measuring uses the full available width; drawing caps the width at markerMaxWidth and
		// applies the marker format.
		SizeF layoutSize = new SizeF(this.availableSize.Width, this.availableSize.Height);
		if (!measureOnly)
		{
			layoutSize.Width = this.markerMaxWidth;
			format = this.SetMarkerStringFormat(marker, format);
		}
		return pdfLayouter.Layout(text, font, format, layoutSize);
	}

	/// <summary>
	/// Works on a copy so the shared format is not altered. When the marker has no format of its
	/// own, numbers are right-aligned, or left-aligned in right-to-left lists, so they meet the
	/// text. Without a page the alignment is always Left.
	/// </summary>
	private PdfStringFormat SetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format == null)
		{
			format = new PdfStringFormat();
		}
		else
		{
			format = (PdfStringFormat)format.Clone();
		}
		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				format.Alignment = PdfTextAlignment.Left;
			}
		}
		if (this.currentPage == null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float posY, float posX)
	{
		// When the list font is taller than the marker, the marker is centred vertically: font 12
		// with marker 8 moves it down by 2. ckz.Height is then increased by the new posY.
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ckz.Height)
		{
			posY += list.Font.Size / 2f - markerResult.ckz.Height / 2f;
			markerResult.ckz.Height += posY;
		}
		if (list is PdfSortedList)
		{
			this.DrawOrderedMarker(list, markerResult, item, posX, posY);
		}
		else
		{
			this.DrawUnorderedMarker(list, markerResult, item, posX, posY);
		}
		return true;
	}

	/// <summary>
	/// Draws so the marker ends at posX. Without a layout result, it draws a font-size square at
	/// posX minus the font size.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float posX, float posY)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker marker = pdfList.Marker;
		PdfFontBase pdfFontBase = this.GetMarkerFont(marker, item);
		PdfPen pen = this.GetMarkerPen(marker, item);
		PdfBrush brush = this.GetMarkerBrush(marker, item);
		PdfStringFormat pdfStringFormat = this.GetMarkerFormat(marker, item);
		if (markerResult != null)
		{
			PointF location = new PointF(posX - markerResult.ActualSize.Width, posY);
			marker.Size = markerResult.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
				this.canvas.cef(markerResult, pdfFontBase, pen, brush, layoutRectangle, pdfStringFormat);
			}
			else
			{
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
				marker.axom(this.canvas, location, brush, pen);
			}
		}
		else
		{
			marker.Size = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
			PointF pointF = new PointF(posX - pdfFontBase.Size, posY);
			marker.axom(this.canvas, pointF, brush, pen);
		}
		return null;
	}

	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float posX, float posY)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
		PdfFontBase pdfFontBase = this.GetMarkerFont(pdfOrderedMarker, item);
		PdfStringFormat format = this.GetMarkerFormat(pdfOrderedMarker, item);
		PdfPen pen = this.GetMarkerPen(pdfOrderedMarker, item);
		PdfBrush brush = this.GetMarkerBrush(pdfOrderedMarker, item);
		// The box spans markerMaxWidth, ending at posX, so right-aligned numbers of different
		// widths all end at the same x.
		PointF location = new PointF(posX - this.markerMaxWidth, posY);
		RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
		layoutRectangle.Width = this.markerMaxWidth;
		format = this.SetMarkerStringFormat(pdfOrderedMarker, format);
		this.canvas.cef(markerResult, pdfFontBase, pen, brush, layoutRectangle, format);
		return markerResult;
	}

	/// <summary>
	/// The lookup order is marker, then item, then current font. The chosen font is written back to
	/// marker.Font, so later items find it there first.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase pdfFontBase = marker.Font;
		if (pdfFontBase == null)
		{
			pdfFontBase = item.Font;
			if (pdfFontBase == null)
			{
				pdfFontBase = this.currentFont;
			}
		}
		marker.Font = pdfFontBase;
		return pdfFontBase;
	}

	/// <summary>
	/// Uses the same marker-then-item-then-current fallback as the font lookup, but leaves the
	/// marker unchanged; the pen and brush lookups below work the same way.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat pdfStringFormat = marker.StringFormat;
		if (pdfStringFormat == null)
		{
			pdfStringFormat = item.StringFormat;
			if (pdfStringFormat == null)
			{
				pdfStringFormat = this.currentFormat;
			}
		}
		return pdfStringFormat;
	}

	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen pdfPen = marker.Pen;
		if (pdfPen == null)
		{
			pdfPen = item.Pen;
		}
		if (pdfPen == null)
		{
			pdfPen = this.currentPen;
		}
		return pdfPen;
	}

	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush pdfBrush = null;
		pdfBrush = marker.Brush;
		if (pdfBrush == null)
		{
			pdfBrush = item.Brush;
			if (pdfBrush == null)
			{
				pdfBrush = this.currentBrush;
			}
		}
		return pdfBrush;
	}
}
