internal partial class ListLayouter : LayoutBase2
{
	public LanvoDex.Lists.PdfListBase CurrentList
	{
		get
		{
			return (object)jew() as LanvoDex.Lists.PdfListBase;
		}
	}

	public ListLayouter(LanvoDex.Lists.PdfListBase list) : base(list)
	{
		itemStack = new System.Collections.Generic.Stack<ListStackEntry>();
		isFirstPage = true;
	}

	/// <summary>
	/// Makes a rectangle of zero size at the point, so LayoutCore fills in the size from the page's
	/// client area when there is a page.
	/// </summary>
	public void LayoutAtPoint(LanvoDex.Graphics.PdfCanvas graphics, float x, float y)
	{
		System.Drawing.PointF a = new System.Drawing.PointF(x, y);
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(a, System.Drawing.SizeF.Empty);
		this.LayoutInRectangle(graphics, rect);
	}

	public void LayoutAtPointF(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.PointF point)
	{
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(point, System.Drawing.SizeF.Empty);
		this.LayoutInRectangle(graphics, rect);
	}

	/// <summary>
	/// Forces OnePage layout, so the page loop in LayoutCore stops after one pass. The canvas is
	/// stored first because, when no page is given, LayoutCore keeps drawing on this canvas.
	/// </summary>
	public void LayoutInRectangle(LanvoDex.Graphics.PdfCanvas graphics, System.Drawing.RectangleF bounds)
	{
		if (graphics == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}

		canvas = graphics;
		LanvoDex.Graphics.PdfLayoutParams pdfLayoutParams = new LanvoDex.Graphics.PdfLayoutParams();
		pdfLayoutParams.Bounds = bounds;
		pdfLayoutParams.Format = new LanvoDex.Graphics.PdfTextLayout();
		pdfLayoutParams.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
		jez(pdfLayoutParams);
	}

	/// <summary>
	/// Runs the list one page at a time until LayoutOnPage sets isLayoutEnded, a page event
	/// cancels, or OnePage mode stops it after the first page. Each page gets begin and end events
	/// around LayoutOnPage. The result rectangle starts at state.uwp and is finalHeight tall.
	/// </summary>
	protected override LanvoDex.Graphics.PdfLayoutResult LayoutCore(LanvoDex.Graphics.PdfLayoutParams param)
	{
		LayoutState state;
		bool isOnePage;
		bool cancel;
		LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs;
		System.Drawing.RectangleF rectangleF;
		LanvoDex.Graphics.PdfLayoutResult pdfLayoutResult;

		currentPage = param.Page;
		layoutBounds = param.Bounds;
		// An empty size means "use the rest of the page". For example, a client size of 500x700
		// with bounds at (50,20) gives 450x680.
		if (param.Bounds.Size == System.Drawing.SizeF.Empty && currentPage != null)
		{
			layoutBounds.Size = currentPage.GetClientSize();
			layoutBounds.Width -= layoutBounds.X;
			layoutBounds.Height -= layoutBounds.Y;
		}
		if (currentPage != null)
		{
			canvas = currentPage.Canvas;
		}

		state = new LayoutState();
		state.uwo = false;
		state.uwp = layoutBounds.Y;
		currentList = CurrentList;
		indentWidth = CurrentList.Indent;
		SetCurrentParameters(CurrentList);
		if (CurrentList.Brush == null)
		{
			defaultBrush = LanvoDex.Graphics.PdfBrushes.Black;
		}
		if (CurrentList.Font == null)
		{
			defaultFont = LanvoDex.PdfNewDocument.DefaultFont;
		}
		// Ordered lists share one marker column width, so it is measured before any item is drawn.
		if (currentList is LanvoDex.Lists.PdfSortedList)
		{
			markerWidth = GetMarkerWidth(currentList as LanvoDex.Lists.PdfSortedList, itemStack);
		}
		isOnePage = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;

		while (!isLayoutEnded)
		{
			// The begin-page handler may replace layoutBounds, so state.uwp is read again after
			// it.
			cancel = BeforePageLayout(layoutBounds, currentPage, currentList);
			state.uwp = layoutBounds.Y;
			endArgs = null;
			if (!cancel)
			{
				state = LayoutOnPage(state);
				endArgs = AfterPageLayout(layoutBounds, currentPage, currentList);
				cancel = endArgs != null && endArgs.Cancel;
			}
			if (isOnePage || cancel)
			{
				break;
			}
			// With no page, or once all items are laid out, no next page is fetched.
			if (currentPage == null || isLayoutEnded)
			{
				continue;
			}

			// A page supplied by the end-page handler takes precedence over the one jez creates.
			if (endArgs != null && endArgs.NextPage != null)
			{
				currentPage = endArgs.NextPage;
			}
			else
			{
				currentPage = jez(currentPage);
			}
			canvas = currentPage.Canvas;
			if (param.Bounds.Size == System.Drawing.SizeF.Empty)
			{
				layoutBounds.Size = currentPage.GetClientSize();
				layoutBounds.Width -= layoutBounds.X;
				layoutBounds.Height -= layoutBounds.Y;
			}
			// Paginate bounds only apply while isFirstPage is still true. BeforePageLayout clears
			// it whenever it raises the begin event.
			if (param.Format != null && param.Format.UsePaginateBounds && isFirstPage)
			{
				layoutBounds = param.Format.PaginateBounds;
			}
		}

		// Clears the nesting stack so this layouter can be reused.
		itemStack.Clear();
		rectangleF = new System.Drawing.RectangleF(layoutBounds.X, state.uwp, layoutBounds.Width, finalHeight);
		pdfLayoutResult = new LanvoDex.Graphics.PdfLayoutResult(currentPage, rectangleF);
		return pdfLayoutResult;
	}

