/*
 * Lays out and draws a bulleted or numbered list, with any nested sublists, onto a canvas, one
 * page per pass. LayoutPage runs a page loop that fires begin and end page events, calls
 * LayoutItems to walk the items depth-first with a stack of nesting levels, and moves to another
 * page until every item is done or layout stops. LayoutItem measures and draws one item's marker
 * and text, and when the text overflows it stores the remainder in the layout state so the next
 * pass continues that item. Fields such as the current list, index, indent, size, brush, pen,
 * font, format and marker width carry state between these calls, so LayoutPage sets them before
 * LayoutItems runs. DrawInBounds draws directly onto a given canvas through the same layout path.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class ListLayouter : ElementLayouter
{
	/// <summary>
	/// The result is null when the element is not a list base, because of the 'as' cast.
	/// </summary>
	public PdfListBase GetList()
	{
		return Element as PdfListBase;
	}

	/// <summary>
	/// Paginate bounds start enabled; firing the begin page event turns them off for the rest of
	/// the layout.
	/// </summary>
	public ListLayouter(PdfListBase baseList) : base(baseList)
	{
		fhierarchy = new Stack<ListNestingLevel>();

		fapplyPaginateBounds = true;
	}

	public void DrawAt(PdfCanvas canvas, float x, float y)
	{
		PointF point = new PointF(x, y);
		RectangleF r = new RectangleF(point, SizeF.Empty);
		// The point becomes a zero-size rectangle, so LayoutPage takes its size from the page
		// client area when a page is present.
		DrawInBounds(canvas, r);
	}

	public void DrawAtPoint(PdfCanvas canvas, PointF point)
	{
		RectangleF r = new RectangleF(point, SizeF.Empty);
		DrawInBounds(canvas, r);
	}

	public void DrawInBounds(PdfCanvas canvas, RectangleF r)
	{
		if (canvas == null)
			throw new ArgumentNullException(SR.GetString(SR.ParamsCanvasNull));

		// Drawing code below uses this field rather than a parameter; LayoutPage replaces it with
		// the page canvas whenever a page is supplied.
		pcanvas = canvas;

		PdfLayoutParams param = new PdfLayoutParams();
		param.Bounds = r;
		param.Format = new PdfTextLayout();
		// OnePage makes LayoutPage leave its page loop after the first pass, whether or not all
		// items fit.
		param.Format.Layout = PdfLayoutType.OnePage;
		Layout(param);
	}

	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		fpage = param.Page;
		fbounds = param.Bounds;
		RectangleF bounds = param.Bounds;

		// With no size given, the bounds fill the client area less the origin offset; for example,
		// a 500x700 client area with origin (50,20) gives 450x680.
		if (bounds.Size == SizeF.Empty && fpage != null)
		{
			fbounds.Size = fpage.GetClientSize();
			fbounds.Width -= fbounds.X;
			fbounds.Height -= fbounds.Y;
		}

		if (fpage != null)
			pcanvas = fpage.Canvas;

		ListLayoutState state = new ListLayoutState();
		state.IsPartial = false;
		state.Y = fbounds.Y;
		fcurrentList = GetList();
		findent = GetList().Indent;
		// List-level styles go into the shared fields first, so the defaults below fill only what
		// the list leaves null.
		ApplyListSettings(GetList());

		// apply default value
		if (GetList().Brush == null)
			fbrush = PdfBrushes.Black;

		if (GetList().Font == null)
			ffont = PdfNewDocument.DefaultFont;

		// Every marker of a numbered list is measured up front so all its items share one marker
		// column as wide as the widest marker.
		if (fcurrentList is PdfSortedList)
			fmarkerMaxWidth = GetMaxMarkerWidth(fcurrentList as PdfSortedList, fhierarchy);

		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

		// Only LayoutItems sets ffinished, once the top-level list and all sublists are exhausted.
		while (!ffinished)
		{
			bool cancel = FireBeginPageLayout(fbounds, fpage, fcurrentList);
			// After a partial item, LayoutItem has set fbounds.Y to 0, so the continuation starts
			// at the top of the next page.
			state.Y = fbounds.Y;
			ListEndPageLayoutEventArgs endArgs = null;

			if (!cancel)
			{
				state = LayoutItems(state);
				endArgs = FireEndPageLayout(fbounds, fpage, fcurrentList);
				cancel = endArgs != null ? endArgs.Cancel : false;
			}

			// A one-page layout or a cancel from either page event ends the loop even when items
			// remain.
			if (onePage || cancel)
				break;

			if (fpage == null || ffinished)
				continue;

			// A next page supplied by the end page handler takes precedence over the default next
			// page.
			if (endArgs != null && endArgs.NextPage != null)
				fpage = endArgs.NextPage;
			else
				fpage = GetNextPage(fpage);

			pcanvas = fpage.Canvas;

			// The size is recomputed from the new page only when the caller gave no size; an
			// explicit size is kept for every page.
			if (param.Bounds.Size == SizeF.Empty)
			{
				fbounds.Size = fpage.GetClientSize();
				fbounds.Width -= fbounds.X;
				fbounds.Height -= fbounds.Y;
			}

			// Paginate bounds replace the bounds on later pages, unless a begin page handler has
			// already been fired and supplied its own bounds.
			if (param.Format != null && param.Format.UsePaginateBounds && fapplyPaginateBounds)
				fbounds = param.Format.PaginateBounds;
		}

		fhierarchy.Clear();
		// X and width come from the final bounds, Y from the layout state, and the height is the
		// sum of item heights that LayoutItems recorded.
		RectangleF resultBounds = new RectangleF(fbounds.X, state.Y, fbounds.Width, fresultHeight);
		return new PdfLayoutResult(fpage, resultBounds);
	}

	/// <summary>
	/// Lays out each item's full marker text, parent prefixes included, with indexes counted from
	/// StartNumber; an empty list returns -1.
	/// </summary>
	private float GetMaxMarkerWidth(PdfSortedList list, Stack<ListNestingLevel> hierarchy)
	{
		float maxWidth = -1f;

		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult result = LayoutOrderedMarker(list, list.Items[i], i + list.Marker.StartNumber, hierarchy, true);
			if (maxWidth < result.ActualSize.Width)
				maxWidth = result.ActualSize.Width;
		}

		return maxWidth;
	}

	/// <summary>
	/// Only non-null values overwrite the shared fields; a null keeps the value inherited from the
	/// parent list or set earlier.
	/// </summary>
	private void ApplyListSettings(PdfListBase list)
	{
		if (list.Brush != null)
			fbrush = list.Brush;

		if (list.Pen != null)
			fpen = list.Pen;

		if (list.Font != null)
			ffont = list.Font;

		if (list.StringFormat != null)
			fformat = list.StringFormat;
	}

	/// <summary>
	/// Used when entering a sublist, so the owning item's styles carry into it before the sublist's
	/// own settings are applied.
	/// </summary>
	private void ApplyItemSettings(PdfListItem item)
	{
		if (item.Brush != null)
			fbrush = item.Brush;

		if (item.Pen != null)
			fpen = item.Pen;

		if (item.Font != null)
			ffont = item.Font;

		if (item.StringFormat != null)
			fformat = item.StringFormat;
	}

	/// <summary>
	/// findex and fcurrentList persist across calls, so a call on a new page resumes exactly where
	/// the previous one stopped; the method returns early whenever an item is left partial.
	/// </summary>
	private ListLayoutState LayoutItems(ListLayoutState state)
	{
		float height = 0;
		float totalHeight = 0;
		float y = fbounds.Y;
		float x = fbounds.X;
		fsize = fbounds.Size;
		// The usable width is the bounds width minus the accumulated indent of all open list
		// levels.
		fsize.Width -= findent;

		while (true)
		{
			if (findex < fcurrentList.Items.Count)
			{
				PdfListItem item = fcurrentList.Items[findex];

				// The begin item event fires only for a fresh item, not for the continuation of a
				// partial one.
				if (fpage != null && !state.IsPartial)
					FireBeginItemLayout(item, fpage);

				// height and y come in as the previous item's height and top; LayoutItem adds them
				// to find this item's top and writes back its own.
				LayoutItem(ref state, x, fcurrentList, findex, findent, fhierarchy, item, ref height, ref y);
				totalHeight += height;

				if (state.IsPartial)
					return state;

				if (fpage != null)
					FireEndItemLayout(item, fpage);

				// Reset so the next item draws its own marker.
				state.MarkerDrawn = false;

				// Entering a sublist pushes a level holding the parent list, item index, styles
				// and marker width, so popping can restore them.
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					ListNestingLevel level;
					if (fcurrentList is PdfSortedList)
					{
						PdfSortedList sortedList = fcurrentList as PdfSortedList;
						// CurrentIndex is set so GetUnicodeText yields this item's marker, saved
						// as the prefix for hierarchical child markers.
						sortedList.Marker.CurrentIndex = findex;
						level = new ListNestingLevel(fcurrentList, findex, sortedList.Marker.GetUnicodeText());
					}
					else
					{
						level = new ListNestingLevel(fcurrentList, findex);
					}

					level.Brush = fbrush;
					level.Font = ffont;
					level.StringFormat = fformat;
					level.Pen = fpen;

					if (fcurrentList is PdfSortedList)
						level.MarkerWidth = fmarkerMaxWidth;

					fhierarchy.Push(level);

					fcurrentList = item.SubList;

					if (fcurrentList is PdfSortedList)
						fmarkerMaxWidth = GetMaxMarkerWidth(fcurrentList as PdfSortedList, fhierarchy);

					// -1 because the increment below brings it to 0, the sublist's first item.
					findex = -1;
					findent += fcurrentList.Indent;
					fsize.Width -= fcurrentList.Indent;
					// Item settings are applied before the sublist's settings, so the sublist's
					// own non-null values win.
					ApplyItemSettings(item);
					ApplyListSettings(fcurrentList);
				}

				findex++;
			}
			else if (fhierarchy.Count != 0)
			{
				// pop parent list
				ListNestingLevel level = fhierarchy.Pop();
				// Layout resumes at the item after the one that owned the finished sublist.
				findex = level.Index + 1;
				// The indent is undone with the child list's value before fcurrentList is switched
				// back to the parent.
				findent -= fcurrentList.Indent;
				fsize.Width += fcurrentList.Indent;
				fmarkerMaxWidth = level.MarkerWidth;
				fbrush = level.Brush;
				fpen = level.Pen;
				ffont = level.Font;
				fformat = level.StringFormat;
				fcurrentList = level.List;
			}
			else
			{
				// The top-level list has no items left and no levels remain, so layout is
				// complete.
				fresultHeight = totalHeight;
				ffinished = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Resolves the item's styles over the inherited ones, measures its marker, lays out its text
	/// in the width left after indent, marker and text indent, draws both, and returns the row
	/// height through the ref parameter; on overflow it fills the state with the remaining text for
	/// the next page.
	/// </summary>
	private void LayoutItem(ref ListLayoutState state, float x, PdfListBase list, int index, float indent,
		Stack<ListNestingLevel> hierarchy, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		// The top is the previous item's top plus its height; both are 0 when continuing on a new
		// page.
		float top = height + y;
		float left = indent + x;
		float textHeight = 0;
		float markerHeight = 0;
		SizeF textSize = fsize;
		string text = item.Text;
		string markerText = null;

		PdfBrush brush = fbrush;
		if (item.Brush != null)
			brush = item.Brush;

		PdfPen pen = fpen;
		if (item.Pen != null)
			pen = item.Pen;

		PdfFontBase font = ffont;
		if (item.Font != null)
			font = item.Font;

		PdfStringFormat format = fformat;
		if (item.StringFormat != null)
			format = item.StringFormat;

		// The width check throws only when laying out onto a page.
		if ((fsize.Width <= 0 || fsize.Width < font.Size) && fpage != null)
			throw new Exception("There is not enough space to lay out the list item.");

		// The available height shrinks by the height of the previous item.
		fsize.Height -= height;

		PdfMarkerBase marker = null;
		// Any list that is not a PdfList is treated as a sorted list here.
		if (list is PdfList)
			marker = (list as PdfList).Marker;
		else
			marker = (list as PdfSortedList).Marker;

		// A continuation works on the text and marker text left over from the previous page.
		if (state.IsPartial)
		{
			text = state.RemainingText;
			markerText = state.RemainingMarkerText;
		}

		bool canLayout = true;

		// A custom string marker with pending text is laid out again from that remainder.
		if (markerText != null && marker is PdfMarker
			&& (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetCurrentFont(marker, item), GetCurrentStringFormat(marker, item), fsize);
			left += markerResult.ActualSize.Width;
			state.MarkerWidth = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canLayout = true;
		}
		else
		{
			markerResult = LayoutMarker(index, list, hierarchy, item);

			if (markerResult != null)
			{
				// Numbered lists use the shared maximum width so that text starts at the same x
				// for every item.
				if (list is PdfSortedList)
				{
					left += fmarkerMaxWidth;
					state.MarkerWidth = fmarkerMaxWidth;
				}
				else
				{
					left += markerResult.ActualSize.Width;
					state.MarkerWidth = markerResult.ActualSize.Width;
				}

				markerHeight = markerResult.ActualSize.Height;

				// On a page, the marker must fit in the remaining height for the item to be laid
				// out.
				if (fpage != null)
					canLayout = markerHeight < fsize.Height;

				// An empty layout result means nothing of the marker fitted.
				if (markerResult.Empty)
					canLayout = false;
			}
			else
			{
				// A null result comes from image and template markers, whose size
				// LayoutUnorderedMarker set to a square of the font size.
				PdfMarker bulletMarker = marker as PdfMarker;
				left += bulletMarker.Size.Width;
				state.MarkerWidth = bulletMarker.Size.Width;
				markerHeight = bulletMarker.Size.Height;

				if (fpage != null)
					canLayout = markerHeight < fsize.Height;
			}
		}

		// When there is no pending marker text, which includes every first pass over an item, the
		// text is laid out regardless of the marker checks above.
		if (IsNullOrEmpty(markerText))
			canLayout = true;

		if (text != null && canLayout)
		{
			// For example, a width of 400 with a 20-wide marker and a text indent of 10 leaves 370
			// for the text.
			textSize = fsize;
			textSize.Width -= state.MarkerWidth;

			if (item.TextIndent != 0)
				textSize.Width -= item.TextIndent;
			else
				textSize.Width -= textIndent;

			if ((textSize.Width <= 0 || textSize.Width < font.Size) && fpage != null)
				throw new Exception("There is not enough space to lay out the list item.");

			float textX = left;

			// Right-to-left text moves left by the marker width, and also by the indent for right
			// or center alignment.
			if (marker.RightToLeft)
			{
				textX -= state.MarkerWidth;

				if (format != null
					&& (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
					textX -= indent;
			}
			else if (item.TextIndent != 0)
			{
				textX += item.TextIndent;
			}
			else
			{
				textX += textIndent;
			}

			// Without a page, a copy of the format is forced to left alignment so the item's or
			// list's own format is not changed.
			if (fpage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}

			// draw item string text
			textResult = layouter.Layout(text, font, format, textSize);
			RectangleF textBounds = new RectangleF(textX, top, textSize.Width, textSize.Height);
			pcanvas.DrawStringLayoutResult(textResult, font, pen, brush, textBounds, format);
			y = top;
			textHeight = textResult.ActualSize.Height;
		}

		// The row height is the larger of text height and marker height.
		height = textHeight < markerHeight ? markerHeight : textHeight;

		// The item is complete only when neither text nor marker has a remainder and it could be
		// laid out.
		if ((textResult == null || IsNullOrEmpty(textResult.Remainder))
			&& (markerResult == null || IsNullOrEmpty(markerResult.Remainder))
			&& canLayout)
		{
			state.IsPartial = false;
		}
		else
		{
			// Zero y and height make the next top 0 when the item continues on the next page.
			y = 0;
			height = 0;

			if (textResult != null)
			{
				state.RemainingText = textResult.Remainder;

				// When none of the text fitted, canLayout turns false, so the final drawing step
				// below skips a non-custom-string marker on this page.
				if (textResult.Remainder == item.Text)
					canLayout = false;
			}
			else if (canLayout)
			{
				state.RemainingText = null;
			}
			else
			{
				// Nothing was laid out, so the whole text is pending for the next page.
				state.RemainingText = item.Text;
			}

			if (markerResult != null)
				state.RemainingMarkerText = markerResult.Remainder;
			else
				state.RemainingMarkerText = null;

			state.IsPartial = true;
			state.Y = 0;
			fbounds.Y = 0;
		}

		// TextX is the anchor the markers are drawn against; the drawers subtract the marker width
		// from it. For center alignment with left 50, width 370 and text width 100, it is 50 + 185
		// - 50 = 185.
		if (textResult != null)
		{
			state.TextX = left;

			if (format != null)
			{
				switch (format.Alignment)
				{
					case PdfTextAlignment.Center:
						state.TextX = left + textSize.Width / 2 - textResult.ActualSize.Width / 2;
						break;
					case PdfTextAlignment.Right:
						state.TextX = left + textSize.Width - textResult.ActualSize.Width;
						break;
				}
			}

			// For right-to-left, the anchor moves past the text and its indent so the marker sits
			// after the text.
			if (marker.RightToLeft)
			{
				state.TextX += textResult.ActualSize.Width;

				if (item.TextIndent != 0)
					state.TextX += item.TextIndent;
				else
					state.TextX += textIndent;

				if (format != null
					&& (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
					state.TextX -= indent;
			}
		}

		PdfMarker unorderedMarker = marker as PdfMarker;
		// Custom string markers are drawn whenever a marker result exists, even on continuation
		// passes, and the method ends there.
		if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, top, state.TextX);
				state.MarkerDrawn = true;
				state.MarkerWidth = markerResult.ActualSize.Width;
			}
			return;
		}

		// Other markers are drawn once per item; MarkerDrawn stays true across a partial item's
		// later pages.
		if (canLayout && !state.MarkerDrawn)
		{
			state.MarkerDrawn = DrawMarker(list, item, markerResult, top, state.TextX);

			if (list is PdfSortedList)
				state.MarkerWidth = markerResult.ActualSize.Width;
			else
				state.MarkerWidth = (marker as PdfMarker).Size.Width;
		}
	}

	/// <summary>
	/// Treats null and the empty string alike.
	/// </summary>
	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
			return text == string.Empty;

		return true;
	}

	/// <summary>
	/// Item events are raised on the root list, including for items of sublists.
	/// </summary>
	private void FireEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		GetList().OnEndItemLayout(args);
	}

	private void FireBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		GetList().OnBeginItemLayout(args);
	}

	/// <summary>
	/// Returns null when the event is not enabled or there is no page; LayoutPage treats null as
	/// not cancelled.
	/// </summary>
	private ListEndPageLayoutEventArgs FireEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs args = null;

		if (GetList().RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult result = new PdfLayoutResult(page, bounds);
			args = new ListEndPageLayoutEventArgs(result, list);
			GetList().OnEndPageLayout(args);
		}

		return args;
	}

	/// <summary>
	/// The handler may replace the bounds, and after it fires, paginate bounds are no longer
	/// applied on later pages.
	/// </summary>
	private bool FireBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;

		if (GetList().RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
			GetList().OnBeginPageLayout(args);
			cancel = args.Cancel;
			fbounds = args.Bounds;
			fapplyPaginateBounds = false;
		}

		return cancel;
	}

	private PdfStringLayoutResult LayoutMarker(int index, PdfListBase list, Stack<ListNestingLevel> hierarchy, PdfListItem item)
	{
		PdfStringLayoutResult result = null;

		if (list is PdfSortedList)
		{
			result = LayoutOrderedMarker(list, item, index, hierarchy, false);
		}
		else
		{
			SizeF markerSize = SizeF.Empty;
			result = LayoutUnorderedMarker(list, item, ref markerSize);
		}

		return result;
	}

	/// <summary>
	/// Custom strings are laid out as text, images and templates get no result and a font-size
	/// square, and bullets are laid out in ZapfDingbats; with a pen, the bullet result grows by
	/// twice the pen width, so font size 10 giving 8x10 with pen width 1 becomes 10x12, while
	/// marker.Size keeps the unpadded size.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker marker = (list as PdfList).Marker;
		PdfStringLayoutResult result = null;
		PdfFontBase font = GetCurrentFont(marker, item);
		PdfStringFormat format = GetCurrentStringFormat(marker, item);
		PdfStringLayouter layouter = new PdfStringLayouter();

		// layouting marker
		switch (marker.Style)
		{
			case PdfUnorderedMarkerStyle.CustomString:
				result = layouter.Layout(marker.Text, font, format, fsize);
				break;
			case PdfUnorderedMarkerStyle.CustomImage:
				// layout custom image
				markerSize = new SizeF(font.Size, font.Size);
				marker.Size = markerSize;
				break;
			case PdfUnorderedMarkerStyle.CustomTemplate:
				// layout custom template
				markerSize = new SizeF(font.Size, font.Size);
				marker.Size = markerSize;
				break;
			default:
				PdfFont bulletFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				result = layouter.Layout(marker.GetUnicodeText(), bulletFont, null, fsize);
				marker.Size = result.ActualSize;

				if (marker.Pen != null)
				{
					result.m_actualSize = new SizeF(result.ActualSize.Width + 2 * marker.Pen.Width,
						result.ActualSize.Height + 2 * marker.Pen.Width);
				}
				break;
		}

		return result;
	}

	/// <summary>
	/// Builds the item's number plus suffix, then prefixes saved parent marker texts with each
	/// parent's delimiter, innermost parent first since the stack array is in pop order; if the
	/// parent's saved text is "2" with delimiter ".", own text "3" with suffix ")" gives "2.3)".
	/// The walk stops at a non-sorted parent, an unnumbered parent, or a parent without
	/// MarkerHierarchy.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int index,
		Stack<ListNestingLevel> hierarchy, bool measureOnly)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;

		if (sortedList.Marker.Style != PdfNumberStyle.None)
			text = string.Concat(sortedList.Marker.GetUnicodeText(), sortedList.Marker.Suffix);

		// append the marker text of the parent lists
		if (sortedList.MarkerHierarchy)
		{
			ListNestingLevel[] levels = hierarchy.ToArray();
			for (int i = 0; i < levels.Length; i++)
			{
				ListNestingLevel level = levels[i];
				sortedList = level.List as PdfSortedList;

				if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
					break;

				marker = sortedList.Marker;
				text = string.Concat(level.MarkerText, marker.Delimiter, text);

				if (!sortedList.MarkerHierarchy)
					break;
			}
		}

		PdfStringLayouter layouter = new PdfStringLayouter();
		// Resets to the item's own list, since the loop above reassigned sortedList and marker to
		// parent lists.
		sortedList = list as PdfSortedList;
		marker = sortedList.Marker;
		PdfFontBase font = GetCurrentFont(marker, item);
		PdfStringFormat format = GetCurrentStringFormat(marker, item);
		SizeF markerSize = new SizeF(fsize.Width, fsize.Height);

		// Measuring uses the full width; drawing constrains the marker to the shared maximum width
		// with an aligned copy of the format.
		if (!measureOnly)
		{
			markerSize.Width = fmarkerMaxWidth;
			format = CloneStringFormat(marker, format);
		}

		return layouter.Layout(text, font, format, markerSize);
	}

	/// <summary>
	/// Works on a copy so a shared format is never changed; with no marker format, numbers are
	/// right-aligned, or left-aligned for right-to-left, so they end at the text edge, and without
	/// a page the copy is forced to left alignment.
	/// </summary>
	private PdfStringFormat CloneStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
	{
		if (format == null)
			format = new PdfStringFormat();
		else
			format = (PdfStringFormat)format.Clone();

		if (marker.StringFormat == null)
		{
			format.Alignment = PdfTextAlignment.Right;

			if (marker.RightToLeft)
				format.Alignment = PdfTextAlignment.Left;
		}

		if (fpage == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}

		return format;
	}

	/// <summary>
	/// When the list font is taller than the marker layout, the marker moves down to be centered;
	/// font 12 and height 8 add 2 to y, and that y is also added to the result height. Always
	/// returns true.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x)
	{
		if (list.Font != null && result != null && list.Font.Size > result.m_actualSize.Height)
		{
			y += list.Font.Size / 2 - result.m_actualSize.Height / 2;
			result.m_actualSize.Height += y;
		}

		if (list is PdfSortedList)
			DrawOrderedMarker(list, result, item, x, y);
		else
			DrawUnorderedMarker(list, result, item, x, y);

		return true;
	}

	/// <summary>
	/// x is the text anchor, so the marker is drawn to its left by its own width. Always returns
	/// null.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker marker = pdfList.Marker;
		PdfFontBase font = GetCurrentFont(marker, item);
		PdfPen pen = GetCurrentPen(marker, item);
		PdfBrush brush = GetTextBrush(marker, item);
		PdfStringFormat format = GetCurrentStringFormat(marker, item);

		if (result != null)
		{
			PointF point = new PointF(x - result.ActualSize.Width, y);
			marker.Size = result.ActualSize;

			if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
			{
				RectangleF bounds = new RectangleF(point, result.ActualSize);
				pcanvas.DrawStringLayoutResult(result, font, pen, brush, bounds, format);
			}
			else
			{
				marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
				marker.Draw(pcanvas, point, brush, pen);
			}
		}
		else
		{
			// Image and template markers are drawn as a font-size square ending at the anchor.
			marker.Size = new SizeF(font.Size, font.Size);
			PointF imagePoint = new PointF(x - font.Size, y);
			marker.Draw(pcanvas, imagePoint, brush, pen);
		}

		return null;
	}

	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase font = GetCurrentFont(marker, item);
		PdfStringFormat format = GetCurrentStringFormat(marker, item);

		// draw sorted marker
		PdfPen pen = GetCurrentPen(marker, item);
		PdfBrush brush = GetTextBrush(marker, item);
		// The marker is drawn in a box of the shared maximum width ending at the anchor, so
		// numbers of different widths line up.
		PointF point = new PointF(x - fmarkerMaxWidth, y);
		RectangleF bounds = new RectangleF(point, result.ActualSize);
		bounds.Width = fmarkerMaxWidth;
		format = CloneStringFormat(marker, format);

		pcanvas.DrawStringLayoutResult(result, font, pen, brush, bounds, format);
		return result;
	}

	/// <summary>
	/// Falls back from marker to item to the current font and writes the choice back to the marker,
	/// so later calls see it as the marker's own font.
	/// </summary>
	PdfFontBase GetCurrentFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase font = marker.Font;

		if (font == null)
		{
			font = item.Font;

			if (font == null)
				font = ffont;
		}

		marker.Font = font;
		return font;
	}

	/// <summary>
	/// Same fallback chain as for the font, but nothing is written back to the marker.
	/// </summary>
	PdfStringFormat GetCurrentStringFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat format = marker.StringFormat;

		if (format == null)
		{
			format = item.StringFormat;

			if (format == null)
				format = fformat;
		}

		return format;
	}

	/// <summary>
	/// Marker pen, then item pen, then the current pen; the marker is left unchanged.
	/// </summary>
	PdfPen GetCurrentPen(PdfMarkerBase marker, PdfListItem item)
	{
		PdfPen pen = marker.Pen;

		if (pen == null)
		{
			pen = item.Pen;

			if (pen == null)
				pen = fpen;
		}

		return pen;
	}

	/// <summary>
	/// Marker brush, then item brush, then the current brush; the marker is left unchanged.
	/// </summary>
	PdfBrush GetTextBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush brush = marker.Brush;

		if (brush == null)
		{
			brush = item.Brush;

			if (brush == null)
				brush = fbrush;
		}

		return brush;
	}
}
