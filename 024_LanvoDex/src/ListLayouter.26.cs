/*
 * Lays out a PdfListBase, ordered or unordered and with nested sublists, onto one page or a run of
 * pages, drawing each item's marker and text on a canvas. LayoutPages sets up the bounds and the
 * default brush and font, then loops page by page: it raises the page events, calls LayoutItems
 * and moves to the next page until ptn marks the layout as finished. LayoutItems walks the items
 * with ptq as its cursor. It pushes a ListNestingState onto ptp when it enters a sublist, and pops
 * it to restore the indent, width, styles and marker width when that sublist ends. LayoutItem
 * places one item and keeps any text or marker remainder in the LayoutState so the next page
 * resumes it. For sorted lists, pub holds the widest marker width from GetMaxX, so every text in
 * that level starts at the same X.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Implements the layout of the <see cref="PdfListBase"/>.
/// </summary>
internal partial class ListLayouter : GridLayoutBase
{
	/// <summary>
	/// Gets the list associated with the layouter.
	/// </summary>
	/// <value>The list which is associated with the layouter.</value>
	public PdfListBase CurrentList
	{
		get
		{
			// The cast uses as, so this yields null rather than throwing when the base-held object
			// is not a PdfListBase.
			return gju() as PdfListBase;
		}
	}
	public ListLayouter(PdfListBase list) : base(list)
	{
		// ptp holds one entry per parent list while a sublist is laid out; LayoutPages clears it
		// when it returns.
		ptp = new Stack<ListNestingState>();
		// ptw stays true until a BeginPageLayout handler runs; while it is true, the format's
		// paginate bounds may replace ptt on later pages.
		ptw = true;
	}

	/// <summary>
	/// The rectangle has an empty size, and LayoutPages fills an empty size only from a page's
	/// client size.
	/// </summary>
	public void DrawAtCoordinates(PdfCanvas graphics, float x, float y)
	{
		PointF location = new PointF(x,y);
		RectangleF rectangle = new RectangleF(location, SizeF.Empty);
		DrawInBounds(graphics, rectangle);
	}
	public void DrawAtPoint(PdfCanvas graphics, PointF location)
	{
		RectangleF rectangle = new RectangleF(location, SizeF.Empty);
		DrawInBounds(graphics, rectangle);
	}
	public void DrawInBounds(PdfCanvas graphics, RectangleF rectangle)
	{
		if (graphics == null)
			throw new ArgumentNullException("graphics");
		// ptm is the canvas that every draw call uses; LayoutPages replaces it with the page
		// canvas when a page is present.
		ptm = graphics;

		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = rectangle;
		param.Format = new PdfTextLayout();
		// OnePage makes LayoutPages leave its page loop after the first pass, even if items
		// remain.
		param.Format.Layout = PdfLayoutType.OnePage;
		gjx(param);
	}
	/// <summary>
	/// Layouts the list using specified parameters.
	/// </summary>
	/// <param name="param">The <see cref="PdfLayoutParams"/> object which provides the parameters for layouting.</param>
	/// <returns>A <see cref="PdfLayoutResult"/> which represents the layed out result of the list.</returns>
	protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
	{
		ptu = param.Page;
		ptt = param.Bounds;
		RectangleF startRect = param.Bounds;
		// With no size given and a page present, the area is the client size minus the start
		// offset; for example, client 595x842 with start (50,100) gives 545x742.
		if (startRect.Size == SizeF.Empty && ptu != null)
		{
			ptt.Size = ptu.GetClientSize();
			ptt.Width -= ptt.X;
			ptt.Height -= ptt.Y;
		}
		if (ptu != null)
			ptm = ptu.Canvas;

		LayoutState state = new LayoutState();
		state.puv = false;
		// puw records the top Y of the current page's layout and becomes the Y of the result
		// bounds.
		state.puw = ptt.Y;
		// pto is the list being laid out now and ptr its cumulative indent; both change as
		// LayoutItems enters and leaves sublists.
		pto = CurrentList;
		ptr = CurrentList.Indent;
		SetDocumentParams(CurrentList);

		// These defaults apply only when the list has no value of its own, since SetDocumentParams
		// has already copied the list's values.
		if (CurrentList.Brush == null)
			ptx = PdfBrushes.Black;
		if (CurrentList.Font == null)
			ptz = PdfNewDocument.DefaultFont;
		// pub is measured before anything is drawn, so every marker of this level is laid out in a
		// box of the same width.
		if (pto is PdfSortedList)
			pub = GetMaxX(pto as PdfSortedList, ptp);

		bool isSinglePageLayout = param.Format.Layout == PdfLayoutType.OnePage;

		// ptn turns true only in LayoutItems, once every item and nested item has been laid out.
		while (!ptn)
		{
			// A BeginPageLayout handler may replace ptt through its bounds, so puw is read again
			// after the call.
			bool cancel = OnBeginPageLayout(ptt, ptu, pto);
			state.puw = ptt.Y;
			ListEndPageLayoutEventArgs endPageEventArg = null;
			if (!cancel)
			{
				state = LayoutItems(state);
				endPageEventArg = OnEndPageLayout(ptt, ptu, pto);
				cancel = endPageEventArg != null && endPageEventArg.Cancel;
			}
			// The position reached stays in ptq and state, so a later layout call could resume
			// from it.
			if (isSinglePageLayout || cancel)
				break;
			// With no page or a finished layout, control returns to the loop condition without
			// switching pages.
			if (ptu == null || ptn)
				continue;

			// A NextPage supplied by an EndPageLayout handler takes priority over the page that
			// gjx returns.
			if (endPageEventArg != null && endPageEventArg.NextPage != null)
				ptu = endPageEventArg.NextPage;
			else
				ptu = gjx(ptu);

			ptm = ptu.Canvas;
			// Bounds are rebuilt from the new page only when the caller gave no size.
			if (param.Bounds.Size == SizeF.Empty)
			{
				ptt.Size = ptu.GetClientSize();
				ptt.Width -= ptt.X;
				ptt.Height -= ptt.Y;
			}
			// Paginate bounds are used only if no BeginPageLayout handler has set bounds, which is
			// tracked by ptw.
			if (param.Format != null && param.Format.UsePaginateBounds && ptw)
				ptt = param.Format.PaginateBounds;
		}
		// Clearing the stack drops nesting states that remain when layout stops before the last
		// item.
		ptp.Clear();
		// The height is pts, which LayoutItems sets only when the last item is done.
		RectangleF resultBounds = new RectangleF(ptt.X, state.puw, ptt.Width, pts);
		return new PdfLayoutResult(ptu, resultBounds);
	}

	/// <summary>
	/// Calculates the width of the widest marker.
	/// </summary>
	private float GetMaxX(PdfSortedList currentList, Stack<ListNestingState> markerStack)
	{
		// An empty list returns -1. The markers are measured with measure set to true, so their
		// width is not clamped to pub. Numbers run from StartNumber; for example, StartNumber 1
		// with 3 items measures 1, 2 and 3. LayoutOrderedMarker also sets the marker's
		// CurrentIndex as a side effect.
		float maxX = -1f;
		int i = 0;
		PdfStringLayoutResult rc = null;
		while (i < currentList.Items.Count)
		{
			rc = LayoutOrderedMarker(currentList, currentList.Items[i], i + currentList.Marker.StartNumber, markerStack, true);
			if(maxX < rc.ActualSize.Width)
				maxX = rc.ActualSize.Width;
			i++;
		}
		return maxX;
	}

	#region Private Methods
	/// <summary>
	/// Sets the parameters of the currently layouted list.
	/// </summary>
	/// <param name="document"></param>
	private void SetDocumentParams(PdfListBase document)
	{
		// Only non-null values overwrite the fields, so unset properties keep the values inherited
		// from the parent list or item.
		if (document.Brush != null)
			ptx = document.Brush;
		if(document.Pen!= null)
			pty = document.Pen;
		if (document.Font != null)
			ptz = document.Font;
		if (document.StringFormat != null)
			pua = document.StringFormat;
	}
	/// <summary>
	/// Sets the parameters of the currently layouted listitem.
	/// </summary>
	/// <param name="item"></param>
	private void SetDocumentParams(PdfListItem item)
	{
		if (item.Brush!=null)
			ptx = item.Brush;
		if(item.Pen!= null)
			pty = item.Pen;
		if (item.Font!=null)
			ptz = item.Font;
		if (item.StringFormat!=null)
			pua = item.StringFormat;
	}

	/// <summary>
	/// Layouts the items of the current list and its sublists until the page is full or all items are done.
	/// </summary>
	private LayoutState LayoutItems(LayoutState state)
	{
		float itemHeight = 0f;
		float totalHeight = 0f;
		float currentY = ptt.Y;
		float currentX = ptt.X;
		// ptv is the space left after the cumulative indent, and it narrows again for each nesting
		// level.
		ptv = ptt.Size;
		ptv.Width -= ptr;

		while (true)
		{
			// ptq is the index of the next item in pto; it persists across pages, so a later call
			// resumes at the same item.
			if (ptq < pto.Items.Count)
			{
				PdfListItem item = pto.Items[ptq];
				// When a split item resumes (puv true), the begin event is not raised a second
				// time.
				if (ptu != null && !state.puv)
					OnBeginLayoutItem(item, ptu);

				// LayoutItem returns the item's height and Y through ref, and sets both to 0 when
				// the item is split.
				LayoutItem(ref state, currentX, pto, ptq, ptr, ptp, item, ref itemHeight, ref currentY);
				totalHeight += itemHeight;
				// A split item returns without advancing ptq, so the same item continues on the
				// next page.
				if (state.puv)
					return state;

				if (ptu != null)
					OnEndLayoutItem(item, ptu);
				// puz is reset so that the next item draws its own marker.
				state.puz = false;

				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					ListNestingState nesting;
					// For a sorted parent, the marker text for index ptq is captured in the
					// nesting state, so child markers can prefix it through pur(); the parent's
					// pub is saved with it.
					if (pto is PdfSortedList)
					{
						PdfSortedList list = pto as PdfSortedList;
						list.Marker.CurrentIndex = ptq;
						nesting = new ListNestingState(pto, ptq, list.Marker.bxl());
						nesting.pun = pub;
					}
					else
					{
						nesting = new ListNestingState(pto, ptq);
					}
					// The brush, font, format and pen are saved here and restored by pus, put, puu
					// and pup() when the sublist ends.
					nesting.pup(ptx);
					nesting.pup(ptz);
					nesting.pup(pua);
					nesting.pup(pty);
					ptp.Push(nesting);

					pto = item.SubList;
					if (pto is PdfSortedList)
						pub = GetMaxX(pto as PdfSortedList, ptp);
					// It is set to -1 so that the increment below lands on the sublist's first
					// item.
					ptq = -1;
					// The indent accumulates, and the width shrinks by the same amount; for
					// example, a root indent of 10 plus a sublist indent of 15 gives 25.
					ptr += pto.Indent;
					ptv.Width -= pto.Indent;
					// The item is applied before the sublist, so the sublist's own settings take
					// precedence.
					SetDocumentParams(item);
					SetDocumentParams(pto);
				}
				ptq++;
			}
			else if (ptp.Count != 0)
			{
				ListNestingState nesting = ptp.Pop();
				// The parent resumes at the item after the one that owns the sublist. The child's
				// indent is removed before pto is restored.
				ptq = nesting.puo() + 1;
				ptr -= pto.Indent;
				ptv.Width += pto.Indent;
				pub = nesting.pun;
				ptx = nesting.pus();
				pty = nesting.pup();
				ptz = nesting.put();
				pua = nesting.puu();
				pto = nesting.puq();
			}
			else
			{
				// pts receives only the height summed during this call, which is the final page's
				// total.
				pts = totalHeight;
				ptn = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Layouts a single item with its marker.
	/// </summary>
	private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListNestingState> markerStack, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// Items stack downward: with y at 100 and a previous height of 14, this item starts at
		// 114.
		float currentY = height + y;
		float currentX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = ptv;
		string text = item.Text;
		string markerText = null;

		// Item styles override the inherited fields for this item only; the fields themselves are
		// left unchanged.
		PdfBrush brush = ptx;
		if (item.Brush != null)
			brush = item.Brush;
		PdfPen pen = pty;
		if (item.Pen != null)
			pen = item.Pen;
		PdfFontBase font = ptz;
		if (item.Font != null)
			font = item.Font;
		PdfStringFormat format = pua;
		if (item.StringFormat != null)
			format = item.StringFormat;

		// Layout on a page throws when the remaining width cannot hold even one font-size unit.
		if ((ptv.Width <= 0f || ptv.Width < font.Size) && ptu != null)
			throw new Exception();

		// Subtracting the previous item's height lets the canDraw checks compare against the
		// height still free on the page.
		ptv.Height -= height;
		PdfMarkerBase marker;
		if (list is PdfList)
			marker = (list as PdfList).Marker;
		else
			marker = (list as PdfSortedList).Marker;

		// When resuming, the leftover text and marker text from the previous page replace the
		// item's own.
		if (state.puv)
		{
			text = state.pux;
			markerText = state.puy;
		}

		bool canDraw = true;
		// A custom string marker that has leftover text is laid out again from that remainder.
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerStringFormat(marker, item), ptv);
			currentX += markerResult.ActualSize.Width;
			state.pva = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// A null result means an image or template marker, whose size LayoutUnorderedMarker
			// set to a square of the font size.
			markerResult = LayoutMarker(index, list, markerStack, item);
			if (markerResult == null)
			{
				PdfMarker unorderedMarker = marker as PdfMarker;
				currentX += unorderedMarker.Size.Width;
				state.pva = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (ptu != null)
					canDraw = markerHeight < ptv.Height;
			}
			else
			{
				// Sorted lists advance by pub rather than by the actual number width, which aligns
				// the texts.
				if (list is PdfSortedList)
				{
					currentX += pub;
					state.pva = pub;
				}
				else
				{
					currentX += markerResult.ActualSize.Width;
					state.pva = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (ptu != null)
					canDraw = markerHeight < ptv.Height;
				// An empty marker result means nothing of the marker fitted.
				if (markerResult.Empty)
					canDraw = false;
			}
		}

		// Without leftover marker text, drawing is always allowed, so the height checks above only
		// matter when resuming a marker remainder.
		if (markerText == null || markerText == string.Empty)
			canDraw = true;

		if (text != null && canDraw)
		{
			// The text width is the available width minus the marker width minus the text indent,
			// where a nonzero item indent wins over the list's; for example, 400 - 20 - 5 = 375.
			textSize = ptv;
			textSize.Width -= state.pva;
			if (item.TextIndent != 0f)
				textSize.Width -= item.TextIndent;
			else
				textSize.Width -= textIndent;

			if ((textSize.Width <= 0f || textSize.Width < font.Size) && ptu != null)
				throw new Exception();

			float textX = currentX;
			// In right-to-left layout the text shifts back over the marker, and right or center
			// alignment also removes the indent.
			if (marker.RightToLeft)
			{
				textX -= state.pva;
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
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

			// The clone leaves the caller's format unchanged while forcing left alignment when
			// there is no page.
			if (ptu == null && format != null)
			{
				format = format.Clone() as PdfStringFormat;
				format.Alignment = PdfTextAlignment.Left;
			}

			textResult = layouter.Layout(text, font, format, textSize);
			RectangleF textBounds = new RectangleF(textX, currentY, textSize.Width, textSize.Height);
			// The laid-out text is passed to ptm.amob together with the resolved font, pen, brush
			// and bounds.
			ptm.amob(textResult, font, pen, brush, textBounds, format);
			y = currentY;
			textHeight = textResult.ActualSize.Height;
		}

		// The row height is the larger of the text height and the marker height.
		height = textHeight < markerHeight ? markerHeight : textHeight;

		bool hasRemainder = (textResult != null && !IsNullOrEmpty(textResult.Remainder))
			|| (markerResult != null && !IsNullOrEmpty(markerResult.Remainder));
		if (!hasRemainder && canDraw)
		{
			state.puv = false;
		}
		else
		{
			// Zero height and Y make the continuation start at the top of the next page; ptt.Y is
			// zeroed for later pages too.
			height = 0f;
			y = 0f;
			if (textResult != null)
			{
				state.pux = textResult.Remainder;
				// If none of the text fitted, the marker is not drawn on this page either.
				if (textResult.Remainder == item.Text)
					canDraw = false;
			}
			else if (canDraw)
			{
				state.pux = null;
			}
			else
			{
				state.pux = item.Text;
			}

			if (markerResult == null)
				state.puy = null;
			else
				state.puy = markerResult.Remainder;

			state.puv = true;
			state.puw = 0f;
			ptt.Y = 0f;
		}

		if (textResult != null)
		{
			// pvb is the X at which the marker ends, since markers are drawn to the left of it.
			// Centered text, for example, gives 50 + 300/2 - 100/2 = 150.
			state.pvb = currentX;
			if (format != null)
			{
				switch (format.Alignment)
				{
					case PdfTextAlignment.Center:
						state.pvb = currentX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
						break;
					case PdfTextAlignment.Right:
						state.pvb = currentX + textSize.Width - textResult.ActualSize.Width;
						break;
				}
			}
			if (marker.RightToLeft)
			{
				state.pvb += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
					state.pvb += item.TextIndent;
				else
					state.pvb += textIndent;
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
					state.pvb -= indent;
			}
		}

		// A custom string marker is drawn whenever it was laid out, and the method returns here.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, currentY, state.pvb);
				state.puz = true;
				state.pva = markerResult.ActualSize.Width;
			}
			return;
		}

		// puz keeps a split item's marker from being drawn again on the following page.
		if (canDraw && !state.puz)
		{
			state.puz = DrawMarker(list, item, markerResult, currentY, state.pvb);
			if (list is PdfSortedList)
				state.pva = markerResult.ActualSize.Width;
			else
				state.pva = (marker as PdfMarker).Size.Width;
		}
	}

	private static bool IsNullOrEmpty(string value)
	{
		if (value == null)
			return true;
		return value == string.Empty;
	}

	/// <summary>
	/// Layouts the marker of the item.
	/// </summary>
	private PdfStringLayoutResult LayoutMarker(int index, PdfListBase list, Stack<ListNestingState> markerStack, PdfListItem item)
	{
		if (list is PdfSortedList)
			return LayoutOrderedMarker(list, item, index, markerStack, false);

		// markerSize is discarded; LayoutUnorderedMarker stores the size on the marker itself.
		SizeF markerSize = SizeF.Empty;
		return LayoutUnorderedMarker(list, item, ref markerSize);
	}

	/// <summary>
	/// Layouts the marker of an unordered list.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();

		// An image or template marker gets no string result, only a square of the font size. Other
		// styles lay out cae() in ZapfDingbats, and a pen adds two pen widths to amwk, for example
		// +2 for a pen width of 1.
		switch (marker.Style)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				result = layouter.Layout(marker.Text, font, format, ptv);
				break;
			case PdfUnorderedMarkerStyle.CustomImage:
			case PdfUnorderedMarkerStyle.CustomTemplate:
				markerSize = new SizeF(font.Size, font.Size);
				marker.Size = markerSize;
				break;
			default:
				PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				result = layouter.Layout(marker.cae(), symbolFont, null, ptv);
				marker.Size = result.ActualSize;
				if (marker.Pen != null)
				{
					result.amwk = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width,
						result.ActualSize.Height + 2f * marker.Pen.Width);
				}
				break;
		}
		return result;
	}

	/// <summary>
	/// Layouts the marker of an ordered list, including the numbers of the parent lists.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int number, Stack<ListNestingState> markerStack, bool measure)
	{
		PdfSortedList docList = list as PdfSortedList;
		PdfOrderedMarker marker = docList.Marker;
		marker.CurrentIndex = number;
		string markerString = string.Empty;

		// With style None the marker string stays empty, apart from any parent prefixes added
		// below.
		if (docList.Marker.Style != PdfNumberStyle.None)
			markerString = docList.Marker.bxl() + docList.Marker.Suffix;

		if (docList.MarkerHierarchy)
		{
			// Stack.ToArray lists the innermost parent first, so prefixes build outward. For
			// example, a parent text "2", delimiter "." and child text "3" with suffix ")" give
			// "2.3)". The walk stops at a non-sorted parent, a parent with style None, or a parent
			// without hierarchy.
			foreach (ListNestingState element in markerStack.ToArray())
			{
				PdfSortedList parentList = element.puq() as PdfSortedList;
				if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
					break;
				marker = parentList.Marker;
				markerString = element.pur() + marker.Delimiter + markerString;
				if (!parentList.MarkerHierarchy)
					break;
			}
		}

		PdfStringLayouter layouter = new PdfStringLayouter();
		docList = list as PdfSortedList;
		// The marker is reset to the list's own, because the walk above reassigned it to parent
		// markers.
		marker = docList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);
		SizeF size = new SizeF(ptv.Width, ptv.Height);
		// When drawing, the width is clamped to pub and the alignment applied, so all numbers
		// share one box.
		if (!measure)
		{
			size.Width = pub;
			format = AlignMarkerFormat(marker, format);
		}
		return layouter.Layout(markerString, font, format, size);
	}

	/// <summary>
	/// Returns PdfStringFormat of the ordered marker according to the text direction.
	/// </summary>
	private PdfStringFormat AlignMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format != null)
			format = format.Clone() as PdfStringFormat;
		else
			format = new PdfStringFormat();

		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;
			if (marker.RightToLeft)
				format.Alignment = PdfTextAlignment.Left;
		}

		if (ptu == null && format != null)
		{
			format = format.Clone() as PdfStringFormat;
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// Draws the marker depending on parameters.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerString, float y, float x)
	{
		if (list is PdfSortedList)
		{
			// A marker shorter than the list font is centered vertically; for example, with a font
			// of 12 and a height of 8, y moves down by 2.
			if (list.Font != null && markerString != null && list.Font.Size > markerString.amwk.Height)
			{
				y += list.Font.Size / 2f - markerString.amwk.Height / 2f;
				markerString.amwk.Height += y;
			}
			DrawOrderedMarker(list, markerString, item, x, y);
		}
		else
		{
			if (list.Font != null && markerString != null && list.Font.Size > markerString.amwk.Height)
			{
				y += list.Font.Size / 2f - markerString.amwk.Height / 2f;
				markerString.amwk.Height += y;
			}
			DrawUnorderedMarker(list, markerString, item, x, y);
		}
		// It returns true every time, which sets puz in LayoutItem.
		return true;
	}

	/// <summary>
	/// Draws the marker of an unordered list.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerString, PdfListItem item, float x, float y)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush markerBrush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);

		if (markerString != null)
		{
			// x is the marker's right edge, so the marker starts one marker width to its left.
			PointF location = new PointF(x - markerString.ActualSize.Width, y);
			marker.Size = markerString.ActualSize;
			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF currentRect = new RectangleF(location, markerString.ActualSize);
				ptm.amob(markerString, font, markerPen, markerBrush, currentRect, format);
			}
			else
			{
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				marker.cae(ptm, location, markerBrush, markerPen);
			}
		}
		else
		{
			// With no string result (image or template), a square of the font size is drawn to the
			// left of x.
			marker.Size = new SizeF(font.Size, font.Size);
			PointF location = new PointF(x - font.Size, y);
			marker.cae(ptm, location, markerBrush, markerPen);
		}
		return null;
	}

	/// <summary>
	/// Draws the marker of an ordered list.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerString, PdfListItem item, float x, float y)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerStringFormat(marker, item);
		PdfPen markerPen = GetMarkerPen(marker, item);
		PdfBrush markerBrush = GetMarkerBrush(marker, item);
		// The marker box is pub wide and ends at x, so AlignMarkerFormat decides where the number
		// sits within it.
		PointF currentPoint = new PointF(x - pub, y);
		RectangleF currentRect = new RectangleF(currentPoint, markerString.ActualSize);
		currentRect.Width = pub;
		format = AlignMarkerFormat(marker, format);
		ptm.amob(markerString, font, markerPen, markerBrush, currentRect, format);
		return markerString;
	}
	#endregion
	#region RaiseEvent
	/// <summary>
	/// Called when the listitem ends layouting.
	/// </summary>
	/// <param name="item">The PdfListItem object.</param>
	/// <param name="page">The PdfPage object.</param>
	private void OnEndLayoutItem(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		// Both item events go through byb on the root list, not on the sublist being laid out.
		CurrentList.byb(args);
	}
	/// <summary>
	/// Called when the listitem begins layouting.
	/// </summary>
	/// <param name="item">The PdfListItem object.</param>
	/// <param name="page">The PdfPage object.</param>
	private void OnBeginLayoutItem(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.byb(args);
	}
	/// <summary>
	/// Raises the EndPageLayout event.
	/// </summary>
	/// <param name="bounds"></param>
	/// <param name="page"></param>
	/// <param name="list"></param>
	/// <returns></returns>
	private ListEndPageLayoutEventArgs OnEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs e = null;
		// The event is raised only with a page and when RaiseEndPageLayout is set; otherwise null
		// is returned, which the caller treats as not cancelled.
		if ((CurrentList.RaiseEndPageLayout) && (page != null))
		{
			PdfLayoutResult currentResult = new PdfLayoutResult(page,bounds);
			e = new ListEndPageLayoutEventArgs(currentResult, list);
			CurrentList.bva(e);
		}
		return e;
	}
	/// <summary>
	/// Raises the BeginPageLayout event.
	/// </summary>
	/// <param name="bounds"></param>
	/// <param name="page"></param>
	/// <param name="list"></param>
	/// <returns></returns>
	private bool OnBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if ((CurrentList.RaiseBeginPageLayout) && (page != null))
		{
			ListBeginPageLayoutEventArgs e = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.bva(e);
			cancel = e.Cancel;

			// The handler's bounds become the layout area, and clearing ptw stops the paginate
			// bounds from replacing them.
			ptt = e.Bounds;
			ptw = false;
		}
		return cancel;
	}
	#endregion
	/// <summary>
	/// Returns marker font.
	/// </summary>
	/// <param name="marker"></param>
	/// <param name="item"></param>
	/// <returns></returns>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		// The priority is marker, then item, then inherited font. The result is written back to
		// marker.Font, so later items reuse it even if their own font differs.
		PdfFontBase font = marker.Font;
		if (font == null)
		{
			font = item.Font;
			if (font == null)
				font = ptz;
		}
		marker.Font = font;
		return font;
	}
	/// <summary>
	/// Returns marker StringFormat.
	/// </summary>
	/// <param name="marker"></param>
	/// <param name="item"></param>
	/// <returns></returns>
	private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem item)
	{
		// The priority is marker, then item, then the inherited format; unlike the font, nothing
		// is written back.
		if (marker.StringFormat != null)
			return marker.StringFormat;
		else if (item.StringFormat != null)
			return item.StringFormat;
		else
			return pua;
	}
	/// <summary>
	/// Returns marker pen.
	/// </summary>
	/// <param name="marker"></param>
	/// <param name="item"></param>
	/// <returns></returns>
	private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
	{
		// The priority is marker, then item, then the inherited pen.
		if (marker.Pen != null)
			return marker.Pen;
		else if (item.Pen != null)
			return item.Pen;
		else
			return this.pty;
	}
	/// <summary>
	/// Returns marker brush.
	/// </summary>
	/// <param name="marker"></param>
	/// <param name="item"></param>
	/// <returns></returns>
	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		// The priority is marker, then item, then the inherited brush.
		if (marker.Brush != null)
			return marker.Brush;
		else if (item.Brush != null)
			return item.Brush;
		else
			return this.ptx;
	}
}