	/// <summary>
	/// Measures every item's marker in measure-only mode and keeps the widest. Numbering starts at
	/// the marker's StartNumber. For example, items numbered 1 to 12 with suffix "." make "12." the
	/// widest. An empty list returns -1.
	/// </summary>
	private float GetMarkerWidth(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListStackEntry> stack)
	{
		LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult;
		float width = -1f;
		for (int index = 0; index < list.Items.Count; index++)
		{
			pdfStringLayoutResult = this.CreateOrderedMarkerResult(list, list.Items[index], index + list.Marker.StartNumber, stack, true);
			if (width < pdfStringLayoutResult.ActualSize.Width)
			{
				width = pdfStringLayoutResult.ActualSize.Width;
			}
		}
		return width;
	}

	/// <summary>
	/// Overwrites a default only when the list sets a value, so unset values are inherited from the
	/// enclosing list or item.
	/// </summary>
	private void SetCurrentParameters(LanvoDex.Lists.PdfListBase list)
	{
		if (list.Brush != null)
		{
			defaultBrush = list.Brush;
		}
		if (list.Pen != null)
		{
			defaultPen = list.Pen;
		}
		if (list.Font != null)
		{
			defaultFont = list.Font;
		}
		if (list.StringFormat != null)
		{
			defaultStringFormat = list.StringFormat;
		}
	}

	private void SetCurrentParameters(LanvoDex.Lists.PdfListItem item)
	{
		if (item.Brush != null)
		{
			defaultBrush = item.Brush;
		}
		if (item.Pen != null)
		{
			defaultPen = item.Pen;
		}
		if (item.Font != null)
		{
			defaultFont = item.Font;
		}
		if (item.StringFormat != null)
		{
			defaultStringFormat = item.StringFormat;
		}
	}

