internal partial class ListLayouter : LayoutBase
{
    /// <summary>
    /// Returns the paragraph handed to the base constructor as a list; the "as" cast yields null
    /// when CurrentPara is not a PdfListBase.
    /// </summary>
    public LanvoDex.Lists.PdfListBase List{
		get { return (CurrentPara as LanvoDex.Lists.PdfListBase); }
	}
	/// <summary>
	/// _isFirstInit stays true until a begin-page handler runs on a real page, and while it is true
	/// the paginate bounds from the format may replace the bounds on following pages.
	/// </summary>
	public ListLayouter(LanvoDex.Lists.PdfListBase list)
        : base(list)
    {
        _itemIndexStack = new System.Collections.Generic.Stack<ListNestingState>();
        _isFirstInit = true;
    }

    /// <summary>
    /// Wraps the point in a zero-size rectangle, so the bounds size counts as empty in LayoutPages.
    /// </summary>
    public void DrawAt(LanvoDex.Graphics.PdfCanvas canvas, float x, float y)
    {
        System.Drawing.PointF position = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(position, System.Drawing.SizeF.Empty);
        this.DrawInRectangle(canvas, bounds);

    }
    public void DrawAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        this.DrawInRectangle(canvas, bounds);
    }

    /// <summary>
    /// The canvas is stored before layout because LayoutPages only replaces _currentCanvas when a
    /// page is present; with no page, every item is drawn on this canvas.
    /// </summary>
    public void DrawInRectangle(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException("canvas");
        }

        this._currentCanvas = canvas;
        // Page is not set on these params, and the layout type is OnePage, so at most one layout
        // pass is made.
        LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new LanvoDex.Graphics.PdfTextLayout();
        param.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        Layout(param);
    }
    /// <summary>
    /// Drives layout page by page: it prepares fonts, brushes and marker width, then calls
    /// LayoutItems once per page until the list is finished, the layout is OnePage, or a page
    /// handler cancels.
    /// </summary>
    protected override LanvoDex.Graphics.PdfLayoutResult LayoutPages(LanvoDex.Graphics.PdfLayoutParams param)
    {
        _currentPage = param.Page;
        _currentBounds = param.Bounds;
        System.Drawing.RectangleF bounds = param.Bounds;

        // An empty size with a page means "fill to the page edge": for example, a client size of
        // 500x700 with bounds at (50,100) gives a width of 450 and a height of 600.
        if (bounds.Size == System.Drawing.SizeF.Empty && _currentPage != null)
        {
            _currentBounds.Size = _currentPage.GetClientSize();
            _currentBounds.Width -= _currentBounds.X;
            _currentBounds.Height -= _currentBounds.Y;
        }
        if (_currentPage != null)
        {
            _currentCanvas = _currentPage.Canvas;
        }

        // The context carries the continuation between pages: Finish, the leftover text and
        // marker, marker width and whether the marker was already drawn.
        LayoutContext param1 = new LayoutContext();
        param1.Finish = false;
        param1.CurrentY = _currentBounds.Y;
        _currentList = List;
        _textIndent = List.Indent;
        // Only non-null list settings are copied; the brush and font defaults below are applied
        // only when the list itself has none.
        ApplyPropertiesOnlyList(List);

        if (List.Brush == null)
        {
            _listBrush = LanvoDex.Graphics.PdfBrushes.Black;
        }
        if (List.Font == null)
        {
            _listFont = LanvoDex.PdfNewDocument.DefaultFont;
        }
        // Numbered lists get one marker column as wide as the widest number, so all numbers line
        // up in the same column.
        if (_currentList is LanvoDex.Lists.PdfSortedList)
        {
            _markerWidth = MeasureList(_currentList as LanvoDex.Lists.PdfSortedList, _itemIndexStack);
        }
        bool isOnePage = (param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage);

        while (!_isFinished)
        {
            // A begin-page handler may cancel the page or replace _currentBounds, so CurrentY is
            // re-read from the possibly changed bounds.
            bool cancel = DoBeginPageLayout(_currentBounds, _currentPage, _currentList);
            param1.CurrentY = _currentBounds.Y;
            LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                param1 = LayoutItems(param1);
                endArgs = DoEndPageLayout(_currentBounds, _currentPage, _currentList);
                cancel = (endArgs != null) && endArgs.Cancel;
            }
            // OnePage stops after the first pass even if items remain; the position of the
            // remaining items stays in the fields.
            if (isOnePage || cancel)
            {
                break;
            }
            // Moving to another page is only possible when a page exists.
            if (_currentPage != null && !_isFinished)
            {
                // A page supplied by the end-page handler takes precedence over the next page from
                // GetNextPage.
                if (endArgs != null && endArgs.NextPage != null)
                {
                    _currentPage = endArgs.NextPage;
                }
                else
                {
                    _currentPage = GetNextPage(_currentPage);
                }
                _currentCanvas = _currentPage.Canvas;
                // The size is recomputed only when the caller gave an empty size; otherwise the
                // existing bounds are kept, with the Y that DrawItem reset to 0 on overflow.
                if (param.Bounds.Size == System.Drawing.SizeF.Empty)
                {
                    _currentBounds.Size = _currentPage.GetClientSize();
                    _currentBounds.Width -= _currentBounds.X;
                    _currentBounds.Height -= _currentBounds.Y;
                }
                // Paginate bounds apply only while no begin-page handler has run on a page.
                if (param.Format != null && param.Format.UsePaginateBounds && _isFirstInit)
                {
                    _currentBounds = param.Format.PaginateBounds;
                }
            }
        }

        // Clearing the nesting stack means a later layout starts again at the outermost list.
        _itemIndexStack.Clear();
        // The returned height is _yLocOfRemainText, the total item height recorded by the
        // LayoutItems pass that finished the list.
        return new LanvoDex.Graphics.PdfLayoutResult(_currentPage, new System.Drawing.RectangleF(_currentBounds.X, param1.CurrentY, _currentBounds.Width, _yLocOfRemainText));
    }
    /// <summary>
    /// Lays out every item's number in measure mode at the full current width, using i plus
    /// StartNumber as the number, and keeps the largest width; an empty list returns -1. The
    /// marker's CurrentIndex is left at the last item.
    /// </summary>
    float MeasureList(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<ListNestingState> stack)
    {
        float result = -1f;

        for (int i = 0; i < list.Items.Count; i++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult itemResult = this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
            if (result < itemResult.ActualSize.Width)
            {
                result = itemResult.ActualSize.Width;
            }
        }

        return result;
    }
    /// <summary>
    /// Each setting is overridden only when the list defines it, so a sublist with null settings
    /// keeps the ones inherited from its parent level.
    /// </summary>
    void ApplyPropertiesOnlyList(LanvoDex.Lists.PdfListBase list)
    {
        if (list.Font != null)
        {
            _listFont = list.Font;
        }

        if (list.Brush != null)
        {
            _listBrush = list.Brush;
        }
        if (list.StringFormat != null)
        {
            _listStringFormat = list.StringFormat;
        }

        if (list.Pen != null)
        {
            _listPen = list.Pen;
        }
    }
    /// <summary>
    /// Same rule as for the list; it is applied before the sublist's own settings, so the order of
    /// precedence is parent list, then parent item, then sublist.
    /// </summary>
    void ApplyPropertiesOnlyLitstItem(LanvoDex.Lists.PdfListItem listItem)
    {
        if (listItem.Font != null)
        {
            _listFont = listItem.Font;
        }

        if (listItem.Brush != null)
        {
            _listBrush = listItem.Brush;
        }
        if (listItem.StringFormat != null)
        {
            _listStringFormat = listItem.StringFormat;
        }

        if (listItem.Pen != null)
        {
            _listPen = listItem.Pen;
        }
    }
    /// <summary>
    /// Walks the list tree depth-first without recursion: _currentIndex and _currentList mark the
    /// position and _itemIndexStack holds the parent levels. Because this state lives in fields, a
    /// later call resumes at the exact item where the previous page overflowed.
    /// </summary>
    LayoutContext LayoutItems(LayoutContext param)
    {
        LanvoDex.Lists.PdfListItem currentItem = null;
        float itemHeight = 0;
        float totalHeight = 0;
        // Each item's Y is the previous item's Y plus its height, fed back through the ref
        // arguments of DrawItem.
        float yLocation = _currentBounds.Y;
        float xLocation = _currentBounds.X;
        _currentSize = _currentBounds.Size;
        // The usable width excludes the indent accumulated by all enclosing lists.
        _currentSize.Width -= _textIndent;

        while (true)
        {
            if (_currentIndex < _currentList.Items.Count)
            {
                currentItem = _currentList.Items[_currentIndex];
                // When resuming a split item (Finish still true from the previous page), the
                // begin-item event is skipped so it fires only once for each item.
                if (_currentPage != null && !param.Finish)
                {
                    DoBeginItemLayout(currentItem, _currentPage);
                }
                DrawItem(ref param, xLocation, _currentList, _currentIndex, _textIndent, _itemIndexStack, currentItem, ref itemHeight, ref yLocation);
                totalHeight += itemHeight;
                // On overflow, the method returns before the end-item event and before advancing
                // the index, so the next page continues the same item with its remainder.
                if (param.Finish)
                {
                    return param;
                }
                if (_currentPage != null)
                {
                    DoEndItemLayout(currentItem, _currentPage);
                }
                // Cleared only after an item is complete, so a split item keeps its marker from
                // being drawn again on the continuation page.
                param.IsMarkerDrawn = false;

                // Descending into a sublist saves the parent's position, its rendering settings
                // and (for numbered lists) its number and marker width, so they can be restored
                // when the sublist ends.
                if (currentItem.SubList != null && currentItem.SubList.Items.Count > 0)
                {
                    ListNestingState currentState;
                    if (_currentList is LanvoDex.Lists.PdfSortedList)
                    {
                        LanvoDex.Lists.PdfSortedList sortedList = _currentList as LanvoDex.Lists.PdfSortedList;
                        // Setting CurrentIndex to the item's index makes GetNumber return the same
                        // number that DrawItem drew for this item; nested hierarchical numbers are
                        // prefixed with it.
                        sortedList.Marker.CurrentIndex = _currentIndex;
                        currentState = new ListNestingState(_currentList, _currentIndex, sortedList.Marker.GetNumber());
                        currentState.Brush = _listBrush;
                        currentState.Font = _listFont;
                        currentState.StringFormat = _listStringFormat;
                        currentState.Pen = _listPen;
                        currentState.MarkerWidth = _markerWidth;
                    }
                    else
                    {
                        currentState = new ListNestingState(_currentList, _currentIndex);
                        currentState.Brush = _listBrush;
                        currentState.Font = _listFont;
                        currentState.StringFormat = _listStringFormat;
                        currentState.Pen = _listPen;
                    }
                    _itemIndexStack.Push(currentState);

                    _currentList = currentItem.SubList;
                    if (_currentList is LanvoDex.Lists.PdfSortedList)
                    {
                        _markerWidth = MeasureList(_currentList as LanvoDex.Lists.PdfSortedList, _itemIndexStack);
                    }
                    // Starts at -1 because the increment below moves it to the first sublist item,
                    // index 0.
                    _currentIndex = -1;
                    // Indent accumulates: two nested levels with an indent of 10 each place
                    // level-two text 20 past the outer list indent.
                    _textIndent += _currentList.Indent;
                    _currentSize.Width -= _currentList.Indent;
                    ApplyPropertiesOnlyLitstItem(currentItem);
                    ApplyPropertiesOnlyList(_currentList);
                }
                _currentIndex++;
            }
            else if (_itemIndexStack.Count != 0)
            {
                // Ascending: the child's indent is removed before _currentList is switched back,
                // since it must use the child's Indent. Index plus one skips past the parent item
                // that owned the sublist.
                ListNestingState currentState = _itemIndexStack.Pop();
                _currentIndex = currentState.Index + 1;
                _textIndent -= _currentList.Indent;
                _currentSize.Width += _currentList.Indent;
                _markerWidth = currentState.MarkerWidth;
                _listBrush = currentState.Brush;
                _listPen = currentState.Pen;
                _listFont = currentState.Font;
                _listStringFormat = currentState.StringFormat;
                _currentList = currentState.List;
            }
            else
            {
                // Only items drawn during this call contribute to totalHeight, so the recorded
                // height covers the final page.
                _yLocOfRemainText = totalHeight;
                _isFinished = true;
                return param;
            }
        }
    }
    /// <summary>
    /// Lays out and draws one item's text and marker at the next Y, resolving item settings over
    /// list settings. The ref height enters as the previous item's height and leaves as this item's
    /// height. On overflow it stores the leftover text and marker in param and sets Finish.
    /// </summary>
    void DrawItem(ref LayoutContext param, float x, LanvoDex.Lists.PdfListBase list, int index, float indent, System.Collections.Generic.Stack<ListNestingState> states, LanvoDex.Lists.PdfListItem inheritItem, ref float height, ref float yLocation)
    {
        LanvoDex.Graphics.PdfStringLayouter itemLayouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
        LanvoDex.Graphics.PdfStringLayoutResult layoutResult = null;
        float listTextIndent = list.TextIndent;
        // For example, a previous item at Y 100 with height 14 places this one at Y 114.
        float itemYLocation = height + yLocation;
        float markerX = indent + x;
        float textHeight = 0;
        float markerHeight = 0;
        float textX = 0;
        System.Drawing.SizeF textSize = _currentSize;
        string itemText = inheritItem.Text;
        string itemNumber = null;
        LanvoDex.Lists.PdfMarkerBase marker;
        LanvoDex.Lists.PdfMarker unorderedMarker;
        bool canDraw;

        // Item-level brush, pen, font and format override the current list-level values for the
        // text only.
        LanvoDex.Graphics.PdfBrush textBrush = _listBrush;
        if (inheritItem.Brush != null)
        {
            textBrush = inheritItem.Brush;
        }
        LanvoDex.Graphics.PdfPen textPen = _listPen;
        if (inheritItem.Pen != null)
        {
            textPen = inheritItem.Pen;
        }
        LanvoDex.Graphics.PdfFontBase textFont = _listFont;
        if (inheritItem.Font != null)
        {
            textFont = inheritItem.Font;
        }
        LanvoDex.Graphics.PdfStringFormat textFormat = _listStringFormat;
        if (inheritItem.StringFormat != null)
        {
            textFormat = inheritItem.StringFormat;
        }

        // Too little width throws only when laying out onto a page; drawing directly on a canvas
        // continues.
        if (_currentSize.Width <= 0 || _currentSize.Width < textFont.Size)
        {
            if (_currentPage != null)
            {
                throw new System.Exception();
            }
        }
        // The remaining height shrinks by the previous item's height, so the fit checks below
        // measure the space left under it.
        _currentSize.Height -= height;

        // Any list that is not a PdfList is treated as a PdfSortedList.
        if (list is LanvoDex.Lists.PdfList)
        {
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        }
        else
        {
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        }
        // Null for ordered markers; it is only non-null for bullet-style markers.
        unorderedMarker = marker as LanvoDex.Lists.PdfMarker;

        // When resuming on a new page, the leftover text and leftover marker from the previous
        // page replace the item's own.
        if (param.Finish)
        {
            itemText = param.StringRemain;
            itemNumber = param.MarkerRemain;
        }

        canDraw = true;
        // A custom-string marker that was split is laid out from its leftover part rather than
        // rebuilt.
        if (itemNumber != null && unorderedMarker != null && unorderedMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = itemLayouter.Layout(itemNumber, ApplyFontSetting(marker, inheritItem), ApplyStringFormatMarkerSetting(marker, inheritItem), _currentSize);
            markerX += markerResult.ActualSize.Width;
            param.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, states, inheritItem);
            // A null result comes from image or template bullets, whose size was set to a square
            // of the font size.
            if (markerResult == null)
            {
                markerX += unorderedMarker.Size.Width;
                param.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (_currentPage != null)
                {
                    // The marker must fit vertically in the remaining height before it may be
                    // drawn on a page.
                    canDraw = markerHeight < _currentSize.Height;
                }
            }
            else
            {
                // Numbered lists use the shared measured column width instead of this number's own
                // width, so the text of every item starts at the same X.
                if (list is LanvoDex.Lists.PdfSortedList)
                {
                    markerX += _markerWidth;
                    param.MarkerWidth = _markerWidth;
                }
                else
                {
                    markerX += markerResult.ActualSize.Width;
                    param.MarkerWidth = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (_currentPage != null)
                {
                    canDraw = markerHeight < _currentSize.Height;
                }
                // An empty layout result means no part of the marker fitted.
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
        }
        // Unless a leftover marker is being resumed, canDraw is forced true here, so the fit
        // checks above only take effect on a resumed item.
        if (itemNumber == null || itemNumber == string.Empty)
        {
            canDraw = true;
        }

        if (itemText != null && canDraw)
        {
            // Text width is the remaining width minus the marker and the text indent: for example,
            // 400 minus a 20 marker minus an item TextIndent of 5 gives 375. An item's non-zero
            // TextIndent replaces the list's.
            textSize = _currentSize;
            textSize.Width -= param.MarkerWidth;
            if (inheritItem.TextIndent != 0)
            {
                textSize.Width -= inheritItem.TextIndent;
            }
            else
            {
                textSize.Width -= listTextIndent;
            }
            if (textSize.Width <= 0 || textSize.Width < textFont.Size)
            {
                if (_currentPage != null)
                {
                    throw new System.Exception();
                }
            }

            // markerX already equals x plus indent plus the marker width, so left-to-right text
            // starts right after the marker column.
            textX = markerX;
            // For right-to-left markers, the text moves back to where the marker column begins,
            // and right or centre alignment also drops the indent.
            if (marker.RightToLeft)
            {
                textX -= param.MarkerWidth;
                if (textFormat != null && (textFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || textFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else
            {
                if (inheritItem.TextIndent != 0)
                {
                    textX += inheritItem.TextIndent;
                }
                else
                {
                    textX += listTextIndent;
                }
            }
            // Without a page, alignment is forced to Left on a clone, so the format shared with
            // the item or list is not changed.
            if (_currentPage == null && textFormat != null)
            {
                textFormat = (LanvoDex.Graphics.PdfStringFormat)textFormat.Clone();
                textFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }

            layoutResult = itemLayouter.Layout(itemText, textFont, textFormat, textSize);
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(textX, itemYLocation, textSize.Width, textSize.Height);
            _currentCanvas.DrawLayoutResult(layoutResult, textFont, textPen, textBrush, bounds, textFormat);
            // yLocation only moves when text was drawn; an item with no text keeps the previous Y.
            yLocation = itemYLocation;
            textHeight = layoutResult.ActualSize.Height;
        }

        // The item takes the taller of its text and its marker.
        height = (textHeight < markerHeight) ? markerHeight : textHeight;

        // Any leftover text or marker means the item did not fit on this page.
        bool hasRemainder = (layoutResult != null && !IsNullOrEmpty(layoutResult.Remainder))
            || (markerResult != null && !IsNullOrEmpty(markerResult.Remainder));
        if (!hasRemainder && canDraw)
        {
            param.Finish = false;
        }
        else
        {
            // Zeroing Y and height makes the continuation start at the top of the next page.
            yLocation = 0;
            height = 0;
            if (layoutResult != null)
            {
                param.StringRemain = layoutResult.Remainder;
                // If none of the text fitted, the marker is not drawn here either, so it appears
                // with the text on the next page.
                if (layoutResult.Remainder == inheritItem.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                // The marker was drawable and there was no text, so nothing of the text is left
                // over.
                param.StringRemain = null;
            }
            else
            {
                // Neither text nor marker fitted, so the whole item text moves to the next page.
                param.StringRemain = inheritItem.Text;
            }
            if (markerResult == null)
            {
                param.MarkerRemain = null;
            }
            else
            {
                param.MarkerRemain = markerResult.Remainder;
            }
            // Finish makes LayoutItems stop for this page and makes the next DrawItem call resume
            // from the stored remainders.
            param.Finish = true;
            param.CurrentY = 0;
            // The shared bounds are reset too, because LayoutPages reads their Y for the next
            // page.
            _currentBounds.Y = 0;
        }

        // param.X becomes the right edge of the marker, which is drawn ending at this X. For right
        // alignment with markerX 70, text width 300 and actual text width 100, X is 270, so the
        // marker sits against the text.
        if (layoutResult != null)
        {
            param.X = markerX;
            if (textFormat != null)
            {
                switch (textFormat.Alignment)
                {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        param.X = markerX + textSize.Width / 2 - layoutResult.ActualSize.Width / 2;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        param.X = markerX + textSize.Width - layoutResult.ActualSize.Width;
                        break;
                }
            }
            // For right-to-left text, the marker's reference point moves past the text and its
            // indent, to the right of the text.
            if (marker.RightToLeft)
            {
                param.X += layoutResult.ActualSize.Width;
                if (inheritItem.TextIndent != 0)
                {
                    param.X += inheritItem.TextIndent;
                }
                else
                {
                    param.X += listTextIndent;
                }
                if (textFormat != null && (textFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || textFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                {
                    param.X -= indent;
                }
            }
        }

        // Custom-string markers are drawn whenever a result exists, even when canDraw is false,
        // and the method returns so the general marker step below is skipped.
        if (unorderedMarker != null && unorderedMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, inheritItem, markerResult, itemYLocation, param.X);
                param.IsMarkerDrawn = true;
                param.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }
        // IsMarkerDrawn stays true on the continuation page of a split item, which keeps its
        // marker from being drawn a second time.
        if (canDraw && !param.IsMarkerDrawn)
        {
            param.IsMarkerDrawn = DrawMarker(list, inheritItem, markerResult, itemYLocation, param.X);
            if (list is LanvoDex.Lists.PdfSortedList)
            {
                param.MarkerWidth = markerResult.ActualSize.Width;
            }
            else
            {
                // Unordered markers report their stored size, which image and template bullets set
                // to the font size.
                param.MarkerWidth = unorderedMarker.Size.Width;
            }
        }
    }
    /// <summary>
    /// Treats null and "" alike when checking layout remainders.
    /// </summary>
    static bool IsNullOrEmpty(string text)
    {
        return text == null || text == string.Empty;
    }
    /// <summary>
    /// Only called when a page exists; the event is raised on the root list even while a sublist is
    /// being laid out.
    /// </summary>
    void DoEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        this.List.OnEndItemLayout(args);
    }
    void DoBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        this.List.OnBeginItemLayout(args);
    }
    /// <summary>
    /// Returns null when the event is disabled or there is no page, and the caller treats null as
    /// "not cancelled, no next page".
    /// </summary>
    LanvoDex.Lists.ListEndPageLayoutEventArgs DoEndPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (List.RaiseEndPageLayout)
        {
            if (page != null)
            {
                LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
                args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
                List.OnEndPageLayout(args);
            }
        }
        return args;
    }
    /// <summary>
    /// A handler may cancel drawing on this page and may replace the bounds; once it runs, paginate
    /// bounds are no longer applied.
    /// </summary>
    bool DoBeginPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        bool doNotDraw = false;
        if (List.RaiseBeginPageLayout)
        {
            if (page != null)
            {
                LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
                List.OnBeginPageLayout(args);
                doNotDraw = args.Cancel;
                _currentBounds = args.Bounds;
                _isFirstInit = false;
            }
        }
        return doNotDraw;
    }
    /// <summary>
    /// Picks bullet layout for any list that is not a PdfSortedList; the size reported by the
    /// bullet layout is discarded here.
    /// </summary>
    LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int relative, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<ListNestingState> states, LanvoDex.Lists.PdfListItem inheritItem)
    {
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        if (!(list is LanvoDex.Lists.PdfSortedList))
        {
            System.Drawing.SizeF size = System.Drawing.SizeF.Empty;
            result = CreateUnorderedMarkerResult(list, inheritItem, ref size);
        }
        else
        {
            result = CreateOrderedMarkerResult(list, inheritItem, relative, states, false);
        }
        return result;
    }
    /// <summary>
    /// Custom strings are laid out as text. Image and template bullets produce no result and get a
    /// size equal to a square of the font size. Other styles lay out the bullet glyph in
    /// ZapfDingbats at the resolved font size; a pen widens the result by twice its width in each
    /// direction, but marker.Size keeps the unwidened size (for example, a 10x10 glyph with a
    /// 1-wide pen gives a 12x12 result).
    /// </summary>
    LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem inheritItem, ref System.Drawing.SizeF markerSize)
    {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        LanvoDex.Graphics.PdfFontBase font = ApplyFontSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfStringFormat format = ApplyStringFormatMarkerSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        switch (marker.Style)
        {
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, _currentSize);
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
                LanvoDex.Graphics.PdfFont markerFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.GetMarkerText(), markerFont, null, _currentSize);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    result.actualSize = new System.Drawing.SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// Builds the number text as GetNumber plus Suffix, or an empty string for style None. With
    /// MarkerHierarchy, ancestor numbers are prefixed from the nearest parent outward. For example,
    /// parent "2", delimiter "." and child "3." give "2.3.".
    /// </summary>
    LanvoDex.Graphics.PdfStringLayoutResult CreateOrderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem inheritItem, int relative, System.Collections.Generic.Stack<ListNestingState> states, bool isMeasure)
    {
        LanvoDex.Lists.PdfSortedList linearList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = linearList.Marker;
        marker.CurrentIndex = relative;
        string number = string.Empty;

        if (linearList.Marker.Style != LanvoDex.Lists.PdfNumberStyle.None)
        {
            number = linearList.Marker.GetNumber() + linearList.Marker.Suffix;
        }

        if (linearList.MarkerHierarchy)
        {
            // Stack ToArray returns items in pop order, so index 0 is the nearest parent.
            object[] array = states.ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                ListNestingState currentState = (ListNestingState)array[i];
                linearList = currentState.List as LanvoDex.Lists.PdfSortedList;
                // Prefixing stops at the first ancestor that is not numbered or has style None,
                // and it also stops after an ancestor that does not itself use the hierarchy.
                if (linearList == null || linearList.Marker.Style == LanvoDex.Lists.PdfNumberStyle.None)
                {
                    break;
                }
                marker = linearList.Marker;
                number = currentState.Number + marker.Delimiter + number;
                if (!linearList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // linearList and marker are reset because the loop reassigned them to ancestors.
        linearList = list as LanvoDex.Lists.PdfSortedList;
        marker = linearList.Marker;
        LanvoDex.Graphics.PdfFontBase font = ApplyFontSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfStringFormat format = ApplyStringFormatMarkerSetting(marker, inheritItem);
        System.Drawing.SizeF size = new System.Drawing.SizeF(_currentSize.Width, _currentSize.Height);

        // When drawing, the number is confined to the shared column width and gets the number
        // alignment; when measuring, the full width is used so the natural width is found.
        if (!isMeasure)
        {
            size.Width = _markerWidth;
            format = GetNumberStringFormat(marker, format);
        }
        return layouter.Layout(number, font, format, size);
    }

    /// <summary>
    /// Works on a copy so the caller's format is not changed. Numbers are right-aligned
    /// (left-aligned for right-to-left) only when the marker has no format of its own, and without
    /// a page the alignment is always Left.
    /// </summary>
    LanvoDex.Graphics.PdfStringFormat GetNumberStringFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat stringFormat)
    {
        if (stringFormat != null)
        {
            stringFormat = (LanvoDex.Graphics.PdfStringFormat)stringFormat.Clone();
        }
        else
        {
            stringFormat = new LanvoDex.Graphics.PdfStringFormat();
        }
        if (marker.StringFormat == null)
        {
            stringFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Right;
            if (marker.RightToLeft)
            {
                stringFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
        }
        if (_currentPage == null && stringFormat != null)
        {
            stringFormat = (LanvoDex.Graphics.PdfStringFormat)stringFormat.Clone();
            stringFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
        }
        return stringFormat;
    }
    /// <summary>
    /// When the list font is taller than the marker, Y is moved down to centre the marker: a font
    /// size of 12 and a marker height of 8 add 2. The marker result's height is then increased by
    /// the new Y. The method always reports that a marker was drawn.
    /// </summary>
    bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem inheritItem, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            if (list.Font != null && markerResult != null)
            {
                if (list.Font.Size > markerResult.actualSize.Height)
                {
                    y += list.Font.Size / 2f - markerResult.actualSize.Height / 2f;
                    markerResult.actualSize.Height += y;
                }
            }
            DrawSortedMarker(list, markerResult, inheritItem, x, y);
        }
        else
        {
            if (list.Font != null && markerResult != null)
            {
                if (list.Font.Size > markerResult.actualSize.Height)
                {
                    y += list.Font.Size / 2f - markerResult.actualSize.Height / 2f;
                    markerResult.actualSize.Height += y;
                }
            }
            DrawUnsortedMarker(list, markerResult, inheritItem, x, y);
        }
        return true;
    }
    /// <summary>
    /// The marker is drawn so that it ends at x. A null result means an image or template bullet,
    /// drawn as a square of the font size. The method always returns null.
    /// </summary>
    LanvoDex.Graphics.PdfStringLayoutResult DrawUnsortedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem inheritItem, float x, float y)
    {
        LanvoDex.Lists.PdfList type = (list as LanvoDex.Lists.PdfList);
        LanvoDex.Lists.PdfMarker marker = type.Marker;
        LanvoDex.Graphics.PdfFontBase font = ApplyFontSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfPen pen = ApplyPenSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfBrush brush = ApplyBrushSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfStringFormat format = ApplyStringFormatMarkerSetting(marker, inheritItem);
        if (markerResult == null)
        {
            marker.Size = new System.Drawing.SizeF(font.Size, font.Size);
            System.Drawing.PointF location = new System.Drawing.PointF(x - font.Size, y);
            marker.Draw(this._currentCanvas, location, brush, pen);
            return null;
        }
        System.Drawing.PointF location2 = new System.Drawing.PointF(x - markerResult.ActualSize.Width, y);
        marker.Size = markerResult.ActualSize;
        if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(location2, markerResult.ActualSize);
            this._currentCanvas.DrawLayoutResult(markerResult, font, pen, brush, rectangleF, format);
        }
        else
        {
            // The bullet glyph is drawn in ZapfDingbats at the resolved font size, matching the
            // font used to measure it.
            marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, font.Size);
            marker.Draw(this._currentCanvas, location2, brush, pen);
        }
        return null;
    }
    /// <summary>
    /// The number is drawn in a box of the shared marker width that ends at x, so with the default
    /// right alignment all numbers share a right edge.
    /// </summary>
    LanvoDex.Graphics.PdfStringLayoutResult DrawSortedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem inheritItem, float x, float y)
    {
        LanvoDex.Lists.PdfSortedList type = (list as LanvoDex.Lists.PdfSortedList);
        LanvoDex.Lists.PdfOrderedMarker marker = type.Marker;
        LanvoDex.Graphics.PdfFontBase font = ApplyFontSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfStringFormat format = ApplyStringFormatMarkerSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfPen pen = ApplyPenSetting(marker, inheritItem);
        LanvoDex.Graphics.PdfBrush brush = ApplyBrushSetting(marker, inheritItem);
        System.Drawing.PointF location = new System.Drawing.PointF(x - _markerWidth, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
        bounds.Width = _markerWidth;
        format = this.GetNumberStringFormat(marker, format);
        this._currentCanvas.DrawLayoutResult(markerResult, font, pen, brush, bounds, format);

        return markerResult;
    }
    /// <summary>
    /// Precedence is marker font, then item font, then the current list font. The result is written
    /// back into marker.Font, so later calls for any item of this list reuse that font.
    /// </summary>
    LanvoDex.Graphics.PdfFontBase ApplyFontSetting(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem inheritItem)
    {
        LanvoDex.Graphics.PdfFontBase tmpFont;
        if (marker.Font == null)
        {
            if (inheritItem.Font != null)
            {
                tmpFont = inheritItem.Font;
            }
            else
            {
                tmpFont = _listFont;
            }
        }
        else
        {
            tmpFont = marker.Font;
        }
        marker.Font = tmpFont;
        return tmpFont;
    }
    /// <summary>
    /// Same precedence as for the font (marker, item, list), but nothing is written back to the
    /// marker.
    /// </summary>
    LanvoDex.Graphics.PdfStringFormat ApplyStringFormatMarkerSetting(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem inheritItem)
    {
        LanvoDex.Graphics.PdfStringFormat tmpFormat;
        if (marker.StringFormat == null)
        {
            if (inheritItem.StringFormat == null)
            {
                tmpFormat = _listStringFormat;
            }
            else
            {
                tmpFormat = inheritItem.StringFormat;
            }
        }
        else
        {
            tmpFormat = marker.StringFormat;
        }
        return tmpFormat;
    }
    /// <summary>
    /// Marker pen first, then item pen, then list pen, with no write-back.
    /// </summary>
    LanvoDex.Graphics.PdfPen ApplyPenSetting(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem inheritItem)
    {
        LanvoDex.Graphics.PdfPen tmpPen;
        if (marker.Pen == null)
        {
            if (inheritItem.Pen == null)
            {
                tmpPen = _listPen;
            }
            else
            {
                tmpPen = inheritItem.Pen;
            }
        }
        else
        {
            tmpPen = marker.Pen;
        }
        return tmpPen;
    }
    /// <summary>
    /// Marker brush first, then item brush, then list brush, with no write-back.
    /// </summary>
    LanvoDex.Graphics.PdfBrush ApplyBrushSetting(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem inheritItem)
    {
        LanvoDex.Graphics.PdfBrush tmpBrush;
        if (marker.Brush == null)
        {
            if (inheritItem.Brush == null)
            {
                tmpBrush = _listBrush;
            }
            else
            {
                tmpBrush = inheritItem.Brush;
            }

        }
        else
        {
            tmpBrush = marker.Brush;
        }

        return tmpBrush;
    }
}
