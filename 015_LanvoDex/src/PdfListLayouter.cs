/*
 * Lays out a list and any nested sublists onto one or more PDF pages, drawing each item's marker
 * and text and carrying text that does not fit over to the next page. LayoutContent runs one pass
 * per page; each pass calls LayoutItems, which walks the active list and descends into a sublist
 * by pushing the parent's state onto styleStack, then pops it when the sublist runs out.
 * LayoutItem measures the marker, places the text after it, and stores any leftover text in
 * FormatOptions2 so the next pass resumes that item. Brush, pen, font and format resolve from the
 * marker, then the item, then the list-level current values. Position fields such as itemIndex,
 * activeList and layoutFinished persist across passes and are not reset here.
 */
using LanvoDex.Lists;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;

internal class PdfListLayouter : LayoutEngine3
{
	/// <summary>
	/// Drawing target; DrawInBounds sets it, and it is replaced by the page's canvas whenever a
	/// page is known.
	/// </summary>
	private PdfCanvas canvas;

	/// <summary>
	/// Set once the root list and every nested sublist are exhausted; it ends the page loop in
	/// LayoutContent.
	/// </summary>
	private bool layoutFinished;

	private PdfListBase activeList;

	/// <summary>
	/// One entry per enclosing list while a sublist is laid out, so its depth is the nesting level;
	/// ordered markers read the saved labels to build hierarchical numbers.
	/// </summary>
	private Stack<ListItemStyle> styleStack;

	/// <summary>
	/// Position within activeList, kept across page passes so the next page resumes at the same
	/// item.
	/// </summary>
	private int itemIndex;

	/// <summary>
	/// Sum of the Indent of the root list and every sublist entered; markers start this far right
	/// of layoutBounds.X.
	/// </summary>
	private float currentIndent;

	private float resultHeight;

	/// <summary>
	/// Area usable on the current page; its Y is reset to 0 after an item overflows, so the
	/// continuation starts at the page top.
	/// </summary>
	private RectangleF layoutBounds;

	private PdfPageBase currentPage;

	/// <summary>
	/// layoutBounds size minus currentIndent; its height shrinks as items are placed on a page.
	/// </summary>
	private SizeF availableSize;

	/// <summary>
	/// Cleared once a begin-page handler runs, so handler-supplied bounds are not overwritten by
	/// PaginateBounds.
	/// </summary>
	private bool usePaginateBounds;

	private PdfBrush currentBrush;

	private PdfPen currentPen;

	private PdfFontBase currentFont;

	private PdfStringFormat currentFormat;

	/// <summary>
	/// For ordered lists, the widest marker of the active list, giving all numbers one
	/// right-aligned column; it is saved and restored through ListItemStyle.indent.
	/// </summary>
	private float markerWidth;

	/// <summary>
	/// The root list from the constructor; page and item events always go to it, even while a
	/// sublist is active.
	/// </summary>
	public PdfListBase CurrentList
	{
		get
		{
			return base.Widget as PdfListBase;
		}
	}

	public PdfListLayouter(PdfListBase source)
		: base(source)
	{
		styleStack = new Stack<ListItemStyle>();
		usePaginateBounds = true;
	}

	/// <summary>
	/// A zero size makes LayoutContent fill the remaining page client area when a page is set.
	/// </summary>
	public void DrawAtCoordinates(PdfCanvas graphics, float x, float y)
	{
		PointF location = new PointF(x, y);
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInBounds(graphics, bounds);
	}

	public void DrawAtLocation(PdfCanvas graphics, PointF location)
	{
		RectangleF bounds = new RectangleF(location, SizeF.Empty);
		DrawInBounds(graphics, bounds);
	}