	/// <summary>
	/// Walks the list tree depth first without recursion, using itemStack. Entering a sub-list
	/// pushes the parent list, the item index and the styling. Leaving it pops them back. It
	/// returns early when an item does not fit (state.uwo is true). It sets finalHeight and
	/// isLayoutEnded only when every item of every level is done.
	/// </summary>
	private LayoutState LayoutOnPage(LayoutState state)
	{
		LanvoDex.Lists.PdfListItem item;
		LanvoDex.Lists.PdfSortedList sortedList;
		ListStackEntry entry;
		float itemHeight = 0f;
		float totalHeight = 0f;
		float y = layoutBounds.Y;
		float x = layoutBounds.X;
		// The width left for drawing shrinks by the total indent of all open levels.
		availableSize = layoutBounds.Size;
		availableSize.Width -= indentWidth;

		while (true)
		{
			if (itemIndex < currentList.Items.Count)
			{
				item = currentList.Items[itemIndex];
				// Begin-item is skipped while state.uwo is true, so an item that continues from
				// the previous page does not raise it a second time.
				if (currentPage != null && !state.uwo)
				{
					BeforeItemLayout(item, currentPage);
				}
				this.DrawItem(ref state, x, currentList, itemIndex, indentWidth, itemStack, item, ref itemHeight, ref y);
				totalHeight += itemHeight;
				// The item was split, so its end-item event and any sub-list wait for the next
				// page.
				if (state.uwo)
				{
					return state;
				}
				if (currentPage != null)
				{
					AfterItemLayout(item, currentPage);
				}
				// Clearing uws here lets the next item draw its own marker.
				state.uws = false;
				if (item.SubList != null && item.SubList.Items.Count > 0)
				{
					if (currentList is LanvoDex.Lists.PdfSortedList)
					{
						sortedList = currentList as LanvoDex.Lists.PdfSortedList;
						// Sets the marker to this item's index so that the astv() value stored in
						// the entry belongs to the parent item.
						sortedList.Marker.CurrentIndex = itemIndex;
						entry = new ListStackEntry(currentList, itemIndex, sortedList.Marker.astv());
						entry.uwi(defaultBrush);
						entry.uwi(defaultFont);
						entry.uwi(defaultStringFormat);
						entry.uwi(defaultPen);
						entry.uwg = markerWidth;
						itemStack.Push(entry);
					}
					else
					{
						entry = new ListStackEntry(currentList, itemIndex);
						entry.uwi(defaultBrush);
						entry.uwi(defaultFont);
						entry.uwi(defaultStringFormat);
						entry.uwi(defaultPen);
						itemStack.Push(entry);
					}
					// Setting itemIndex to -1 lets the itemIndex++ below start the sub-list at
					// item 0.
					currentList = item.SubList;
					if (currentList is LanvoDex.Lists.PdfSortedList)
					{
						markerWidth = this.GetMarkerWidth(currentList as LanvoDex.Lists.PdfSortedList, itemStack);
					}
					itemIndex = -1;
					indentWidth += currentList.Indent;
					availableSize.Width -= currentList.Indent;
					// The item's settings are applied first and the sub-list's own settings
					// second, so the sub-list's settings win.
					this.SetCurrentParameters(item);
					this.SetCurrentParameters(currentList);
				}
				itemIndex++;
			}
			else if (itemStack.Count != 0)
			{
				// Resumes the parent list at the item after the one that owned the sub-list.
				entry = itemStack.Pop();
				itemIndex = entry.uwh() + 1;
				// The child's indent must be removed before currentList is switched back to the
				// parent. Otherwise the parent's indent would be subtracted.
				indentWidth -= currentList.Indent;
				availableSize.Width += currentList.Indent;
				markerWidth = entry.uwg;
				defaultBrush = entry.uwl();
				defaultPen = entry.uwi();
				defaultFont = entry.uwm();
				defaultStringFormat = entry.uwn();
				currentList = entry.uwj();
			}
			else
			{
				finalHeight = totalHeight;
				isLayoutEnded = true;
				return state;
			}
		}
	}

