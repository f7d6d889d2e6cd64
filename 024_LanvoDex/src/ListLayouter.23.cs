/// <summary>
/// Lays out a bulleted or numbered list, including nested sublists, either onto one canvas or
/// across a run of pages. The public Draw methods build one-page layout parameters and call
/// DoLayout, which reaches the Layout(PdfLayoutParams) override; that method runs the page loop and
/// raises the list's begin-page and end-page events. Layout(LayoutState) walks the items
/// depth-first: it pushes a SavedListState onto documentList when it enters a sublist and pops it
/// when the sublist ends. DrawItem places each marker and its text, and when content does not fit
/// it stores the unfinished text in LayoutState so the same item resumes on the next page. The
/// methods share instance state (current list, item index, indent, remaining size, inherited brush,
/// font, format and pen, and the widest number width), so each step depends on what the previous
/// one left behind.
/// </summary>
internal class ListLayouter : ListLayouterBase {
    public LanvoDex.Lists.PdfListBase CurrentList
    {
        get
        {
            // Yields null when the wrapped layout element is not a PdfListBase.
            return base.Layouter as LanvoDex.Lists.PdfListBase;
        }
    }

    public ListLayouter(LanvoDex.Lists.PdfListBase layouter) : base(layouter)
    {
        // The stack holds the parent lists being laid out while a sublist is in progress.
        // isFirstPage stays true until a begin-page handler runs, and while it is true the
        // paginate bounds can replace the page bounds.
        documentList = new System.Collections.Generic.Stack<SavedListState>();
        isFirstPage = true;
    }

