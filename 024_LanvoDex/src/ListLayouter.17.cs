/*
 * Lays out and draws a list, including nested sublists, onto a PDF canvas or across a run of
 * pages. The public Layout methods store a canvas and pass one-page parameters to jix, while
 * ComputeLayout runs a page loop that raises begin and end page events and calls LayoutItems once
 * per page. LayoutItems walks items depth-first, pushing a ListStackFrame with the parent list,
 * index and inherited brush, pen, font and format when it enters a sublist, and popping it when
 * the sublist ends. LayoutItem measures and draws one item's marker and text, and stores the
 * leftovers in the LayoutState when they do not fit so the next page can resume them. The fields
 * itemIndex, currentList, indentWidth, availableSize and the default drawing styles are mutable
 * state shared across all these calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using Spire;
using LanvoDex;
using Spire.License;
using LanvoDex.Lists;

internal partial class ListLayouter : ElementLayouter
{
    /// <summary>
    /// Starts with an empty frame stack and with isFirstPage set, so ComputeLayout may use the
    /// paginate bounds until a begin-page handler has run.
    /// </summary>
    public ListLayouter(PdfListBase list)
        : base(list)
    {
        layoutStack = new Stack<ListStackFrame>();
        isFirstPage = true;
    }

    public PdfListBase CurrentList
    {
        // Casts the element returned by jiu with as, so an element that is not a PdfListBase gives
        // null.
        get { return jiu() as PdfListBase; }
    }

    /// <summary>
    /// Wraps the point in a zero-size rectangle; ComputeLayout replaces an empty size with the
    /// page's client size only when a page is present.
    /// </summary>
    public void LayoutAtCoordinates(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF layoutBounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(canvas, layoutBounds);
    }

    /// <summary>
    /// Same as LayoutAtCoordinates, but takes the point already built.
    /// </summary>
    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF layoutBounds = new RectangleF(location, SizeF.Empty);
        this.LayoutInBounds(canvas, layoutBounds);
    }

    /// <summary>
    /// Draws onto a canvas without a page. The layout is forced to OnePage, so ComputeLayout's page
    /// loop makes a single pass, and the canvas is stored first because LayoutItem draws through
    /// this.canvas when no page supplies one.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF layoutBounds)
    {
        if (canvas == null)
            throw new ArgumentNullException("");
        this.canvas = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = layoutBounds;
        param.Format = new PdfTextLayout();
        param.Format.Layout = PdfLayoutType.OnePage;
        this.jix(param);
    }

    /// <summary>
    /// Lays the list out over one or more pages. It returns the last page used, with a rectangle
    /// that starts at the final state.via and is layoutHeight tall. The page and bounds fields are
    /// overwritten from the parameters, so every call starts from them.
    /// </summary>
    protected override PdfLayoutResult ComputeLayout(PdfLayoutParams param)
    {
        page = param.Page;
        bounds = param.Bounds;

        RectangleF initialBounds = param.Bounds;
        // An empty size means fill the rest of the page. For example, a client size of 500x700
        // with bounds at (50,100) gives a width of 450 and a height of 600.
        if (initialBounds.Size == SizeF.Empty && page != null)
        {
            bounds.Size = page.GetClientSize();
            bounds.Width -= bounds.X;
            bounds.Height -= bounds.Y;
        }
        // When there is a page, drawing goes to that page's canvas instead of any canvas given to
        // LayoutInBounds.
        if (page != null)
            this.canvas = page.Canvas;

        // vhz false means no item is pending from an earlier page; via holds the top of the
        // current page's content.
        LayoutState state = new LayoutState();
        state.vhz = false;
        state.via = bounds.Y;
        currentList = this.CurrentList;
        indentWidth = this.CurrentList.Indent;
        // The list's non-null brush, pen, font and format become the defaults; the checks below
        // fill in only the brush and font when the list leaves them null.
        this.ApplyListStyle(this.CurrentList);

        if (CurrentList.Brush == null)
            defaultBrush = PdfBrushes.Black;

        if (CurrentList.Font == null)
            defaultFont = PdfNewDocument.DefaultFont;

        // Ordered lists measure every marker first, so all their numbers share one column of width
        // maxItemWidth.
        if (currentList is PdfSortedList)
            maxItemWidth = this.GetMarkerMaxWidth(currentList as PdfSortedList, layoutStack);

        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
        bool cancel = false;
        LanvoDex.Lists.ListEndPageLayoutEventArgs endArgs = null;

        // LayoutItems sets isNested only after every item, nested ones included, is finished, and
        // that ends the loop. An unfinished item makes LayoutItems return early with vhz set, and
        // the loop moves on to another page.
        while (!isNested)
        {
            // A begin-page handler may cancel the page or replace bounds, so via is reset
            // afterwards from the bounds that may have changed.
            cancel = this.RaiseBeginPageLayout(bounds, page, currentList);
            state.via = bounds.Y;
            endArgs = null;

            if (!cancel)
            {
                state = this.LayoutItems(state);
                endArgs = RaiseEndPageLayout(bounds, page, currentList);
                cancel = endArgs != null && endArgs.Cancel;
            }

            // OnePage layout, cancellation, or drawing to a canvas with no page stops after one
            // pass, even if items remain.
            if (onePage || cancel || page == null || isNested)
                break;

            // An end-page handler may supply the next page; otherwise jix(page) supplies it.
            if (endArgs != null && endArgs.NextPage != null)
                page = endArgs.NextPage;
            else
                page = jix(page);

            this.canvas = page.Canvas;
            // The original param bounds, not the working bounds, decide whether to refill the size
            // from the new page. After an overflow LayoutItem has set bounds.Y to 0, so the height
            // becomes the full client height.
            if (param.Bounds.Size == SizeF.Empty)
            {
                bounds.Size = page.GetClientSize();
                bounds.Width -= bounds.X;
                bounds.Height -= bounds.Y;
            }

            // Paginate bounds apply only while no begin-page handler has run, because
            // RaiseBeginPageLayout clears isFirstPage.
            if (param.Format != null && param.Format.UsePaginateBounds && isFirstPage)
                bounds = param.Format.PaginateBounds;
        }

        // Leaves the stack empty for a later call; if layout stopped inside a sublist, the frames
        // for its parents are dropped.
        layoutStack.Clear();

        // layoutHeight is the total item height that LayoutItems stores when it reaches the end of
        // all items, not the page height.
        RectangleF resultBounds = new RectangleF(bounds.X, state.via, bounds.Width, layoutHeight);

        PdfLayoutResult result = new PdfLayoutResult(page, resultBounds);

        return result;
    }

    #region 实例方法

    #region 计算绘制属性

    /// <summary>
    /// Lays out each item's full marker text at the full available width, including any hierarchy
    /// prefix taken from the given stack, and returns the widest one. Numbering starts at
    /// Marker.StartNumber, so a start of 1 with 12 items measures the numbers 1 through 12. An
    /// empty list returns -1.
    /// </summary>
    float GetMarkerMaxWidth(PdfSortedList list, Stack<ListStackFrame> stack)
    {
        float maxWidth = -1;
        for (int index = 0; index < list.Items.Count; index++)
        {
            PdfStringLayoutResult result = this.CreateOrderedMarkerResult(list, list.Items[index], index + list.Marker.StartNumber, stack, true);
            if (maxWidth < result.ActualSize.Width)
                maxWidth = result.ActualSize.Width;
        }
        return maxWidth;
    }

    /// <summary>
    /// Only non-null list settings overwrite the defaults, so a sublist without its own font keeps
    /// the font it inherited.
    /// </summary>
    void ApplyListStyle(PdfListBase list)
    {
        if (list.Brush != null)
            defaultBrush = list.Brush;
        if (list.Pen != null)
            defaultPen = list.Pen;
        if (list.Font != null)
            defaultFont = list.Font;
        if (list.StringFormat != null)
            defaultFormat = list.StringFormat;
    }

    /// <summary>
    /// Called for an item that owns a sublist, before ApplyListStyle, so the sublist inherits the
    /// item's settings unless it sets its own.
    /// </summary>
    void ApplyItemStyle(PdfListItem item)
    {
        if (item.Brush != null)
            defaultBrush = item.Brush;
        if (item.Pen != null)
            defaultPen = item.Pen;
        if (item.Font != null)
            defaultFont = item.Font;
        if (item.StringFormat != null)
            defaultFormat = item.StringFormat;
    }

    #endregion

    /// <summary>
    /// Walks items depth-first through itemIndex and currentList. These persist across calls, so
    /// the next page resumes at the same item. It returns early with vhz set when an item
    /// overflows; otherwise it records the total height and sets isNested, which ends
    /// ComputeLayout's page loop.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float itemHeight = 0;
        float totalHeight = 0;

        float y = bounds.Y;
        float x = bounds.X;
        availableSize = bounds.Size;
        // Width left for marker and text after the current nesting indent; each sublist's Indent
        // is taken off on entry and given back on exit.
        availableSize.Width -= indentWidth;

        while (true)
        {
            // The current list is exhausted: either everything is done, or the code pops back to
            // the parent and continues after the item that owned the sublist.
            if (itemIndex >= currentList.Items.Count)
            {
                if (layoutStack.Count == 0)
                    break;

                ListStackFrame parentFrame = layoutStack.Pop();
                // Resumes at the value from vhs plus one; the frame was built with the owning
                // item's index.
                itemIndex = parentFrame.vhs() + 1;
                // The indent is subtracted before currentList is restored, so it removes the
                // sublist's own Indent.
                indentWidth = indentWidth - currentList.Indent;
                availableSize.Width += currentList.Indent;
                maxItemWidth = parentFrame.vhr;
                defaultBrush = parentFrame.vhw();
                defaultPen = parentFrame.vht();
                defaultFont = parentFrame.vhx();
                defaultFormat = parentFrame.vhy();
                currentList = parentFrame.vhu();
                continue;
            }

            PdfListItem item = currentList.Items[itemIndex];

            // The begin-item event is skipped for an item that resumes on a new page, so it fires
            // once per item.
            if (page != null && !state.vhz)
                this.RaiseBeginItemLayout(item, page);

            // y and itemHeight carry the layout from item to item. For example, with y at 100 and
            // a first item 20 tall, the second item's top is 120.
            this.LayoutItem(ref state, x, currentList, itemIndex, indentWidth, layoutStack, item, ref itemHeight, ref y);
            totalHeight += itemHeight;

            // An unfinished item ends this page without advancing itemIndex, so the next call
            // resumes it from the saved leftovers.
            if (state.vhz)
                return state;

            if (page != null)
                this.RaiseEndItemLayout(item, page);

            // vid records that the current item's marker was drawn. It stays true while an item
            // continues across pages, so that marker is not drawn again; it is cleared here for
            // the next item.
            state.vid = false;

            // Only a non-empty sublist is entered; an empty one is passed over like a plain item.
            if (item.SubList != null && item.SubList.Items.Count > 0)
            {
                if (currentList is PdfSortedList)
                {
                    PdfSortedList sortedList = currentList as PdfSortedList;
                    // CurrentIndex is set to this item's index before atvi is read into the frame;
                    // CreateOrderedMarkerResult later prepends frame.vhv to the markers of child
                    // lists.
                    sortedList.Marker.CurrentIndex = itemIndex;
                    ListStackFrame frame = new ListStackFrame(currentList, itemIndex, sortedList.Marker.atvi());
                    frame.vht(defaultBrush);
                    frame.vht(defaultFont);
                    frame.vht(defaultFormat);
                    frame.vht(defaultPen);
                    // The parent's column width is saved so the pop can restore it, because the
                    // sublist computes its own.
                    frame.vhr = maxItemWidth;
                    layoutStack.Push(frame);
                }
                else
                {
                    // Unordered parents store no marker value, and the hierarchy prefix stops at
                    // them.
                    ListStackFrame frame = new ListStackFrame(currentList, itemIndex);
                    frame.vht(defaultBrush);
                    frame.vht(defaultFont);
                    frame.vht(defaultFormat);
                    frame.vht(defaultPen);
                    layoutStack.Push(frame);
                }

                currentList = item.SubList;

                if (currentList is PdfSortedList)
                    maxItemWidth = this.GetMarkerMaxWidth(currentList as PdfSortedList, layoutStack);

                // Set to -1 because itemIndex++ at the end of the loop moves it to the sublist's
                // first item.
                itemIndex = -1;
                indentWidth = indentWidth + currentList.Indent;
                availableSize.Width -= currentList.Indent;

                this.ApplyItemStyle(item);

                this.ApplyListStyle(currentList);
            }

            itemIndex++;
        }

        // Reached only after every item, nested ones included, is finished.
        layoutHeight = totalHeight;
        isNested = true;

        return state;
    }

    /// <summary>
    /// 绘制
    /// </summary>
    private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListStackFrame> stack, PdfListItem item, ref float height, ref float y)
    {
        // Places one item at a top equal to the previous item's height plus y, and a left edge
        // equal to indent plus x. It draws the item's text and marker, then writes back the new y
        // and the height used. When the text or marker does not fit, it stores the leftovers in
        // state and sets vhz.
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        float top = height + y;
        float left = indent + x;
        float textHeight = 0;
        float markerHeight = 0;
        SizeF size = availableSize;
        string text = item.Text;
        string markerText = null;

        // Item settings override the defaults for this item only; the defaults themselves stay
        // unchanged.
        PdfBrush brush = defaultBrush;
        if (item.Brush != null)
            brush = item.Brush;
        PdfPen pen = defaultPen;
        if (item.Pen != null)
            pen = item.Pen;
        PdfFontBase font = defaultFont;
        if (item.Font != null)
            font = item.Font;
        PdfStringFormat format = defaultFormat;
        if (item.StringFormat != null)
            format = item.StringFormat;

        // A width below one font size is rejected only when laying out on a page.
        if ((availableSize.Width <= 0 || availableSize.Width < font.Size) && page != null)
            throw new Exception("");

        // The previous item's height is taken off the remaining height, and this adds up across a
        // page. For example, 600 becomes 580 and then 560 with items 20 tall.
        availableSize.Height -= height;

        PdfMarkerBase marker;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // The item is resuming from the previous page, so only its leftover text and marker are
        // laid out.
        if (state.vhz)
        {
            text = state.vib;
            markerText = state.vic;
        }

        bool canDraw = true;
        // Only a CustomString marker with leftover text is laid out again from that text; in every
        // other case the marker is built fresh.
        if (markerText != null && marker is PdfMarker && ((PdfMarker)marker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerStringFormat(marker, item), availableSize);
            left += markerResult.ActualSize.Width;
            state.vie = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            // Returns null for image and template marker styles, which CreateUnorderedMarkerResult
            // sizes as a square the size of the font.
            markerResult = this.CreateMarkerResult(index, list, stack, item);
            if (markerResult != null)
            {
                if (list is PdfSortedList)
                {
                    // Ordered items advance by the shared column width, so their text lines up
                    // even when markers differ in width, as numbers 9 and 10 do.
                    left += maxItemWidth;
                    state.vie = maxItemWidth;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.vie = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                // On a page the marker must fit strictly within the remaining height, or it is not
                // drawn on this page.
                if (page != null)
                    canDraw = markerHeight < availableSize.Height;
                if (markerResult.Empty)
                    canDraw = false;
            }
            else
            {
                PdfMarker unorderedMarker = marker as PdfMarker;
                left += unorderedMarker.Size.Width;
                state.vie = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (page != null)
                    canDraw = markerHeight < availableSize.Height;
            }
        }

        // IsEmptyText treats null as empty. On a first pass markerText is null, so canDraw is
        // forced true over the height and empty-marker checks.
        if (IsEmptyText(markerText))
            canDraw = true;

        if (text != null && canDraw)
        {
            // The text width is what remains after the marker width in vie and the text indent; a
            // non-zero item TextIndent takes the place of the list's. For example, 400 available
            // with a marker of 20 and an indent of 10 leaves 370.
            size = availableSize;
            size.Width -= state.vie;
            if (item.TextIndent != 0)
                size.Width -= item.TextIndent;
            else
                size.Width -= textIndent;

            if ((size.Width <= 0 || size.Width < font.Size) && page != null)
                throw new Exception("");

            float textLeft = left;
            // With right-to-left markers the text starts at the marker's left edge instead of
            // after it, and right- or center-aligned text also moves left by the nesting indent.
            if (marker.RightToLeft)
            {
                textLeft -= state.vie;
                if (format != null
                    && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    textLeft -= indent;
            }
            else if (item.TextIndent != 0)
                textLeft += item.TextIndent;
            else
                textLeft += textIndent;

            // Without a page, alignment is forced to Left on a clone, so the format shared with
            // other items is not changed.
            if (page == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, size);
            RectangleF textBounds = new RectangleF(textLeft, top, size.Width, size.Height);
            // The text bounds use the full remaining height, so the layouter result decides how
            // much text fits; y becomes this item's top for use by the next item.
            canvas.bun(textResult, font, pen, brush, textBounds, format);
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The item's height is the taller of its text and its marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        // The item is finished only when neither the text nor the marker has anything left over
        // and drawing was allowed.
        bool finished = (textResult == null || IsEmptyText(textResult.Remainder))
            && (markerResult == null || IsEmptyText(markerResult.Remainder))
            && canDraw;

        if (finished)
        {
            state.vhz = false;
        }
        else
        {
            // Zeroing y, height, via and bounds.Y makes the continuation start at the top of the
            // next page.
            y = 0;
            height = 0;

            if (textResult != null)
            {
                state.vib = textResult.Remainder;
                // If none of the text fit, the marker is held back so it appears with the text on
                // the next page.
                if (textResult.Remainder == item.Text)
                    canDraw = false;
            }
            else if (canDraw)
                state.vib = null;
            else
                state.vib = item.Text;

            if (markerResult != null)
                state.vic = markerResult.Remainder;
            else
                state.vic = null;

            state.vhz = true;
            state.via = 0;
            bounds.Y = 0;
        }

        // vif is the x at which the marker ends, since both marker draw methods place the marker
        // to the left of it. For example, centered text 100 wide at left 60 in a width of 300
        // gives 60+150-50=160.
        if (textResult != null)
        {
            state.vif = left;
            if (format != null)
            {
                if (format.Alignment == PdfTextAlignment.Center)
                    state.vif = left + size.Width / 2 - textResult.ActualSize.Width / 2;
                else if (format.Alignment == PdfTextAlignment.Right)
                    state.vif = left + size.Width - textResult.ActualSize.Width;
            }

            // For right-to-left markers, the marker moves past the text's right end plus the text
            // indent.
            if (marker.RightToLeft)
            {
                state.vif += textResult.ActualSize.Width;
                if (item.TextIndent != 0)
                    state.vif += item.TextIndent;
                else
                    state.vif += textIndent;

                if (format != null
                    && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    state.vif -= indent;
            }
        }

        // A CustomString marker is drawn whenever it has a result, even when canDraw is false, and
        // the method then returns.
        if (marker is PdfMarker && ((PdfMarker)marker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                this.DrawMarker(list, item, markerResult, top, state.vif);
                state.vid = true;
                state.vie = markerResult.ActualSize.Width;
            }
            return;
        }

        // vid stops a marker from being drawn again for an item that continues from an earlier
        // page.
        if (!canDraw || state.vid)
            return;

        // After drawing, vie is reset to the marker's own width.
        state.vid = this.DrawMarker(list, item, markerResult, top, state.vif);
        if (list is PdfSortedList)
            state.vie = markerResult.ActualSize.Width;
        else
            state.vie = ((PdfMarker)marker).Size.Width;
    }

    /// <summary>
    /// Null counts as empty.
    /// </summary>
    static bool IsEmptyText(string text)
    {
        return text != null ? text == string.Empty : true;
    }

    /// <summary>
    /// Both item events go through atvx on CurrentList rather than the currentList field, so events
    /// for nested items go through the same list object.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase itemPage)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, itemPage);
        CurrentList.atvx(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase itemPage)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, itemPage);
        CurrentList.atvx(args);
    }

    /// <summary>
    /// Returns null, meaning no cancel and no next page, when there is no page or the list's
    /// RaiseEndPageLayout is off.
    /// </summary>
    private LanvoDex.Lists.ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF pageBounds, PdfPageBase currentPage, PdfListBase list)
    {
        LanvoDex.Lists.ListEndPageLayoutEventArgs args = null;
        if (currentPage != null && this.CurrentList.RaiseEndPageLayout)
        {
            PdfLayoutResult result = new PdfLayoutResult(currentPage, pageBounds);
            args = new LanvoDex.Lists.ListEndPageLayoutEventArgs(result, list);

            this.CurrentList.bih(args);
        }
        return args;
    }

    /// <summary>
    /// A handler may change args.Bounds, which replaces the working bounds; isFirstPage is cleared
    /// whenever the event is raised.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF pageBounds, PdfPageBase currentPage, PdfListBase list)
    {
        LanvoDex.Lists.ListBeginPageLayoutEventArgs args;
        bool cancel = false;
        if (currentPage != null && this.CurrentList.RaiseBeginPageLayout)
        {
            args = new LanvoDex.Lists.ListBeginPageLayoutEventArgs(pageBounds, currentPage, list);
            this.CurrentList.bih(args);
            cancel = args.Cancel;
            bounds = args.Bounds;
            isFirstPage = false;
        }

        return cancel;
    }

    /// <summary>
    /// Picks the ordered or unordered path by list type; the size output of the unordered path is
    /// discarded here.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListStackFrame> stack, PdfListItem item)
    {
        if (list is PdfSortedList)
            return this.CreateOrderedMarkerResult(list, item, index, stack, false);

        SizeF markerSize = SizeF.Empty;
        return this.CreateUnorderedMarkerResult(list, item, ref markerSize);
    }

    /// <summary>
    /// CustomString text is laid out in the marker font. Image and template styles get a square the
    /// size of the font and return null. Other styles lay out atxz text in ZapfDingbats at the font
    /// size and record its size in marker.Size.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerStringFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfUnorderedMarkerStyle style = marker.Style;

        switch (style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, availableSize);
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
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.atxz(), symbolFont, null, availableSize);
                marker.Size = result.ActualSize;

                // A pen widens cbm by twice the pen width in each direction, so a 10x10 result
                // with a pen of width 1 gives 12x12.
                if (marker.Pen != null)
                    result.cbm = new SizeF(result.ActualSize.Width + 2 * marker.Pen.Width, result.ActualSize.Height + 2 * marker.Pen.Width);
                break;
        }

        return result;
    }

    /// <summary>
    /// Builds the marker text from atvi plus Suffix unless the style is None, and can then add
    /// prefixes taken from the parent lists.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int number, Stack<ListStackFrame> stack, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = number;
        string markerText = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
            markerText = sortedList.Marker.atvi() + sortedList.Marker.Suffix;

        // Marker层级关系
        if (sortedList.MarkerHierarchy)
        {
            // Stack.ToArray lists frames from the latest push, so prefixes are added from the
            // nearest parent outward. For example, own text 3. with frame values 2 and then 1 and
            // delimiter . gives 2.3. and then 1.2.3.
            ListStackFrame[] frames = stack.ToArray();
            for (int frameIndex = 0; frameIndex < frames.Length; frameIndex++)
            {
                ListStackFrame frame = frames[frameIndex];
                PdfSortedList parentList = frame.vhu() as PdfSortedList;
                // The chain stops at an unordered or unnumbered parent, and also just after
                // including a parent that does not itself use MarkerHierarchy.
                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                    break;
                PdfOrderedMarker parentMarker = parentList.Marker;
                markerText = frame.vhv() + parentMarker.Delimiter + markerText;
                if (!parentList.MarkerHierarchy)
                    break;
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerStringFormat(marker, item);

        SizeF size = new SizeF(availableSize.Width, availableSize.Height);

        // When drawing, the marker is laid out within the column width maxItemWidth with the
        // adjusted alignment; measuring uses the full width.
        if (!measureOnly)
        {
            size.Width = maxItemWidth;
            format = this.AdjustMarkerFormat(marker, format);
        }

        PdfStringLayoutResult result = layouter.Layout(markerText, font, format, size);
        return result;
    }

    /// <summary>
    /// Works on a copy so the caller's format stays unchanged. Without a marker format, numbers
    /// align right in their column, or left for right-to-left markers; without a page, Left is
    /// forced.
    /// </summary>
    private PdfStringFormat AdjustMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
            format = (PdfStringFormat)format.Clone();
        else
            format = new PdfStringFormat();

        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
                format.Alignment = PdfTextAlignment.Left;
        }

        if (page == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is larger than the marker's cbm height, the marker moves down by half the
    /// difference; a font of 14 and a height of 10 move it down by 2. The method always returns
    /// true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        if (list is PdfSortedList)
        {
            if (list.Font != null && markerResult != null)
            {
                if (list.Font.Size > markerResult.cbm.Height)
                {
                    y += list.Font.Size / 2 - markerResult.cbm.Height / 2;
                    markerResult.cbm.Height += y;
                }
            }

            this.DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            if (list.Font != null && markerResult != null)
            {
                if (list.Font.Size > markerResult.cbm.Height)
                {
                    y += list.Font.Size / 2 - markerResult.cbm.Height / 2;
                    markerResult.cbm.Height += y;
                }
            }

            this.DrawUnorderedMarker(list, markerResult, item, x, y);
        }

        return true;
    }

    /// <summary>
    /// A null result, from an image or template marker, draws a square the size of the font ending
    /// at x; otherwise the marker's right edge is placed at x.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;

        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        PdfStringFormat format = GetMarkerStringFormat(marker, item);

        if (result == null)
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF markerLocation = new PointF(x - font.Size, y);
            marker.atxz(canvas, markerLocation, brush, pen);
            return null;
        }

        PointF location = new PointF(x - result.ActualSize.Width, y);
        marker.Size = result.ActualSize;

        if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
        {
            // Symbol styles use ZapfDingbats at the resolved font size, the same font used to
            // measure them.
            marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
            marker.atxz(canvas, location, brush, pen);
        }
        else
        {
            RectangleF markerBounds = new RectangleF(location, result.ActualSize);
            canvas.bun(result, font, pen, brush, markerBounds, format);
        }

        return null;
    }

    /// <summary>
    /// The marker box starts at x minus the column width and spans that width, so with right
    /// alignment the numbers end flush at x.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;

        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        PdfPen pen = this.GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        PointF location = new PointF(x - maxItemWidth, y);

        RectangleF markerBounds = new RectangleF(location, result.ActualSize);
        markerBounds.Width = maxItemWidth;
        format = this.AdjustMarkerFormat(marker, format);
        canvas.bun(result, font, pen, brush, markerBounds, format);
        return result;
    }

    /// <summary>
    /// Falls back from the marker to the item to the default, and stores the result on the marker,
    /// so later items whose marker had no font keep the font found first.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = null;
        if (marker.Font != null)
            font = marker.Font;
        else if (item.Font != null)
            font = item.Font;
        else
            font = defaultFont;
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Uses the same marker, item, default order as the font, but stores nothing.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.StringFormat != null)
            return marker.StringFormat;
        else if (item.StringFormat != null)
            return item.StringFormat;
        else
            return defaultFormat;
    }

    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.Pen != null)
            return marker.Pen;
        else if (item.Pen != null)
            return item.Pen;
        else
            return defaultPen;
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.Brush != null)
            return marker.Brush;
        else if (item.Brush != null)
            return item.Brush;
        return defaultBrush;
    }
    #endregion
}