	/// <summary>
	/// Draws one item's text and marker at the running y, and writes the item's height into height.
	/// Item styling overrides the current defaults. When the text or marker does not fit, it stores
	/// the leftovers in state (uwq, uwr), sets uwo, and resets y, height and layoutBounds.Y to 0 so
	/// the next page starts at the top.
	/// </summary>
	private void DrawItem(ref LayoutState state, float x, LanvoDex.Lists.PdfListBase list, int index, float indent, System.Collections.Generic.Stack<ListStackEntry> stack, LanvoDex.Lists.PdfListItem item, ref float height, ref float y)
	{
		LanvoDex.Graphics.PdfPen pen;
		LanvoDex.Graphics.PdfFontBase font;
		LanvoDex.Graphics.PdfStringFormat format;
		LanvoDex.Lists.PdfMarkerBase marker;
		bool canDraw;
		bool markerDrawn;
		LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
		LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
		LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
		float textIndent = list.TextIndent;
		float posY = height + y;
		float posX = indent + x;
		float textHeight = 0f;
		float markerHeight = 0f;
		System.Drawing.SizeF textSize = availableSize;
		string text = item.Text;
		string markerText = null;
		LanvoDex.Graphics.PdfBrush brush = defaultBrush;

		if (item.Brush != null)
		{
			brush = item.Brush;
		}
		pen = defaultPen;
		if (item.Pen != null)
		{
			pen = item.Pen;
		}
		font = defaultFont;
		if (item.Font != null)
		{
			font = item.Font;
		}
		format = defaultStringFormat;
		if (item.StringFormat != null)
		{
			format = item.StringFormat;
		}

		// Only checked when drawing to a page. A width below one font size is rejected before any
		// text is laid out.
		if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null)
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}

		availableSize.Height -= height;
		marker = null;
		// Any list that is not a PdfList is treated as a PdfSortedList here.
		if (list is LanvoDex.Lists.PdfList)
		{
			marker = (list as LanvoDex.Lists.PdfList).Marker;
		}
		else
		{
			marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
		}

		if (state.uwo)
		{
			text = state.uwq;
			markerText = state.uwr;
		}
		canDraw = true;

		// When resuming a split item, the leftover of a CustomString marker is laid out again in
		// place of a new marker.
		if (markerText != null && marker is LanvoDex.Lists.PdfMarker && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
		{
			markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), availableSize);
			posX += markerResult.ActualSize.Width;
			state.uwt = markerResult.ActualSize.Width;
			markerHeight = markerResult.ActualSize.Height;
			canDraw = true;
		}
		else
		{
			markerResult = this.CreateMarkerResult(index, list, stack, item);
			if (markerResult != null)
			{
				// Ordered markers use the shared column width, so text lines up across items even
				// when their numbers differ in width.
				if (list is LanvoDex.Lists.PdfSortedList)
				{
					posX += markerWidth;
					state.uwt = markerWidth;
				}
				else
				{
					posX += markerResult.ActualSize.Width;
					state.uwt = markerResult.ActualSize.Width;
				}
				markerHeight = markerResult.ActualSize.Height;
				if (currentPage != null)
				{
					// On a page, the marker must fit in the height that is left.
					canDraw = markerHeight < availableSize.Height;
				}
				if (markerResult.Empty)
				{
					canDraw = false;
				}
			}
			else
			{
				posX += (marker as LanvoDex.Lists.PdfMarker).Size.Width;
				state.uwt = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
				markerHeight = (marker as LanvoDex.Lists.PdfMarker).Size.Height;
				if (currentPage != null)
				{
					canDraw = markerHeight < availableSize.Height;
				}
			}
		}

		// On a first pass markerText is null, so this sets canDraw to true no matter what the
		// checks above found.
		if (markerText == null || markerText == string.Empty)
		{
			canDraw = true;
		}

		if (text != null && canDraw)
		{
			// Text width is the available width minus the marker width and the text indent. An
			// item's nonzero TextIndent replaces the list's. For example, 400 minus 20 minus 10
			// gives 370.
			textSize = availableSize;
			textSize.Width -= state.uwt;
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
				throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 16));
			}

			float textX = posX;
			// For right-to-left markers the text moves left by the marker width instead of right
			// by the indent.
			if (marker.RightToLeft)
			{
				textX -= state.uwt;
				if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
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

			// The format is cloned so that forcing left alignment does not change the shared
			// format.
			if (currentPage == null && format != null)
			{
				format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
				format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
			}

			textResult = layouter.Layout(text, font, format, textSize);
			System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textX, posY, textSize.Width, textSize.Height);
			canvas.btq(textResult, font, pen, brush, textBounds, format);
			y = posY;
			textHeight = textResult.ActualSize.Height;
		}

		// The row is as tall as the taller of its text and its marker.
		height = textHeight < markerHeight ? markerHeight : textHeight;

		if ((textResult == null || IsNullOrEmpty(textResult.Remainder)) && (markerResult == null || IsNullOrEmpty(markerResult.Remainder)) && canDraw)
		{
			state.uwo = false;
		}
		else
		{
			y = 0f;
			height = 0f;
			if (textResult != null)
			{
				state.uwq = textResult.Remainder;
				// If none of the text fit, canDraw is cleared so the marker is not drawn on this
				// page either.
				if (textResult.Remainder == item.Text)
				{
					canDraw = false;
				}
			}
			else if (canDraw)
			{
				state.uwq = null;
			}
			else
			{
				state.uwq = item.Text;
			}

			if (markerResult != null)
			{
				state.uwr = markerResult.Remainder;
			}
			else
			{
				state.uwr = null;
			}
			state.uwo = true;
			state.uwp = 0f;
			layoutBounds.Y = 0f;
		}

		// state.uwu is the x at which the marker ends. For Center and Right it follows the start
		// of the aligned text. For example, posX 100, width 300 and text 120 give 190 for Center
		// and 280 for Right.
		if (textResult != null)
		{
			state.uwu = posX;
			if (format != null)
			{
				switch (format.Alignment)
				{
				case LanvoDex.Graphics.PdfTextAlignment.Center:
					state.uwu = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
					break;
				case LanvoDex.Graphics.PdfTextAlignment.Right:
					state.uwu = posX + textSize.Width - textResult.ActualSize.Width;
					break;
				}
			}

			// Right-to-left moves the marker past the end of the text plus the text indent.
			if (marker.RightToLeft)
			{
				state.uwu += textResult.ActualSize.Width;
				if (item.TextIndent != 0f)
				{
					state.uwu += item.TextIndent;
				}
				else
				{
					state.uwu += textIndent;
				}
				if (format != null && (format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || format.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
				{
					state.uwu -= indent;
				}
			}
		}

		// CustomString markers are drawn whenever a result exists, then the method returns,
		// skipping the uws check below.
		if (marker is LanvoDex.Lists.PdfMarker && (marker as LanvoDex.Lists.PdfMarker).Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
		{
			if (markerResult != null)
			{
				markerDrawn = this.DrawMarker(list, item, markerResult, posY, state.uwu);
				state.uws = true;
				state.uwt = markerResult.ActualSize.Width;
			}
			return;
		}

		// uws stops a split item's marker from being drawn again on a later page.
		if (canDraw && !state.uws)
		{
			markerDrawn = this.DrawMarker(list, item, markerResult, posY, state.uwu);
			state.uws = markerDrawn;
			if (list is LanvoDex.Lists.PdfSortedList)
			{
				state.uwt = markerResult.ActualSize.Width;
			}
			else
			{
				state.uwt = (marker as LanvoDex.Lists.PdfMarker).Size.Width;
			}
		}
	}

	/// <summary>
	/// Treats null the same as an empty string.
	/// </summary>
	private static bool IsNullOrEmpty(string text)
	{
		if (text != null)
		{
			return text == string.Empty;
		}
		return true;
	}

	private void AfterItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
	{
		LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
		this.CurrentList.asum(args);
	}

	private void BeforeItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
	{
		LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
		this.CurrentList.asum(args);
	}

	/// <summary>
	/// Returns null when the event is off or there is no page. LayoutCore treats null as not
	/// cancelled.
	/// </summary>
	private LanvoDex.Lists.ListEndPageLayoutEventArgs AfterPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
	{
		LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
		if (this.CurrentList.RaiseEndPageLayout && page != null)
		{
			LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
			args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
			this.CurrentList.bie((LanvoDex.Graphics.EndPageLayoutEventArgs)args);
		}
		return args;
	}

	/// <summary>
	/// The handler's Bounds always replaces layoutBounds, even when unchanged. Raising the event
	/// also ends first-page handling for paginate bounds.
	/// </summary>
	private bool BeforePageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
	{
		bool cancel = false;
		if (this.CurrentList.RaiseBeginPageLayout && page != null)
		{
			LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
			this.CurrentList.bie((LanvoDex.Graphics.BeginPageLayoutEventArgs)args);
			cancel = args.Cancel;
			layoutBounds = args.Bounds;
			isFirstPage = false;
		}
		return cancel;
	}

	private LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<ListStackEntry> stack, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfStringLayoutResult result = null;
		if (list is LanvoDex.Lists.PdfSortedList)
		{
			result = this.CreateOrderedMarkerResult(list, item, index, stack, false);
		}
		else
		{
			// The marker size passed by ref is thrown away here. The marker's own Size is read
			// instead.
			System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
			result = this.CreateUnorderedMarkerResult(list, item, ref size);
		}
		return result;
	}

	/// <summary>
	/// String and symbol styles return a layout result. Image and template styles return null and
	/// only set marker.Size to a square of the font size. Symbols are laid out in ZapfDingbats at
	/// the item font's size.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF markerSize)
	{
		LanvoDex.Lists.PdfMarker marker = ((object)list as LanvoDex.Lists.PdfList).Marker;
		LanvoDex.Graphics.PdfStringLayoutResult result = null;
		LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
		LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
		LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();

		switch (marker.Style)
		{
		case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
			result = layouter.Layout(marker.Text, font, format, availableSize);
			break;
		case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
			markerSize = new System.Drawing.SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
			markerSize = new System.Drawing.SizeF(font.Size, font.Size);
			marker.Size = markerSize;
			break;
		default:
			LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
			result = layouter.Layout(marker.asww(), symbolFont, null, availableSize);
			marker.Size = result.ActualSize;
			if (marker.Pen != null)
			{
				// A pen widens ccp by twice its width on each axis. For example, an 8x9 symbol
				// with a 1-point pen gives 10x11.
				result.ccp = new System.Drawing.SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Builds the number text, with the Suffix, for the given number and sets marker.CurrentIndex
	/// as a side effect. Style None gives an empty text.
	/// </summary>
	private LanvoDex.Graphics.PdfStringLayoutResult CreateOrderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int number, System.Collections.Generic.Stack<ListStackEntry> stack, bool measureOnly)
	{
		LanvoDex.Lists.PdfSortedList sortedList = (object)list as LanvoDex.Lists.PdfSortedList;
		LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
		marker.CurrentIndex = number;
		string text = string.Empty;

		if (sortedList.Marker.Style != LanvoDex.Lists.PdfNumberStyle.None)
		{
			text = string.Concat(sortedList.Marker.astv(), sortedList.Marker.Suffix);
		}

		// stack.ToArray lists the innermost parent first, so each ancestor is put in front of the
		// text built so far. For example, own "3." with parents "2" and then "1", and delimiter
		// ".", builds "2.3." and then "1.2.3.".
		if (sortedList.MarkerHierarchy)
		{
			ListStackEntry[] entries = stack.ToArray();
			for (int i = 0; i < entries.Length; i++)
			{
				ListStackEntry entry = entries[i];
				sortedList = (object)entry.uwj() as LanvoDex.Lists.PdfSortedList;
				// The prefix chain stops at a parent that is unordered or uses style None. A
				// parent without MarkerHierarchy is still added, but ends the chain.
				if (sortedList == null || sortedList.Marker.Style == LanvoDex.Lists.PdfNumberStyle.None)
				{
					break;
				}
				marker = sortedList.Marker;
				text = string.Concat(entry.uwk(), marker.Delimiter, text);
				if (!sortedList.MarkerHierarchy)
				{
					break;
				}
			}
		}

		LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
		sortedList = (object)list as LanvoDex.Lists.PdfSortedList;
		marker = sortedList.Marker;
		LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
		LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
		System.Drawing.SizeF size = new System.Drawing.SizeF(availableSize.Width, availableSize.Height);
		// Measuring uses the full width and the plain format. Drawing fits the text into the
		// shared column with the marker alignment.
		if (!measureOnly)
		{
			size.Width = markerWidth;
			format = this.SetMarkerStringFormat(marker, format);
		}
		return layouter.Layout(text, font, format, size);
	}

	/// <summary>
	/// Works on a clone so the caller's format is not changed. With no marker format of its own,
	/// numbers are right-aligned, or left-aligned for right-to-left, so they line up against the
	/// text.
	/// </summary>
	private LanvoDex.Graphics.PdfStringFormat SetMarkerStringFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format)
	{
		if (format != null)
		{
			format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
		}
		else
		{
			format = new LanvoDex.Graphics.PdfStringFormat();
		}

		if (marker.StringFormat == null)
		{
			format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
			if (marker.RightToLeft)
			{
				format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
			}
		}

		if (currentPage == null && format != null)
		{
			format = (LanvoDex.Graphics.PdfStringFormat)format.Clone();
			format.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
		}
		return format;
	}

	/// <summary>
	/// When the list font is larger than the marker's ccp height, y moves down by half the
	/// difference to center the marker. For example, font 12, height 8 and y 100 give 102. This
	/// also changes markerResult.ccp. The method always returns true.
	/// </summary>
	private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float y, float x)
	{
		if (list is LanvoDex.Lists.PdfSortedList)
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ccp.Height)
			{
				y += list.Font.Size / 2f - markerResult.ccp.Height / 2f;
				markerResult.ccp.Height += y;
			}
			this.DrawOrderedMarker(list, markerResult, item, x, y);
		}
		else
		{
			if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ccp.Height)
			{
				y += list.Font.Size / 2f - markerResult.ccp.Height / 2f;
				markerResult.ccp.Height += y;
			}
			DrawUnorderedMarker(list, markerResult, item, x, y);
		}
		return true;
	}

	private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
	{
		System.Drawing.PointF location = default(System.Drawing.PointF);
		LanvoDex.Lists.PdfList pdfList = (object)list as LanvoDex.Lists.PdfList;
		LanvoDex.Lists.PdfMarker pdfMarker = pdfList.Marker;
		LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(pdfMarker, item);
		LanvoDex.Graphics.PdfPen pen = GetMarkerPen(pdfMarker, item);
		LanvoDex.Graphics.PdfBrush brush = GetMarkerBrush(pdfMarker, item);
		LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(pdfMarker, item);

		// Image and template markers are drawn as a square of the font size that ends at x.
		if (markerResult == null)
		{
			pdfMarker.Size = new System.Drawing.SizeF(font.Size, font.Size);
			System.Drawing.PointF point = new System.Drawing.PointF(x - font.Size, y);
			pdfMarker.asww(canvas, point, brush, pen);
			return null;
		}

		// The marker is placed so that its right edge falls at x.
		location = new System.Drawing.PointF(x - markerResult.ActualSize.Width, y);
		pdfMarker.Size = markerResult.ActualSize;
		if (pdfMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
		{
			System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(location, markerResult.ActualSize);
			canvas.btq(markerResult, font, pen, brush, layoutRectangle, format);
		}
		else
		{
			pdfMarker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
			pdfMarker.asww(canvas, location, brush, pen);
		}
		return null;
	}

	private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
	{
		LanvoDex.Lists.PdfSortedList sortedList = (object)list as LanvoDex.Lists.PdfSortedList;
		LanvoDex.Lists.PdfOrderedMarker marker = sortedList.Marker;
		LanvoDex.Graphics.PdfFontBase font = GetMarkerFont(marker, item);
		LanvoDex.Graphics.PdfStringFormat format = GetMarkerFormat(marker, item);
		LanvoDex.Graphics.PdfPen pen = GetMarkerPen(marker, item);
		LanvoDex.Graphics.PdfBrush brush = this.GetMarkerBrush(marker, item);
		// The marker rectangle is the shared column width, ending at x.
		System.Drawing.PointF location = new System.Drawing.PointF(x - markerWidth, y);
		System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(location, markerResult.ActualSize);
		layoutRectangle.Width = markerWidth;
		format = this.SetMarkerStringFormat(marker, format);
		canvas.btq(markerResult, font, pen, brush, layoutRectangle, format);
		return markerResult;
	}

	/// <summary>
	/// Falls back from the marker to the item to the default, then stores the result in
	/// marker.Font. After the first call marker.Font is set, so later items' fonts are no longer
	/// consulted for this marker.
	/// </summary>
	private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfFontBase font = marker.Font;
		if (marker.Font == null)
		{
			font = item.Font;
			if (item.Font == null)
			{
				font = defaultFont;
			}
		}
		marker.Font = font;
		return font;
	}

	/// <summary>
	/// Same fallback order as GetMarkerFont, but nothing is written back to the marker.
	/// </summary>
	private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfStringFormat stringFormat = marker.StringFormat;
		if (marker.StringFormat == null)
		{
			stringFormat = item.StringFormat;
			if (item.StringFormat == null)
			{
				stringFormat = defaultStringFormat;
			}
		}
		return stringFormat;
	}

	private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfPen pen = marker.Pen;
		if (marker.Pen == null)
		{
			pen = item.Pen;
			if (item.Pen == null)
			{
				pen = this.defaultPen;
			}
		}
		return pen;
	}

	private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
	{
		LanvoDex.Graphics.PdfBrush brush = marker.Brush;
		if (marker.Brush == null)
		{
			brush = item.Brush;
			if (item.Brush == null)
			{
				brush = this.defaultBrush;
			}
		}
		return brush;
	}
}
