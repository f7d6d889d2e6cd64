/*
 * Lays out a bulleted or numbered list, which may be nested, onto a single canvas or across a run
 * of pages, and draws each item's marker and text. LayoutPage loops once per page and calls
 * LayoutList until m_finished is set, a handler cancels, or one-page mode stops it. LayoutList
 * walks the items depth first. Before it enters a sublist it pushes the parent list, item index,
 * drawing settings and number width onto m_stack, and it restores them when the sublist runs out.
 * LayoutItem measures and draws one item; when the text or marker does not fit, it stores the
 * remainder in LayoutState and flags a page break so the next page resumes there. m_index,
 * m_indent, m_currSize and the current brush, pen, font and format persist between pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class ListLayouter : ElementLayouter
{
	#region Constructors 

	/// <summary>
	/// The stack starts empty and m_isStart starts true. RaiseBeginPage clears m_isStart once a
	/// begin-page handler has run, and after that PaginateBounds no longer replace the bounds of
	/// following pages.
	/// </summary>
	public ListLayouter(PdfListBase list)
		:base(list)
	{
		m_stack = new Stack<ListStackEntry>();
		m_isStart = true;
	}
	#endregion


	#region Properties

	/// <summary>
	/// Returns null when Element is not a PdfListBase.
	/// </summary>
	public PdfListBase OwnerList
	{
		get
		{
			return Element as PdfListBase;
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// The empty size tells LayoutPage to fill the page's client area from this point whenever a
	/// page is present.
	/// </summary>
	public void LayoutAt(PdfCanvas canvas, float x, float y)
	{
		PointF p = new PointF(x,y);
		RectangleF bounds = new RectangleF(p, SizeF.Empty);
		LayoutInRectangle(canvas, bounds);
	}		
        
	public void LayoutAtPoint(PdfCanvas canvas, PointF p)
	{
		RectangleF bounds = new RectangleF(p, SizeF.Empty);
		LayoutInRectangle(canvas, bounds);
	}

	/// <summary>
	/// The OnePage layout type makes LayoutPage stop after one pass, even when items remain. A null
	/// canvas throws before any state changes.
	/// </summary>
	public void LayoutInRectangle(PdfCanvas canvas, RectangleF bounds)
	{
		if (canvas == null)
		{
			int num11 = 18;
			throw new ArgumentNullException(PdfNamedAction.GetString("c#7I6OnoSK64mO6um74OiO747ulunrJ86agYA=", num11));
		}
		// The canvas is stored here because LayoutPage replaces it only when a page is supplied.
		m_canvas = canvas;

		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		param.Format = new PdfTextLayout();
		param.Format.Layout = PdfLayoutType.OnePage;
		base.Layout(param);
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		m_currentPage = param.Page;
		m_currentBound = param.Bounds;
		RectangleF rect = param.Bounds;

		// For example, bounds at (50, 100) with an empty size on a page whose client size is
		// 500x700 become 450x600, because the offset is taken off each side.
		if (rect.Size == SizeF.Empty && m_currentPage != null)
		{
			m_currentBound.Size = m_currentPage.GetClientSize();
			m_currentBound.Width -= m_currentBound.X;
			m_currentBound.Height -= m_currentBound.Y;
		}

		if (m_currentPage != null)
		{
			m_canvas = m_currentPage.Canvas;
		}

		LayoutState state = new LayoutState();
		state.PageBreak = false;
		state.StartY = m_currentBound.Y;
		m_currentList = OwnerList;
		m_indent = OwnerList.Indent;
		// SetListParameters copies only non-null values, so black and the default font apply only
		// when the list itself has none.
		SetListParameters(OwnerList);
		if (OwnerList.Brush == null)
			currentBrush = PdfBrushes.Black;
		if (OwnerList.Font == null)
			currentFont = PdfNewDocument.DefaultFont;
		// The widest number is measured up front so every marker of a numbered list shares one
		// column width and the item texts line up.
		if (m_currentList is PdfSortedList)
			maximumNumberWidth = CalculateMaximumNumberWidth(m_currentList as PdfSortedList, m_stack);

		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!m_finished)
		{
			// raise BeginLayoutPage event if needed. This event can change
			// the destination bounds and cancel further layouting.
			bool cancel = RaiseBeginPage(m_currentBound, m_currentPage, m_currentList);
			// StartY is read again because a begin-page handler may have moved m_currentBound.
			state.StartY = m_currentBound.Y;
			ListEndPageLayoutEventArgs ev = null;
			if (!cancel)
			{
				state = LayoutList(state);
				ev = RaiseEndPage(m_currentBound, m_currentPage, m_currentList);
				cancel = ev != null && ev.Cancel;
			}

			// In one-page mode the loop ends here, and m_finished stays false if items are left.
			if (onePage || cancel)
				break;

			if (m_currentPage == null || m_finished)
				continue;

			// An end-page handler can choose the next page; otherwise the next page comes from
			// GetNextPdfPage.
			if (ev != null && ev.NextPage != null)
				m_currentPage = ev.NextPage;
			else
				m_currentPage = GetNextPdfPage(m_currentPage);

			m_canvas = m_currentPage.Canvas;
			// The original requested bounds decide whether to fill the page. LayoutItem zeroed
			// m_currentBound.Y on the page break, so on the new page only the width is reduced by
			// X.
			RectangleF bounds = param.Bounds;
			if (bounds.Size == SizeF.Empty)
			{
				m_currentBound.Size = m_currentPage.GetClientSize();
				m_currentBound.Width -= m_currentBound.X;
				m_currentBound.Height -= m_currentBound.Y;
			}

			if (param.Format != null && param.Format.UsePaginateBounds && m_isStart)
				m_currentBound = param.Format.PaginateBounds;
		}

		// The stack is cleared so a later layout starts at the top level. m_height is set only
		// when the whole list has finished.
		m_stack.Clear();
		RectangleF rectPos = new RectangleF(m_currentBound.X,
			state.StartY, m_currentBound.Width, m_height);
		return new PdfLayoutResult(m_currentPage, rectPos);
	}

	/// <summary>
	/// Measures every item's number with IsMeasuring true, so each uses the full width and the
	/// item's own format. Item i gets number i + StartNumber, so with StartNumber 1 and three items
	/// it measures 1, 2 and 3. Returns the widest, or -1 for an empty list. Setting CurrentIndex is
	/// a side effect, and LayoutList sets it again before reading marker text.
	/// </summary>
	private float CalculateMaximumNumberWidth(PdfSortedList list, Stack<ListStackEntry> stack)
	{
		float maxnumberwidth = -1;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult result = LayoutOrderedMarker(
					list,
					list.Items[i], i + list.Marker.StartNumber, stack,
					true);
			if (maxnumberwidth < result.ActualSize.Width)
			{
				maxnumberwidth = result.ActualSize.Width;
			}
		}
		return maxnumberwidth;
	}

	/// <summary>
	/// Only non-null values are copied, so whatever a list leaves unset is inherited from the
	/// enclosing list or item.
	/// </summary>
	private void SetListParameters(PdfListBase element)
	{
		if (element.Brush != null)
			currentBrush = element.Brush;
		if (element.Pen != null)
			currentPen = element.Pen;
		if (element.Font != null)
			currentFont = element.Font;
		if (element.StringFormat != null)
			currentStringFormat = element.StringFormat;
	}

	private void SetListItemParameters(PdfListItem item)
	{
		if (item.Brush != null)
			currentBrush = item.Brush;
		if (item.Pen != null)
			currentPen = item.Pen;
		if (item.Font != null)
			currentFont = item.Font;
		if (item.StringFormat != null)
			currentStringFormat = item.StringFormat;
	}

	/// <summary>
	/// Resumes at m_index, which survives between calls. After a page break it returns without
	/// advancing, so the same item continues on the next page with its remaining text.
	/// </summary>
	private LayoutState LayoutList(LayoutState state)
	{
		float itemHeight = 0f;
		float totalHeight = 0f;
		float cury = m_currentBound.Y;
		float curx = m_currentBound.X;
		m_currSize = m_currentBound.Size;
		// The available width shrinks by the total indent of all open list levels.
		m_currSize.Width -= m_indent;

		while (true)
		{
			if (m_index < m_currentList.Items.Count)
			{
				PdfListItem item = m_currentList.Items[m_index];

				// The begin event is skipped for an item resumed after a page break, and the end
				// event fires only once the item completes.
				if (m_currentPage != null && !state.PageBreak)
					BeginListItem(item, m_currentPage);

				LayoutItem(ref state, curx, m_currentList, m_index, m_indent,
					m_stack, item, ref itemHeight, ref cury);
				totalHeight += itemHeight;

				if (state.PageBreak)
					return state;

				if (m_currentPage != null)
					EndListItem(item, m_currentPage);

				// The flag is cleared so the next item draws its own marker.
				state.MarkerDrawn = false;

				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					if (m_currentList is PdfSortedList)
					{
						PdfSortedList sortedList = m_currentList as PdfSortedList;
						// The index is set first so GetMarkerText returns this item's number. The
						// entry keeps it for the hierarchical prefixes built in
						// LayoutOrderedMarker.
						sortedList.Marker.CurrentIndex = m_index;
						ListStackEntry entry = new ListStackEntry(m_currentList, m_index,
							sortedList.Marker.GetMarkerText());
						entry.SetNotations(currentBrush);
						entry.SetNotations(currentFont);
						entry.SetNotations(currentStringFormat);
						entry.SetNotations(currentPen);
						// The parent's number width is saved because the sublist computes its own
						// below.
						entry.MaximumNumberWidth = maximumNumberWidth;
						m_stack.Push(entry);
					}
					else
					{
						// go to a new list...
						ListStackEntry entry = new ListStackEntry(m_currentList, m_index);
						entry.SetNotations(currentBrush);
						entry.SetNotations(currentFont);
						entry.SetNotations(currentStringFormat);
						entry.SetNotations(currentPen);
						m_stack.Push(entry);
					}

					m_currentList = item.SubList;
					if (m_currentList is PdfSortedList)
						maximumNumberWidth = CalculateMaximumNumberWidth(m_currentList as PdfSortedList, m_stack);

					// The index is set to -1 because the increment below brings it to 0, the
					// sublist's first item.
					m_index = -1;
					// Indents accumulate. An outer indent of 10 and a sublist indent of 15 give
					// 25, and the width drops by a further 15.
					m_indent += m_currentList.Indent;
					m_currSize.Width -= m_currentList.Indent;
					// The item's settings are applied first, then the sublist's, so the sublist's
					// own values win and the item's fill the gaps.
					SetListItemParameters(item);
					SetListParameters(m_currentList);
				}
				m_index++;
			}
			else if (m_stack.Count != 0)
			{
				// return to the parent list
				ListStackEntry entry = m_stack.Pop();
				// Layout resumes after the parent item that owned the sublist.
				m_index = entry.GetIndex() + 1;
				// The indent is taken off using the sublist, which is still current here, before
				// the parent list replaces it, so this order matters.
				m_indent -= m_currentList.Indent;
				m_currSize.Width += m_currentList.Indent;
				maximumNumberWidth = entry.MaximumNumberWidth;
				currentBrush = entry.GetBrush();
				currentPen = entry.GetPen();
				currentFont = entry.GetFont();
				currentStringFormat = entry.GetStringFormat();
				m_currentList = entry.GetList();
			}
			else
			{
				// Only running out of items in the top list with an empty stack ends the layout.
				m_height = totalHeight;
				m_finished = true;
				return state;
			}
		}
	}

	/// <summary>
	/// On entry height and startY hold the previous item's height and top, and on exit this item's.
	/// After a page break both are 0 so the next page starts at the top.
	/// </summary>
	private void LayoutItem(ref LayoutState state, float x, PdfListBase list,
		int index, float indent, Stack<ListStackEntry> stack,
		PdfListItem item, ref float height, ref float startY)
	{
		PdfStringLayouter layout = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// The item starts below the previous item's top plus its height.
		float posY = height + startY;
		float posX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF size = m_currSize;
		string text = item.Text;
		string markerText = null;

		PdfBrush brush = currentBrush;
		if (item.Brush != null)
			brush = item.Brush;
		PdfPen pen = currentPen;
		if (item.Pen != null)
			pen = item.Pen;
		PdfFontBase font = currentFont;
		if (item.Font != null)
			font = item.Font;
		PdfStringFormat format = currentStringFormat;
		if (item.StringFormat != null)
			format = item.StringFormat;

		// Layout on a page stops with an exception when the width left cannot hold even one font
		// size.
		if ((m_currSize.Width <= 0f || m_currSize.Width < font.Size) && m_currentPage != null)
			throw new Exception(PdfNamedAction.GetString("c#4IeCpG7mkO7t6aC7", 5));

		// m_currSize is shared, so the remaining height shrinks item by item down the page.
		m_currSize.Height -= height;
		PdfMarkerBase marker;
		if (list is PdfList)
			marker = (list as PdfList).Marker;
		else
			marker = (list as PdfSortedList).Marker;

		// A resumed item lays out only what was left over from the previous page.
		if (state.PageBreak)
		{
			// continue with what did not fit on the previous page
			text = state.RemainingText;
			markerText = state.RemainingMarkerText;
		}

		bool fits = true;
		// A leftover custom-string marker is laid out again on its own rather than rebuilt.
		if (markerText != null && marker is PdfMarker
			&& (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layout.Layout(markerText, GetMarkerFont(marker, item),
				GetMarkerStringFormat(marker, item), m_currSize);
			posX += markerResult.ActualSize.Width;
			state.MarkerWidth = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
		}
		else
		{
			markerResult = LayoutMarker(index, list, stack, item);
			if (markerResult != null)
			{
				if (list is PdfSortedList)
				{
					// Numbered items are offset by the shared number width rather than their own
					// marker width, so all texts start at the same x.
					posX += maximumNumberWidth;
					state.MarkerWidth = maximumNumberWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					state.MarkerWidth = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				// The marker fits only if it is strictly shorter than the remaining height. An
				// empty result means nothing could be placed.
				if (m_currentPage != null)
					fits = markerHeight < m_currSize.Height;
				if (markerResult.Empty)
					fits = false;
			}
			else
			{
				// A null result comes from image and template markers, whose square size was set
				// from the font size.
				PdfMarker unorderedMarker = marker as PdfMarker;
				posX += unorderedMarker.Size.Width;
				state.MarkerWidth = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (m_currentPage != null)
					fits = markerHeight < m_currSize.Height;
			}
		}

		// For a fresh item markerText is null, so the height checks above are overridden here.
		// They take effect only when a marker remainder was carried over.
		if (IsNullOrEmpty(markerText))
			fits = true;

		if (text != null && fits)
		{
			// The text width excludes the marker and the text indent. The item's TextIndent
			// replaces the list's unless it is zero.
			size = m_currSize;
			size.Width -= state.MarkerWidth;
			if (item.TextIndent != 0f)
				size.Width -= item.TextIndent;
			else
				size.Width -= textIndent;

			if ((size.Width <= 0f || size.Width < font.Size) && m_currentPage != null)
				throw new Exception(PdfNamedAction.GetString("c#4IeCpG7mkO7t6aC7", 5));

			float textX = posX;
			// For right-to-left markers the text moves left by the marker width, leaving the
			// marker to its right.
			if (marker.RightToLeft)
			{
				textX -= state.MarkerWidth;
				if (format != null && (format.Alignment == PdfTextAlignment.Right
					|| format.Alignment == PdfTextAlignment.Center))
					textX -= indent;
			}
			else if (item.TextIndent != 0f)
			{
				textX += item.TextIndent;
			}
			else
			{
				textX += textIndent;
			}

			// The format is cloned before it is forced to left alignment, so the shared format is
			// left unchanged.
			if (m_currentPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}

			textResult = layout.Layout(text, font, format, size);
			RectangleF textBounds = new RectangleF(textX, posY, size.Width, size.Height);
			m_canvas.DrawString(textResult, font, pen, brush, textBounds, format);
			// The next item is placed relative to this item's top.
			startY = posY;
			textHeight = textResult.ActualSize.Height;
		}

		height = (textHeight < markerHeight) ? markerHeight : textHeight;

		bool textDone = textResult == null || IsNullOrEmpty(textResult.Remainder);
		bool markerDone = markerResult == null || IsNullOrEmpty(markerResult.Remainder);
		// A page break is needed if either the text or the marker has a remainder, or the marker
		// did not fit.
		if (textDone && markerDone && fits)
		{
			state.PageBreak = false;
		}
		else
		{
			startY = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.RemainingText = textResult.Remainder;
				// When none of the text was placed, the marker is held back so it appears with the
				// text on the next page.
				if (textResult.Remainder == item.Text)
					fits = false;
			}
			else if (fits)
			{
				state.RemainingText = null;
			}
			else
			{
				state.RemainingText = item.Text;
			}

			if (markerResult != null)
				state.RemainingMarkerText = markerResult.Remainder;
			else
				state.RemainingMarkerText = null;

			state.PageBreak = true;
			state.StartY = 0f;
			// Zeroing Y makes LayoutPage start the next page at the top.
			m_currentBound.Y = 0f;
		}

		if (textResult != null)
		{
			// The marker is drawn ending at MarkerX, next to the text. For example, with centred
			// text, posX 40, width 300 and text width 100, it becomes 40 + 150 - 50 = 140.
			state.MarkerX = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
					case PdfTextAlignment.Center:
						state.MarkerX = posX + size.Width / 2f - textResult.ActualSize.Width / 2f;
						break;
					case PdfTextAlignment.Right:
						state.MarkerX = posX + size.Width - textResult.ActualSize.Width;
						break;
				}
			}

			// For right-to-left markers MarkerX moves past the end of the text and its indent.
			if (marker.RightToLeft)
			{
				state.MarkerX += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
					state.MarkerX += item.TextIndent;
				else
					state.MarkerX += textIndent;

				if (format != null && (format.Alignment == PdfTextAlignment.Right
					|| format.Alignment == PdfTextAlignment.Center))
					state.MarkerX -= indent;
			}
		}

		// A custom-string marker is drawn whenever it has a result, even across a page break, and
		// the method returns early.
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

		// Other markers are drawn once per item. MarkerDrawn stops a second drawing on the
		// continuation page.
		if (fits && !state.MarkerDrawn)
		{
			state.MarkerDrawn = DrawMarker(list, item, markerResult, posY, state.MarkerX);
			if (list is PdfSortedList)
				state.MarkerWidth = markerResult.ActualSize.Width;
			else
				state.MarkerWidth = (marker as PdfMarker).Size.Width;
		}
	}

	/// <summary>
	/// Behaves like string.IsNullOrEmpty.
	/// </summary>
	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
			return text == string.Empty;
		return true;
	}

	/// <summary>
	/// Item events are always raised on the owner list, even for items of sublists.
	/// </summary>
	private void EndListItem(PdfListItem item,
		PdfPageBase page)
	{
		EndItemLayoutEventArgs arg = 
			new EndItemLayoutEventArgs(item, page);
		OwnerList.OnEndItemLayout(arg);
	}

	private void BeginListItem(PdfListItem item,
		PdfPageBase page)
	{
		BeginItemLayoutEventArgs arg = new BeginItemLayoutEventArgs(item, page);
		OwnerList.OnBeginItemLayout(arg);
	}

	/// <summary>
	/// Returns null when the event is off or no page is set. LayoutPage treats null as no cancel
	/// and no chosen next page.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPage(
		RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs args = null;
		if (OwnerList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult l = new PdfLayoutResult(page, bounds);
			args = new ListEndPageLayoutEventArgs(l, list);
			OwnerList.OnEndPageLayout(args);
		}
		return args;
	}

	/// <summary>
	/// A handler can replace the bounds, and running it clears m_isStart.
	/// </summary>
	private bool RaiseBeginPage(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if (OwnerList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs ev =
				new ListBeginPageLayoutEventArgs(bounds, page, list);
			OwnerList.OnBeginPageLayout(ev);
			cancel = ev.Cancel;
			m_currentBound = ev.Bounds;
			m_isStart = false;
		}
		return cancel;
	}

	/// <summary>
	/// The size that LayoutUnorderedMarker returns by reference is not used here.
	/// </summary>
	private PdfStringLayoutResult LayoutMarker(int n,
		PdfListBase list, Stack<ListStackEntry> stack,
		PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (!(list is PdfSortedList))
		{
			SizeF size = SizeF.Empty;
			result = LayoutUnorderedMarker(list, item, ref size);
		}
		else
		{
			result = LayoutOrderedMarker(list, item, n, stack, false);
		}
		return result;
	}

	/// <summary>
	/// A custom string is laid out as text. Images and templates return null and get a square the
	/// size of the font. Other styles lay out the style's glyph in ZapfDingbats and record its
	/// size, then enlarge the reported size by twice the pen width, so a 10x12 glyph with a 1pt pen
	/// reports 12x14.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item,
		ref SizeF size)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);
		PdfStringLayouter layout = new PdfStringLayouter();
		PdfUnorderedMarkerStyle style = marker.Style;

		switch (style)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				result = layout.Layout(marker.Text, markerFont, format, m_currSize);
				break;
			case PdfUnorderedMarkerStyle.CustomImage:
			case PdfUnorderedMarkerStyle.CustomTemplate:
				size = new SizeF(markerFont.Size, markerFont.Size);
				marker.Size = size;
				break;
			default:
				PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
				result = layout.Layout(marker.GetStyleString(), symbolFont, null, m_currSize);
				marker.Size = result.ActualSize;
				if (marker.Pen != null)
				{
					result.m_actualSize = new SizeF(
						result.ActualSize.Width + 2f * marker.Pen.Width,
						result.ActualSize.Height + 2f * marker.Pen.Width);
				}
				break;
		}
		return result;
	}

	/// <summary>
	/// The text is the number plus its suffix, or empty for style None. With MarkerHierarchy, the
	/// parents' numbers are prepended nearest first, each followed by that parent's delimiter. For
	/// example, a parent entry "2", delimiter "." and this "3." give "2.3.". Prepending stops at a
	/// parent that is not numbered, has style None, or has no hierarchy.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list,
		PdfListItem item, int n,
		Stack<ListStackEntry> stack,
		bool IsMeasuring)
	{
		PdfSortedList s = list as PdfSortedList;
		PdfOrderedMarker marker = s.Marker;
		marker.CurrentIndex = n;
		string text = string.Empty;
		if (s.Marker.Style != PdfNumberStyle.None)
		{
			text = string.Concat(s.Marker.GetMarkerText(), s.Marker.Suffix);
		}

		if (s.MarkerHierarchy)
		{
			// prepend the markers of the parent lists
			ListStackEntry[] entries = stack.ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				ListStackEntry entry = entries[i];
				s = entry.GetList() as PdfSortedList;
				if (s == null || s.Marker.Style == PdfNumberStyle.None)
					break;
				marker = s.Marker;
				text = string.Concat(entry.GetMarkerText(), marker.Delimiter, text);
				if (!s.MarkerHierarchy)
					break;
			}
		}

		PdfStringLayouter layout = new PdfStringLayouter();
		// The loop reassigned s, so it is reset to this list.
		s = list as PdfSortedList;
		marker = s.Marker;
		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);
		SizeF size = new SizeF(m_currSize.Width, m_currSize.Height);
		// For drawing, the width is fixed to the shared number width and the format is
		// right-aligned by default, so numbers line up on their right edge.
		if (!IsMeasuring)
		{
			size.Width = maximumNumberWidth;
			format = GetMarkerStringFormat(marker, format);
		}
		return layout.Layout(text, markerFont, format, size);
	}

	/// <summary>
	/// The clone keeps the caller's format unchanged. Without the marker's own format, the
	/// alignment is Right, or Left for right-to-left. With no page it is always forced to Left.
	/// </summary>
	private PdfStringFormat GetMarkerStringFormat(
		PdfOrderedMarker marker, PdfStringFormat fmt)
	{
		if (fmt != null)
			fmt = (PdfStringFormat)fmt.Clone();
		else
			fmt = new PdfStringFormat();

		if (marker.StringFormat == null)
		{
			fmt.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
				fmt.Alignment = PdfTextAlignment.Left;
		}

		if (m_currentPage == null && fmt != null)
		{
			fmt = (PdfStringFormat)fmt.Clone();
			fmt.Alignment = PdfTextAlignment.Left;
		}
		return fmt;
	}

	/// <summary>
	/// When the list font is taller than the marker, the marker moves down to centre it on a line
	/// of that font. A size 12 font and an 8-high marker shift it by 2. Always returns true.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item,
		PdfStringLayoutResult result, float posY, float posX)
	{
		if (list is PdfSortedList)
		{
			if (list.Font != null && result != null && list.Font.Size > result.ActualSize.Height)
			{
				posY += list.Font.Size / 2f - result.ActualSize.Height / 2f;
				result.m_actualSize.Height += posY;
			}
			DrawSortedListMarker(list, result, item, posX, posY);
		}
		else
		{
			if (list.Font != null && result != null && list.Font.Size > result.ActualSize.Height)
			{
				posY += list.Font.Size / 2f - result.ActualSize.Height / 2f;
				result.m_actualSize.Height += posY;
			}
			DrawUnorderedListMarker(list, result, item, posX, posY);
		}
		return true;
	}

	/// <summary>
	/// The marker is placed so it ends at x, just before the text. Without a layout result it is
	/// drawn as a square the size of the font.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedListMarker(PdfListBase list,
		PdfStringLayoutResult result, PdfListItem item,
		float x, float startY)
	{
		PdfList unorderedList = list as PdfList;
		PdfMarker marker = unorderedList.Marker;

		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);

		if (result != null)
		{
			PointF pos = new PointF(x - result.ActualSize.Width, startY);
			marker.Size = result.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF rect = new RectangleF(pos, result.ActualSize);
				m_canvas.DrawString(result, markerFont, markerPen, brush, rect, format);
			}
			else
			{
				// Glyph styles are drawn by the marker itself, in ZapfDingbats at the marker
				// font's size.
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
				marker.Draw(m_canvas, pos, brush, markerPen);
			}
		}
		else
		{
			marker.Size = new SizeF(markerFont.Size, markerFont.Size);
			PointF pos = new PointF(x - markerFont.Size, startY);
			marker.Draw(m_canvas, pos, brush, markerPen);
		}

		return null;
	}

	/// <summary>
	/// The number fills a box of the shared width that ends at x, with a right-aligned format.
	/// </summary>
	private PdfStringLayoutResult DrawSortedListMarker(PdfListBase list,
		PdfStringLayoutResult result, PdfListItem item,
		float x, float startY)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;

		PdfFontBase markerFont = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);

		PointF markerPos = new PointF(x - maximumNumberWidth, startY);
		RectangleF rect = new RectangleF(markerPos, result.ActualSize);
		rect.Width = maximumNumberWidth;
		format = GetMarkerStringFormat(marker, format);
		m_canvas.DrawString(result, markerFont, markerPen, brush, rect, format);
		return result;
	}

	/// <summary>
	/// Falls back from the marker to the item to the current font. The choice is written back to
	/// the marker, so later calls return it even for other items.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase font = marker.Font;
		if (marker.Font == null)
		{
			font = item.Font;
			if (item.Font == null)
				font = currentFont;
		}
		marker.Font = font;
		return font;
	}

	/// <summary>
	/// Uses the same fallback order as the font, but writes nothing back.
	/// </summary>
	private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker,
		PdfListItem item)
	{
		PdfStringFormat fmt = marker.StringFormat;
		if (marker.StringFormat == null)
		{
			fmt = item.StringFormat;
			if (item.StringFormat == null)
				fmt = currentStringFormat;
		}
		return fmt;
	}

	/// <summary>
	/// Uses the same fallback order as the font, but writes nothing back.
	/// </summary>
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen pen = marker.Pen;
		if (marker.Pen == null)
		{
			pen = item.Pen;
			if (item.Pen == null)
				pen = currentPen;
		}
		return pen;
	}

	/// <summary>
	/// Uses the same fallback order as the font, but writes nothing back.
	/// </summary>
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush markerBrush = marker.Brush;
		if (marker.Brush == null)
		{
			markerBrush = item.Brush;
			if (item.Brush == null)
				markerBrush = currentBrush;
		}
		return markerBrush;
	}
	#endregion
}
