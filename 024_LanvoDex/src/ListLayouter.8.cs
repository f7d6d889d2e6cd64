/*
 * Lays out a bulleted or numbered list, with its nested sub lists, on one or more pages.
 * LayoutContent runs a page loop that raises begin and end page events and calls LayoutOnPage,
 * which walks the items depth first and uses m_stack to save and restore the parent list, item
 * index, indent and drawing settings. DrawItem picks the brush, pen, font and format for each
 * item, lays out and draws the text and the marker, and puts any part that does not fit into the
 * LayoutState so the next page resumes from it. Each sorted list is measured before drawing so all
 * its numbers share the width of the widest one. The traversal position lives in fields, so it
 * carries over from one page pass to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

#pragma warning disable 1591

/// <summary>
/// Provide functions that helps to draw the content
/// in PdfList or PdfSortedList.
/// </summary>
internal class ListLayouter : ElementLayouter
{
	#region Fields

	/// <summary>
	/// Canvas that text and markers are drawn on: set by LayoutInBounds, or replaced by each page's
	/// canvas in LayoutContent.
	/// </summary>
	private PdfCanvas m_graphics;
	/// <summary>
	/// Set by LayoutOnPage only after every item and sub list has been drawn; this ends the page
	/// loop in LayoutContent.
	/// </summary>
	private bool m_finish;
	/// <summary>
	/// List whose items are being walked; it changes when entering a sub list and when popping back
	/// to the parent.
	/// </summary>
	private PdfListBase m_curList;
	/// <summary>
	/// Saved parent lists while inside sub lists, with the immediate parent on top; emptied at the
	/// end of LayoutContent.
	/// </summary>
	private Stack<ListNestingState> m_stack;
	/// <summary>
	/// Index of the item being drawn in m_curList; it is kept across pages, so layout resumes at
	/// the item that overflowed.
	/// </summary>
	private int m_index;
	/// <summary>
	/// Sum of the Indent of the current list and all its parents; DrawItem adds it to the X of the
	/// bounds to place the marker.
	/// </summary>
	private float m_indent;
	/// <summary>
	/// Total height of the items drawn in the pass that finished the list; set only when
	/// LayoutOnPage reaches the end.
	/// </summary>
	private float m_resultHeight;
	/// <summary>
	/// Area of the current page; a begin-page handler may replace it, and its Y is reset to 0 when
	/// an item carries over.
	/// </summary>
	private RectangleF m_bounds;
	private PdfPageBase m_currentPage;
	/// <summary>
	/// Space left for items: the width is reduced by the accumulated indent, and the height by each
	/// drawn item.
	/// </summary>
	private SizeF m_size;
	/// <summary>
	/// Starts true and is cleared once a begin-page handler has run; after that, PaginateBounds no
	/// longer replace the bounds on new pages.
	/// </summary>
	private bool innerBeginNewPage;
	/// <summary>
	/// The current inherited settings: the list and then the item override them, and they are saved
	/// and restored around sub lists.
	/// </summary>
	private PdfBrush m_defaultBrush;
	private PdfPen m_defaultPen;
	private PdfFontBase m_defaultFont;
	private PdfStringFormat m_defaultFormat;
	/// <summary>
	/// Width of the widest marker in the current sorted list; every marker of that list is drawn in
	/// a box this wide.
	/// </summary>
	private float m_markerMaxWidth;

	#endregion

	#region Properties

	/// <summary>
	/// Get current list.
	/// </summary>
	public PdfListBase CurrentList
	{
		// The `as` cast yields null when jte() returns something that is not a PdfListBase.
		get { return jte() as PdfListBase; }
	}

	#endregion

	#region ctor

	/// <summary>
	/// Initializes a new instance of the <strong>ListLayouter</strong> class.
	/// </summary>
	/// <param name="list">List to be drawn.</param>
	public ListLayouter(PdfListBase list)
		: base(list)
	{
		m_stack = new Stack<ListNestingState>();
		// True until a begin-page handler runs; see RaiseBeginPageLayout.
		innerBeginNewPage = true;
	}

	#endregion

	#region Layout

	/// <summary>
	/// Draw the list at the specified coordinates.
	/// </summary>
	/// <param name="page">The canvas to draw the list on.</param>
	/// <param name="x">X coordinate of the list.</param>
	/// <param name="y">Y coordinate of the list.</param>
	public void LayoutAtPoint(PdfCanvas page, float x, float y)
	{
		PointF location = new PointF(x, y);
		// An empty size passes the point on as bounds with no width or height of their own.
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		LayoutInBounds(page, bounds);
	}

	/// <summary>
	/// Draw the list at the specified position.
	/// </summary>
	/// <param name="page">The canvas to draw the list on.</param>
	/// <param name="location">The location of the list.</param>
	public void LayoutAtLocation(PdfCanvas page, PointF location)
	{
		LayoutInBounds(page, new RectangleF(location, SizeF.Empty));
	}

	/// <summary>
	/// Draw the list at the specified bounds.
	/// </summary>
	/// <param name="page">The canvas to draw the list on.</param>
	/// <param name="bounds">Bounds of the list.</param>
	public void LayoutInBounds(PdfCanvas page, RectangleF bounds)
	{
		if (page == null)
		{
			// A canvas is required because it is stored as the drawing target before layout
			// starts.
			throw new ArgumentNullException("page");
		}
		this.m_graphics = page;
		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = bounds;
		param.Format = new PdfTextLayout();
		// With OnePage, the page loop in LayoutContent stops after its first pass.
		param.Format.Layout = PdfLayoutType.OnePage;
		jth(param);
	}

	/// <summary>
	/// Draws the list content, page by page.
	/// </summary>
	/// <param name="param"><see cref="LanvoDex.Graphics.PdfLayoutParams" /> object, contains parameters to use while drawing.</param>
	/// <returns>An <see cref="PdfLayoutResult" /> containing layout info of the drawn list.</returns>
	protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
	{
		m_currentPage = param.Page;
		m_bounds = param.Bounds;
		RectangleF bounds = param.Bounds;
		// With no size given but a page present, the area runs from the location to the page's
		// client edge: a 500x700 client area at X=50, Y=100 gives 450x600.
		if (bounds.Size == SizeF.Empty && m_currentPage != null)
		{
			//Use the client size of the page
			m_bounds.Size = m_currentPage.GetClientSize();
			m_bounds.Width -= m_bounds.X;
			m_bounds.Height -= m_bounds.Y;
		}
		if (m_currentPage != null)
		{
			// A page, when present, supplies its own canvas in place of any canvas stored earlier.
			m_graphics = m_currentPage.Canvas;
		}

		LayoutState state = new LayoutState();
		// wwj false means no item is being carried over from a previous page.
		state.wwj = false;
		state.wwk = m_bounds.Y;
		m_curList = CurrentList;
		// The root list's indent is the starting point; sub lists add their own indent on top of
		// it.
		m_indent = CurrentList.Indent;
		ApplySettings(CurrentList);

		// Black and the document's default font are used when the list sets no brush or font of
		// its own.
		if (CurrentList.Brush == null)
		{
			this.m_defaultBrush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			this.m_defaultFont = PdfNewDocument.DefaultFont;
		}
		if (m_curList is PdfSortedList)
		{
			// Measured before drawing so every marker of the root sorted list uses one width; the
			// stack is empty here, so no parent numbers are included.
			m_markerMaxWidth = MeasureSortedList(m_curList as PdfSortedList, m_stack);
		}

		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!m_finish)
		{
			// The handler may cancel this page or change m_bounds, so wwk is read again after the
			// call.
			bool cancel = RaiseBeginPageLayout(m_bounds, m_currentPage, m_curList);
			state.wwk = m_bounds.Y;
			ListEndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(state);
				endArgs = RaiseEndPageLayout(m_bounds, m_currentPage, m_curList);
				cancel = (endArgs != null) ? endArgs.Cancel : false;
			}
			// A one-page layout or a cancel from either handler stops the loop, even if items
			// remain.
			if (onePage || cancel)
			{
				break;
			}
			// When the list is finished, continue goes back to the while check, which ends the
			// loop; with no page there is no next page to choose.
			if (m_currentPage == null || m_finish)
			{
				continue;
			}

			//Determine the next page
			if (endArgs != null && endArgs.NextPage != null)
			{
				m_currentPage = endArgs.NextPage;
			}
			else
			{
				m_currentPage = jth(m_currentPage);
			}
			m_graphics = m_currentPage.Canvas;

			bounds = param.Bounds;
			// With no size given, the area is fitted again to the client size of the new page.
			if (bounds.Size == SizeF.Empty)
			{
				m_bounds.Size = m_currentPage.GetClientSize();
				m_bounds.Width -= m_bounds.X;
				m_bounds.Height -= m_bounds.Y;
			}
			// PaginateBounds replace the bounds only while no begin-page handler has run.
			if (param.Format != null && param.Format.UsePaginateBounds && innerBeginNewPage)
			{
				m_bounds = param.Format.PaginateBounds;
			}
		}

		// The stack is emptied so that a later layout starts again from the root list.
		m_stack.Clear();
		// The result starts at the X of the bounds and at wwk, with the height that LayoutOnPage
		// summed.
		RectangleF resultBounds = new RectangleF(m_bounds.X, state.wwk, m_bounds.Width, m_resultHeight);
		return new PdfLayoutResult(m_currentPage, resultBounds);
	}

	#endregion //Layout

	#region MeasureSortedList

	/// <summary>
	/// Measures the markers of the specified <see cref="PdfSortedList"/>.
	/// </summary>
	/// <param name="list">The <see cref="PdfSortedList"/> which will be measured.</param>
	/// <param name="states">The states of the parent lists.</param>
	/// <returns>The width of the widest marker in the <see cref="PdfSortedList"/> object.</returns>
	private float MeasureSortedList(PdfSortedList list, Stack<ListNestingState> states)
	{
		// Starting at -1 lets any marker, even one of zero width, become the widest; an empty list
		// returns -1.
		float maxStringWidth = -1f;
		int currentIndex = 0;

		while (currentIndex < list.Items.Count)
		{
			// The number is the index plus StartNumber, so with StartNumber 1 the first item gets
			// 1. A measure-only layout uses the full m_size width and the format as it is.
			PdfStringLayoutResult result =
				CreateOrderedMarkerResult(
					list,
					list.Items[currentIndex],
					currentIndex + list.Marker.StartNumber,
					states, true);
			if (maxStringWidth < result.ActualSize.Width)
			{
				maxStringWidth = result.ActualSize.Width;
			}
			currentIndex++;
		}

		return maxStringWidth;
	}

	#endregion

	#region Initialize parameters

	/// <summary>
	/// Takes the brush, pen, font and string format of the list.
	/// </summary>
	private void ApplySettings(PdfListBase list)
	{
		// Only non-null values override, so a setting the list leaves null keeps the value
		// inherited from the parent list or item.
		if (list.Brush != null)
		{
			this.m_defaultBrush = list.Brush;
		}
		if (list.Pen != null)
		{
			this.m_defaultPen = list.Pen;
		}
		if (list.Font != null)
		{
			this.m_defaultFont = list.Font;
		}
		if (list.StringFormat != null)
		{
			this.m_defaultFormat = list.StringFormat;
		}
	}

	/// <summary>
	/// Takes the brush, pen, font and string format of the item.
	/// </summary>
	private void ApplySettings(PdfListItem item)
	{
		// The same cascade as for lists: a null item setting leaves the inherited value in place.
		if (item.Brush != null)
		{
			this.m_defaultBrush = item.Brush;
		}
		if (item.Pen != null)
		{
			this.m_defaultPen = item.Pen;
		}
		if (item.Font != null)
		{
			this.m_defaultFont = item.Font;
		}
		if (item.StringFormat != null)
		{
			this.m_defaultFormat = item.StringFormat;
		}
	}

	#endregion

	#region DrawList

	/// <summary>
	/// Draws the items of the current list and its sub lists on the current page.
	/// </summary>
	private LayoutState LayoutOnPage(LayoutState state)
	{
		// height is the previous item's height; DrawItem adds it to y, so each item starts below
		// the last: y=100 and height=14 put the next item at 114.
		float height = 0f;
		float totalHeight = 0f;
		float y = m_bounds.Y;
		float x = m_bounds.X;
		m_size = m_bounds.Size;
		// The width left for markers and text excludes the accumulated indent.
		m_size.Width -= m_indent;

		while (true)
		{
			if (m_index < m_curList.Items.Count)
			{
				PdfListItem item = m_curList.Items[m_index];
				// While an item is being carried over (wwj), its begin event is not raised again,
				// so it fires once per item.
				if (m_currentPage != null && !state.wwj)
				{
					RaiseBeginItemLayout(item, m_currentPage);
				}
				DrawItem(ref state, x, m_curList, m_index, m_indent, m_stack, item, ref height, ref y);
				totalHeight += height;
				// The item did not fit. Returning leaves m_index on it and m_finish false, so the
				// next page resumes with this item.
				if (state.wwj)
				{
					return state;
				}
				if (m_currentPage != null)
				{
					RaiseEndItemLayout(item, m_currentPage);
				}
				// Cleared so that the next item's marker is drawn.
				state.wwn = false;

				// An empty sub list is skipped, as if the item had none.
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					//Remember the state of the current list
					if (m_curList is PdfSortedList)
					{
						PdfSortedList sortedList = m_curList as PdfSortedList;
						// The marker's position is recorded together with its axjw() value, so the
						// nesting state holds this item's number for hierarchical markers in sub
						// lists.
						sortedList.Marker.CurrentIndex = m_index;
						ListNestingState nesting = new ListNestingState(m_curList, m_index, sortedList.Marker.axjw());
						nesting.wwd(m_defaultBrush);
						nesting.wwd(m_defaultFont);
						nesting.wwd(m_defaultFormat);
						nesting.wwd(m_defaultPen);
						// The parent's marker width is saved so it can be restored after the sub
						// list replaces m_markerMaxWidth.
						nesting.wwb = m_markerMaxWidth;
						m_stack.Push(nesting);
					}
					else
					{
						ListNestingState nesting = new ListNestingState(m_curList, m_index);
						nesting.wwd(m_defaultBrush);
						nesting.wwd(m_defaultFont);
						nesting.wwd(m_defaultFormat);
						nesting.wwd(m_defaultPen);
						m_stack.Push(nesting);
					}

					//Go into the sub list
					m_curList = item.SubList;
					if (m_curList is PdfSortedList)
					{
						// The sub list is measured with the parents already on the stack, so
						// hierarchical prefixes count toward its marker width.
						m_markerMaxWidth = MeasureSortedList(m_curList as PdfSortedList, m_stack);
					}
					// -1 so that the m_index++ below starts the sub list at item 0.
					m_index = -1;
					// Indents add up: a root indent of 10 and a sub list indent of 15 place the
					// sub list's markers 25 from the left edge.
					m_indent += m_curList.Indent;
					m_size.Width -= m_curList.Indent;
					// The item's settings are applied first and the sub list's after them, so the
					// sub list's own values win.
					ApplySettings(item);
					ApplySettings(m_curList);
				}
				m_index++;
			}
			else if (m_stack.Count != 0)
			{
				//Return to the parent list
				ListNestingState nesting = m_stack.Pop();
				// Layout resumes after the parent item that owned the finished sub list.
				m_index = nesting.wwc() + 1;
				// This undoes the indent and width that were added when entering the child list,
				// before m_curList is reset to the parent.
				m_indent -= m_curList.Indent;
				m_size.Width += m_curList.Indent;
				m_markerMaxWidth = nesting.wwb;
				m_defaultBrush = nesting.wwg();
				m_defaultPen = nesting.wwd();
				m_defaultFont = nesting.wwh();
				m_defaultFormat = nesting.wwi();
				m_curList = nesting.wwe();
			}
			else
			{
				// The root list has no items left and no parent, so the whole list is done.
				break;
			}
		}

		m_resultHeight = totalHeight;
		m_finish = true;
		return state;
	}

	/// <summary>
	/// Draws the marker and the text of a list item.
	/// </summary>
	private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent,
		Stack<ListNestingState> states, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// Each item starts at the previous item's top plus its height; both are passed by ref and
		// updated at the end.
		float posY = height + y;
		// posX starts at the marker's left edge and is moved right by the marker width to where
		// the text begins.
		float posX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF size = m_size;
		string text = item.Text;
		string markerText = null;

		PdfBrush brush = m_defaultBrush;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		PdfPen pen = m_defaultPen;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		PdfFontBase font = m_defaultFont;
		if (item.Font != null)
		{
			font = item.Font;
		}
		PdfStringFormat format = m_defaultFormat;
		if (item.StringFormat != null)
		{
			format = item.StringFormat;
		}

		// A page area narrower than the font size leaves no room to draw, so layout fails with an
		// exception.
		if ((m_size.Width <= 0f || m_size.Width < font.Size) && m_currentPage != null)
		{
			throw new Exception(PdfNamedAction.b("", 18));
		}

		// The remaining height on the page shrinks by the height of the item drawn before.
		m_size.Height -= height;
		PdfMarkerBase marker = null;
		// Any list that is not a PdfList is handled as a PdfSortedList.
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}

		//Continue with the rest of the item from the previous page
		if (state.wwj)
		{
			text = state.wwl;
			markerText = state.wwm;
		}

		bool canDraw = true;
		// A pending custom-string marker remainder is laid out again on this page instead of
		// building a new marker.
		if (markerText != null && marker is PdfMarker
			&& (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerStringFormat(marker, item), m_size);
			posX += markerResult.ActualSize.Width;
			state.wwo = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// For image and template markers no layout result is made, so the width and height
			// come from the marker's Size.
			markerResult = CreateMarkerResult(index, list, states, item);
			if (markerResult == null)
			{
				posX += (marker as PdfMarker).Size.Width;
				state.wwo = (marker as PdfMarker).Size.Width;
				markerHeight = (marker as PdfMarker).Size.Height;
				if (m_currentPage != null)
				{
					// On a page, the marker must be shorter than the remaining height to be drawn
					// here.
					canDraw = markerHeight < m_size.Height;
				}
			}
			else
			{
				if (list is PdfSortedList)
				{
					// Sorted lists use the shared widest width, so the text of every item starts
					// at the same X.
					posX += m_markerMaxWidth;
					state.wwo = m_markerMaxWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					state.wwo = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (m_currentPage != null)
				{
					canDraw = markerHeight < m_size.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
		}

		// Unless a marker remainder is pending, the text is drawn even when the height checks
		// above failed.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}

		//Draw the text of the item
		if (text != null && canDraw)
		{
			size = m_size;
			// The text width is what remains after the marker and the text indent; the item's
			// TextIndent is used unless it is 0.
			size.Width -= state.wwo;
			if (item.TextIndent != 0f)
			{
				size.Width -= item.TextIndent;
			}
			else
			{
				size.Width -= textIndent;
			}

			if ((size.Width <= 0f || size.Width < font.Size) && m_currentPage != null)
			{
				throw new Exception(PdfNamedAction.b("", 18));
			}

			float textX = posX;
			// Right to left: the text moves back over the marker width, and also over the indent
			// when it is right or center aligned. Left to right: posX 72 with a text indent of 5
			// starts the text at 77.
			if (marker.RightToLeft)
			{
				textX -= state.wwo;
				if (format != null
					&& (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					textX -= indent;
				}
			}
			else
			{
				if (item.TextIndent != 0f)
				{
					textX += item.TextIndent;
				}
				else
				{
					textX += textIndent;
				}
			}

			// With no page, the alignment is forced to left on a clone, so the caller's format is
			// not changed.
			if (m_currentPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}

			textResult = layouter.Layout(text, font, format, size);
			RectangleF rect = new RectangleF(textX, posY, size.Width, size.Height);
			m_graphics.cfe(textResult, font, pen, brush, rect, format);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}

		// The row is as tall as the taller of its text and its marker.
		height = (textHeight < markerHeight) ? markerHeight : textHeight;

		// A remainder in either the text or the marker, or a marker that could not be drawn, sends
		// the item on to the next page.
		bool hasRemainder = (textResult != null && !NullOrEmpty(textResult.Remainder))
			|| (markerResult != null && !NullOrEmpty(markerResult.Remainder));
		if (!hasRemainder && canDraw)
		{
			state.wwj = false;
		}
		else
		{
			//The item goes on at the next page
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.wwl = textResult.Remainder;
				// If none of the text fit, canDraw is cleared so the marker is not drawn now and
				// appears with the text on the next page.
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				// No text result while drawing was allowed: nothing is left to carry over.
				state.wwl = null;
			}
			else
			{
				// The text was not drawn, so all of it is carried over.
				state.wwl = item.Text;
			}

			if (markerResult != null)
			{
				state.wwm = markerResult.Remainder;
			}
			else
			{
				state.wwm = null;
			}
			state.wwj = true;
			state.wwk = 0f;
			m_bounds.Y = 0f;
		}

		//Calculate the position of the marker
		if (textResult != null)
		{
			// The marker's right edge follows the text start: centered text of width 80 in a
			// 200-wide box at posX 72 puts it at 72 + 100 - 40 = 132.
			state.wwp = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
					case PdfTextAlignment.Center:
						state.wwp = posX + size.Width / 2f - textResult.ActualSize.Width / 2f;
						break;
					case PdfTextAlignment.Right:
						state.wwp = posX + size.Width - textResult.ActualSize.Width;
						break;
				}
			}

			// Right to left, the marker goes after the text, past its width and the text indent,
			// and is pulled back by the indent when aligned right or center.
			if (marker.RightToLeft)
			{
				state.wwp += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.wwp += item.TextIndent;
				}
				else
				{
					state.wwp += textIndent;
				}
				if (format != null
					&& (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					state.wwp -= indent;
				}
			}
		}

		//Draw the marker
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, posY, state.wwp);
				state.wwn = true;
				state.wwo = markerResult.ActualSize.Width;
			}
		}
		else if (canDraw && !state.wwn)
		{
			state.wwn = DrawMarker(list, item, markerResult, posY, state.wwp);
			if (list is PdfSortedList)
			{
				state.wwo = markerResult.ActualSize.Width;
			}
			else
			{
				state.wwo = (marker as PdfMarker).Size.Width;
			}
		}
	}

	#endregion

	#region Markers

	/// <summary>
	/// Lays out the marker of the item.
	/// </summary>
	private PdfStringLayoutResult CreateMarkerResult(int currentIndex, PdfListBase currentListBase, Stack<ListNestingState> states, PdfListItem currentElement)
	{
		PdfStringLayoutResult result = null;
		if (currentListBase is PdfSortedList)
		{
			// Sorted lists build the numbered marker for drawing, not just for measuring.
			result = CreateOrderedMarkerResult(currentListBase, currentElement, currentIndex, states, false);
		}
		else
		{
			SizeF size = SizeF.Empty;
			// The size filled in by the unordered builder is not used here.
			result = CreateUnorderedMarkerResult(currentListBase, currentElement, ref size);
		}
		return result;
	}

	/// <summary>
	/// Lays out the marker of an unordered list.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase currentListBase, PdfListItem currentElement, ref SizeF size)
	{
		PdfMarker markerString = (currentListBase as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = this.GetMarkerFont(markerString, currentElement);
		PdfStringFormat paragraphFormat = this.GetMarkerStringFormat(markerString, currentElement);
		PdfStringLayouter layout = new PdfStringLayouter();
		PdfUnorderedMarkerStyle markerStyle = markerString.Style;

		switch (markerStyle)
		{
			//* String
			case PdfUnorderedMarkerStyle.CustomString:
				// A custom-string marker is laid out as text within the space left on the page.
				result = layout.Layout(markerString.Text, font, paragraphFormat, m_size);
				break;
			//* Image
			case PdfUnorderedMarkerStyle.CustomImage:
				// Image and template markers get a square the size of the font and no layout
				// result, which is why the callers check for null.
				size = new SizeF(font.Size, font.Size);
				markerString.Size = size;
				break;
			//* Template
			case PdfUnorderedMarkerStyle.CustomTemplate:
				size = new SizeF(font.Size, font.Size);
				markerString.Size = size;
				break;
			default:
				//* ZapfDingbats
				PdfFont fo = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				// The glyph from axmm() is laid out in ZapfDingbats at the font size, and its size
				// is stored on the marker.
				result = layout.Layout(markerString.axmm(), fo, null, m_size);
				markerString.Size = result.ActualSize;
				if (markerString.Pen != null)
				{
					// With a pen, clq is the actual size grown by the pen width on each side:
					// 10x10 with a pen width of 1 gives 12x12.
					result.clq = new SizeF(result.ActualSize.Width + 2f * markerString.Pen.Width,
						result.ActualSize.Height + 2f * markerString.Pen.Width);
				}
				break;
		}
		//* End switch
		return result;
	}

	/// <summary>
	/// Lays out the numbered marker of a sorted list.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(
		PdfListBase currentListBase,
		PdfListItem currentElement,
		int itemIndex,
		Stack<ListNestingState> states,
		bool measureOnly)
	{
		PdfSortedList sortedList = currentListBase as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		// CurrentIndex is set before axjw() is read for this item's marker text.
		marker.CurrentIndex = itemIndex;
		string markerText = String.Empty;
		// With the None style, the marker's own text stays empty before any parent prefixes are
		// added.
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			markerText = sortedList.Marker.axjw() + sortedList.Marker.Suffix;
		}

		//* Prefix the numbers of the parent lists
		if (sortedList.MarkerHierarchy)
		{
			// Stack.ToArray lists the immediate parent first, so each prefix is put in front. With
			// a delimiter of ".", text "3.", and parents giving 2 and then 1, the result is "2.3."
			// and then "1.2.3.".
			ListNestingState[] parents = states.ToArray();
			for (int i = 0; i < parents.Length; i++)
			{
				ListNestingState state = parents[i];
				sortedList = state.wwe() as PdfSortedList;
				// Prefixing stops at a parent that is not sorted or has no number style; a parent
				// without MarkerHierarchy adds its own prefix and then stops the chain.
				if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = sortedList.Marker;
				markerText = state.wwf() + marker.Delimiter + markerText;
				if (!sortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}

		PdfStringLayouter layout = new PdfStringLayouter();
		sortedList = currentListBase as PdfSortedList;
		marker = sortedList.Marker;
		PdfFontBase markerFont = this.GetMarkerFont(marker, currentElement);
		PdfStringFormat markerStringFormat = this.GetMarkerStringFormat(marker, currentElement);
		SizeF size = new SizeF(m_size.Width, m_size.Height);
		// Measuring uses the full width; drawing lays the text out in the shared widest width with
		// the adjusted format.
		if (!measureOnly)
		{
			size.Width = m_markerMaxWidth;
			markerStringFormat = this.AdjustFormat(marker, markerStringFormat);
		}
		return layout.Layout(markerText, markerFont, markerStringFormat, size);
	}

	/// <summary>
	/// Gets the string format used to draw a numbered marker.
	/// </summary>
	private PdfStringFormat AdjustFormat(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format != null)
		{
			// The format is cloned, so changing the alignment does not touch the marker's or
			// item's format.
			format = (PdfStringFormat)format.Clone();
		}
		else
		{
			format = new PdfStringFormat();
		}

		// Unless the marker sets its own format, numbers are right aligned (left for right to
		// left), so markers of different widths end at the same edge next to the text.
		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				format.Alignment = PdfTextAlignment.Left;
			}
		}

		// With no page, the alignment is forced to left.
		if (m_currentPage == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// Centers the marker vertically and draws it.
	/// </summary>
	private bool DrawMarker(PdfListBase currentListBase, PdfListItem currentElement, PdfStringLayoutResult result, float y, float x)
	{
		if (currentListBase is PdfSortedList)
		{
			// When the list font is taller than the marker, the marker moves down by half the
			// difference: a font size of 12 and a height of 8 move it 2 down.
			if (currentListBase.Font != null && result != null
				&& currentListBase.Font.Size > result.clq.Height)
			{
				y += currentListBase.Font.Size / 2f - result.clq.Height / 2f;
				result.clq.Height += y;
			}
			this.DrawOrderedMarker(currentListBase, result, currentElement, x, y);
		}
		else
		{
			if (currentListBase.Font != null && result != null
				&& currentListBase.Font.Size > result.clq.Height)
			{
				y += currentListBase.Font.Size / 2f - result.clq.Height / 2f;
				result.clq.Height += y;
			}
			this.DrawUnorderedMarker(currentListBase, result, currentElement, x, y);
		}
		// Always true; DrawItem stores it in wwn to mark the marker as drawn.
		return true;
	}

	/// <summary>
	/// Draws the marker of an unordered list.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase currentListBase, PdfStringLayoutResult result, PdfListItem currentElement, float x, float y)
	{
		PdfList list = currentListBase as PdfList;
		PdfMarker marker = list.Marker;
		PdfFontBase markerFont = this.GetMarkerFont(marker, currentElement);
		PdfPen markerPen = this.GetMarkerPen(marker, currentElement);
		PdfBrush markerBrush = this.GetMarkerBrush(marker, currentElement);
		PdfStringFormat markerStringFormat = this.GetMarkerStringFormat(marker, currentElement);

		// A null result means an image or template marker: a square the size of the font, drawn so
		// that it ends at x.
		if (result == null)
		{
			//* Image or template
			marker.Size = new SizeF(markerFont.Size, markerFont.Size);
			PointF point = new PointF(x - markerFont.Size, y);
			marker.axmm(m_graphics, point, markerBrush, markerPen);
			return null;
		}

		// The marker is placed so that its right edge is at x.
		PointF location = new PointF(x - result.ActualSize.Width, y);
		marker.Size = result.ActualSize;
		if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			// Glyph styles are drawn by the marker itself using a ZapfDingbats font at the marker
			// font size.
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
			marker.axmm(m_graphics, location, markerBrush, markerPen);
		}
		else
		{
			RectangleF rect = new RectangleF(location, result.ActualSize);
			m_graphics.cfe(result, markerFont, markerPen, markerBrush, rect, markerStringFormat);
		}
		// Always null; the caller does not use the return value.
		return null;
	}

	/// <summary>
	/// Draws the numbered marker of a sorted list.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase currentListBase, PdfStringLayoutResult result, PdfListItem currentElement, float x, float y)
	{
		PdfSortedList list = currentListBase as PdfSortedList;
		PdfOrderedMarker marker = list.Marker;
		PdfFontBase markerFont = this.GetMarkerFont(marker, currentElement);
		PdfStringFormat markerStringFormat = this.GetMarkerStringFormat(marker, currentElement);
		PdfPen markerPen = this.GetMarkerPen(marker, currentElement);
		PdfBrush markerBrush = this.GetMarkerBrush(marker, currentElement);
		// The box spans the shared marker width and ends at x, so the text's alignment decides
		// where each number sits in it.
		PointF location = new PointF(x - m_markerMaxWidth, y);
		RectangleF rect = new RectangleF(location, result.ActualSize);
		rect.Width = m_markerMaxWidth;

		//* Adjust the format
		markerStringFormat = this.AdjustFormat(marker, markerStringFormat);

		this.m_graphics.cfe(result, markerFont, markerPen, markerBrush, rect, markerStringFormat);

		return result;
	}

	#endregion

	/// <summary>
	/// Gets the marker font, else the item font, else the current font.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase markerString, PdfListItem stringSetting)
	{
		// The order is the marker's font, then the item's font, then the current default font.
		PdfFontBase font = markerString.Font;

		if (font == null)
		{
			font = stringSetting.Font;
			if (font == null)
			{
				font = this.m_defaultFont;
			}
		}

		//* Set to the marker
		markerString.Font = font;

		return font;
	}

	/// <summary>
	/// Get StringFormat.
	/// </summary>
	private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase markerString, PdfListItem stringSetting)
	{
		PdfStringFormat stringFormat;

		// Same order as the font (marker, then item, then default), without writing back to the
		// marker.
		if (null != markerString.StringFormat)
		{
			stringFormat = markerString.StringFormat;
		}
		else if (null != stringSetting.StringFormat)
		{
			stringFormat = stringSetting.StringFormat;
		}
		else
		{
			stringFormat = this.m_defaultFormat;
		}

		return stringFormat;
	}

	/// <summary>
	/// Get Pen.
	/// </summary>
	private PdfPen GetMarkerPen(PdfMarkerBase markerString, PdfListItem stringSetting)
	{
		PdfPen pen;

		// Same order as the font (marker, then item, then default), without writing back to the
		// marker.
		if (null != markerString.Pen)
		{
			pen = markerString.Pen;
		}
		else if (null != stringSetting.Pen)
		{
			pen = stringSetting.Pen;
		}
		else
		{
			pen = this.m_defaultPen;
		}

		return pen;
	}

	/// <summary>
	/// Get Brush
	/// </summary>
	private PdfBrush GetMarkerBrush(PdfMarkerBase markerElement, PdfListItem stringSetting)
	{
		PdfBrush brush;

		// Same order as the font (marker, then item, then default), without writing back to the
		// marker.
		if (null != markerElement.Brush)
		{
			brush = markerElement.Brush;
		}
		else if (null != stringSetting.Brush)
		{
			brush = stringSetting.Brush;
		}
		else
		{
			brush = this.m_defaultBrush;
		}

		return brush;
	}

	private static bool NullOrEmpty(string item)
	{
		return (null == item) || (item == String.Empty);
	}

	private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		// Raised through axkn on the root list only when a page exists, since LayoutOnPage checks
		// the page first.
		CurrentList.axkn(args);
	}

	private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.axkn(args);
	}

	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF clientRectangle, PdfPageBase currentPage, PdfListBase item)
	{
		ListEndPageLayoutEventArgs args = null;
		// No args, and so no cancel and no next page for LayoutContent, unless the list asks for
		// the event and there is a page.
		if (CurrentList.RaiseEndPageLayout && null != currentPage)
		{
			PdfLayoutResult pageResult = new PdfLayoutResult(currentPage, clientRectangle);
			args = new ListEndPageLayoutEventArgs(pageResult, item);
			CurrentList.btc(args);
		}
		return args;
	}

	private bool RaiseBeginPageLayout(RectangleF rectangle, PdfPageBase currentPage, PdfListBase item)
	{
		bool cancel = false;
		// Raised only when the list asks for it and a page exists; otherwise the page is never
		// cancelled.
		if (CurrentList.RaiseBeginPageLayout && null != currentPage)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(rectangle, currentPage, item);
			CurrentList.btc(args);
			cancel = args.Cancel;

			//Take the bounds that may have been changed by the handler
			m_bounds = args.Bounds;
			// From now on, LayoutContent keeps the bounds set by handlers instead of
			// PaginateBounds.
			innerBeginNewPage = false;
		}

		return cancel;
	}
}
#pragma warning restore 1591
