/*
 * Lays out a bulleted or numbered list, including nested sub-lists, either across pages or
 * straight onto a canvas. DrawAt builds a one-page request, and LayoutPage runs one pass per page,
 * raising the begin and end page events around LayoutItems. LayoutItems walks the items depth
 * first, using a stack of saved frames in place of recursion, and passes each item to LayoutItem.
 * LayoutItem resolves the styles, places and draws the marker and the text, and stores any
 * leftover in the ListItemLayoutState so the next page can continue it. The current list, index,
 * indent, available size, style and maxMarkerWidth are fields, so they keep their values from one
 * page to the next. Marker styles are resolved from the marker's own value, then the item's, then
 * the inherited current value.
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
    public PdfListBase List
    {
        // The `as` cast yields null when the object returned by jai() is not a PdfListBase.
        get { return jai() as PdfListBase; }
    }

    public ListLayouter(PdfListBase list) : base(list)
    {
        // The frame stack starts empty. isFirstPageLayout stays true until a begin-page handler
        // runs, and only then does LayoutPage stop applying PaginateBounds.
        savedFrames = new Stack<ListLayoutFrame>();
        isFirstPageLayout = true;
    }

    public void DrawAt(PdfCanvas canvas, float x, float y)
    {
        // The size is empty, so LayoutPage would fill the page's client area if there were a page.
        // With only a canvas there is no page, so the empty size is kept.
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.DrawAt(canvas, bounds);
    }

    public void DrawAt(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        this.DrawAt(canvas, bounds);
    }

    public void DrawAt(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("\u0153", 0));
        }
        // The canvas is stored before layout starts because LayoutPage replaces it only when the
        // parameters carry a page.
        this.currentCanvas = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        // OnePage makes the page loop in LayoutPage stop after its first pass, so nothing is
        // paginated.
        param.Format.Layout = PdfLayoutType.OnePage;
        this.jal(param);
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        this.currentPage = param.Page;
        this.currentBounds = param.Bounds;
        RectangleF bounds = param.Bounds;
        // An empty size means the bounds are the page's client area minus the origin. For example,
        // a 500x700 client area with bounds at (50,20) gives 450x680.
        if (bounds.Size == SizeF.Empty && this.currentPage != null)
        {
            this.currentBounds.Size = this.currentPage.GetClientSize();
            this.currentBounds.Width -= this.currentBounds.X;
            this.currentBounds.Height -= this.currentBounds.Y;
        }
        if (this.currentPage != null)
            this.currentCanvas = this.currentPage.Canvas;

        ListItemLayoutState state = new ListItemLayoutState();
        state.usx = false;
        // usy starts at the top of the bounds and becomes the top of the returned layout
        // rectangle.
        state.usy = this.currentBounds.Y;
        this.currentList = this.List;
        this.currentIndent = this.List.Indent;
        // List style comes first. Black and the document default font are used only when the list
        // itself has no brush or font.
        this.ApplyStyle(this.List);
        if (this.List.Brush == null)
            this.currentBrush = PdfBrushes.Black;
        if (this.List.Font == null)
            this.currentFont = PdfNewDocument.DefaultFont;
        // All numbers in a numbered list share one column as wide as the widest marker, so the
        // text of every item starts at the same x.
        if (this.currentList is PdfSortedList)
            this.maxMarkerWidth = this.MeasureMaxMarkerWidth(this.currentList as PdfSortedList, this.savedFrames);

        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
        // Each pass lays out one page. hasLayoutItems becomes true only when LayoutItems has
        // finished every item, and a begin-page cancel skips item layout for that page.
        while (!this.hasLayoutItems)
        {
            bool cancel = this.RaiseBeginPageLayout(this.currentBounds, this.currentPage, this.currentList);
            state.usy = this.currentBounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = this.LayoutItems(state);
                endArgs = this.RaiseEndPageLayout(this.currentBounds, this.currentPage, this.currentList);
                cancel = endArgs != null ? endArgs.Cancel : false;
            }
            if (onePage || cancel)
                break;
            // With no page, or once all items are done, the loop goes back to its condition
            // without fetching another page.
            if (this.currentPage == null || this.hasLayoutItems)
                continue;

            // A next page supplied by the end-page handler takes precedence over the page obtained
            // from jal.
            if (endArgs != null && endArgs.NextPage != null)
                this.currentPage = endArgs.NextPage;
            else
                this.currentPage = this.jal(this.currentPage);
            this.currentCanvas = this.currentPage.Canvas;
            RectangleF pageBounds = param.Bounds;
            // When an item overflows, LayoutItem sets currentBounds.Y to 0, so the new page starts
            // at the top. Here only the size is re-derived from the new page.
            if (pageBounds.Size == SizeF.Empty)
            {
                this.currentBounds.Size = this.currentPage.GetClientSize();
                this.currentBounds.Width -= this.currentBounds.X;
                this.currentBounds.Height -= this.currentBounds.Y;
            }
            // PaginateBounds replace the bounds on continuation pages only while no begin-page
            // handler has run.
            if (param.Format != null && param.Format.UsePaginateBounds && this.isFirstPageLayout)
                this.currentBounds = param.Format.PaginateBounds;
        }
        // The result rectangle uses state.usy as its top and totalHeight as its height.
        // totalHeight is set only when layout has completed.
        this.savedFrames.Clear();
        RectangleF resultBounds = new RectangleF(this.currentBounds.X, state.usy, this.currentBounds.Width, this.totalHeight);
        return new PdfLayoutResult(this.currentPage, resultBounds);
    }

    private float MeasureMaxMarkerWidth(PdfSortedList list, Stack<ListLayoutFrame> frames)
    {
        // An empty list returns -1.
        float maxWidth = -1f;
        int index = 0;
        while (index < list.Items.Count)
        {
            // Each marker is measured with its displayed number, which is the index plus
            // StartNumber. For example, if "9." is 12 wide and "10." is 18 wide, the result is 18.
            PdfStringLayoutResult result = this.LayoutOrderedMarker(list, list.Items[index], index + list.Marker.StartNumber, frames, true);
            if (maxWidth < result.ActualSize.Width)
                maxWidth = result.ActualSize.Width;
            index++;
        }
        return maxWidth;
    }

    private void ApplyStyle(PdfListBase list)
    {
        // Only non-null values override, so a style inherited from a parent list stays in effect
        // unless the list sets its own.
        if (list.Font != null)
            this.currentFont = list.Font;
        if (list.Pen != null)
            this.currentPen = list.Pen;
        if (list.StringFormat != null)
            this.currentStringFormat = list.StringFormat;
        if (list.Brush != null)
            this.currentBrush = list.Brush;
    }

    private void ApplyStyle(PdfListItem item)
    {
        // Same rule as for lists: only non-null item values replace the current style.
        if (item.Font != null)
            this.currentFont = item.Font;
        if (item.Pen != null)
            this.currentPen = item.Pen;
        if (item.StringFormat != null)
            this.currentStringFormat = item.StringFormat;
        if (item.Brush != null)
            this.currentBrush = item.Brush;
    }

    /// <summary>
    /// currentIndex and currentList persist between calls, so a list split across pages resumes
    /// where the previous page stopped. The method returns early when an item overflows, which
    /// leaves hasLayoutItems false.
    /// </summary>
    private ListItemLayoutState LayoutItems(ListItemLayoutState state)
    {
        float itemHeight = 0f;
        float layoutHeight = 0f;
        float top = this.currentBounds.Y;
        float left = this.currentBounds.X;
        this.availableSize = this.currentBounds.Size;
        // The usable width shrinks by the total indent of every level entered so far.
        this.availableSize.Width -= this.currentIndent;
        while (true)
        {
            for (; this.currentIndex < this.currentList.Items.Count; this.currentIndex++)
            {
                PdfListItem item = this.currentList.Items[this.currentIndex];
                // The begin-item event is skipped when an item is being resumed from the previous
                // page.
                if (this.currentPage != null && !state.usx)
                    this.RaiseBeginItemLayout(item, this.currentPage);
                // LayoutItem places the item at top plus itemHeight, which is just below the
                // previous item, and updates both values by reference.
                this.LayoutItem(ref state, left, this.currentList, this.currentIndex, this.currentIndent, this.savedFrames, item, ref itemHeight, ref top);
                layoutHeight += itemHeight;
                if (state.usx)
                    return state;
                if (this.currentPage != null)
                    this.RaiseEndItemLayout(item, this.currentPage);
                // utb is cleared only after an item is complete. While a carried-over item is
                // still in progress, utb stays true, so its marker is not drawn a second time on
                // the next page.
                state.utb = false;
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (this.currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = this.currentList as PdfSortedList;
                        // The parent's marker value for this index is stored in the frame,
                        // together with the style and maxMarkerWidth. This stored value is what
                        // LayoutOrderedMarker later prefixes when MarkerHierarchy is set.
                        sortedList.Marker.CurrentIndex = this.currentIndex;
                        ListLayoutFrame frame = new ListLayoutFrame(this.currentList, this.currentIndex, sortedList.Marker.assf());
                        frame.usr(this.currentBrush);
                        frame.usr(this.currentFont);
                        frame.usr(this.currentStringFormat);
                        frame.usr(this.currentPen);
                        frame.usp = this.maxMarkerWidth;
                        this.savedFrames.Push(frame);
                    }
                    else
                    {
                        ListLayoutFrame frame = new ListLayoutFrame(this.currentList, this.currentIndex);
                        frame.usr(this.currentBrush);
                        frame.usr(this.currentFont);
                        frame.usr(this.currentStringFormat);
                        frame.usr(this.currentPen);
                        this.savedFrames.Push(frame);
                    }
                    this.currentList = item.SubList;
                    if (this.currentList is PdfSortedList)
                        this.maxMarkerWidth = this.MeasureMaxMarkerWidth(this.currentList as PdfSortedList, this.savedFrames);
                    // The index is set to -1 because the for loop's increment moves it to 0 on the
                    // sub-list's first item.
                    this.currentIndex = -1;
                    this.currentIndent += this.currentList.Indent;
                    this.availableSize.Width -= this.currentList.Indent;
                    // Item style is applied before the sub-list's style, so the sub-list's own
                    // values win.
                    this.ApplyStyle(item);
                    this.ApplyStyle(this.currentList);
                }
            }
            // An empty stack means the top-level list is exhausted.
            if (this.savedFrames.Count == 0)
                break;
            ListLayoutFrame saved = this.savedFrames.Pop();
            this.currentIndex = saved.usq() + 1;
            // currentList is still the child list here, so its indent must be removed before the
            // parent is restored.
            this.currentIndent -= this.currentList.Indent;
            this.availableSize.Width += this.currentList.Indent;
            this.maxMarkerWidth = saved.usp;
            this.currentBrush = saved.usu();
            this.currentPen = saved.usr();
            this.currentFont = saved.usv();
            this.currentStringFormat = saved.usw();
            this.currentList = saved.uss();
        }
        // Reached only when every item at every level has been laid out.
        this.totalHeight = layoutHeight;
        this.hasLayoutItems = true;
        return state;
    }

    private void LayoutItem(ref ListItemLayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListLayoutFrame> frames, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // The item's top is the previous item's height plus its y. The left edge is the origin
        // plus the accumulated indent.
        float top = height + y;
        float left = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF size = this.availableSize;
        string text = item.Text;
        string markerText = null;
        PdfBrush brush = this.currentBrush;
        if (item.Brush != null)
            brush = item.Brush;
        PdfPen pen = this.currentPen;
        if (item.Pen != null)
            pen = item.Pen;
        PdfFontBase font = this.currentFont;
        if (item.Font != null)
            font = item.Font;
        PdfStringFormat format = this.currentStringFormat;
        if (item.StringFormat != null)
            format = item.StringFormat;

        // On a page, a width of zero or less, or one narrower than the font size, throws rather
        // than laying out.
        if ((this.availableSize.Width <= 0f || this.availableSize.Width < font.Size) && this.currentPage != null)
            throw new Exception(PdfNamedAction.b("\u0153", 6));

        // availableSize is reset once per LayoutItems call, so subtracting each previous item's
        // height tracks how much height remains on the page.
        this.availableSize.Height -= height;
        PdfMarkerBase marker = null;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // When resuming, the text and marker come from the leftovers stored on the previous page
        // instead of from the item.
        if (state.usx)
        {
            text = state.usz;
            markerText = state.uta;
        }

        bool canDraw = true;
        // A carried-over custom-string marker is laid out again from its leftover text.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, this.GetMarkerFont(marker, item), this.GetMarkerFormat(marker, item), this.availableSize);
            left += markerResult.ActualSize.Width;
            state.utc = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            // Numbered lists reserve maxMarkerWidth so the text aligns across items, while bullets
            // reserve their own width. On a page, canDraw is false when the marker is taller than
            // the remaining height.
            markerResult = this.CreateMarkerResult(index, list, frames, item);
            if (markerResult != null)
            {
                if (list is PdfSortedList)
                {
                    left += this.maxMarkerWidth;
                    state.utc = this.maxMarkerWidth;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.utc = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (this.currentPage != null)
                    canDraw = markerHeight < this.availableSize.Height;
                if (markerResult.Empty)
                    canDraw = false;
            }
            else
            {
                // A null result comes from image or template markers, whose Size
                // LayoutUnorderedMarker has set to a square of the font size.
                PdfMarker unorderedMarker = marker as PdfMarker;
                left += unorderedMarker.Size.Width;
                state.utc = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (this.currentPage != null)
                    canDraw = markerHeight < this.availableSize.Height;
            }
        }
        // markerText is null for every item that is not being resumed, so in that case the text is
        // always laid out.
        if (markerText == null || markerText == string.Empty)
            canDraw = true;

        if (text != null && canDraw)
        {
            // The text width is the available width minus the marker width minus the text indent,
            // with the item's value used in place of the list's when it is non-zero. For example,
            // 400 - 18 - 10 = 372.
            size = this.availableSize;
            size.Width -= state.utc;
            if (item.TextIndent != 0f)
                size.Width -= item.TextIndent;
            else
                size.Width -= textIndent;

            if ((size.Width <= 0f || size.Width < font.Size) && this.currentPage != null)
                throw new Exception(PdfNamedAction.b("\u0153", 6));

            float textLeft = left;
            // Right to left: the text starts back at the marker column, and for right or centre
            // alignment it also starts back by the indent.
            if (marker.RightToLeft)
            {
                textLeft -= state.utc;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    textLeft -= indent;
            }
            else
            {
                if (item.TextIndent != 0f)
                    textLeft += item.TextIndent;
                else
                    textLeft += textIndent;
            }
            // The format is cloned before being forced to left alignment, so the caller's format
            // object keeps its own alignment.
            if (this.currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text, font, format, size);
            RectangleF textBounds = new RectangleF(textLeft, top, size.Width, size.Height);
            this.currentCanvas.brw(textResult, font, pen, brush, textBounds, format);
            // y is moved to this item's top so the next item is placed below it.
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        height = textHeight < markerHeight ? markerHeight : textHeight;

        // An item is complete only when neither the text nor the marker has a remainder and the
        // marker could be drawn.
        if ((textResult == null || IsNullOrEmpty(textResult.Remainder))
            && (markerResult == null || IsNullOrEmpty(markerResult.Remainder))
            && canDraw)
        {
            state.usx = false;
        }
        else
        {
            // On overflow, y, height, state.usy and currentBounds.Y are zeroed so the continuation
            // starts at the top of the next page.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.usz = textResult.Remainder;
                // A remainder equal to the full text means nothing was placed, so the marker is
                // not drawn on this page either.
                if (textResult.Remainder == item.Text)
                    canDraw = false;
            }
            else if (canDraw)
            {
                state.usz = null;
            }
            else
            {
                state.usz = item.Text;
            }
            if (markerResult != null)
                state.uta = markerResult.Remainder;
            else
                state.uta = null;
            state.usx = true;
            state.usy = 0f;
            this.currentBounds.Y = 0f;
        }

        if (textResult != null)
        {
            // utd is the x passed to DrawMarker, and the marker is drawn ending at it. For centre
            // alignment with left 50, width 300 and text 100, utd is 150. For right alignment it
            // is 250.
            state.utd = left;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.utd = left + size.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.utd = left + size.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // Right to left: the marker moves past the end of the text and its indent, so it sits
            // after the text.
            if (marker.RightToLeft)
            {
                state.utd += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                    state.utd += item.TextIndent;
                else
                    state.utd += textIndent;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    state.utd -= indent;
            }
        }

        PdfMarker customMarker = marker as PdfMarker;
        // A custom-string marker is drawn whenever it has a layout result, including on resumed
        // items, and returns before the utb check.
        if (customMarker != null && customMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                this.DrawMarker(list, item, markerResult, top, state.utd);
                state.utb = true;
                state.utc = markerResult.ActualSize.Width;
            }
            return;
        }
        // Skips drawing when the marker cannot be drawn or was already drawn for this item.
        if (!canDraw || state.utb)
            return;
        state.utb = this.DrawMarker(list, item, markerResult, top, state.utd);
        // utc is reset to the marker's own width after drawing.
        if (list is PdfSortedList)
            state.utc = markerResult.ActualSize.Width;
        else
            state.utc = (marker as PdfMarker).Size.Width;
    }

    private static bool IsNullOrEmpty(string text)
    {
        if (text == null)
            return true;
        if (text == string.Empty)
            return true;
        return false;
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        // Item events are raised through the root list's assr, including events for items that
        // belong to sub-lists.
        this.List.assr(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        this.List.assr(args);
    }

    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        // Returns null when the event is disabled or there is no page. The caller treats null as
        // not cancelled and with no next page.
        ListEndPageLayoutEventArgs args = null;
        if (this.List.RaiseEndPageLayout)
        {
            if (page != null)
            {
                PdfLayoutResult result = new PdfLayoutResult(page, bounds);
                args = new ListEndPageLayoutEventArgs(result, list);
                this.List.bgj((EndPageLayoutEventArgs)args);
            }
        }
        return args;
    }

    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (this.List.RaiseBeginPageLayout)
        {
            if (page != null)
            {
                ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
                this.List.bgj((BeginPageLayoutEventArgs)args);
                cancel = args.Cancel;
                // A handler may change the bounds, and any handler that runs ends the use of
                // PaginateBounds.
                this.currentBounds = args.Bounds;
                this.isFirstPageLayout = false;
            }
        }
        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListLayoutFrame> frames, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (list is PdfSortedList)
        {
            result = this.LayoutOrderedMarker(list, item, index, frames, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            // The size that LayoutUnorderedMarker reports through markerSize is discarded here,
            // because that method also stores it in marker.Size.
            result = this.LayoutUnorderedMarker(list, item, ref markerSize);
        }
        return result;
    }

    private PdfStringLayoutResult LayoutUnorderedMarker(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        // Custom strings are laid out from the marker's text. Images and templates get no layout,
        // a font-size square and a null result. Every other style is laid out in ZapfDingbats at
        // the marker font size.
        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, this.availableSize);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            default:
            {
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.asux(), symbolFont, null, this.availableSize);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    // With a pen, cba is grown by twice the pen width in each direction. For
                    // example, 8x10 with a 1-wide pen gives 10x12.
                    result.cba = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
            }
        }
        return result;
    }

    private PdfStringLayoutResult LayoutOrderedMarker(PdfListBase list, PdfListItem item, int index, Stack<ListLayoutFrame> frames, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string text = string.Empty;
        // With style None the marker's own part is empty, but parent prefixes can still be added.
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = sortedList.Marker.assf() + sortedList.Marker.Suffix;
        }
        if (sortedList.MarkerHierarchy)
        {
            // Stack ToArray returns the innermost parent first. Each parent's stored text and
            // delimiter is prefixed, and the walk stops at a parent that is not numbered, has
            // style None, or has MarkerHierarchy off. For example, "2" and "." in front of "3."
            // gives "2.3.".
            ListLayoutFrame[] savedArray = frames.ToArray();
            int position = 0;
            while (position < savedArray.Length)
            {
                ListLayoutFrame frame = savedArray[position];
                sortedList = frame.uss() as PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                    break;
                marker = sortedList.Marker;
                text = frame.ust() + marker.Delimiter + text;
                if (!sortedList.MarkerHierarchy)
                    break;
                position++;
            }
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerFormat(marker, item);
        SizeF size = new SizeF(this.availableSize.Width, this.availableSize.Height);
        // When drawing rather than measuring, the width is limited to the shared column and the
        // alignment is prepared so numbers line up against the text.
        if (!measureOnly)
        {
            size.Width = this.maxMarkerWidth;
            format = this.PrepareMarkerFormat(marker, format);
        }
        return layouter.Layout(text, font, format, size);
    }

    private PdfStringFormat PrepareMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        // The format is cloned or newly created, so the shared format object is never changed.
        if (format != null)
            format = (PdfStringFormat)format.Clone();
        else
            format = new PdfStringFormat();
        // Markers without their own format are right-aligned in the column, or left-aligned for
        // right-to-left. Without a page, the alignment is always left.
        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
                format.Alignment = PdfTextAlignment.Left;
        }
        if (this.currentPage == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list is PdfSortedList)
        {
            // When the list font is taller than cba, y moves down by half the difference to centre
            // the marker. For example, a font of 12 and a cba height of 8 moves y by 2.
            if (list.Font != null && markerResult != null)
                if (list.Font.Size > markerResult.cba.Height)
                {
                    y += list.Font.Size / 2f - markerResult.cba.Height / 2f;
                    markerResult.cba.Height += y;
                }
            this.DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            if (list.Font != null && markerResult != null)
                if (list.Font.Size > markerResult.cba.Height)
                {
                    y += list.Font.Size / 2f - markerResult.cba.Height / 2f;
                    markerResult.cba.Height += y;
                }
            this.DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        // Always returns true, so the caller's utb flag marks the marker as drawn.
        return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfPen pen = this.GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        PdfStringFormat format = this.GetMarkerFormat(marker, item);
        if (markerResult != null)
        {
            // The marker is drawn ending at x, so it sits just left of the text.
            PointF location = new PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
                this.currentCanvas.brw(markerResult, font, pen, brush, layoutRectangle, format);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.asux(this.currentCanvas, location, brush, pen);
            }
        }
        else
        {
            // Image and template markers are drawn as a square of the font size ending at x.
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.asux(this.currentCanvas, location, brush, pen);
        }
        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerFormat(marker, item);
        PdfPen pen = this.GetMarkerPen((PdfMarkerBase)marker, item);
        PdfBrush brush = this.GetMarkerBrush((PdfMarkerBase)marker, item);
        // The box spans the full marker column ending at x, and the prepared format aligns the
        // number inside it.
        PointF location = new PointF(x - this.maxMarkerWidth, y);
        RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
        bounds.Width = this.maxMarkerWidth;
        format = this.PrepareMarkerFormat(marker, format);
        this.currentCanvas.brw(markerResult, font, pen, brush, bounds, format);
        return markerResult;
    }

    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        // Resolved from the marker, then the item, then the current font. The result is written
        // back to marker.Font, so later items reuse it.
        PdfFontBase font = marker.Font;
        if (marker.Font == null)
        {
            font = item.Font;
            if (item.Font == null)
            {
                font = this.currentFont;
            }
        }
        marker.Font = font;
        return font;
    }

    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        // Resolved from the marker, then the item, then the current string format, without being
        // stored.
        PdfStringFormat format = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            format = item.StringFormat;
            if (item.StringFormat == null)
            {
                format = this.currentStringFormat;
            }
        }
        return format;
    }

    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        // Resolved from the marker, then the item, then the current pen.
        PdfPen pen = marker.Pen;
        if (marker.Pen == null)
        {
            pen = item.Pen;
            if (item.Pen == null)
            {
                pen = this.currentPen;
            }
        }
        return pen;
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        // Resolved from the marker, then the item, then the current brush.
        PdfBrush brush = marker.Brush;
        if (marker.Brush == null)
        {
            brush = item.Brush;
            if (item.Brush == null)
            {
                brush = this.currentBrush;
            }
        }
        return brush;
    }
}
