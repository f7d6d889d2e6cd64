/*
 * Lays out a bulleted or numbered PDF list, including nested sub-lists, across one or more pages,
 * drawing each item's marker and text. The DrawList methods wrap a canvas and bounds into one-page
 * layout parameters and hand them to the base layout entry. LayoutPage then runs one pass per
 * page, and each pass calls LayoutOnPage. LayoutOnPage walks the items depth-first, pushing a
 * ListFrame when it enters a sub-list and popping it to restore the parent list, index and styles.
 * DrawItem measures and draws a single item; when the item overflows the page, it saves the
 * unplaced text and marker in LayoutState so the next pass resumes that item.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class PdfListLayouter : GridLayoutBase
{
	/// <summary>
	/// Canvas that receives drawing; replaced by the page's canvas whenever a page is present.
	/// </summary>
	private PdfCanvas m_canvas;

	/// <summary>
	/// Set only when the walk has run out of items at every nesting level; it ends the page loop in
	/// LayoutPage.
	/// </summary>
	private bool m_finished;

	/// <summary>
	/// List whose items are being walked right now; it switches to a sub-list on descent and is
	/// restored from the popped frame.
	/// </summary>
	private PdfListBase m_currentList;

	/// <summary>
	/// One frame per open ancestor list, the immediate parent on top; cleared when LayoutPage
	/// returns.
	/// </summary>
	private Stack<ListFrame> m_listStack;

	/// <summary>
	/// Index in m_currentList of the next item to draw; it is kept across page passes, so a split
	/// item is resumed at the same index.
	/// </summary>
	private int m_index;

	/// <summary>
	/// Sum of the Indent of the root list and of every open sub-list; it is the X offset of the
	/// current items.
	/// </summary>
	private float m_indent;

	/// <summary>
	/// Height of the items placed during the pass that finished the list.
	/// </summary>
	private float m_resultHeight;

	private RectangleF m_bounds;

	private PdfPageBase m_page;

	/// <summary>
	/// Space available to items: Width is the bounds width minus m_indent, and Height shrinks as
	/// DrawItem places items.
	/// </summary>
	private SizeF m_size;

	/// <summary>
	/// Turned off once a begin-page handler supplies bounds, so PaginateBounds no longer replaces
	/// them.
	/// </summary>
	private bool m_usePaginateBounds;

	/// <summary>
	/// m_brush, m_pen, m_font and m_format hold the styles inherited by the current list; items and
	/// markers override them per draw.
	/// </summary>
	private PdfBrush m_brush;

	private PdfPen m_pen;

	private PdfFontBase m_font;

	private PdfStringFormat m_format;

	/// <summary>
	/// Widest number text of the current sorted list, so every number sits in one column and the
	/// text starts at the same X.
	/// </summary>
	private float m_markerMaxWidth;

	/// <summary>
	/// The root list held by the base class, not the nested list being drawn; page and item events
	/// are all raised on it.
	/// </summary>
	public PdfListBase CurrentList
	{
		get
		{
			return jhf() as PdfListBase;
		}
	}

	public PdfListLayouter(PdfListBase list)
		: base(list)
	{
		m_listStack = new Stack<ListFrame>();
		m_usePaginateBounds = true;
	}

	/// <summary>
	/// A zero size makes LayoutPage fill the remaining page client area when a page is present.
	/// </summary>
	public void DrawListAt(PdfCanvas canvas, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawListInBounds(canvas, bounds);
	}

	public void DrawListAtPoint(PdfCanvas canvas, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawListInBounds(canvas, bounds);
	}

	/// <summary>
	/// Throws ArgumentNullException on a null canvas. The OnePage layout makes LayoutPage stop
	/// after its first pass, even if items remain.
	/// </summary>
	public void DrawListInBounds(PdfCanvas canvas, RectangleF bounds)
	{
		PdfLayoutParams pdfLayoutParams;
		if (canvas == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 18));
		}
		m_canvas = canvas;
		pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		jhi(pdfLayoutParams);
	}

	/// <summary>
	/// Runs page passes until the list is finished, a handler cancels, or OnePage layout is
	/// requested; between passes it moves to the handler's NextPage or to the page from
	/// jhi(m_page).
	/// </summary>
	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		LayoutState state = null;
		bool onePage = false;
		bool cancel = false;
		ListEndPageLayoutEventArgs endArgs = null;
		RectangleF pageBounds;
		m_page = param.Page;
		m_bounds = param.Bounds;
		RectangleF initialBounds = param.Bounds;
		// An empty size means "use the rest of the page": with a 500x700 client area and origin
		// (50,100), the bounds become 450x600.
		if (initialBounds.Size == SizeF.Empty && m_page != null)
		{
			m_bounds.Size = m_page.GetClientSize();
			m_bounds.Width -= m_bounds.X;
			m_bounds.Height -= m_bounds.Y;
		}
		if (m_page != null)
		{
			m_canvas = m_page.Canvas;
		}
		state = new LayoutState();
		state.vgd = false;
		state.vge = m_bounds.Y;
		m_currentList = CurrentList;
		m_indent = CurrentList.Indent;
		ApplyListStyles(CurrentList);
		// Defaults apply only when the root list has no brush or font of its own, since
		// ApplyListStyles has already copied any non-null values.
		if (CurrentList.Brush == null)
		{
			m_brush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			m_font = PdfNewDocument.DefaultFont;
		}
		// The widest number is measured before anything is drawn, because every number on the
		// first level is aligned to it.
		if (m_currentList is PdfSortedList)
		{
			m_markerMaxWidth = GetMarkerMaxWidth(m_currentList as PdfSortedList, m_listStack);
		}
		onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!m_finished)
		{
			cancel = RaiseBeginPageLayout(m_bounds, m_page, m_currentList);
			// A begin-page handler may have replaced m_bounds, so the pass starts at its Y.
			state.vge = m_bounds.Y;
			endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(state);
				endArgs = RaiseEndPageLayout(m_bounds, m_page, m_currentList);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (onePage || cancel)
			{
				break;
			}
			// Without a page there is nothing to move to, so the next pass continues on the same
			// canvas.
			if (m_page == null || m_finished)
			{
				continue;
			}
			// A NextPage supplied by the end-page handler takes precedence over the page from jhi.
			if (endArgs != null && endArgs.NextPage != null)
			{
				m_page = endArgs.NextPage;
			}
			else
			{
				m_page = jhi(m_page);
			}
			m_canvas = m_page.Canvas;
			pageBounds = param.Bounds;
			// Same fill-in as for the first page; after a split, DrawItem has set m_bounds.Y to 0,
			// so the whole client height is available.
			if (pageBounds.Size == SizeF.Empty)
			{
				m_bounds.Size = m_page.GetClientSize();
				m_bounds.Width -= m_bounds.X;
				m_bounds.Height -= m_bounds.Y;
			}
			// PaginateBounds replace the bounds on follow-on pages unless a begin-page handler set
			// bounds earlier.
			if (param.Format != null && param.Format.UsePaginateBounds && m_usePaginateBounds)
			{
				m_bounds = param.Format.PaginateBounds;
			}
		}
		m_listStack.Clear();
		// X and width come from the bounds, Y from the start of the last pass, and height from the
		// items placed in the finishing pass.
		RectangleF resultBounds = new RectangleF(m_bounds.X, state.vge, m_bounds.Width, m_resultHeight);
		return new PdfLayoutResult(m_page, resultBounds);
	}

	/// <summary>
	/// Lays out the number of every item with the full available width and returns the largest
	/// width, or -1 for a list with no items. Item i is numbered i + StartNumber, so StartNumber 1
	/// with 12 items measures 1 through 12. The call leaves Marker.CurrentIndex at the last number.
	/// </summary>
	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListFrame> stack)
	{
		float result = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult pdfStringLayoutResult = LayoutOrderedMarker(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
			if (result < pdfStringLayoutResult.ActualSize.Width)
			{
				result = pdfStringLayoutResult.ActualSize.Width;
			}
		}
		return result;
	}

	/// <summary>
	/// Only non-null values overwrite the inherited styles; a null property keeps what the parent
	/// passed down.
	/// </summary>
	private void ApplyListStyles(PdfListBase list)
	{
		if (list.Brush != null)
		{
			m_brush = list.Brush;
		}
		if (list.Pen != null)
		{
			m_pen = list.Pen;
		}
		if (list.Font != null)
		{
			m_font = list.Font;
		}
		if (list.StringFormat != null)
		{
			m_format = list.StringFormat;
		}
	}

	/// <summary>
	/// Called on descent before ApplyListStyles, so the sub-list's own styles win over the owning
	/// item's, and the item's win over the parent's.
	/// </summary>
	private void ApplyItemStyles(PdfListItem item)
	{
		if (item.Brush != null)
		{
			m_brush = item.Brush;
		}
		if (item.Pen != null)
		{
			m_pen = item.Pen;
		}
		if (item.Font != null)
		{
			m_font = item.Font;
		}
		if (item.StringFormat != null)
		{
			m_format = item.StringFormat;
		}
	}

	/// <summary>
	/// Iterative depth-first walk over the items. It returns early when DrawItem splits an item,
	/// leaving m_index unchanged so the next page resumes that item. It returns with m_finished set
	/// once the last item of the root list is done.
	/// </summary>
	private LayoutState LayoutOnPage(LayoutState state)
	{
		PdfListItem item = null;
		float itemHeight = 0f;
		float totalHeight = 0f;
		// y and itemHeight go to DrawItem by ref and stack items: an item at y=100 that is 14 high
		// puts the next item at 114.
		float y = m_bounds.Y;
		float x = m_bounds.X;
		m_size = m_bounds.Size;
		m_size.Width -= m_indent;
		while (true)
		{
			if (m_index < m_currentList.Items.Count)
			{
				item = m_currentList.Items[m_index];
				// The begin-item event is skipped when a split item is being continued, so it
				// fires once per item.
				if (m_page != null && !state.vgd)
				{
					RaiseBeginItemLayout(item, m_page);
				}
				DrawItem(ref state, x, m_currentList, m_index, m_indent, m_listStack, item, ref itemHeight, ref y);
				totalHeight += itemHeight;
				// On a split, the end-item event and the index increment are deferred to the page
				// that completes the item.
				if (state.vgd)
				{
					return state;
				}
				if (m_page != null)
				{
					RaiseEndItemLayout(item, m_page);
				}
				// Clears the marker-drawn flag so the next item draws its own marker.
				state.vgh = false;
				// Before descending, a frame saves the parent list, the item index and the current
				// styles; sorted lists also save the item's number text and the column width.
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					if (m_currentList is PdfSortedList)
					{
						PdfSortedList sortedList = m_currentList as PdfSortedList;
						// CurrentIndex is set so atvc() produces this item's number.
						// LayoutOrderedMarker reads it back from the frame to prefix the child
						// numbers.
						sortedList.Marker.CurrentIndex = m_index;
						ListFrame sortedFrame = new ListFrame(m_currentList, m_index, sortedList.Marker.atvc());
						sortedFrame.vfw(m_brush);
						sortedFrame.vfw(m_font);
						sortedFrame.vfw(m_format);
						sortedFrame.vfw(m_pen);
						sortedFrame.vfu = m_markerMaxWidth;
						m_listStack.Push(sortedFrame);
					}
					else
					{
						ListFrame frame = new ListFrame(m_currentList, m_index);
						frame.vfw(m_brush);
						frame.vfw(m_font);
						frame.vfw(m_format);
						frame.vfw(m_pen);
						m_listStack.Push(frame);
					}
					m_currentList = item.SubList;
					if (m_currentList is PdfSortedList)
					{
						m_markerMaxWidth = GetMarkerMaxWidth(m_currentList as PdfSortedList, m_listStack);
					}
					// Set to -1 so the increment below starts the sub-list at item 0.
					m_index = -1;
					// Indent and width grow by the sub-list's Indent here, and the pop branch
					// undoes both.
					m_indent += m_currentList.Indent;
					m_size.Width -= m_currentList.Indent;
					ApplyItemStyles(item);
					ApplyListStyles(m_currentList);
				}
				m_index++;
			}
			else if (m_listStack.Count != 0)
			{
				// The sub-list is exhausted: resume the parent at the item after the one that
				// owned it, and restore the column width and styles saved on descent.
				ListFrame parentFrame = m_listStack.Pop();
				m_index = parentFrame.vfv() + 1;
				m_indent -= m_currentList.Indent;
				m_size.Width += m_currentList.Indent;
				m_markerMaxWidth = parentFrame.vfu;
				m_brush = parentFrame.vfz();
				m_pen = parentFrame.vfw();
				m_font = parentFrame.vga();
				m_format = parentFrame.vgb();
				m_currentList = parentFrame.vfx();
			}
			else
			{
				// totalHeight covers only the items placed in this pass.
				m_resultHeight = totalHeight;
				m_finished = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Resolves the item's styles over the inherited ones and places the marker column before the
	/// text. It lays out the text in the remaining width, draws it, and then draws the marker
	/// anchored to the text's start. Text or marker remainders that did not fit are stored in state
	/// for the next page.
	/// </summary>
	private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListFrame> stack, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		bool markerDrawn = false;
		float textIndent = list.TextIndent;
		float posY = height + y;
		float posX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = m_size;
		string text = item.Text;
		string markerText = null;
		PdfBrush brush = m_brush;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		PdfPen pen = m_pen;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		PdfFontBase font = m_font;
		if (item.Font != null)
		{
			font = item.Font;
		}
		PdfStringFormat format = m_format;
		if (item.StringFormat != null)
		{
			format = item.StringFormat;
		}
		// Throws when the available width is non-positive or narrower than the font size, but only
		// when drawing to a page.
		if ((m_size.Width <= 0f || m_size.Width < font.Size) && m_page != null)
		{
			throw new Exception(PdfNamedAction.b("", 14));
		}
		// height still holds the previous item's height, so m_size.Height becomes the space left
		// below it.
		m_size.Height -= height;
		PdfMarkerBase marker = null;
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// When continuing a split item, the text and marker come from the saved remainders instead
		// of the item.
		if (state.vgd)
		{
			text = state.vgf;
			markerText = state.vgg;
		}
		bool fits = true;
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), m_size);
			posX += markerResult.ActualSize.Width;
			state.vgi = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			fits = true;
		}
		else
		{
			// A null result means an image or template bullet. LayoutUnorderedMarker has already
			// sized it as a square of the font size.
			markerResult = CreateMarkerResult(index, list, stack, item);
			if (markerResult == null)
			{
				posX += (marker as PdfMarker).Size.Width;
				state.vgi = (marker as PdfMarker).Size.Width;
				markerHeight = (marker as PdfMarker).Size.Height;
				if (m_page != null)
				{
					fits = markerHeight < m_size.Height;
				}
			}
			else
			{
				// Sorted lists shift the text by the shared column width, not by this number's own
				// width.
				if (list is PdfSortedList)
				{
					posX += m_markerMaxWidth;
					state.vgi = m_markerMaxWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					state.vgi = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (m_page != null)
				{
					fits = markerHeight < m_size.Height;
				}
				// An Empty layout result means no part of the marker fit.
				if (markerResult.Empty)
				{
					fits = false;
				}
			}
		}
		// markerText is null for any item that is not a continuation, so the marker fit test never
		// blocks a first-pass item.
		if (markerText == null || markerText == string.Empty)
		{
			fits = true;
		}
		if (text != null && fits)
		{
			// Text width is the available width minus the marker width, minus the item's
			// TextIndent or, when that is 0, the list's.
			textSize = m_size;
			textSize.Width -= state.vgi;
			if (item.TextIndent != 0f)
			{
				textSize.Width -= item.TextIndent;
			}
			else
			{
				textSize.Width -= textIndent;
			}
			if ((textSize.Width <= 0f || textSize.Width < font.Size) && m_page != null)
			{
				throw new Exception(PdfNamedAction.b("", 14));
			}
			float textX = posX;
			// Right-to-left text starts back at the marker column; right or center alignment also
			// pulls it left by the nesting indent.
			if (marker.RightToLeft)
			{
				textX -= state.vgi;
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
			// Without a page, a copy of the format is forced to left alignment, leaving the
			// caller's format unchanged.
			if (m_page == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, font, format, textSize);
			RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
			m_canvas.bul(textResult, font, pen, brush, textBounds, format);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}
		// The item's height is the taller of its text and its marker.
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		bool textDone = (textResult == null || IsEmptyText(textResult.Remainder)) && (markerResult == null || IsEmptyText(markerResult.Remainder));
		if (textDone && fits)
		{
			state.vgd = false;
		}
		else
		{
			// On a split, y, height and both start positions are zeroed so the continuation starts
			// at the top of the next page.
			y = 0f;
			height = 0f;
			if (textResult == null)
			{
				if (fits)
				{
					state.vgf = null;
				}
				else
				{
					state.vgf = item.Text;
				}
			}
			else
			{
				state.vgf = textResult.Remainder;
				// A remainder equal to the whole text means nothing was placed here, so the marker
				// is not drawn on this page.
				if (textResult.Remainder == item.Text)
				{
					fits = false;
				}
			}
			if (markerResult == null)
			{
				state.vgg = null;
			}
			else
			{
				state.vgg = markerResult.Remainder;
			}
			state.vgd = true;
			state.vge = 0f;
			m_bounds.Y = 0f;
		}
		// vgj is the X the marker ends at. With posX 40, width 200 and text 80 wide, Center gives
		// 100 and Right gives 160.
		if (textResult != null)
		{
			state.vgj = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
				case PdfTextAlignment.Center:
					state.vgj = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					state.vgj = posX + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}
			// Right-to-left moves the anchor past the text's right edge plus the text indent, so
			// the marker follows the text.
			if (marker.RightToLeft)
			{
				state.vgj += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.vgj += item.TextIndent;
				}
				else
				{
					state.vgj += textIndent;
				}
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					state.vgj -= indent;
				}
			}
		}
		// Custom-string markers are drawn whenever a layout result exists, even on a split page,
		// and the method ends there.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				markerDrawn = DrawMarker(list, item, markerResult, posY, state.vgj);
				state.vgh = true;
				state.vgi = markerResult.ActualSize.Width;
			}
			return;
		}
		// vgh stays true through a split, so a marker drawn on an earlier page is not repeated on
		// the continuation.
		if (!fits || state.vgh)
		{
			return;
		}
		markerDrawn = DrawMarker(list, item, markerResult, posY, state.vgj);
		state.vgh = markerDrawn;
		if (list is PdfSortedList)
		{
			state.vgi = markerResult.ActualSize.Width;
		}
		else
		{
			state.vgi = (marker as PdfMarker).Size.Width;
		}
	}

	/// <summary>
	/// Treats null and "" alike as "nothing left to place".
	/// </summary>
	private static bool IsEmptyText(string text)
	{
		if (text == null)
		{
			return true;
		}
		return text == string.Empty;
	}

	private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		CurrentList.atvs(args);
	}

	private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.atvs(args);
	}

	/// <summary>
	/// Returns null unless the root list asks for end-page events and a page exists; LayoutPage
	/// then uses jhi for the next page.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs args = null;
		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult result = new PdfLayoutResult(page, bounds);
			args = new ListEndPageLayoutEventArgs(result, list);
			CurrentList.bis((EndPageLayoutEventArgs)args);
		}
		return args;
	}

	/// <summary>
	/// A handler may replace the bounds and cancel the pass. Once it runs, paginate bounds are
	/// disabled for the rest of the layout.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.bis((BeginPageLayoutEventArgs)args);
			cancel = args.Cancel;
			m_bounds = args.Bounds;
			m_usePaginateBounds = false;
		}
		return cancel;
	}

	/// <summary>
	/// Sorted lists get a drawn number layout; unordered lists get their bullet layout, and the
	/// size output is discarded.
	/// </summary>
	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListFrame> stack, PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (list is PdfSortedList)
		{
			result = LayoutOrderedMarker(list, item, index, stack, false);
		}
		else
		{
			SizeF size = SizeF.Empty;
			result = LayoutUnorderedMarker(list, item, ref size);
		}
		return result;
	}

	/// <summary>
	/// Custom strings are laid out as text. Images and templates return null and size the marker as
	/// a square of the font size. Other styles lay out the symbol from atxr() in ZapfDingbats at
	/// the font size; with a pen, cbj grows by the pen width on each side, so 10x10 with width 1
	/// becomes 12x12.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF size)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();
		switch (marker.Style)
		{
		case PdfUnorderedMarkerStyle.CustomString:
			result = layouter.Layout(marker.Text, font, format, m_size);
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
			result = layouter.Layout(marker.atxr(), symbolFont, null, m_size);
			marker.Size = result.ActualSize;
			if (marker.Pen != null)
			{
				result.cbj = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// Builds the number text (number plus Suffix, or "" for style None). With MarkerHierarchy, it
	/// prefixes ancestors from the nearest parent outward, each as its frame's vfy() text plus that
	/// ancestor's Delimiter. For example, "2", "." and "3)" give "2.3)". It stops at a non-sorted
	/// ancestor or one with style None, and after including an ancestor without MarkerHierarchy.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int index, Stack<ListFrame> stack, bool measureOnly)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = sortedList.Marker.atvc() + sortedList.Marker.Suffix;
		}
		if (sortedList.MarkerHierarchy)
		{
			ListFrame[] frames = stack.ToArray();
			for (int i = 0; i < frames.Length; i++)
			{
				ListFrame frame = frames[i];
				sortedList = frame.vfx() as PdfSortedList;
				if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = sortedList.Marker;
				text = frame.vfy() + marker.Delimiter + text;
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
		// Measuring uses the full width. Drawing uses the column width and the adjusted format so
		// numbers align in one column.
		SizeF size = new SizeF(m_size.Width, m_size.Height);
		if (!measureOnly)
		{
			size.Width = m_markerMaxWidth;
			format = AdjustMarkerFormat(marker, format);
		}
		return layouter.Layout(text, font, format, size);
	}

	/// <summary>
	/// Works on a copy so the shared format is never changed. Without a format on the marker,
	/// numbers align right, or left for right-to-left. Without a page, alignment is forced to left.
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
		if (m_page == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// When the list font is taller than the marker's cbj height, y moves down to center the
	/// marker: font 12 and height 8 give y += 2. The method returns true in every case.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cbj.Height)
		{
			y += list.Font.Size / 2f - markerResult.cbj.Height / 2f;
			markerResult.cbj.Height += y;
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

	/// <summary>
	/// Places the marker so it ends at x. A null result draws an image or template square at x -
	/// font.Size. The method returns null on both paths.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList unorderedList = list as PdfList;
		PdfMarker marker = unorderedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		if (markerResult == null)
		{
			marker.Size = new SizeF(font.Size, font.Size);
			PointF point = new PointF(x - font.Size, y);
			marker.atxr(m_canvas, point, brush, pen);
			return null;
		}
		PointF location = new PointF(x - markerResult.ActualSize.Width, y);
		marker.Size = markerResult.ActualSize;
		if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			marker.atxr(m_canvas, location, brush, pen);
		}
		else
		{
			RectangleF rectangleF = new RectangleF(location, markerResult.ActualSize);
			m_canvas.bul(markerResult, font, pen, brush, rectangleF, format);
		}
		return null;
	}

	/// <summary>
	/// Draws the number into a box exactly m_markerMaxWidth wide that ends at x, using the adjusted
	/// alignment.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker pdfOrderedMarker = pdfSortedList.Marker;
		PdfFontBase pdfFontBase = GetMarkerFont(pdfOrderedMarker, item);
		PdfStringFormat pdfStringFormat = GetMarkerFormat(pdfOrderedMarker, item);
		PdfPen pdfPen = GetMarkerPen(pdfOrderedMarker, item);
		PdfBrush pdfBrush = GetMarkerBrush(pdfOrderedMarker, item);
		PointF location = new PointF(x - m_markerMaxWidth, y);
		RectangleF rectangleF = new RectangleF(location, markerResult.ActualSize);
		rectangleF.Width = m_markerMaxWidth;
		pdfStringFormat = AdjustMarkerFormat(pdfOrderedMarker, pdfStringFormat);
		m_canvas.bul(markerResult, pdfFontBase, pdfPen, pdfBrush, rectangleF, pdfStringFormat);
		return markerResult;
	}

	/// <summary>
	/// Falls back from the marker to the item to the inherited font and stores the choice in
	/// marker.Font. From the first call on, later items use that font instead of falling back.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase result = marker.Font;
		if (result == null)
		{
			result = item.Font;
			if (item.Font == null)
			{
				result = m_font;
			}
		}
		marker.Font = result;
		return result;
	}

	/// <summary>
	/// Same marker, item, inherited fallback as the font, but nothing is written back to the
	/// marker.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat result = marker.StringFormat;
		if (result == null)
		{
			result = item.StringFormat;
			if (item.StringFormat == null)
			{
				result = m_format;
			}
		}
		return result;
	}

	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen result = marker.Pen;
		if (result == null)
		{
			result = item.Pen;
			if (item.Pen == null)
			{
				result = m_pen;
			}
		}
		return result;
	}

	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush result = marker.Brush;
		if (result == null)
		{
			result = item.Brush;
			if (item.Brush == null)
			{
				result = m_brush;
			}
		}
		return result;
	}
}
