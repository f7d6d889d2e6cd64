/*
 * Lays out a list of items, with nested sublists, onto a canvas or onto successive pages, drawing
 * each item's marker and wrapped text. LayoutAt, LayoutAtPoint and LayoutInBounds build one-page
 * parameters and pass them to the base Layout, and LayoutPage is the per-page override. LayoutPage
 * loops over pages, raising page events and calling LayoutItems. LayoutItems walks items
 * depth-first and saves the parent level's index, pens and marker column width on a stack of
 * ListLevelState. LayoutItem measures and draws one item, and when the text or marker does not fit
 * it stores the remainder in LayoutState so the next page resumes with it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;

/// <summary>
/// Represents PdfList layouter.
/// </summary>
internal partial class PdfListLayouter : ElementLayouter
{
	#region Fields.Public

	/// <summary>
	/// Get the layouted list.
	/// </summary>
	public PdfListBase CurrentList
	{
		// The as cast yields null when Element is not a PdfListBase.
		get { return Element as PdfListBase; }
	}
	#endregion

	#region Constructor
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfListLayouter"/> class with <paramref name="element"/> to be layouted.
	/// </summary>
	/// <param name="element"><see cref="PdfListBase"/> to be layouted.</param>
	public PdfListLayouter(PdfListBase element)
		: base(element)
	{
		// Holds one saved ListLevelState per parent level while a sublist is being laid out. It is
		// pushed on descent, popped when the sublist ends, and cleared at the end of LayoutPage.
		m_itemIndent = new Stack<ListLevelState>();

		// Stays true until a BeginPageLayout handler runs, and LayoutPage applies PaginateBounds
		// only while it is still true.
		m_firstPage = true;
	}
	#endregion

	#region Methods.Public

	/// <summary>
	/// Draws the element on the specified graphics.
	/// </summary>
	/// <param name="graphics">The canvas to layout the element on.</param>
	/// <param name="x">The X coordinate of the location where to start the layout.</param>
	/// <param name="y">The Y coordinate of the location where to start the layout.</param>
	public void LayoutAt(PdfCanvas graphics, float x, float y)
	{
		PointF location = new PointF(x, y);
		// An empty size makes LayoutPage fill the page's client area from this location when a
		// page is present.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		LayoutInBounds(graphics, bounds);
	}

	/// <summary>
	/// Draws the element on the specified graphics.
	/// </summary>
	/// <param name="graphics">The canvas to layout the element on.</param>
	/// <param name="location">The <see cref="PointF"/> that represents the location of the element.</param>
	public void LayoutAtPoint(PdfCanvas graphics, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		LayoutInBounds(graphics, bounds);
	}

	/// <summary>
	/// Draws the element on the specified graphics on one page.
	/// </summary>
	/// <param name="graphics">The graphics to layout the element on.</param>
	/// <param name="bounds">
	/// The <see cref="RectangleF"/> that represents the bounds of the element.
	/// The element will be layouted within this rectangle.
	/// </param>
	public void LayoutInBounds(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
			throw new ArgumentNullException("graphics");

		// Page is not set on the parameters built here, so drawing goes to this canvas unless
		// LayoutPage finds a page.
		m_canvas = graphics;

		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		param.Format = new PdfTextLayout();
		// OnePage makes the page loop in LayoutPage stop after its first pass, even if items
		// remain.
		param.Format.Layout = PdfLayoutType.OnePage;

		Layout(param);
	}

	/// <summary>
	/// Layouts the list.
	/// </summary>
	/// <param name="param">The parameters.</param>
	/// <returns>The layout result.</returns>
	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		// A null page means drawing on a bare canvas: no events are raised, no height checks block
		// markers and no width exceptions are thrown.
		m_currPage = param.Page;

		// Initializes the Bounds
		m_bounds = param.Bounds;
		RectangleF bounds = param.Bounds;

		// With a location of (50, 100), an empty size and a client size of 595 x 842, the usable
		// area becomes 545 x 742.
		if (bounds.Size == SizeF.Empty && m_currPage != null)
		{
			m_bounds.Size = m_currPage.GetClientSize();
			m_bounds.Width -= m_bounds.X;
			m_bounds.Height -= m_bounds.Y;
		}

		if (m_currPage != null)
			m_canvas = m_currPage.Canvas;

		// Broken false means the first item starts fresh rather than resuming a remainder.
		LayoutState state = new LayoutState();
		state.Broken = false;
		state.Y = m_bounds.Y;

		m_list = CurrentList;
		m_textIndent = CurrentList.Indent;
		// SetPens copies only the list's non-null values, and the two checks below supply a black
		// brush and the document font when the list has none.
		SetPens(CurrentList);

		if (CurrentList.Brush == null)
			m_brush = PdfBrushes.Black;

		if (CurrentList.Font == null)
			m_font = PdfNewDocument.DefaultFont;

		// The marker column width is measured once per ordered list so that every number shares
		// one right edge.
		if (m_list is PdfSortedList)
			m_itemLength = CalcItemLength(m_list as PdfSortedList, m_itemIndent);

		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

		// m_finished is set by LayoutItems only after the root list and all its sublists are
		// exhausted.
		while (!m_finished)
		{
			// Raise BeginPageLayout event.
			bool cancel = RaiseBeginPageLayout(m_bounds, m_currPage, m_list);
			// Reset after the event, because a handler may have replaced m_bounds.
			state.Y = m_bounds.Y;
			ListEndPageLayoutEventArgs endArgs = null;

			if (!cancel)
			{
				state = LayoutItems(state);
				endArgs = RaiseEndPageLayout(m_bounds, m_currPage, m_list);
				cancel = endArgs != null && endArgs.Cancel;
			}

			// One-page layout or a cancel ends the loop even when items remain unfinished.
			if (onePage || cancel)
				break;

			if (m_currPage == null || m_finished)
				continue;

			// A handler-supplied NextPage takes precedence over the page GetNextPage returns.
			if (endArgs != null && endArgs.NextPage != null)
				m_currPage = endArgs.NextPage;
			else
				m_currPage = GetNextPage(m_currPage);

			m_canvas = m_currPage.Canvas;

			// An empty requested size means fill each new page, so the size is recomputed from
			// that page's client area.
			if (param.Bounds.Size == SizeF.Empty)
			{
				m_bounds.Size = m_currPage.GetClientSize();
				m_bounds.Width -= m_bounds.X;
				m_bounds.Height -= m_bounds.Y;
			}

			// PaginateBounds replaces the bounds only when no BeginPageLayout handler has run yet.
			if (param.Format != null && param.Format.UsePaginateBounds && m_firstPage)
				m_bounds = param.Format.PaginateBounds;
		}

		// Emptying the stack lets a later layout start at the root level.
		m_itemIndent.Clear();
		// m_currHeight holds the height summed by LayoutItems on the pass that finished the list.
		RectangleF resultBounds = new RectangleF(m_bounds.X, state.Y, m_bounds.Width, m_currHeight);
		return new PdfLayoutResult(m_currPage, resultBounds);
	}
	#endregion

	#region Methods.private

	/// <summary>
	/// Calculates the length of ordered list items.
	/// </summary>
	private float CalcItemLength(PdfSortedList sortedList, Stack<ListLevelState> itemIndentList)
	{
		// Starts at -1, so an empty list yields -1.
		float width = -1f;

		for (int i = 0; i < sortedList.Items.Count; i++)
		{
			// Numbers start at StartNumber. Measure-only mode lays each marker out in the full
			// current width, so widths of "9." and "10." are compared unclipped and the widest
			// wins.
			PdfStringLayoutResult layoutResult = CreateOrderedMarkerResult(sortedList, sortedList.Items[i], i + sortedList.Marker.StartNumber, itemIndentList, true);

			if (width < layoutResult.ActualSize.Width)
				width = layoutResult.ActualSize.Width;
		}

		return width;
	}

	/// <summary>
	/// Only non-null values replace the fields, so a sublist without its own font, pen, brush or
	/// format inherits the enclosing level's.
	/// </summary>
	private void SetPens(PdfListBase sublist)
	{
		// If list doesn't have a font, pen, etc. - uses a document defaults.
		if (sublist.Font != null)
			m_font = sublist.Font;

		if (sublist.Pen != null)
			m_pen = sublist.Pen;

		if (sublist.Brush != null)
			m_brush = sublist.Brush;

		if (sublist.StringFormat != null)
			m_stringFormat = sublist.StringFormat;
	}

	/// <summary>
	/// On descent this runs before the sublist's SetPens, so the owning item's settings apply first
	/// and the sublist's own settings win over them.
	/// </summary>
	private void SetPens(PdfListItem listItem)
	{
		// If item doesn't have a font, pen, etc. - uses a list defaults.
		if (listItem.Font != null)
			m_font = listItem.Font;

		if (listItem.Pen != null)
			m_pen = listItem.Pen;

		if (listItem.Brush != null)
			m_brush = listItem.Brush;

		if (listItem.StringFormat != null)
			m_stringFormat = listItem.StringFormat;
	}

	/// <summary>
	/// Layouts the items of the current list and its sublists until the page is full or the list ends.
	/// </summary>
	private LayoutState LayoutItems(LayoutState state)
	{
		// itemHeight is passed by reference and persists between items. LayoutItem adds the
		// previous item's height to posY to find the next item's top.
		float itemHeight = 0f;
		float totalHeight = 0f;
		float posY = m_bounds.Y;
		float posX = m_bounds.X;

		// Width is narrowed by the accumulated indent of every open level, which survives across
		// pages.
		m_currSize = m_bounds.Size;
		m_currSize.Width -= m_textIndent;

		while (true)
		{
			// m_itemIndex persists across pages, so a new page resumes at the item that was
			// broken.
			if (m_itemIndex < m_list.Items.Count)
			{
				PdfListItem listItem = m_list.Items[m_itemIndex];

				// Skipped when resuming a broken item, so the begin event fires once per item. The
				// end event below fires only once the item is complete.
				if (m_currPage != null && !state.Broken)
					RaiseBeginItemLayout(listItem, m_currPage);

				LayoutItem(ref state, posX, m_list, m_itemIndex, m_textIndent, m_itemIndent, listItem, ref itemHeight, ref posY);
				totalHeight += itemHeight;

				// Returns without advancing the index, so the next page continues the same item
				// with the stored remainder.
				if (state.Broken)
					return state;

				if (m_currPage != null)
					RaiseEndItemLayout(listItem, m_currPage);

				// Cleared so the next item's marker is drawn.
				state.MarkerWritten = false;

				if (listItem.SubList != null && listItem.SubList.Items.Count > 0)
				{
					// Besides index and pens, the ordered case records the parent item's number
					// and column width, which hierarchical markers such as "2.3." and the later
					// pop need.
					if (m_list is PdfSortedList)
					{
						PdfSortedList sortedList = m_list as PdfSortedList;
						sortedList.Marker.CurrentIndex = m_itemIndex;

						ListLevelState level = new ListLevelState(m_list, m_itemIndex, sortedList.Marker.GetNumber());
						level.Brush = m_brush;
						level.Font = m_font;
						level.StringFormat = m_stringFormat;
						level.Pen = m_pen;
						level.ItemLength = m_itemLength;
						m_itemIndent.Push(level);
					}
					else
					{
						ListLevelState level = new ListLevelState(m_list, m_itemIndex);
						level.Brush = m_brush;
						level.Font = m_font;
						level.StringFormat = m_stringFormat;
						level.Pen = m_pen;
						m_itemIndent.Push(level);
					}

					// Descends into the sublist, and the next loop pass lays out its first item.
					m_list = listItem.SubList;

					if (m_list is PdfSortedList)
						m_itemLength = CalcItemLength(m_list as PdfSortedList, m_itemIndent);

					// Set to -1 because the increment below makes it 0.
					m_itemIndex = -1;
					m_textIndent += m_list.Indent;
					m_currSize.Width -= m_list.Indent;
					SetPens(listItem);
					SetPens(m_list);
				}

				m_itemIndex++;
			}
			else if (m_itemIndent.Count != 0)
			{
				// The index resumes after the item that owned the sublist. The indent is removed
				// using the child list before m_list is switched back to the parent, so this order
				// of steps matters.
				ListLevelState level = m_itemIndent.Pop();
				m_itemIndex = level.Index + 1;
				m_textIndent -= m_list.Indent;
				m_currSize.Width += m_list.Indent;
				m_itemLength = level.ItemLength;
				m_brush = level.Brush;
				m_pen = level.Pen;
				m_font = level.Font;
				m_stringFormat = level.StringFormat;
				m_list = level.List;
			}
			else
			{
				// Reached only with the stack empty and the root list exhausted.
				m_currHeight = totalHeight;
				m_finished = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Layouts one list item with its marker.
	/// </summary>
	private void LayoutItem(ref LayoutState state, float posX, PdfListBase sublist, int index, float indent, Stack<ListLevelState> itemIndentList, PdfListItem listItem, ref float height, ref float posY)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		bool markerDrawn = false;
		// List-level gap between marker and text, used when the item's own TextIndent is zero.
		float textIndent = sublist.TextIndent;
		// The item's top is the previous item's top plus its height.
		float currY = height + posY;
		// Starts at the level's left indent. Adding the marker width makes it the marker's right
		// edge, which is also where the text begins.
		float markerX = indent + posX;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF size = m_currSize;
		string itemText = listItem.Text;
		string markerText = null;

		// The item's brush, pen, font and format override the level's values for this item only,
		// leaving the fields unchanged.
		PdfBrush brush = m_brush;
		if (listItem.Brush != null)
			brush = listItem.Brush;

		PdfPen pen = m_pen;
		if (listItem.Pen != null)
			pen = listItem.Pen;

		PdfFontBase font = m_font;
		if (listItem.Font != null)
			font = listItem.Font;

		PdfStringFormat format = m_stringFormat;
		if (listItem.StringFormat != null)
			format = listItem.StringFormat;

		// On a page, a usable width below the font size raises an exception.
		if ((m_currSize.Width <= 0f || m_currSize.Width < font.Size) && m_currPage != null)
			throw new Exception("");

		// The remaining height on the page shrinks by the previous item's height.
		m_currSize.Height -= height;

		PdfMarkerBase marker = null;
		if (sublist is PdfList)
			marker = (sublist as PdfList).Marker;
		else
			marker = (sublist as PdfSortedList).Marker;

		// A resumed item continues with the stored text and marker remainders instead of the full
		// text.
		if (state.Broken)
		{
			itemText = state.ItemText;
			markerText = state.MarkerText;
		}

		bool canDraw = true;

		// Only a resumed custom-string marker reaches this branch, and its leftover text is laid
		// out again.
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, listItem), GetMarkerStringFormat(marker, listItem), m_currSize);
			markerX += markerResult.ActualSize.Width;
			state.MarkerWidth = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// Returns null for image and template markers, which are handled by the else branch
			// below.
			markerResult = CreateMarkerResult(index, sublist, itemIndentList, listItem);

			if (markerResult != null)
			{
				// Ordered markers all use the shared column width m_itemLength rather than their
				// own width.
				if (sublist is PdfSortedList)
				{
					markerX += m_itemLength;
					state.MarkerWidth = m_itemLength;
				}
				else
				{
					markerX += markerResult.ActualSize.Width;
					state.MarkerWidth = markerResult.ActualSize.Width;
				}

				markerHeight = markerResult.ActualSize.Height;

				// On a page, the marker must fit in the remaining height.
				if (m_currPage != null)
					canDraw = markerHeight < m_currSize.Height;

				if (markerResult.Empty)
					canDraw = false;
			}
			else
			{
				PdfMarker unorderedMarker = marker as PdfMarker;
				markerX += unorderedMarker.Size.Width;
				state.MarkerWidth = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;

				if (m_currPage != null)
					canDraw = markerHeight < m_currSize.Height;
			}
		}

		// markerText is null for every fresh item, so the height checks above block drawing only
		// while a marker remainder is being resumed.
		if (markerText == null || markerText == string.Empty)
			canDraw = true;

		if (itemText != null && canDraw)
		{
			// For example, with 400 available, a 12-wide marker and a text gap of 5, the text
			// wraps within 383.
			size = m_currSize;
			size.Width -= state.MarkerWidth;

			if (listItem.TextIndent != 0f)
				size.Width -= listItem.TextIndent;
			else
				size.Width -= textIndent;

			if ((size.Width <= 0f || size.Width < font.Size) && m_currPage != null)
				throw new Exception("");

			float textX = markerX;

			// Right-to-left moves the text back to the marker's left edge. Right or centered
			// alignment moves it further left by the level indent.
			if (marker.RightToLeft)
			{
				textX -= state.MarkerWidth;

				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
					textX -= indent;
			}
			else if (listItem.TextIndent != 0f)
			{
				textX += listItem.TextIndent;
			}
			else
			{
				textX += textIndent;
			}

			// Without a page, alignment is forced to left on a clone so that the caller's format
			// is not altered.
			if (m_currPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}

			// The layouter wraps the text into the size, and whatever does not fit is returned as
			// Remainder.
			textResult = layouter.Layout(itemText, font, format, size);
			RectangleF textBounds = new RectangleF(textX, currY, size.Width, size.Height);
			m_canvas.DrawStringLayoutResult(textResult, font, pen, brush, textBounds, format);
			// Records this item's top so that the next item is placed below it.
			posY = currY;
			textHeight = textResult.ActualSize.Height;
		}

		// The item's height is the taller of its text and its marker.
		height = textHeight < markerHeight ? markerHeight : textHeight;

		bool textDone = textResult == null || IsNullOrEmpty(textResult.Remainder);
		bool markerDone = markerResult == null || IsNullOrEmpty(markerResult.Remainder);

		if (textDone && markerDone && canDraw)
		{
			state.Broken = false;
		}
		else
		{
			// Zeroing these values and m_bounds.Y makes the continuation, and every later page,
			// start at the top.
			posY = 0f;
			height = 0f;

			if (textResult != null)
			{
				state.ItemText = textResult.Remainder;

				// When none of the text fit, canDraw turns false so the marker is drawn on the
				// next page together with the text.
				if (textResult.Remainder == listItem.Text)
					canDraw = false;
			}
			else if (canDraw)
			{
				state.ItemText = null;
			}
			else
			{
				// When neither text nor marker could be drawn, the whole text is kept for the next
				// page.
				state.ItemText = listItem.Text;
			}

			if (markerResult != null)
				state.MarkerText = markerResult.Remainder;
			else
				state.MarkerText = null;

			state.Broken = true;
			state.Y = 0f;
			m_bounds.Y = 0f;
		}

		if (textResult != null)
		{
			// MarkerX is the marker's right edge. For centered text it is shifted by half the
			// slack: with markerX 60, width 300 and text width 100, it becomes 60 + 150 - 50 =
			// 160.
			state.MarkerX = markerX;

			if (format != null)
			{
				switch (format.Alignment)
				{
					case PdfTextAlignment.Center:
						state.MarkerX = markerX + size.Width / 2f - textResult.ActualSize.Width / 2f;
						break;
					case PdfTextAlignment.Right:
						state.MarkerX = markerX + size.Width - textResult.ActualSize.Width;
						break;
				}
			}

			// Right-to-left places the marker after the end of the text, past the text gap.
			if (marker.RightToLeft)
			{
				state.MarkerX += textResult.ActualSize.Width;

				if (listItem.TextIndent != 0f)
					state.MarkerX += listItem.TextIndent;
				else
					state.MarkerX += textIndent;

				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
					state.MarkerX -= indent;
			}
		}

		// Custom-string markers are drawn whenever a result exists, including resumed ones. Other
		// markers are drawn once, because MarkerWritten blocks redrawing after a break.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(sublist, listItem, markerResult, currY, state.MarkerX);
				state.MarkerWritten = true;
				state.MarkerWidth = markerResult.ActualSize.Width;
			}
		}
		else if (canDraw && !state.MarkerWritten)
		{
			markerDrawn = DrawMarker(sublist, listItem, markerResult, currY, state.MarkerX);
			state.MarkerWritten = markerDrawn;

			if (sublist is PdfSortedList)
				state.MarkerWidth = markerResult.ActualSize.Width;
			else
				state.MarkerWidth = (marker as PdfMarker).Size.Width;
		}
	}

	/// <summary>
	/// Returns true for null or "" and false for any other string.
	/// </summary>
	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
			return text == string.Empty;

		return true;
	}

	/// <summary>
	/// Events go to the root list even for items of sublists.
	/// </summary>
	private void RaiseEndItemLayout(PdfListItem listItem, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(listItem, page);
		CurrentList.OnEndItemLayout(args);
	}

	private void RaiseBeginItemLayout(PdfListItem listItem, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(listItem, page);
		CurrentList.OnBeginItemLayout(args);
	}

	/// <summary>
	/// Returns null when the event is disabled or there is no page, and LayoutPage then treats the
	/// page as not cancelled.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs args = null;

		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult result = new PdfLayoutResult(page, bounds);
			args = new ListEndPageLayoutEventArgs(result, list);
			CurrentList.OnEndPageLayout((EndPageLayoutEventArgs)args);
		}

		return args;
	}

	/// <summary>
	/// A handler may change the bounds, and reading them back makes m_bounds follow the change.
	/// Running a handler also stops PaginateBounds from applying.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;

		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.OnBeginPageLayout((BeginPageLayoutEventArgs)args);
			cancel = args.Cancel;
			m_bounds = args.Bounds;
			m_firstPage = false;
		}

		return cancel;
	}

	/// <summary>
	/// Creates the marker layout result of the item.
	/// </summary>
	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase sublist, Stack<ListLevelState> itemIndentList, PdfListItem listItem)
	{
		PdfStringLayoutResult layoutResult = null;

		// Dispatches on the list type. The unordered path's marker size output is discarded here.
		if (sublist is PdfSortedList)
		{
			layoutResult = CreateOrderedMarkerResult(sublist, listItem, index, itemIndentList, false);
		}
		else
		{
			SizeF markerSize = SizeF.Empty;
			layoutResult = CreateUnorderedMarkerResult(sublist, listItem, ref markerSize);
		}

		return layoutResult;
	}

	/// <summary>
	/// Creates the marker layout result of an unordered list item.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase sublist, PdfListItem listItem, ref SizeF markerSize)
	{
		PdfMarker marker = (sublist as PdfList).Marker;
		PdfStringLayoutResult layoutResult = null;
		PdfFontBase markerFont = GetMarkerFont(marker, listItem);
		PdfStringFormat markerStringFormat = GetMarkerStringFormat(marker, listItem);
		PdfStringLayouter layouter = new PdfStringLayouter();

		// A custom string is laid out as text. An image or template returns null with a square
		// size equal to the font size. Any other style lays out a ZapfDingbats glyph, grown by
		// twice the pen width, so a 10 x 12 glyph with a 1-wide pen becomes 12 x 14.
		switch (marker.Style)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				layoutResult = layouter.Layout(marker.Text, markerFont, markerStringFormat, m_currSize);
				break;

			case PdfUnorderedMarkerStyle.CustomImage:
			case PdfUnorderedMarkerStyle.CustomTemplate:
				markerSize = new SizeF(markerFont.Size, markerFont.Size);
				marker.Size = markerSize;
				break;

			default:
				PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
				layoutResult = layouter.Layout(marker.GetMarkerText(), symbolFont, null, m_currSize);
				marker.Size = layoutResult.ActualSize;

				if (marker.Pen != null)
				{
					layoutResult.m_actualSize = new SizeF(layoutResult.ActualSize.Width + 2f * marker.Pen.Width,
						layoutResult.ActualSize.Height + 2f * marker.Pen.Width);
				}
				break;
		}

		return layoutResult;
	}

	/// <summary>
	/// Creates the marker layout result of an ordered list item.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase sublist, PdfListItem listItem, int index, Stack<ListLevelState> itemIndentList, bool measureOnly)
	{
		PdfSortedList orderedList = sublist as PdfSortedList;
		PdfOrderedMarker orderedMarker = orderedList.Marker;
		// Setting CurrentIndex first makes GetNumber produce this item's number.
		orderedMarker.CurrentIndex = index;
		string text = string.Empty;

		if (orderedList.Marker.Style != PdfNumberStyle.None)
			text = orderedList.Marker.GetNumber() + orderedList.Marker.Suffix;

		if (orderedList.MarkerHierarchy)
		{
			// Stack ToArray lists the innermost parent first, so prepending each level builds
			// outer-to-inner text: parent "2", delimiter "." and own "3." give "2.3.". The walk
			// stops at a non-ordered or unnumbered level, or at one without hierarchy.
			ListLevelState[] levels = itemIndentList.ToArray();

			for (int i = 0; i < levels.Length; i++)
			{
				ListLevelState level = levels[i];
				orderedList = level.List as PdfSortedList;

				if (orderedList == null || orderedList.Marker.Style == PdfNumberStyle.None)
					break;

				orderedMarker = orderedList.Marker;
				text = string.Concat(level.Number, orderedMarker.Delimiter, text);

				if (!orderedList.MarkerHierarchy)
					break;
			}
		}

		PdfStringLayouter layouter = new PdfStringLayouter();
		orderedList = sublist as PdfSortedList;
		orderedMarker = orderedList.Marker;
		PdfFontBase markerFont = GetMarkerFont(orderedMarker, listItem);
		PdfStringFormat markerStringFormat = GetMarkerStringFormat(orderedMarker, listItem);
		SizeF layoutSize = new SizeF(m_currSize.Width, m_currSize.Height);

		// Drawing clips the marker to the shared column width and applies the marker alignment,
		// while measuring keeps the full width so the column is not limited by itself.
		if (!measureOnly)
		{
			layoutSize.Width = m_itemLength;
			markerStringFormat = GetMarkerStringFormat(orderedMarker, markerStringFormat);
		}

		return layouter.Layout(text, markerFont, markerStringFormat, layoutSize);
	}

	/// <summary>
	/// Creates the string format of an ordered marker.
	/// </summary>
	private PdfStringFormat GetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat stringFormat)
	{
		// Works on a clone, or on a new format, so the format passed in is never modified.
		if (stringFormat != null)
			stringFormat = (PdfStringFormat)stringFormat.Clone();
		else
			stringFormat = new PdfStringFormat();

		// Without the marker's own format, numbers are right-aligned to the column edge, or
		// left-aligned for right-to-left.
		if (marker.StringFormat == null)
		{
			stringFormat.Alignment = PdfTextAlignment.Right;

			if (marker.RightToLeft)
				stringFormat.Alignment = PdfTextAlignment.Left;
		}

		// Without a page, alignment is always left.
		if (m_currPage == null)
		{
			stringFormat = (PdfStringFormat)stringFormat.Clone();
			stringFormat.Alignment = PdfTextAlignment.Left;
		}

		return stringFormat;
	}

	/// <summary>
	/// Draws the marker of the item.
	/// </summary>
	private bool DrawMarker(PdfListBase sublist, PdfListItem listItem, PdfStringLayoutResult layoutResult, float posY, float posX)
	{
		// If the marker is lower than the list font, align it to the middle vertically.
		if (sublist.Font != null && layoutResult != null && sublist.Font.Size > layoutResult.m_actualSize.Height)
		{
			// Centers a marker shorter than the list font: a font size of 12 and a marker height
			// of 8 move it down by 2. The added height is written into the layout result itself.
			posY += sublist.Font.Size / 2f - layoutResult.m_actualSize.Height / 2f;
			layoutResult.m_actualSize.Height += posY;
		}

		// Always reports the marker as drawn.
		if (sublist is PdfSortedList)
			LayoutOrderedWithIndent(sublist, layoutResult, listItem, posX, posY);
		else
			LayoutUnordered(sublist, layoutResult, listItem, posX, posY);

		return true;
	}

	/// <summary>
	/// Draws unordered list marker.
	/// </summary>
	/// <param name="sublist">The sublist item.</param>
	/// <param name="layoutResult">The marker layout result.</param>
	/// <param name="listItem">The listItem item.</param>
	/// <param name="currIndent">The X coordinate of the location where to start the layout.</param>
	/// <param name="currOffset">The Y coordinate of the location where to start the layout.</param>
	private PdfStringLayoutResult LayoutUnordered(PdfListBase sublist, PdfStringLayoutResult layoutResult, PdfListItem listItem, float currIndent, float currOffset)
	{
		PdfList unorderedList = sublist as PdfList;
		PdfMarker marker = unorderedList.Marker;

		PdfFontBase markerFont = GetMarkerFont(marker, listItem);
		PdfPen markerPen = GetMarkerPen(marker, listItem);
		PdfBrush markerBrush = GetMarkerBrush(marker, listItem);
		PdfStringFormat markerStringFormat = GetMarkerStringFormat(marker, listItem);

		// A null result is an image or template marker, drawn as a font-size square whose right
		// edge is at currIndent.
		if (layoutResult == null)
		{
			// Draws a custom image, template, etc.
			marker.Size = new SizeF(markerFont.Size, markerFont.Size);
			marker.Draw(m_canvas, new PointF(currIndent - markerFont.Size, currOffset), markerBrush, markerPen);
			return null;
		}

		// Places the marker so that its right edge lies at currIndent.
		PointF drawPoint = new PointF(currIndent - layoutResult.ActualSize.Width, currOffset);
		marker.Size = layoutResult.ActualSize;

		if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
			marker.Draw(m_canvas, drawPoint, markerBrush, markerPen);
		}
		else
		{
			RectangleF bounds = new RectangleF(drawPoint, layoutResult.ActualSize);
			m_canvas.DrawStringLayoutResult(layoutResult, markerFont, markerPen, markerBrush, bounds, markerStringFormat);
		}

		return null;
	}

	/// <summary>
	/// Draws ordered list marker with indent.
	/// </summary>
	/// <param name="sublist">The <see cref="PdfListBase"/> item.</param>
	/// <param name="layoutResult">The <see cref="PdfStringLayoutResult"/> that contains text to be drawn.</param>
	/// <param name="listItem">The <see cref="PdfListItem"/> item where to start the layout.</param>
	/// <param name="currIndent">The X coordinate.</param>
	/// <param name="currOffset">The Y coordinate.</param>
	private PdfStringLayoutResult LayoutOrderedWithIndent(PdfListBase sublist, PdfStringLayoutResult layoutResult, PdfListItem listItem, float currIndent, float currOffset)
	{
		PdfSortedList orderedList = sublist as PdfSortedList;
		PdfOrderedMarker orderedMarker = orderedList.Marker;

		PdfFontBase markerFont = GetMarkerFont(orderedMarker, listItem);
		PdfStringFormat markerStringFormat = GetMarkerStringFormat(orderedMarker, listItem);
		PdfPen markerPen = GetMarkerPen(orderedMarker, listItem);
		PdfBrush markerBrush = GetMarkerBrush(orderedMarker, listItem);

		// Draws into a box one column wide ending at currIndent, so the alignment chosen by
		// GetMarkerStringFormat decides where the number sits.
		PointF drawPoint = new PointF(currIndent - m_itemLength, currOffset);
		RectangleF bounds = new RectangleF(drawPoint, layoutResult.ActualSize);
		bounds.Width = m_itemLength;
		markerStringFormat = GetMarkerStringFormat(orderedMarker, markerStringFormat);

		m_canvas.DrawStringLayoutResult(layoutResult, markerFont, markerPen, markerBrush, bounds, markerStringFormat);

		return layoutResult;
	}

	/// <summary>
	/// Find marker's font, if it doesn't have font, then use item's font, then the list's font.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem listItem)
	{
		PdfFontBase font;
		if (marker.Font == null)
		{
			if (listItem.Font != null)
			{
				font = listItem.Font;
			}
			else
			{
				font = this.m_font;
			}
		}
		else
		{
			font = marker.Font;
		}
		// The resolved font is written back to the marker, so later calls for that marker return
		// this font even when another item has its own.
		marker.Font = font;
		return font;
	}

	/// <summary>
	/// Find marker's pen, if it doesn't have pen, then use item's pen, then the list's pen.
	/// </summary>
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem listItem)
	{
		// Resolved in the order marker, then item, then current level, with nothing written back.
		PdfPen pen;
		if (marker.Pen == null)
		{
			if (listItem.Pen != null)
			{
				pen = listItem.Pen;
			}
			else
			{
				pen = this.m_pen;
			}
		}
		else
		{
			pen = marker.Pen;
		}
		return pen;
	}

	/// <summary>
	/// Find marker's stringformat, if it doesn't have stringformat, then use item's stringformat, then the list's stringformat.
	/// </summary>
	private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem listItem)
	{
		// Resolved in the order marker, then item, then current level, and the returned object may
		// be the caller's own format.
		PdfStringFormat stringFormat;
		if (marker.StringFormat == null)
		{
			if (listItem.StringFormat != null)
			{
				stringFormat = listItem.StringFormat;
			}
			else
			{
				stringFormat = this.m_stringFormat;
			}
		}
		else
		{
			stringFormat = marker.StringFormat;
		}
		return stringFormat;
	}

	/// <summary>
	/// Find marker's brush, if it doesn't have brush, then use item's brush, then the list's brush.
	/// </summary>
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem listItem)
	{
		// Resolved in the order marker, then item, then current level, with nothing written back.
		PdfBrush brush;
		if (marker.Brush == null)
		{
			if (listItem.Brush != null)
			{
				brush = listItem.Brush;
			}
			else
			{
				brush = this.m_brush;
			}
		}
		else
		{
			brush = marker.Brush;
		}
		return brush;
	}

	#endregion
}