	/// <summary>
	/// Layout here has no page and is forced to OnePage, so the page loop runs one pass and never
	/// paginates.
	/// </summary>
	public void DrawInBounds(PdfCanvas graphics, RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("䘃䘀䘏䘈ᡗ堛ᠥ䜨䈥䐭䘫਱䘯漱嬳䜵㔷ܹ䘻㜽堿⨁ᔅಇऋ㨍㬏Ⱁ", 6));
		}
		canvas = graphics;
		PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new PdfTextLayout();
		pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;
		LayoutCore(pdfLayoutParams);
	}

	protected override PdfLayoutResult LayoutContent(PdfLayoutParams param)
	{
		FormatOptions2 options;
		ListEndPageLayoutEventArgs endPageArgs = null;
		currentPage = param.Page;
		layoutBounds = param.Bounds;
		RectangleF bounds = param.Bounds;
		// An empty size means "to the client edge": with a 500x700 client and bounds at (50,100),
		// the area becomes 450x600.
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
		// options carries continuation state between passes; LineSpacing holds the pass's starting
		// Y and becomes the result's Y.
		options = new FormatOptions2();
		options.IsEnabled = false;
		options.LineSpacing = layoutBounds.Y;
		activeList = CurrentList;
		currentIndent = CurrentList.Indent;
		ApplyListStyles(CurrentList);
		// Brush and font fall back to defaults only when the list sets none; pen and format may
		// stay null.
		if (CurrentList.Brush == null)
		{
			currentBrush = PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			currentFont = PdfNewDocument.DefaultFont;
		}
		// Ordered markers are measured up front so the first item already uses the common column
		// width.
		if (activeList is PdfSortedList)
		{
			markerWidth = GetMaxMarkerWidth(activeList as PdfSortedList, styleStack);
		}
		bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
		// Each pass is one page: a begin-page handler can cancel it, and an end-page handler can
		// cancel or supply the next page.
		while (!layoutFinished)
		{
			bool cancel = RaiseBeginPageLayout(layoutBounds, currentPage, activeList);
			options.LineSpacing = layoutBounds.Y;
			endPageArgs = null;
			if (!cancel)
			{
				options = LayoutItems(options);
				endPageArgs = RaiseEndPageLayout(layoutBounds, currentPage, activeList);
				cancel = endPageArgs != null && endPageArgs.Cancel;
			}
			if (onePage || cancel)
			{
				break;
			}
			// With no page, the loop only starts another pass without switching pages.
			if (currentPage == null || layoutFinished)
			{
				continue;
			}
			if (endPageArgs != null && endPageArgs.NextPage != null)
			{
				currentPage = endPageArgs.NextPage;
			}
			else
			{
				currentPage = CreatePages(currentPage);
			}
			canvas = currentPage.Canvas;
			// Bounds are recomputed only when the caller gave an empty size; otherwise the
			// previous layoutBounds carry over.
			RectangleF requestedBounds = param.Bounds;
			if (requestedBounds.Size == SizeF.Empty)
			{
				layoutBounds.Size = currentPage.GetClientSize();
				layoutBounds.Width -= layoutBounds.X;
				layoutBounds.Height -= layoutBounds.Y;
			}
			// PaginateBounds apply only when the format asks for them and no begin-page handler
			// has run.
			if (param.Format != null && param.Format.UsePaginateBounds && usePaginateBounds)
			{
				layoutBounds = param.Format.PaginateBounds;
			}
		}
		styleStack.Clear();
		// The result starts at the last pass's starting Y and is as tall as the final pass's
		// summed item heights.
		RectangleF resultBounds = new RectangleF(layoutBounds.X, options.LineSpacing, layoutBounds.Width, resultHeight);
		return new PdfLayoutResult(currentPage, resultBounds);
	}

	/// <summary>
	/// Lays out every item's number in measure-only mode at the full available width; item i is
	/// numbered i + StartNumber. It returns -1 for a list with no items and leaves the marker's
	/// CurrentIndex at the last number.
	/// </summary>
	private float GetMaxMarkerWidth(PdfSortedList list, Stack<ListItemStyle> styles)
	{
		float result = -1f;
		for (int i = 0; i < list.Items.Count; i++)
		{
			PdfStringLayoutResult markerResult = LayoutOrderedMarker(list, list.Items[i], i + list.Marker.StartNumber, styles, true);
			if (result < markerResult.ActualSize.Width)
			{
				result = markerResult.ActualSize.Width;
			}
		}
		return result;
	}

	/// <summary>
	/// Only non-null values override, so anything the list leaves unset is inherited from the
	/// enclosing level.
	/// </summary>
	private void ApplyListStyles(PdfListBase list)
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
	/// Used before entering a sublist, so the sublist first inherits the owning item's style and
	/// then its own list-level style.
	/// </summary>
	private void ApplyItemStyles(PdfListItem item)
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
	/// Places items top to bottom from layoutBounds.Y: with y at 100 and a first item 20 high, the
	/// next item's top is 120. It returns early when an item overflows, leaving itemIndex on that
	/// item.
	/// </summary>
	private FormatOptions2 LayoutItems(FormatOptions2 options)
	{
		float itemHeight = 0f;
		float totalHeight = 0f;
		float y = layoutBounds.Y;
		float x = layoutBounds.X;
		availableSize = layoutBounds.Size;
		availableSize.Width -= currentIndent;
		while (true)
		{
			// When the active list runs out, restore the parent's saved state and resume at the
			// item after the one that owned the sublist; stop when nothing is left to pop.
			if (itemIndex >= activeList.Items.Count)
			{
				if (styleStack.Count == 0)
				{
					resultHeight = totalHeight;
					layoutFinished = true;
					return options;
				}
				ListItemStyle parentStyle = styleStack.Pop();
				itemIndex = parentStyle.Level + 1;
				// activeList is still the sublist here, so this undoes exactly the indent added on
				// entry.
				currentIndent -= activeList.Indent;
				availableSize.Width += activeList.Indent;
				markerWidth = parentStyle.indent;
				currentBrush = parentStyle.Brush;
				currentPen = parentStyle.Pen;
				currentFont = parentStyle.Font;
				currentFormat = parentStyle.StringFormat;
				activeList = parentStyle.List;
				continue;
			}
			PdfListItem item = activeList.Items[itemIndex];
			// The begin-item event fires only for a fresh item, not when resuming leftover text.
			if (currentPage != null && !options.IsEnabled)
			{
				RaiseBeginItemLayout(item, currentPage);
			}
			LayoutItem(ref options, x, activeList, itemIndex, currentIndent, styleStack, item, ref itemHeight, ref y);
			totalHeight += itemHeight;
			// IsEnabled means the item did not fit; returning lets LayoutContent move to the next
			// page.
			if (options.IsEnabled)
			{
				return options;
			}
			if (currentPage != null)
			{
				RaiseEndItemLayout(item, currentPage);
			}
			// IsUnderlined marks that the current item's marker is already drawn; it is cleared so
			// the next item draws its own.
			options.IsUnderlined = false;
			// Entering a sublist saves the parent's list, position, styles and, for ordered lists,
			// its label and marker width.
			if (item.SubList != null && item.SubList.Items.Count > 0)
			{
				ListItemStyle style;
				if (activeList is PdfSortedList)
				{
					PdfSortedList sortedList = activeList as PdfSortedList;
					sortedList.Marker.CurrentIndex = itemIndex;
					style = new ListItemStyle(activeList, itemIndex, sortedList.Marker.asxh());
					style.Brush = currentBrush;
					style.Font = currentFont;
					style.StringFormat = currentFormat;
					style.Pen = currentPen;
					style.indent = markerWidth;
					styleStack.Push(style);
				}
				else
				{
					style = new ListItemStyle(activeList, itemIndex);
					style.Brush = currentBrush;
					style.Font = currentFont;
					style.StringFormat = currentFormat;
					style.Pen = currentPen;
					styleStack.Push(style);
				}
				activeList = item.SubList;
				if (activeList is PdfSortedList)
				{
					markerWidth = GetMaxMarkerWidth(activeList as PdfSortedList, styleStack);
				}
				// -1 so the increment below lands on the sublist's first item.
				itemIndex = -1;
				currentIndent += activeList.Indent;
				availableSize.Width -= activeList.Indent;
				ApplyItemStyles(item);
				ApplyListStyles(activeList);
			}
			itemIndex++;
		}
	}

	/// <summary>
	/// Draws one item, or the rest of one, at top = previous height + y. It records overflow in
	/// options so LayoutItems stops and the next page resumes with the leftover text and marker.
	/// </summary>
	private void LayoutItem(ref FormatOptions2 options, float x, PdfListBase list, int index, float indent, Stack<ListItemStyle> styles, PdfListItem item, ref float height, ref float y)
	{
		PdfStringLayouter layouter = new PdfStringLayouter();
		PdfStringLayoutResult markerResult = null;
		PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		float top = height + y;
		float left = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		SizeF textSize = availableSize;
		string text = item.Text;
		string markerText = null;
		PdfBrush brush = currentBrush;
		PdfPen pen;
		PdfFontBase font;
		PdfStringFormat format;
		PdfMarkerBase marker;
		bool canDraw;
		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		pen = currentPen;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		font = currentFont;
		if (item.Font != null)
		{
			font = item.Font;
		}
		format = currentFormat;
		if (item.StringFormat != null)
		{
			format = item.StringFormat;
		}
		// On a page, fail when the width left after indenting cannot hold a single character of
		// the font's size.
		if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null)
		{
			throw new Exception(PdfNamedAction.b("䜃⌅⌇∉⌋┍ℏℑ┓ㅕㅗになずな㼙㜛Ⰽㄟキパヹリㄷグミゥ", 3));
		}
		// The previous item's height is taken off the remaining page height.
		availableSize.Height -= height;
		// Any list that is not a PdfList is treated as a PdfSortedList.
		if (list is PdfList)
		{
			marker = (list as PdfList).Marker;
		}
		else
		{
			marker = (list as PdfSortedList).Marker;
		}
		// When resuming, the text is the leftover Prefix and the marker text is the leftover
		// Suffix.
		if (options.IsEnabled)
		{
			text = options.Prefix;
			markerText = options.Suffix;
		}
		canDraw = true;
		// A resumed custom-string marker lays out its own leftover text, and the text is shifted
		// right by its width.
		if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), availableSize);
			left += markerResult.ActualSize.Width;
			options.LeftIndent = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			// Ordered lists shift text by the common markerWidth and unordered ones by their own
			// marker width. On a page, a marker taller than the remaining height blocks drawing.
			markerResult = LayoutMarker(index, list, styles, item);
			if (markerResult != null)
			{
				if (list is PdfSortedList)
				{
					left += markerWidth;
					options.LeftIndent = markerWidth;
				}
				else
				{
					left += markerResult.ActualSize.Width;
					options.LeftIndent = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < availableSize.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
			else
			{
				// A null result comes from image or template markers, whose size was set to a
				// font-size square during layout.
				PdfMarker unorderedMarker = marker as PdfMarker;
				left += unorderedMarker.Size.Width;
				options.LeftIndent = unorderedMarker.Size.Width;
				markerHeight = unorderedMarker.Size.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < availableSize.Height;
				}
			}
		}
		// Fresh items have no marker text, so this forces drawing; the height checks above only
		// matter when resuming.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}
		if (text != null && canDraw)
		{
			// Text width is the available width minus marker width and text indent; for 400, 20
			// and 5 it is 375.
			textSize = availableSize;
			textSize.Width -= options.LeftIndent;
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
				throw new Exception(PdfNamedAction.b("䜃⌅⌇∉⌋┍ℏℑ┓ㅕㅗになずな㼙㜛Ⰽㄟキパヹリㄷグミゥ", 3));
			}
			float textLeft = left;
			// Right-to-left text starts before the marker instead of after it, and right or center
			// alignment also removes the list indent.
			if (marker.RightToLeft)
			{
				textLeft -= options.LeftIndent;
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					textLeft -= indent;
				}
			}
			else if (item.TextIndent != 0f)
			{
				textLeft += item.TextIndent;
			}
			else
			{
				textLeft += textIndent;
			}
			// Without a page, alignment is forced left on a clone so the shared format object is
			// not changed.
			if (currentPage == null && format != null)
			{
				format = (PdfStringFormat)format.Clone();
				format.Alignment = PdfTextAlignment.Left;
			}
			textResult = layouter.Layout(text, font, format, textSize);
			RectangleF textBounds = new RectangleF(textLeft, top, textSize.Width, textSize.Height);
			canvas.btx(textResult, font, pen, brush, textBounds, format);
			// y now holds this item's top; the next item adds this item's height to it.
			y = top;
			textHeight = textResult.ActualSize.Height;
		}
		height = (textHeight < markerHeight) ? markerHeight : textHeight;
		// Leftover text or marker, or a marker that does not fit, sends the item to the next page.
		// That page starts at Y 0, and the marker is suppressed when no text fit at all.
		bool hasRemainder = (textResult != null && !IsNullOrEmpty(textResult.Remainder)) || (markerResult != null && !IsNullOrEmpty(markerResult.Remainder));
		if (hasRemainder || !canDraw)
		{
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				options.Prefix = textResult.Remainder;
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				options.Prefix = null;
			}
			else
			{
				options.Prefix = item.Text;
			}
			if (markerResult == null)
			{
				options.Suffix = null;
			}
			else
			{
				options.Suffix = markerResult.Remainder;
			}
			options.IsEnabled = true;
			options.LineSpacing = 0f;
			layoutBounds.Y = 0f;
		}
		else
		{
			options.IsEnabled = false;
		}
		// RightIndent becomes the x where the text begins. Center with left 70, width 300 and text
		// 100 gives 170; right alignment gives 270.
		if (textResult != null)
		{
			options.RightIndent = left;
			if (format != null)
			{
				switch (format.Alignment)
				{
				case PdfTextAlignment.Center:
					options.RightIndent = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case PdfTextAlignment.Right:
					options.RightIndent = left + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}
			// For right-to-left, the marker goes after the text, past its width and text indent.
			if (marker.RightToLeft)
			{
				options.RightIndent += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					options.RightIndent += item.TextIndent;
				}
				else
				{
					options.RightIndent += textIndent;
				}
				if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
				{
					options.RightIndent -= indent;
				}
			}
		}
		// Custom-string markers are drawn whenever laid out, even if the text did not fit, and
		// skip the general path below.
		if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				DrawMarker(list, item, markerResult, top, options.RightIndent);
				options.IsUnderlined = true;
				options.LeftIndent = markerResult.ActualSize.Width;
			}
			return;
		}
		// A marker is drawn once per item; IsUnderlined stops a continuation page from drawing it
		// again.
		if (canDraw && !options.IsUnderlined)
		{
			options.IsUnderlined = DrawMarker(list, item, markerResult, top, options.RightIndent);
			if (list is PdfSortedList)
			{
				options.LeftIndent = markerResult.ActualSize.Width;
			}
			else
			{
				options.LeftIndent = (marker as PdfMarker).Size.Width;
			}
		}
	}

	private static bool IsNullOrEmpty(string text)
	{
		return text == null || text == string.Empty;
	}

	private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
	{
		EndItemLayoutEventArgs value = new EndItemLayoutEventArgs(item, page);
		CurrentList.asxx(value);
	}

	private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
	{
		BeginItemLayoutEventArgs value = new BeginItemLayoutEventArgs(item, page);
		CurrentList.asxx(value);
	}

	/// <summary>
	/// Returns null unless the root list enables the event and a page exists; the loop treats null
	/// as not cancelled with no next page.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		ListEndPageLayoutEventArgs result = null;
		if (CurrentList.RaiseEndPageLayout && page != null)
		{
			PdfLayoutResult pdfLayoutResult = new PdfLayoutResult(page, bounds);
			result = new ListEndPageLayoutEventArgs(pdfLayoutResult, list);
			CurrentList.bif(result);
		}
		return result;
	}

	/// <summary>
	/// A handler may replace the bounds; after that, PaginateBounds are no longer applied.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
	{
		bool cancel = false;
		if (CurrentList.RaiseBeginPageLayout && page != null)
		{
			ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(bounds, page, list);
			CurrentList.bif(listBeginPageLayoutEventArgs);
			cancel = listBeginPageLayoutEventArgs.Cancel;
			layoutBounds = listBeginPageLayoutEventArgs.Bounds;
			usePaginateBounds = false;
		}
		return cancel;
	}

	private PdfStringLayoutResult LayoutMarker(int index, PdfListBase list, Stack<ListItemStyle> styles, PdfListItem item)
	{
		PdfStringLayoutResult result = null;
		if (list is PdfSortedList)
		{
			result = LayoutOrderedMarker(list, item, index, styles, false);
			return result;
		}
		SizeF markerSize = SizeF.Empty;
		result = LayoutUnorderedMarker(list, item, ref markerSize);
		return result;
	}

	/// <summary>
	/// Custom strings are laid out as text. Images and templates are not laid out and return null,
	/// with their size set to a font-size square. Other styles lay out a ZapfDingbats glyph, and a
	/// pen widens the measured size by its width on each side, so 10x10 with width 1 becomes 12x12.
	/// </summary>
	private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
	{
		PdfMarker pdfMarker = (list as PdfList).Marker;
		PdfStringLayoutResult pdfStringLayoutResult = null;
		PdfFontBase pdfFontBase = GetMarkerFont(pdfMarker, item);
		PdfStringFormat pdfStringFormat = GetMarkerFormat(pdfMarker, item);
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		switch (pdfMarker.Style)
		{
		case PdfUnorderedMarkerStyle.CustomString:
			pdfStringLayoutResult = pdfStringLayouter.Layout(pdfMarker.Text, pdfFontBase, pdfStringFormat, availableSize);
			break;
		case PdfUnorderedMarkerStyle.CustomImage:
		case PdfUnorderedMarkerStyle.CustomTemplate:
			markerSize = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
			pdfMarker.Size = markerSize;
			break;
		default:
		{
			PdfFont pdfFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
			pdfStringLayoutResult = pdfStringLayouter.Layout(pdfMarker.GetMarkerText(), pdfFont, null, availableSize);
			pdfMarker.Size = pdfStringLayoutResult.ActualSize;
			if (pdfMarker.Pen != null)
			{
				SizeF actualSize = pdfStringLayoutResult.ActualSize;
				pdfStringLayoutResult.measuredSize = new SizeF(actualSize.Width + 2f * pdfMarker.Pen.Width, actualSize.Height + 2f * pdfMarker.Pen.Width);
			}
			break;
		}
		}
		return pdfStringLayoutResult;
	}

	/// <summary>
	/// Builds the label from the number and suffix, then with MarkerHierarchy prepends ancestor
	/// labels from the innermost outward. With parent label "2", delimiter "." and own "3.", the
	/// result is "2.3.". The walk stops at a non-ordered or unnumbered ancestor, or at one without
	/// MarkerHierarchy.
	/// </summary>
	private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int number, Stack<ListItemStyle> styles, bool measureOnly)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker marker = pdfSortedList.Marker;
		marker.CurrentIndex = number;
		string s = string.Empty;
		if (pdfSortedList.Marker.Style != PdfNumberStyle.None)
		{
			s = pdfSortedList.Marker.asxh() + pdfSortedList.Marker.Suffix;
		}
		if (pdfSortedList.MarkerHierarchy)
		{
			ListItemStyle[] parentStyles = styles.ToArray();
			for (int i = 0; i < parentStyles.Length; i++)
			{
				ListItemStyle parentStyle = parentStyles[i];
				pdfSortedList = parentStyle.List as PdfSortedList;
				if (pdfSortedList == null || pdfSortedList.Marker.Style == PdfNumberStyle.None)
				{
					break;
				}
				marker = pdfSortedList.Marker;
				s = parentStyle.Label + marker.Delimiter + s;
				if (!pdfSortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}
		PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
		pdfSortedList = list as PdfSortedList;
		marker = pdfSortedList.Marker;
		PdfFontBase pdfFontBase = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		// Measuring uses the full width; drawing confines the label to markerWidth with the
		// adjusted alignment.
		SizeF size = new SizeF(availableSize.Width, availableSize.Height);
		if (!measureOnly)
		{
			size.Width = markerWidth;
			format = AdjustMarkerFormat(marker, format);
		}
		return pdfStringLayouter.Layout(s, pdfFontBase, format, size);
	}

	/// <summary>
	/// Works on a clone or a new format so the caller's format is unchanged. Alignment becomes
	/// right, or left for right-to-left, unless the marker has its own format; without a page it is
	/// always left.
	/// </summary>
	private PdfStringFormat AdjustMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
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
		if (currentPage == null && format != null)
		{
			format = (PdfStringFormat)format.Clone();
			format.Alignment = PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// Centers the marker vertically when the list font is taller: font 12 and measured height 8
	/// move it down 2. The return value is true in every case.
	/// </summary>
	private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list.Font != null && markerResult != null && list.Font.Size > markerResult.measuredSize.Height)
		{
			y += list.Font.Size / 2f - markerResult.measuredSize.Height / 2f;
			markerResult.measuredSize.Height += y;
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
	/// x is where the text begins; the marker is placed its own width to the left. Every path
	/// returns null.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfList pdfList = list as PdfList;
		PdfMarker pdfMarker = pdfList.Marker;
		PdfFontBase pdfFontBase = GetMarkerFont(pdfMarker, item);
		PdfPen pdfPen = GetMarkerPen(pdfMarker, item);
		PdfBrush brush = GetMarkerBrush(pdfMarker, item);
		PdfStringFormat pdfStringFormat = GetMarkerFormat(pdfMarker, item);
		if (markerResult == null)
		{
			pdfMarker.Size = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
			PointF location = new PointF(x - pdfFontBase.Size, y);
			pdfMarker.Draw(canvas, location, brush, pdfPen);
			return null;
		}
		PointF pointF = new PointF(x - markerResult.ActualSize.Width, y);
		pdfMarker.Size = markerResult.ActualSize;
		if (pdfMarker.Style != PdfUnorderedMarkerStyle.CustomString)
		{
			pdfMarker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
			pdfMarker.Draw(canvas, pointF, brush, pdfPen);
			return null;
		}
		RectangleF bounds = new RectangleF(pointF, markerResult.ActualSize);
		canvas.btx(markerResult, pdfFontBase, pdfPen, brush, bounds, pdfStringFormat);
		return null;
	}

	/// <summary>
	/// The box is markerWidth wide and ends at x, so right-aligned numbers of differing widths line
	/// up.
	/// </summary>
	private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
	{
		PdfSortedList pdfSortedList = list as PdfSortedList;
		PdfOrderedMarker marker = pdfSortedList.Marker;
		PdfFontBase fontBase = GetMarkerFont(marker, item);
		PdfStringFormat format = GetMarkerFormat(marker, item);
		PdfPen pen = GetMarkerPen(marker, item);
		PdfBrush brush = GetMarkerBrush(marker, item);
		PointF location = new PointF(x - markerWidth, y);
		RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
		bounds.Width = markerWidth;
		format = AdjustMarkerFormat(marker, format);
		canvas.btx(markerResult, fontBase, pen, brush, bounds, format);
		return markerResult;
	}

	/// <summary>
	/// Precedence is marker, then item, then current font; the resolved font is written back to the
	/// marker, so it sticks for later items.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
	{
		PdfFontBase pdfFontBase = marker.Font;
		if (pdfFontBase == null)
		{
			pdfFontBase = item.Font;
			if (pdfFontBase == null)
			{
				pdfFontBase = currentFont;
			}
		}
		marker.Font = pdfFontBase;
		return pdfFontBase;
	}

	/// <summary>
	/// Same precedence as the font, without writing back to the marker.
	/// </summary>
	private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
	{
		PdfStringFormat pdfStringFormat = marker.StringFormat;
		if (pdfStringFormat == null)
		{
			pdfStringFormat = item.StringFormat;
			if (pdfStringFormat == null)
			{
				pdfStringFormat = currentFormat;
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
			if (pdfPen == null)
			{
				pdfPen = currentPen;
			}
		}
		return pdfPen;
	}

	private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
	{
		PdfBrush pdfBrush = marker.Brush;
		if (pdfBrush == null)
		{
			pdfBrush = item.Brush;
			if (pdfBrush == null)
			{
				pdfBrush = currentBrush;
			}
		}
		return pdfBrush;
	}
}