    public void DrawAtCoordinates(LanvoDex.Graphics.PdfCanvas canvas, float x, float y)
    {
        // A zero size tells Layout to use the page's client area when a page is known; with only a
        // canvas the size stays zero.
        System.Drawing.PointF pointF = new System.Drawing.PointF(x, y);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(pointF, System.Drawing.SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    public void DrawAtPoint(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.PointF location)
    {
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(location, System.Drawing.SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    public void DrawInBounds(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException("canvas");
        }
        // The canvas must be stored before DoLayout, because Layout replaces it only when the
        // parameters carry a page, and none is set here.
        currentCanvas = canvas;
        LanvoDex.Graphics.PdfLayoutParams param = new LanvoDex.Graphics.PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new LanvoDex.Graphics.PdfTextLayout();
        // OnePage makes the page loop in Layout stop after its first pass.
        param.Format.Layout = LanvoDex.Graphics.PdfLayoutType.OnePage;
        DoLayout(param);
    }

    protected override LanvoDex.Graphics.PdfLayoutResult Layout(LanvoDex.Graphics.PdfLayoutParams param)
    {
        currentPage = param.Page;
        this.currentBounds = param.Bounds;
        // An empty size means "fill the page": the client size is shrunk by the origin offset. For
        // example, a 500x700 client area with bounds at (50,100) gives 450x600.
        if (param.Bounds.Size == System.Drawing.SizeF.Empty && currentPage != null)
        {
            this.currentBounds.Size = currentPage.GetClientSize();
            this.currentBounds.Width -= this.currentBounds.X;
            this.currentBounds.Height -= this.currentBounds.Y;
        }
        if (currentPage != null)
        {
            currentCanvas = currentPage.Canvas;
        }
        LayoutState parameter = new LayoutState();
        parameter.IsPageBreak = false;
        parameter.PositionY = this.currentBounds.Y;
        // The top-level list's settings are copied into the shared fields. The fallbacks below
        // apply only when the list itself lacks a brush or font; a null format or pen stays as it
        // was.
        currentList = CurrentList;
        currentIndent = CurrentList.Indent;
        PdfBeginItemPageLayout(CurrentList);
        if (CurrentList.Brush == null)
        {
            brush = LanvoDex.Graphics.PdfBrushes.Black;
        }
        if (CurrentList.Font == null)
        {
            font = LanvoDex.PdfNewDocument.DefaultFont;
        }
        if (currentList is LanvoDex.Lists.PdfSortedList)
        {
            // For a numbered list, the widest number is measured first so that every number of
            // this level can share one right-aligned column.
            markerMaxWidth = MeasureList(currentList as LanvoDex.Lists.PdfSortedList, documentList);
        }
        bool flag2 = param.Format.Layout == LanvoDex.Graphics.PdfLayoutType.OnePage;
        while (!isFinished)
        {
            // A true result means a begin-page handler cancelled the page, so nothing is drawn and
            // the loop stops.
            bool flag = BeginListPageLayout(this.currentBounds, currentPage, currentList);
            parameter.PositionY = this.currentBounds.Y;
            LanvoDex.Lists.ListEndPageLayoutEventArgs e2 = null;
            if (!flag)
            {
                // Returns either when every item is done (isFinished) or when an item broke across
                // the page, leaving its remainder in parameter.
                parameter = Layout(parameter);
                e2 = ResultList(this.currentBounds, currentPage, currentList);
                // ResultList returns null when no end-page event was raised, and null counts as
                // not cancelled.
                flag = e2 != null && e2.Cancel;
            }
            if (flag2 || flag)
            {
                break;
            }
            // With no page there is nowhere to continue; continue re-tests isFinished, so a
            // finished layout leaves the loop here.
            if (currentPage == null || isFinished)
            {
                continue;
            }
            // An end-page handler may choose the next page; otherwise the base class supplies one.
            if (e2 != null && e2.NextPage != null)
            {
                currentPage = e2.NextPage;
            }
            else
            {
                currentPage = GetNextPage(currentPage);
            }
            currentCanvas = currentPage.Canvas;
            // Only bounds that were empty in the caller's parameters are refitted to each new
            // page; explicit bounds keep their size.
            if (param.Bounds.Size == System.Drawing.SizeF.Empty)
            {
                this.currentBounds.Size = currentPage.GetClientSize();
                this.currentBounds.Width -= this.currentBounds.X;
                this.currentBounds.Height -= this.currentBounds.Y;
            }
            // Paginate bounds replace the bounds only while no begin-page handler has run.
            if (param.Format != null && param.Format.UsePaginateBounds && isFirstPage)
            {
                this.currentBounds = param.Format.PaginateBounds;
            }
        }
        documentList.Clear();
        // The height is totalTextHeight, the sum of item heights that Layout(LayoutState)
        // accumulated in the call that finished the list.
        System.Drawing.RectangleF resultBounds = new System.Drawing.RectangleF(this.currentBounds.X, parameter.PositionY, this.currentBounds.Width, totalTextHeight);
        return new LanvoDex.Graphics.PdfLayoutResult(currentPage, resultBounds);
    }

    /// <summary>
    /// Measures every item's number at full width and unaligned (measSwitch true), numbering from
    /// the marker's StartNumber, and returns the widest. An empty list returns -1. PdfDrawItem also
    /// sets the marker's CurrentIndex as a side effect.
    /// </summary>
    private float MeasureList(LanvoDex.Lists.PdfSortedList list, System.Collections.Generic.Stack<SavedListState> hierarchyMarkers)
    {
        float result = -1f;
        for (int i = 0; i < list.Items.Count; i++)
        {
            LanvoDex.Graphics.PdfStringLayoutResult pdfStringLayoutResult = PdfDrawItem(list, list.Items[i], i + list.Marker.StartNumber, hierarchyMarkers, measSwitch: true);
            if (result < pdfStringLayoutResult.ActualSize.Width)
            {
                result = pdfStringLayoutResult.ActualSize.Width;
            }
        }
        return result;
    }

    /// <summary>
    /// Copies only non-null settings, so anything the list leaves unset is inherited from the
    /// enclosing level.
    /// </summary>
    private void PdfBeginItemPageLayout(LanvoDex.Lists.PdfListBase list)
    {
        if (list.StringFormat != null)
        {
            format = list.StringFormat;
        }
        if (list.Font != null)
        {
            font = list.Font;
        }
        if (list.Brush != null)
        {
            brush = list.Brush;
        }
        if (list.Pen != null)
        {
            pen = list.Pen;
        }
    }

    /// <summary>
    /// Same cascading rule as the list overload, applied to an item whose sublist is being entered.
    /// </summary>
    private void PdfBeginItemPageLayout(LanvoDex.Lists.PdfListItem item)
    {
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }
        if (item.Font != null)
        {
            font = item.Font;
        }
        if (item.Brush != null)
        {
            brush = item.Brush;
        }
        if (item.Pen != null)
        {
            pen = item.Pen;
        }
    }

    /// <summary>
    /// Walks items depth-first and returns on a page break or when all levels are done. itemHeight
    /// carries the previous item's height into DrawItem, which adds it to positionY to place the
    /// next item. For example, with a start Y of 10 and a first item 14 high, the second item is
    /// drawn at 24.
    /// </summary>
    private LayoutState Layout(LayoutState parameter)
    {
        float itemHeight = 0f;
        float total = 0f;
        float positionY = this.currentBounds.Y;
        float positionX = this.currentBounds.X;
        currentSize = this.currentBounds.Size;
        // The current nesting indent is reserved on the left of the width available to markers and
        // text.
        currentSize.Width -= currentIndent;
        while (true)
        {
            if (itemIndex < currentList.Items.Count)
            {
                LanvoDex.Lists.PdfListItem pdfListItem = currentList.Items[itemIndex];
                // When resuming an item that broke across a page, its begin event was already
                // raised on the earlier page.
                if (currentPage != null && !parameter.IsPageBreak)
                {
                    RaiseBeginItemLayout(pdfListItem, currentPage);
                }
                // The bounds X arrives in DrawItem's total parameter, and itemHeight in its
                // positionX reference, which DrawItem reads as the previous height and overwrites
                // with this item's height.
                DrawItem(ref parameter, positionX, currentList, itemIndex, currentIndent, documentList, pdfListItem, ref itemHeight, ref positionY);
                total += itemHeight;
                if (parameter.IsPageBreak)
                {
                    // itemIndex is not advanced, so the next call redraws the same item from the
                    // remainder stored in parameter.
                    return parameter;
                }
                if (currentPage != null)
                {
                    RaiseEndItemLayout(pdfListItem, currentPage);
                }
                // Cleared so the next item draws its own marker; it stays set across a page break
                // so a continued item is not marked twice.
                parameter.IsMarkerDrawn = false;
                if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
                {
                    SavedListState savedState;
                    LanvoDex.Lists.PdfSortedList pdfSortedList = currentList as LanvoDex.Lists.PdfSortedList;
                    if (pdfSortedList != null)
                    {
                        // The parent's number is captured here so that hierarchical sublist
                        // numbers such as "2.1" can be built from the stack.
                        pdfSortedList.Marker.CurrentIndex = itemIndex;
                        savedState = new SavedListState(currentList, itemIndex, pdfSortedList.Marker.GetNumber());
                    }
                    else
                    {
                        savedState = new SavedListState(currentList, itemIndex);
                    }
                    // The inherited settings and marker column width are saved so that they can be
                    // restored exactly when the sublist ends.
                    savedState.Brush = brush;
                    savedState.Font = font;
                    savedState.StringFormat = format;
                    savedState.Pen = pen;
                    if (pdfSortedList != null)
                    {
                        savedState.MarkerWidth = markerMaxWidth;
                    }
                    documentList.Push(savedState);
                    currentList = pdfListItem.SubList;
                    if (currentList is LanvoDex.Lists.PdfSortedList)
                    {
                        markerMaxWidth = MeasureList(currentList as LanvoDex.Lists.PdfSortedList, documentList);
                    }
                    // Set to -1 because the increment below moves it to the sublist's first item.
                    itemIndex = -1;
                    currentIndent += currentList.Indent;
                    currentSize.Width -= currentList.Indent;
                    // The item's settings are applied first and the sublist's last, so the
                    // sublist's own values win.
                    PdfBeginItemPageLayout(pdfListItem);
                    PdfBeginItemPageLayout(currentList);
                }
                itemIndex++;
            }
            else if (documentList.Count != 0)
            {
                SavedListState savedState = documentList.Pop();
                itemIndex = savedState.Index + 1;
                // currentList still refers to the finished sublist, so its Indent is the amount
                // added on entry; currentList must be replaced only after this.
                currentIndent -= currentList.Indent;
                currentSize.Width += currentList.Indent;
                markerMaxWidth = savedState.MarkerWidth;
                brush = savedState.Brush;
                pen = savedState.Pen;
                font = savedState.Font;
                format = savedState.StringFormat;
                currentList = savedState.List;
            }
            else
            {
                // total covers only the items handled in this call.
                totalTextHeight = total;
                isFinished = true;
                return parameter;
            }
        }
    }

    private void DrawItem(ref LayoutState parameter, float total, LanvoDex.Lists.PdfListBase list, int itemIndex, float indent, System.Collections.Generic.Stack<SavedListState> documentList, LanvoDex.Lists.PdfListItem item, ref float positionX, ref float positionY)
    {
        LanvoDex.Graphics.PdfStringLayouter pdfStringLayouter = new LanvoDex.Graphics.PdfStringLayouter();
        LanvoDex.Graphics.PdfStringLayoutResult markerResult = null;
        LanvoDex.Graphics.PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // positionX holds the previous item's height here, so this item starts just below it.
        float itemY = positionX + positionY;
        // markerX starts at the bounds X plus the nesting indent and is advanced below past the
        // marker, giving the left edge of the text area.
        float markerX = indent + total;
        float textHeight = 0f;
        float markerHeight = 0f;
        System.Drawing.SizeF tempSize = currentSize;
        string text = item.Text;
        string markerText = null;
        LanvoDex.Graphics.PdfBrush itemBrush = this.brush;
        if (item.Brush != null)
        {
            itemBrush = item.Brush;
        }
        LanvoDex.Graphics.PdfPen itemPen = this.pen;
        if (item.Pen != null)
        {
            itemPen = item.Pen;
        }
        LanvoDex.Graphics.PdfFontBase itemFont = this.font;
        if (item.Font != null)
        {
            itemFont = item.Font;
        }
        LanvoDex.Graphics.PdfStringFormat itemFormat = this.format;
        if (item.StringFormat != null)
        {
            itemFormat = item.StringFormat;
        }
        // A width of zero or less, or narrower than one font size, leaves no room for text; the
        // exception is thrown only when laying out on a page.
        if ((currentSize.Width <= 0f || currentSize.Width < itemFont.Size) && currentPage != null)
        {
            throw new System.Exception();
        }
        // Remaining height shrinks by the previous item's height.
        currentSize.Height -= positionX;
        LanvoDex.Lists.PdfMarkerBase marker;
        // Any list that is not a PdfList is treated as a PdfSortedList.
        if (list is LanvoDex.Lists.PdfList)
        {
            marker = (list as LanvoDex.Lists.PdfList).Marker;
        }
        else
        {
            marker = (list as LanvoDex.Lists.PdfSortedList).Marker;
        }
        // Resuming after a page break: only the undrawn parts of the text and marker are laid out.
        if (parameter.IsPageBreak)
        {
            text = parameter.ItemTextRemainder;
            markerText = parameter.MarkerTextRemainder;
        }
        bool canDraw = true;
        LanvoDex.Lists.PdfMarker pdfMarker = marker as LanvoDex.Lists.PdfMarker;
        // A custom-string marker that was cut off is laid out again from its remainder.
        if (markerText != null && pdfMarker != null && pdfMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = pdfStringLayouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), currentSize);
            markerX += markerResult.ActualSize.Width;
            parameter.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = CreateMarkerResult(itemIndex, list, documentList, item);
            if (markerResult != null)
            {
                // Numbered markers advance by the shared column width rather than by their own
                // width, so the text of every item at this level starts at the same X.
                if (list is LanvoDex.Lists.PdfSortedList)
                {
                    markerX += markerMaxWidth;
                    parameter.MarkerWidth = markerMaxWidth;
                }
                else
                {
                    markerX += markerResult.ActualSize.Width;
                    parameter.MarkerWidth = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                // On a page, the marker must fit in the remaining height or the item is pushed to
                // the next page.
                if (currentPage != null)
                {
                    canDraw = markerHeight < currentSize.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from image or template markers, whose Size
                // CreateUnorderedMarkerResult has just set to a font-size square.
                markerX += pdfMarker.Size.Width;
                parameter.MarkerWidth = pdfMarker.Size.Width;
                markerHeight = pdfMarker.Size.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < currentSize.Height;
                }
            }
        }
        // markerText is set only when resuming from a page break with a marker remainder, so on a
        // fresh item canDraw becomes true here whatever the checks above decided.
        if (IsNullOrEmpty(markerText))
        {
            canDraw = true;
        }
        if (text != null && canDraw)
        {
            tempSize = currentSize;
            tempSize.Width -= parameter.MarkerWidth;
            // A non-zero item text indent replaces the list's text indent; it is not added to it.
            if (item.TextIndent != 0f)
            {
                tempSize.Width -= item.TextIndent;
            }
            else
            {
                tempSize.Width -= textIndent;
            }
            if ((tempSize.Width <= 0f || tempSize.Width < itemFont.Size) && currentPage != null)
            {
                throw new System.Exception();
            }
            float textX = markerX;
            // Right to left, the text moves back by the marker width, and for right or center
            // alignment also by the nesting indent.
            if (marker.RightToLeft)
            {
                textX -= parameter.MarkerWidth;
                if (itemFormat != null && (itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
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
            // Without a page the format is cloned before being forced to left alignment, so the
            // shared format object is not changed.
            if (currentPage == null && itemFormat != null)
            {
                itemFormat = (LanvoDex.Graphics.PdfStringFormat)itemFormat.Clone();
                itemFormat.Alignment = LanvoDex.Graphics.PdfTextAlignment.Left;
            }
            textResult = pdfStringLayouter.Layout(text, itemFont, itemFormat, tempSize);
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(textX, itemY, tempSize.Width, tempSize.Height);
            currentCanvas.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, textBounds, itemFormat);
            positionY = itemY;
            textHeight = textResult.ActualSize.Height;
        }
        // The item's height is the taller of text and marker. For example, text 12 high beside a
        // marker 14 high gives 14.
        positionX = (textHeight < markerHeight) ? markerHeight : textHeight;
        // Leftover text or marker, or a marker that did not fit, forces a page break for this
        // item.
        bool hasRemainder = (textResult != null && !IsNullOrEmpty(textResult.Remainder)) || (markerResult != null && !IsNullOrEmpty(markerResult.Remainder));
        if (!hasRemainder && canDraw)
        {
            parameter.IsPageBreak = false;
        }
        else
        {
            // Zeroing these makes the resumed item start at the top of the next page.
            positionY = 0f;
            positionX = 0f;
            if (textResult != null)
            {
                parameter.ItemTextRemainder = textResult.Remainder;
                // If the remainder equals the whole text, nothing fit on this page, so the marker
                // is not drawn here either.
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                parameter.ItemTextRemainder = null;
            }
            else
            {
                // Neither text nor marker was placed, so the whole item text is carried over.
                parameter.ItemTextRemainder = item.Text;
            }
            parameter.MarkerTextRemainder = (markerResult != null) ? markerResult.Remainder : null;
            parameter.IsPageBreak = true;
            parameter.PositionY = 0f;
            this.currentBounds.Y = 0f;
        }
        if (textResult != null)
        {
            // PositionX becomes the X where the marker ends, so DrawMarker can place the marker
            // just before the laid-out text. For a text area at markerX 30 and 200 wide holding
            // text 80 wide, center alignment gives 30+100-40 = 90, and right alignment gives
            // 30+200-80 = 150.
            parameter.PositionX = markerX;
            if (itemFormat != null)
            {
                switch (itemFormat.Alignment)
                {
                    case LanvoDex.Graphics.PdfTextAlignment.Center:
                        parameter.PositionX = markerX + tempSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case LanvoDex.Graphics.PdfTextAlignment.Right:
                        parameter.PositionX = markerX + tempSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // Right to left, the marker is placed after the text: PositionX moves to the text's
            // right end plus the text indent.
            if (marker.RightToLeft)
            {
                parameter.PositionX += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    parameter.PositionX += item.TextIndent;
                }
                else
                {
                    parameter.PositionX += textIndent;
                }
                if (itemFormat != null && (itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Right || itemFormat.Alignment == LanvoDex.Graphics.PdfTextAlignment.Center))
                {
                    parameter.PositionX -= indent;
                }
            }
        }
        // A custom-string marker is drawn whenever it has a layout result, regardless of canDraw,
        // and the method ends here.
        if (pdfMarker != null && pdfMarker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, itemY, parameter.PositionX);
                parameter.IsMarkerDrawn = true;
                parameter.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }
        if (canDraw && !parameter.IsMarkerDrawn)
        {
            parameter.IsMarkerDrawn = DrawMarker(list, item, markerResult, itemY, parameter.PositionX);
            // After drawing, a numbered list records its own result's width rather than the shared
            // column width; an unordered list records the marker's stored size.
            if (list is LanvoDex.Lists.PdfSortedList)
            {
                parameter.MarkerWidth = markerResult.ActualSize.Width;
            }
            else
            {
                parameter.MarkerWidth = pdfMarker.Size.Width;
            }
        }
    }

    /// <summary>
    /// Same test as string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmpty(string text)
    {
        return text == null || text == string.Empty;
    }

    /// <summary>
    /// The event goes to the top-level list even for items that belong to a sublist.
    /// </summary>
    private void RaiseEndItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.EndItemLayoutEventArgs args = new LanvoDex.Lists.EndItemLayoutEventArgs(item, page);
        CurrentList.OnEndItemLayout(args);
    }

    private void RaiseBeginItemLayout(LanvoDex.Lists.PdfListItem item, LanvoDex.PdfPageBase page)
    {
        LanvoDex.Lists.BeginItemLayoutEventArgs args = new LanvoDex.Lists.BeginItemLayoutEventArgs(item, page);
        CurrentList.OnBeginItemLayout(args);
    }

    /// <summary>
    /// Returns null when the list did not ask for end-page events or when there is no page.
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs ResultList(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (CurrentList.RaiseEndPageLayout && page != null)
        {
            LanvoDex.Graphics.PdfLayoutResult result = new LanvoDex.Graphics.PdfLayoutResult(page, bounds);
            args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);
            CurrentList.OnEndPageLayout(args);
        }
        return args;
    }

    /// <summary>
    /// A handler may replace the bounds, and the replacement is written back into currentBounds.
    /// Once a handler has run, isFirstPage is false, so Layout stops applying paginate bounds.
    /// </summary>
    private bool BeginListPageLayout(System.Drawing.RectangleF bounds, LanvoDex.PdfPageBase page, LanvoDex.Lists.PdfListBase list)
    {
        bool cancel = false;
        if (CurrentList.RaiseBeginPageLayout && page != null)
        {
            LanvoDex.Lists.ListBeginPageLayoutEventArgs args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(bounds, page, list);
            CurrentList.OnBeginPageLayout(args);
            cancel = args.Cancel;
            this.currentBounds = args.Bounds;
            isFirstPage = false;
        }
        return cancel;
    }

    /// <summary>
    /// Numbered markers are laid out in the shared column (measSwitch false). For unordered markers
    /// the size output is discarded.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult CreateMarkerResult(int index, LanvoDex.Lists.PdfListBase list, System.Collections.Generic.Stack<SavedListState> hierarchyMarkers, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            result = PdfDrawItem(list, item, index, hierarchyMarkers, false);
        }
        else
        {
            System.Drawing.SizeF markerSize = System.Drawing.SizeF.Empty;
            result = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }
        return result;
    }

    private LanvoDex.Graphics.PdfStringLayoutResult CreateUnorderedMarkerResult(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, ref System.Drawing.SizeF markerSize)
    {
        LanvoDex.Lists.PdfMarker marker = (list as LanvoDex.Lists.PdfList).Marker;
        LanvoDex.Graphics.PdfStringLayoutResult result = null;
        LanvoDex.Graphics.PdfFontBase markerFont = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        switch (marker.Style)
        {
            // A custom-string marker is laid out as plain text in the marker's font.
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, markerFont, markerFormat, currentSize);
                break;
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomImage:
            case LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomTemplate:
                // Image and template markers produce no string result; their size is set to a
                // square of the font size, which DrawItem and DrawUnorderedMarker rely on when the
                // result is null.
                markerSize = new System.Drawing.SizeF(markerFont.Size, markerFont.Size);
                marker.Size = markerSize;
                break;
            default:
                {
                    // Symbol bullets use the ZapfDingbats font at the marker font's size.
                    LanvoDex.Graphics.PdfFont symbolFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, markerFont.Size);
                    result = layouter.Layout(marker.GetStyleText(), symbolFont, null, currentSize);
                    // The marker keeps the bare glyph size, while the result is padded by the pen
                    // width on each side. For example, an 8x9 glyph with a 1-wide pen gives 10x11.
                    marker.Size = result.ActualSize;
                    if (marker.Pen != null)
                    {
                        result.ActualSizeValue = new System.Drawing.SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Builds the number text for one numbered item. measSwitch true measures it at the full
    /// current width, and false fits it into the shared column with number alignment.
    /// </summary>
    private LanvoDex.Graphics.PdfStringLayoutResult PdfDrawItem(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, int number, System.Collections.Generic.Stack<SavedListState> hierarchyMarkers, bool measSwitch)
    {
        LanvoDex.Lists.PdfSortedList pdfSortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = pdfSortedList.Marker;
        // Sets the marker's CurrentIndex, so GetNumber below formats this item's number; the index
        // stays set after the call.
        marker.CurrentIndex = number;
        string text = string.Empty;
        // Style None leaves the text empty, so no number is drawn.
        if (pdfSortedList.Marker.Style != LanvoDex.Lists.PdfNumberMarkerStyle.None)
        {
            text = string.Concat(pdfSortedList.Marker.GetNumber(), pdfSortedList.Marker.Suffix);
        }
        if (pdfSortedList.MarkerHierarchy)
        {
            // The stack's array lists the nearest parent first, so each ancestor's saved number is
            // prepended in turn. For example, a parent saved as "2" with delimiter "." and a child
            // number "3" with suffix "." gives "2.3.".
            SavedListState[] states = hierarchyMarkers.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                SavedListState savedState = states[i];
                pdfSortedList = savedState.List as LanvoDex.Lists.PdfSortedList;
                // The prefix chain stops at an unnumbered or non-numbered ancestor, and after any
                // ancestor that does not itself use hierarchy.
                if (pdfSortedList == null || pdfSortedList.Marker.Style == LanvoDex.Lists.PdfNumberMarkerStyle.None)
                {
                    break;
                }
                marker = pdfSortedList.Marker;
                text = string.Concat(savedState.Number, marker.Delimiter, text);
                if (!pdfSortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }
        LanvoDex.Graphics.PdfStringLayouter layouter = new LanvoDex.Graphics.PdfStringLayouter();
        // Re-fetched because the loop above reassigned pdfSortedList to ancestors.
        pdfSortedList = list as LanvoDex.Lists.PdfSortedList;
        marker = pdfSortedList.Marker;
        LanvoDex.Graphics.PdfFontBase markerFont = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        System.Drawing.SizeF size = new System.Drawing.SizeF(currentSize.Width, currentSize.Height);
        if (!measSwitch)
        {
            size.Width = markerMaxWidth;
            markerFormat = AlignNumberFormat(marker, markerFormat);
        }
        return layouter.Layout(text, markerFont, markerFormat, size);
    }

    /// <summary>
    /// Works on a clone so the caller's format is untouched. Unless the marker has its own format,
    /// numbers are right-aligned (left-aligned right to left) so they end at the text edge, and
    /// without a page they are always left-aligned.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat AlignNumberFormat(LanvoDex.Lists.PdfOrderedMarker marker, LanvoDex.Graphics.PdfStringFormat format)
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

    private bool DrawMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Lists.PdfListItem item, LanvoDex.Graphics.PdfStringLayoutResult markerResult, float y, float x)
    {
        // When the list font is taller than the marker, the marker is moved down to center it. For
        // example, font size 12 and marker height 8 give y += 2, and the result's stored height is
        // then increased by y.
        if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ActualSizeValue.Height)
        {
            y += list.Font.Size / 2f - markerResult.ActualSizeValue.Height / 2f;
            markerResult.ActualSizeValue.Height += y;
        }
        if (list is LanvoDex.Lists.PdfSortedList)
        {
            DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        // Always reports success; DrawItem stores this in IsMarkerDrawn.
        return true;
    }

    private LanvoDex.Graphics.PdfStringLayoutResult DrawUnorderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfList pdfList = list as LanvoDex.Lists.PdfList;
        LanvoDex.Lists.PdfMarker marker = pdfList.Marker;
        LanvoDex.Graphics.PdfFontBase markerFont = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfPen markerPen = GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush markerBrush = GetMarkerBrush(marker, item);
        LanvoDex.Graphics.PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        if (markerResult != null)
        {
            // The marker ends at x, the start of the text, so it is placed one marker width to the
            // left.
            System.Drawing.PointF location = new System.Drawing.PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == LanvoDex.Lists.PdfUnorderedMarkerStyle.CustomString)
            {
                System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
                currentCanvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush, markerBounds, markerFormat);
            }
            else
            {
                // Symbol markers get a ZapfDingbats font at the resolved size before drawing.
                marker.UnicodeFont = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, markerFont.Size);
                marker.Draw(currentCanvas, location, markerBrush, markerPen);
            }
        }
        else
        {
            // Image or template markers with no layout result are drawn as a font-size square just
            // left of x.
            marker.Size = new System.Drawing.SizeF(markerFont.Size, markerFont.Size);
            System.Drawing.PointF location = new System.Drawing.PointF(x - markerFont.Size, y);
            marker.Draw(currentCanvas, location, markerBrush, markerPen);
        }
        return null;
    }

    private LanvoDex.Graphics.PdfStringLayoutResult DrawOrderedMarker(LanvoDex.Lists.PdfListBase list, LanvoDex.Graphics.PdfStringLayoutResult markerResult, LanvoDex.Lists.PdfListItem item, float x, float y)
    {
        LanvoDex.Lists.PdfSortedList pdfSortedList = list as LanvoDex.Lists.PdfSortedList;
        LanvoDex.Lists.PdfOrderedMarker marker = pdfSortedList.Marker;
        LanvoDex.Graphics.PdfFontBase markerFont = GetMarkerFont(marker, item);
        LanvoDex.Graphics.PdfStringFormat markerFormat = GetMarkerFormat(marker, item);
        LanvoDex.Graphics.PdfPen markerPen = GetMarkerPen(marker, item);
        LanvoDex.Graphics.PdfBrush markerBrush = GetMarkerBrush(marker, item);
        // The box spans the shared column ending at x, and the number alignment makes numbers of
        // different widths end at the same place; markerResult must not be null here.
        System.Drawing.PointF location = new System.Drawing.PointF(x - markerMaxWidth, y);
        System.Drawing.RectangleF markerBounds = new System.Drawing.RectangleF(location, markerResult.ActualSize);
        markerBounds.Width = markerMaxWidth;
        markerFormat = AlignNumberFormat(marker, markerFormat);
        currentCanvas.DrawStringLayoutResult(markerResult, markerFont, markerPen, markerBrush, markerBounds, markerFormat);
        return markerResult;
    }

    /// <summary>
    /// Resolves the font as marker, then item, then the inherited font, and stores the choice on
    /// the marker, so later calls reuse it and skip the item fallback.
    /// </summary>
    private LanvoDex.Graphics.PdfFontBase GetMarkerFont(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfFontBase markerFont = marker.Font;
        if (marker.Font == null)
        {
            markerFont = item.Font;
            if (item.Font == null)
            {
                markerFont = font;
            }
        }
        marker.Font = markerFont;
        return markerFont;
    }

    /// <summary>
    /// Resolves as marker, then item, then inherited format; unlike the font, the choice is not
    /// stored on the marker.
    /// </summary>
    private LanvoDex.Graphics.PdfStringFormat GetMarkerFormat(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfStringFormat markerFormat = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            markerFormat = item.StringFormat;
            if (item.StringFormat == null)
            {
                markerFormat = format;
            }
        }
        return markerFormat;
    }

    /// <summary>
    /// Same marker, item, inherited fallback order as the format, without storing the result.
    /// </summary>
    private LanvoDex.Graphics.PdfPen GetMarkerPen(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfPen markerPen = marker.Pen;
        if (marker.Pen == null)
        {
            markerPen = item.Pen;
            if (item.Pen == null)
            {
                markerPen = pen;
            }
        }
        return markerPen;
    }

    /// <summary>
    /// Same fallback order for the brush; the inherited brush defaults to black when the top-level
    /// list sets none.
    /// </summary>
    private LanvoDex.Graphics.PdfBrush GetMarkerBrush(LanvoDex.Lists.PdfMarkerBase marker, LanvoDex.Lists.PdfListItem item)
    {
        LanvoDex.Graphics.PdfBrush markerBrush = marker.Brush;
        if (marker.Brush == null)
        {
            markerBrush = item.Brush;
            if (item.Brush == null)
            {
                markerBrush = brush;
            }
        }
        return markerBrush;
    }
}
