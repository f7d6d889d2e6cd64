/*
 * Lays out and draws a possibly nested, possibly multi-page list, placing each item's marker
 * (symbol, image, template, custom string or generated number) beside its wrapped text. LayoutPage
 * runs a page loop that raises begin and end page events and calls LayoutOnPage. LayoutOnPage
 * walks items depth-first: entering a sub-list pushes a ListNestingEntry holding the current
 * brush, font, format, pen and marker width onto stateStack, and leaving it pops them back.
 * LayoutItem measures and draws one item. When text or marker does not fit, it stores the
 * leftovers in TextOptions and sets IsEnabled, so the next page resumes the same item. The fields
 * itemIndex, activeList, indentOffset, layoutSize and hasOverflow keep their values across pages
 * of one run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class PdfListLayouter : GridLayoutBase
{
	/// <summary>
	/// Result of jcz() cast with as, so it is null when that object is not a PdfListBase.
	/// </summary>
	public PdfListBase CurrentList
	{
		get
		{
			return jcz() as PdfListBase;
		}
	}

	/// <summary>
	/// isFirstPage stays true until a begin-page handler runs, and only while it is true can
	/// PaginateBounds replace the bounds on later pages.
	/// </summary>
	public PdfListLayouter(PdfListBase list)
		: base(list)
	{
		stateStack = new Stack<ListNestingEntry>();
		isFirstPage = true;
	}

	/// <summary>
	/// An empty size lets LayoutPage stretch the bounds to the page's client area when a page is
	/// present.
	/// </summary>
	public void DrawAtXY(PdfCanvas graphics, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInBounds(graphics, bounds);
	}

	public void DrawAtPoint(PdfCanvas graphics, PointF point)
	{
		RectangleF bounds = new RectangleF(point, SizeF.Empty);
		DrawInBounds(graphics, bounds);
	}

	/// <summary>
	/// Forcing OnePage makes LayoutPage's loop stop after a single pass. Any list content that does
	/// not fit in the bounds is left undrawn.
	/// </summary>
	public void DrawInBounds(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 8));
		}
		canvas = graphics;
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		jdc(pdfLayoutParams);
	}

	/// <summary>
	/// Rendering styles come from the list's values, with black and the document default font as
	/// fallbacks. The page loop then repeats until every item is placed, the layout is one-page, or
	/// a handler cancels.
	/// </summary>
	protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
	{
		currentPage = param.Page;
		layoutBounds = param.Bounds;
		RectangleF bounds = param.Bounds;
		// An empty size means the area runs to the page edge. For example, a 500x700 client area
		// with origin (50,100) gives a 450x600 area.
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
		// The options value carries resume state between passes. IsEnabled false starts a fresh
		// item, and Width records the starting Y that is used for the result rectangle.
		TextOptions options = new TextOptions();
		options.IsEnabled = false;
		options.Width = layoutBounds.Y;
		activeList = CurrentList;
		indentOffset = CurrentList.Indent;
		SetCurrentParameters(CurrentList);
		// These defaults apply only where the list has no value, because SetCurrentParameters
		// skips null values and leaves the fields as they are.
		if (CurrentList.Brush == null)
		{
			currentBrush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			currentFont = PdfNewDocument.DefaultFont;
		}
		// Numbers are measured before drawing so that every marker in the list shares the widest
		// width, which keeps the item texts aligned.
		if (activeList is PdfSortedList)
		{
			maxMarkerWidth = GetMarkerMaxWidth(activeList as PdfSortedList, stateStack);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		while (!hasOverflow)
		{
			bool cancel = BeforePageLayout(layoutBounds, currentPage, activeList);
			options.Width = layoutBounds.Y;
			ListEndPageLayoutEventArgs endArgs = null;
			if (!cancel)
			{
				options = LayoutOnPage(options);
				endArgs = AfterPageLayout(layoutBounds, currentPage, activeList);
				cancel = endArgs != null && endArgs.Cancel;
			}
			// Breaking here skips the page advance, so a one-page layout or a cancelled layout
			// ends on the current page.
			if (onePage || cancel)
			{
				break;
			}
			// Without a page there is nothing to advance to, so control returns to the loop test.
			if (currentPage == null || hasOverflow)
			{
				continue;
			}
			// A NextPage set by the end-page handler takes priority over the page produced by
			// jdc(currentPage).
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = jdc(currentPage);
			}
			canvas = currentPage.Canvas;
			RectangleF pageBounds = param.Bounds;
			// The area is recomputed only when the caller gave no size. LayoutItem already reset
			// layoutBounds.Y to 0 on overflow, so the continuation starts at the top of the new
			// page.
			if (pageBounds.Size == SizeF.Empty)
			{
				layoutBounds.Size = currentPage.GetClientSize();
				layoutBounds.Width -= layoutBounds.X;
				layoutBounds.Height -= layoutBounds.Y;
			}
			if (param.Format != null && param.Format.UsePaginateBounds && isFirstPage)
			{
				layoutBounds = param.Format.PaginateBounds;
			}
		}
		// The stack is cleared so that nesting left over from an interrupted run does not affect
		// the next call.
		stateStack.Clear();
		// Usage on the last page is reported. Y comes from options.Width, which is the original Y
		// or 0 after a page break, and height is usedHeight.
		RectangleF resultBounds = new RectangleF(layoutBounds.X, options.Width, layoutBounds.Width, usedHeight);
		return new PdfLayoutResult(currentPage, resultBounds);
	}

	/// <summary>
	/// Every item's number is laid out with findMaxWidth true, so each number is measured against
	/// the full layoutSize rather than a previous maximum. Numbering starts at Marker.StartNumber,
	/// so a start of 1 with three items measures 1, 2 and 3. An empty list returns -1.
	/// </summary>
	private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListNestingEntry> stack)
	{
		float maxWidth = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
			if (maxWidth < result.ActualSize.Width)
			{
				maxWidth = result.ActualSize.Width;
			}
		}
		return maxWidth;
	}

	/// <summary>
	/// Only non-null values are copied, so anything the list leaves unset is inherited from the
	/// enclosing list or item.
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
			currentStringFormat = list.StringFormat;
		}
	}

	/// <summary>
	/// Used when entering a sub-list so the parent item's style flows into the sub-list before the
	/// sub-list's own values are applied.
	/// </summary>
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
			currentStringFormat = item.StringFormat;
		}
	}

	/// <summary>
	/// Each LayoutItem call adds the previous item's height to y, and totalHeight sums the item
	/// heights on this page. The method returns early when an item overflows, or sets hasOverflow
	/// once the root list and every nested list are exhausted.
	/// </summary>
	private TextOptions LayoutOnPage(TextOptions options)
	{
		float height = 0f;
		float totalHeight = 0f;
		float y = layoutBounds.Y;
		float x = layoutBounds.X;
		layoutSize = layoutBounds.Size;
		// The width shrinks by the accumulated indent of all open nesting levels.
		layoutSize.Width -= indentOffset;
		while (true)
		{
			if (itemIndex < activeList.Items.Count)
			{
				PdfListItem item = activeList.Items[itemIndex];
				// The begin-item event fires only for a fresh item, not for the continuation of a
				// split item.
				if (currentPage != null && !options.IsEnabled)
				{
					BeforeItemLayout(item, currentPage);
				}
				LayoutItem(ref options, x, activeList, itemIndex, indentOffset, stateStack, item, ref height, ref y);
				totalHeight += height;
				if (options.IsEnabled)
				{
					return options;
				}
				if (currentPage != null)
				{
					AfterItemLayout(item, currentPage);
				}
				// Clearing IsVisible lets the next item draw its own marker.
				options.IsVisible = false;
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					// For numbered parents the entry also records asvs() taken after CurrentIndex
					// is set, and the current maxMarkerWidth. The first lets children build
					// hierarchical numbers, and the second restores the width on pop.
					if (activeList is PdfSortedList)
					{
						PdfSortedList sortedList = activeList as PdfSortedList;
						sortedList.Marker.CurrentIndex = itemIndex;
						ListNestingEntry entry = new ListNestingEntry(activeList, itemIndex, sortedList.Marker.asvs());
						entry.uvk(currentBrush);
						entry.uvk(currentFont);
						entry.uvk(currentStringFormat);
						entry.uvk(currentPen);
						entry.uvi = maxMarkerWidth;
						stateStack.Push(entry);
					}
					else
					{
						ListNestingEntry entry = new ListNestingEntry(activeList, itemIndex);
						entry.uvk(currentBrush);
						entry.uvk(currentFont);
						entry.uvk(currentStringFormat);
						entry.uvk(currentPen);
						stateStack.Push(entry);
					}
					activeList = item.SubList;
					if (activeList is PdfSortedList)
					{
						maxMarkerWidth = GetMarkerMaxWidth(activeList as PdfSortedList, stateStack);
					}
					// Set to -1 because the increment below makes the sub-list start at item 0.
					itemIndex = -1;
					indentOffset += activeList.Indent;
					layoutSize.Width -= activeList.Indent;
					// The item is applied first and the list second, so the sub-list's own
					// settings win.
					SetCurrentParameters(item);
					SetCurrentParameters(activeList);
				}
				itemIndex++;
			}
			else if (stateStack.Count != 0)
			{
				// Parent iteration resumes after the item that owned the sub-list. The indent is
				// removed using the sub-list's Indent before activeList is restored, so this order
				// must be kept.
				ListNestingEntry entry = stateStack.Pop();
				itemIndex = entry.uvj() + 1;
				indentOffset -= activeList.Indent;
				layoutSize.Width += activeList.Indent;
				maxMarkerWidth = entry.uvi;
				currentBrush = entry.uvn();
				currentPen = entry.uvk();
				currentFont = entry.uvo();
				currentStringFormat = entry.uvp();
				activeList = entry.uvl();
			}
			else
			{
				// usedHeight holds only this final page's height, and hasOverflow ends the page
				// loop in LayoutPage.
				usedHeight = totalHeight;
				hasOverflow = true;
				return options;
			}
		}
	}

	/// <summary>
	/// posX starts at the indent and then grows by the marker width, so it becomes the text's left
	/// edge. options.Height carries that marker width forward. On overflow, the leftover text and
	/// marker go into options.Title and options.Label.
	/// </summary>
	private void LayoutItem(ref TextOptions options, float x, PdfListBase list, int index, float indent, Stack<ListNestingEntry> stack, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		float posY = height + y;
		float posX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF size = layoutSize;
		string text = item.Text;
		string markerText = null;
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
		PdfStringFormat format = currentStringFormat;
		if (item.StringFormat != null)
		{
			format = item.StringFormat;
		}
		// Only when drawing on a page, this throws if the available width is not positive or is
		// narrower than the font size.
		if ((layoutSize.Width <= 0f || layoutSize.Width < font.Size) && currentPage != null)
		{
			throw new Exception(PdfNamedAction.b("", 16));
		}
		// The remaining height shrinks by the height of the item just placed.
		layoutSize.Height -= height;
		PdfMarkerBase marker;
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// On a resumed item, the leftover text and marker from the previous page replace the
		// originals.
		if (options.IsEnabled)
		{
			text = options.Title;
			markerText = options.Label;
		}
		bool canDraw = true;
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), layoutSize);
			posX += markerResult.ActualSize.Width;
			options.Height = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			markerResult = CreateMarkerResult(index, list, stack, item);
			// A null result comes from image and template markers. Their size was set to a
			// font-size square by CreateUnorderedMarkerResult.
			if (markerResult == null)
			{
				PdfMarker unorderedMarker = marker as PdfMarker;
				posX += unorderedMarker.Size.Width;
				options.Height = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (currentPage != null)
				{
					// On a page, the marker is drawn only if it fits in the remaining height.
					canDraw = markerHeight < layoutSize.Height;
				}
			}
			else
			{
				if (list is PdfSortedList)
				{
					posX += maxMarkerWidth;
					options.Height = maxMarkerWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					options.Height = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < layoutSize.Height;
				}
				// An empty layout means nothing of the marker fitted.
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
		}
		// Fresh items have no marker leftover, so their text is always attempted.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			size = layoutSize;
			// For example, a width of 400, a 12-unit marker and a list TextIndent of 5 leave 383.
			// An item TextIndent overrides the list's unless it is zero.
			size.Width -= options.Height;
			if (item.TextIndent != 0f)
			{
				size.Width -= item.TextIndent;
			}
			else
			{
				size.Width -= textIndent;
			}
			if ((size.Width <= 0f || size.Width < font.Size) && currentPage != null)
			{
				throw new Exception(PdfNamedAction.b("", 16));
			}
			float textX = posX;
			// In right-to-left mode the text moves back by the marker width instead of forward by
			// the indent, and also by the indent for right or center alignment.
			if (marker.RightToLeft)
			{
				textX -= options.Height;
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
			// Without a page, a clone is forced to left alignment so the caller's format object
			// stays unchanged.
			if (currentPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, font, format, size);
			RectangleF textBounds = new RectangleF(textX, posY, size.Width, size.Height);
			canvas.bti(textResult, font, pen, brush, textBounds, format);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}
		// The row height is the taller of the text and the marker.
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		bool finished = (textResult == null || IsNullOrEmpty(textResult.Remainder)) && (markerResult == null || IsNullOrEmpty(markerResult.Remainder)) && canDraw;
		if (finished)
		{
			options.IsEnabled = false;
		}
		else
		{
			// On overflow, y, height and layoutBounds.Y are zeroed so the next page starts at its
			// top. If the remainder equals the whole text, nothing was placed, so the marker is
			// also withheld.
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				options.Title = textResult.Remainder;
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				options.Title = null;
			}
			else
			{
				options.Title = item.Text;
			}
			options.Label = (markerResult != null) ? markerResult.Remainder : null;
			options.IsEnabled = true;
			options.Width = 0f;
			layoutBounds.Y = 0f;
		}
		// Spacing is the x at which the marker ends. With center alignment, posX 30, width 200 and
		// text width 80 give 30 + 100 - 40 = 90.
		if (textResult != null)
		{
			options.Spacing = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
				case PdfTextAlignment.Center:
					options.Spacing = posX + size.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					options.Spacing = posX + size.Width - textResult.ActualSize.Width;
					break;
				}
			}
			if (marker.RightToLeft)
			{
				options.Spacing += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					options.Spacing += item.TextIndent;
				}
				else
				{
					options.Spacing += textIndent;
				}
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					options.Spacing -= indent;
				}
			}
		}
		// Custom-string markers redraw whenever a result exists, including their leftovers. Other
		// markers draw at most once per item, tracked by IsVisible.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, posY, options.Spacing);
				options.IsVisible = true;
				options.Height = markerResult.ActualSize.Width;
			}
		}
		else if (canDraw && !options.IsVisible)
		{
			options.IsVisible = DrawMarker(list, item, markerResult, posY, options.Spacing);
			if (list is PdfSortedList)
			{
				options.Height = markerResult.ActualSize.Width;
			}
			else
			{
				options.Height = (marker as PdfMarker).Size.Width;
			}
		}
	}

	/// <summary>
	/// Behaves like string.IsNullOrEmpty.
	/// </summary>
	private static bool IsNullOrEmpty(string value)
	{
		if (value == null)
		{
			return true;
		}
		return value == string.Empty;
	}

	/// <summary>
	/// Sends an end-item argument through aswj; BeforeItemLayout below sends the begin-item
	/// counterpart the same way.
	/// </summary>
	private void AfterItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
		CurrentList.aswj(args);
	}

	private void BeforeItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
		CurrentList.aswj(args);
	}

	/// <summary>
	/// Returns null when end-page events are off or there is no page, which LayoutPage treats as
	/// not cancelled.
	/// </summary>
	private ListEndPageLayoutEventArgs AfterPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs args = null;
		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult result = new PdfLayoutResult(page, bounds);
			args = new ListEndPageLayoutEventArgs(result, list);
			CurrentList.bik((EndPageLayoutEventArgs)args);
		}
		return args;
	}

	/// <summary>
	/// A handler may replace layoutBounds. Once one has run, isFirstPage is false and
	/// PaginateBounds is no longer applied.
	/// </summary>
	private bool BeforePageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.bik((BeginPageLayoutEventArgs)args);
			cancel = args.Cancel;
			layoutBounds = args.Bounds;
			isFirstPage = false;
		}
		return cancel;
	}

	private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListNestingEntry> stack, PdfListItem item)
	{
		if (!(list is PdfSortedList))
		{
			SizeF markerSize = SizeF.Empty;
			return CreateUnorderedMarkerResult(list, item, ref markerSize);
		}
		return CreateOrderedMarkerResult(list, item, index, stack, false);
	}

	/// <summary>
	/// A custom string is laid out as text. Image and template markers get a font-size square and
	/// return null. Symbol styles are laid out in ZapfDingbats, and a pen enlarges cbu by twice its
	/// width, so 10x10 with a pen of 1 becomes 12x12.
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
			result = layouter.Layout(marker.Text, font, format, layoutSize);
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
			result = layouter.Layout(marker.asyf(), symbolFont, null, layoutSize);
			marker.Size = result.ActualSize;
			if (marker.Pen != null)
			{
				result.cbu = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		}
		return result;
	}

	/// <summary>
	/// The number is the marker's asvs() plus Suffix. With MarkerHierarchy, ancestors are prepended
	/// nearest first, since ToArray lists the stack top first. Each ancestor adds its stored uvm()
	/// and its Delimiter, so "2" with "." before "1." gives "2.1.". Prepending stops at a
	/// non-numbered ancestor or one without MarkerHierarchy.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListNestingEntry> stack, bool findMaxWidth)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = index;
		string text = string.Empty;
		if (sortedList.Marker.Style != PdfNumberStyle.None)
		{
			text = string.Concat(sortedList.Marker.asvs(), sortedList.Marker.Suffix);
		}
		if (sortedList.MarkerHierarchy)
		{
			ListNestingEntry[] entries = stack.ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				ListNestingEntry entry = entries[i];
				sortedList = entry.uvl() as PdfSortedList;
				if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = sortedList.Marker;
				text = string.Concat(entry.uvm(), marker.Delimiter, text);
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
		SizeF size = new SizeF(layoutSize.Width, layoutSize.Height);
		// For drawing, the width is capped at the shared maxMarkerWidth and the alignment comes
		// from SetMarkerStringFormat.
		if (!findMaxWidth)
		{
			size.Width = maxMarkerWidth;
			format = SetMarkerStringFormat(marker, format);
		}
		return layouter.Layout(text, font, format, size);
	}

	/// <summary>
	/// Works on a clone so the caller's format is untouched. Without a marker format, numbers align
	/// right, or left when right-to-left, so they sit flush against the text.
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
		if (currentPage == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// A marker shorter than the list font is centred vertically. For example, font 12 and height 8
	/// add 2 to y. Always returns true.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cbu.Height)
		{
			y += list.Font.Size / 2f - markerResult.cbu.Height / 2f;
			markerResult.cbu.Height += y;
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
	/// The marker is placed so that it ends at x. Image and template markers, which have no result,
	/// are sized to a font-size square.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker marker = pdfList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		if (markerResult == null)
		{
			marker.Size = new SizeF(font.Size, font.Size);
			PointF point = new PointF(x - font.Size, y);
			marker.asyf(canvas, point, brush, pen);
			return null;
		}
		PointF location = new PointF(x - markerResult.ActualSize.Width, y);
		marker.Size = markerResult.ActualSize;
		if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
			marker.asyf(canvas, location, brush, pen);
		}
		else
		{
			RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
			canvas.bti(markerResult, font, pen, brush, bounds, format);
		}
		return null;
	}

	/// <summary>
	/// Drawn in a box of maxMarkerWidth ending at x, so every number in the list occupies the same
	/// column.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList sortedList = list as PdfSortedList;
		PdfOrderedMarker marker = sortedList.Marker;
		PdfFontBase font = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PointF location = new PointF(x - maxMarkerWidth, y);
		RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
		bounds.Width = maxMarkerWidth;
		format = SetMarkerStringFormat(marker, format);
		canvas.bti(markerResult, font, pen, brush, bounds, format);
		return markerResult;
	}

	/// <summary>
	/// Falls back from the marker's font to the item's and then to the current font. The result is
	/// written back to marker.Font, so later calls keep this font.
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
	/// Same marker, item, current fallback as the font, but without writing the result back; the
	/// pen and brush getters below do the same.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat format = marker.StringFormat;
		if (marker.StringFormat == null)
		{
			format = item.StringFormat;
			if (item.StringFormat == null)
			{
				format = currentStringFormat;
			}
		}
		return format;
	}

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
