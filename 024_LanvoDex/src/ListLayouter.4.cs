/*
 * Lays out a list and its nested sublists onto a canvas or across successive pages. The public
 * entry points build one-page layout parameters. Layout then runs a page loop that raises begin
 * and end page events and calls LayoutOnPage until wqu is set, a handler cancels, or the layout is
 * one-page. LayoutOnPage walks items depth-first: entering a sublist pushes a SavedListState onto
 * the wqw stack, and reaching the end of a sublist pops it to restore the parent's index, indent,
 * marker width and cached font, brush, pen and format. LayoutItem measures and draws one item's
 * marker and text, and records unfinished text and marker remainders in an ItemLayoutState so the
 * next page can resume that item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

partial class ListLayouter : PdfLayouter
{
    #region Constructor and properties

    /// <summary>
    /// Casts the result of jpb() to PdfListBase; the as-cast yields null for any other type, and
    /// Layout dereferences it without a check.
    /// </summary>
    public PdfListBase OwnerList
    {
        get
        {
            return jpb() as PdfListBase;
        }
    }

    /// <summary>
    /// Starts with an empty parent-list stack and wrd set to true. RaiseBeginPageLayout clears wrd
    /// when a handler runs, which stops Layout from replacing wra with the format's paginate
    /// bounds.
    /// </summary>
    public ListLayouter(PdfListBase list)
        : base(list)
    {
        wqw = new Stack<SavedListState>();
        wrd = true;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Uses a zero size. Layout expands an empty size to the page client area only when it receives
    /// a page.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, float x, float y)
    {
        PointF point = new PointF(x, y);
        RectangleF rect = new RectangleF(point, SizeF.Empty);
        LayoutInBounds(canvas, rect);
    }

    public void LayoutAtPoint(PdfCanvas canvas, PointF position)
    {
        RectangleF rect = new RectangleF(position, SizeF.Empty);
        LayoutInBounds(canvas, rect);
    }

    /// <summary>
    /// The canvas is stored in wqt before layout because, without a page, Layout keeps drawing on
    /// it; with a page, Layout replaces wqt with that page's canvas.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("");
        }

        wqt = canvas;

        PdfLayoutParams layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new PdfTextLayout();
        // OnePage makes Layout break out of its page loop after the first pass.
        layoutParams.Format.Layout = PdfLayoutType.OnePage;

        jpe(layoutParams);
    }

    /// <summary>
    /// Resolves the working bounds into wra, caches the list's drawing defaults, then runs one page
    /// pass per loop iteration. The returned bounds start at the first page's Y, or at 0 on a later
    /// page, and take their height from wqz.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        wrb = param.Page;
        wra = param.Bounds;
        RectangleF originalBounds = param.Bounds;

        // With an empty size and a page, takes the client size minus the origin: bounds at (50,
        // 20) on a 600x800 client area become 550x780.
        if (originalBounds.Size == SizeF.Empty && wrb != null)
        {
            wra.Size = wrb.GetClientSize();
            wra.Width -= wra.X;
            wra.Height -= wra.Y;
        }

        if (wrb != null)
        {
            wqt = wrb.Canvas;
        }

        // wsc false means no item is mid-continuation; wsd tracks the Y where content on the
        // current page starts.
        ItemLayoutState currentState = new ItemLayoutState();
        currentState.wsc = false;
        currentState.wsd = wra.Y;

        // wqv is the list being walked and wqy the accumulated indent; LayoutOnPage changes both
        // as it descends into sublists and returns from them.
        wqv = OwnerList;
        wqy = OwnerList.Indent;
        //CurrentListBase
        CacheListParameters(OwnerList);

        // Gives LayoutItem a brush and font to draw with when the list sets none; LayoutItem reads
        // currentFont.Size without a null check.
        if (OwnerList.Brush == null)
        {
            //Default Brushes
            wre = PdfBrushes.Black;
        }

        if (OwnerList.Font == null)
        {
            //Default Font
            wrg = PdfNewDocument.DefaultFont;
        }

        // Numbered lists are measured up front so all their items share one marker column width,
        // held in wri.
        if (wqv is PdfSortedList)
        {
            wri = GetMarkerMaxWidth(wqv as PdfSortedList, wqw);
        }

        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

        // wqu is set only by LayoutOnPage, once the outermost list has no items left.
        while (!wqu)
        {
            bool cancel = RaiseBeginPageLayout(wra, wrb, wqv);
            // Re-read after the event because a begin-page handler may have replaced wra.
            currentState.wsd = wra.Y;
            ListEndPageLayoutEventArgs endPageArgs = null;

            if (!cancel)
            {
                currentState = LayoutOnPage(currentState);
                endPageArgs = RaiseEndPageLayout(wra, wrb, wqv);
                cancel = endPageArgs != null && endPageArgs.Cancel;
            }

            // One-page layout stops here even when items remain.
            if (onePage || cancel)
            {
                break;
            }

            // Without a page there is no next page to move to; the loop condition is tested again
            // instead.
            if (wrb == null || wqu)
            {
                continue;
            }

            // A next page supplied by the end-page handler takes priority over the one from
            // jpe(wrb).
            if (endPageArgs != null && endPageArgs.NextPage != null)
            {
                wrb = endPageArgs.NextPage;
            }
            else
            {
                wrb = jpe(wrb);
            }

            wqt = wrb.Canvas;
            RectangleF paramBounds = param.Bounds;

            // Same empty-size expansion as at the start, applied against the new page's client
            // size.
            if (paramBounds.Size == SizeF.Empty)
            {
                wra.Size = wrb.GetClientSize();
                wra.Width -= wra.X;
                wra.Height -= wra.Y;
            }

            // Paginate bounds are applied only while no begin-page handler has run during this
            // layout.
            if (param.Format != null && param.Format.UsePaginateBounds && wrd)
            {
                wra = param.Format.PaginateBounds;
            }
        }

        // Clearing the stack lets a later layout start at the top level.
        wqw.Clear();
        RectangleF bounds = new RectangleF(wra.X, currentState.wsd, wra.Width, wqz);
        PdfLayoutResult result = new PdfLayoutResult(wrb, bounds);
        return result;
    }

    /// <summary>
    /// Lays out each item's number string in measure-only mode, at its shown number (index plus
    /// StartNumber), and returns the widest. Example: widths 8, 14 and 11 give 14. A list with no
    /// items returns -1. As a side effect, the marker's CurrentIndex is left at the last item's
    /// number.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<SavedListState> listsStack)
    {
        int i = 0;
        float itemsMaxWidth = -1;

        while (i < list.Items.Count)
        {
            // Returns layout result for next list item
            PdfStringLayoutResult layoutResult =
                    CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, listsStack, true);

            // Remembers max item width
            if (itemsMaxWidth < layoutResult.ActualSize.Width)
            {
                itemsMaxWidth = layoutResult.ActualSize.Width;
            }

            ++i;
        }

        return itemsMaxWidth;
    }

    /// <summary>
    /// Replaces a cached value only when the list sets one, so a sublist with no font of its own
    /// keeps the inherited font.
    /// </summary>
    private void CacheListParameters(PdfListBase list)
    {
        // cache CurrentListBase's font
        if (list.Font != null)
        {
            wrg = list.Font;
        }

        // cache CurrentListBase's brush
        if (list.Brush != null)
        {
            wre = list.Brush;
        }

        // cache CurrentListBase's Pen
        if (list.Pen != null)
        {
            wrf = list.Pen;
        }


        // cache CurrentListBase's StringFormat
        if (list.StringFormat != null)
        {
            wrh = list.StringFormat;
        }
    }

    /// <summary>
    /// Called just before CacheListParameters when entering a sublist, so the sublist's own values
    /// take precedence over those of the item that owns it.
    /// </summary>
    private void CacheItemParameters(PdfListItem item)
    {
        // cache CurrentItem's font
        if (item.Font != null)
        {
            wrg = item.Font;
        }

        // cache CurrentItem's brush
        if (item.Brush != null)
        {
            wre = item.Brush;
        }

        // cache CurrentItem's StringFormat
        if (item.StringFormat != null)
        {
            wrh = item.StringFormat;
        }

        // cache CurrentItem's Pen
        if (item.Pen != null)
        {
            wrf = item.Pen;
        }
    }

    /// <summary>
    /// Walks items from wqx across nesting levels until the outermost list ends or an item does not
    /// fit. When the returned state has wsc set, Layout moves to another page and LayoutItem
    /// resumes the partial item at the same index.
    /// </summary>
    private ItemLayoutState LayoutOnPage(ItemLayoutState state)
    {
        float itemHeight = 0;
        float resultHeight = 0;
        float currentY = wra.Y;
        float startX = wra.X;
        // wrc is the remaining space; LayoutItem shrinks its height by each item's height as the
        // page fills.
        wrc = wra.Size; // remainingBounds


        wrc.Width -= wqy; // Substract sublist indent


        // Iterates through each list item from current
        //  and tries to layout item's string
        while (true)
        {
            // End of the current list: at the top level the layout is finished; otherwise control
            // returns to the parent list.
            if (wqx >= wqv.Items.Count)
            {
                if (wqw.Count == 0)
                {
                    break;
                }

                // Restore parent list context
                SavedListState parentCtx = wqw.Pop();
                // Resumes at the item after the one that owns the sublist.
                wqx = parentCtx.wrv() + 1;
                // The child's indent is removed before wqv switches back, because wqv.Indent must
                // still refer to the child here.
                wqy -= wqv.Indent;
                wrc.Width += wqv.Indent;
                wri = parentCtx.wru;
                wre = parentCtx.wrz();
                wrf = parentCtx.wrw();
                wrg = parentCtx.wsa();
                wrh = parentCtx.wsb();
                wqv = parentCtx.wrx();
                continue;
            }

            PdfListItem item = wqv.Items[wqx];

            // The begin-item event fires only when an item starts fresh, not when it resumes on a
            // new page.
            if (wrb != null && !state.wsc)
            {
                RaiseBeginItemLayout(item, wrb);
            }

            // itemHeight and currentY are passed by ref. LayoutItem places this item below the
            // previous one and then overwrites both values for the next item.
            LayoutItem(ref state, startX, wqv, wqx, wqy, wqw, item,
                    ref itemHeight, ref currentY);

            resultHeight += itemHeight;

            // Stop if cannot show current item
            if (state.wsc)
            {
                // Returns without the end-item event, without descending into a sublist and
                // without advancing wqx, so the next page restarts this item.
                return state;
            }

            if (wrb != null)
            {
                RaiseEndItemLayout(item, wrb);
            }

            // Lets the next item draw its marker; LayoutItem skips drawing while wsg is true.
            state.wsg = false;

            // If current item has sublist then
            // iterates through items sublist
            if (item.SubList != null
                    && item.SubList.Items.Count > 0)
            {
                // CurrentIndex is set to this item's index before awyo() is stored in the saved
                // state. CreateOrderedMarkerResult later reads that saved string through wry() to
                // build hierarchical numbers.
                if (wqv is PdfSortedList)
                {
                    PdfSortedList list = wqv as PdfSortedList;
                    list.Marker.CurrentIndex = wqx;

                    // Prepare and push to stack new parent list context
                    SavedListState newParentCtx = new SavedListState(wqv, wqx, list.Marker.awyo());
                    // The four current drawing values are saved so that popping restores them
                    // after the sublist's values have replaced them.
                    newParentCtx.wrw(wre);
                    newParentCtx.wrw(wrg);
                    newParentCtx.wrw(wrh);
                    newParentCtx.wrw(wrf);
                    // The parent's marker column width is saved because wri is recomputed for the
                    // sublist.
                    newParentCtx.wru = wri;
                    wqw.Push(newParentCtx);
                }
                else
                {
                    SavedListState newParentCtx = new SavedListState(wqv, wqx);
                    newParentCtx.wrw(wre);
                    newParentCtx.wrw(wrg);
                    newParentCtx.wrw(wrh);
                    newParentCtx.wrw(wrf);
                    wqw.Push(newParentCtx);
                }

                wqv = item.SubList;

                if (wqv is PdfSortedList)
                {
                    // The width is measured after the push, so hierarchical prefixes built from
                    // the stack are included.
                    wri = GetMarkerMaxWidth(wqv as PdfSortedList, wqw);
                }

                wqx = -1;// Current index become -1 cause loop in new list must start from 0

                wqy += wqv.Indent; // Increase list indent
                wrc.Width -= wqv.Indent;

                // Item values are cached first and list values second, so the sublist's own
                // settings win.
                CacheItemParameters(item);
                CacheListParameters(wqv);
            }

            ++wqx;
        }

        // Reached only when the outermost list is exhausted; resultHeight covers only the items
        // laid out in this page pass.
        wqz = resultHeight;
        wqu = true;

        return state;
    }

    /// <summary>
    /// Draws one item's marker and text below the previous item, then leaves height and y
    /// describing this item. If the text or marker does not fit, it stores the remainders in
    /// state.wse and state.wsf, sets wsc, and sets y, height, wsd and wra.Y to 0 so the next page
    /// starts at its top.
    /// </summary>
    private void LayoutItem(ref ItemLayoutState state,
        float x,
        PdfListBase list,
        int index,
        float indent,
        Stack<SavedListState> listsStack,
        PdfListItem item,
        ref float height,
        ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult itemResult = null;
        float textIndent = list.TextIndent;

        // On entry, height still holds the previous item's height: y 100 and height 14 put this
        // item at 114.
        float currentY = height + y;
        float currentX = indent + x;

        float itemHeight = 0;
        float markerHeight = 0;

        SizeF remainingSize = wrc;
        String currentText = item.Text;
        string remainText = null;
        // Item values override the cached list-level values for this item only; the cache is left
        // unchanged.
        PdfBrush currentBrush = wre;
        PdfPen currentPen;
        PdfFontBase currentFont;
        PdfStringFormat currentFormat;
        PdfMarkerBase currentMarker;
        bool canDraw;

        // set current drawing values
        if (item.Brush != null)
        {
            currentBrush = item.Brush;
        }

        currentPen = wrf;
        if (item.Pen != null)
        {
            currentPen = item.Pen;
        }

        currentFont = wrg;
        if (item.Font != null)
        {
            currentFont = item.Font;
        }

        currentFormat = wrh;
        if (item.StringFormat != null)
        {
            currentFormat = item.StringFormat;
        }

        // When a page is present, throws if the remaining width is not positive or is narrower
        // than the font size.
        if ((wrc.Width <= 0 || wrc.Width < currentFont.Size) && wrb != null)
        {
            throw new Exception("");
        }

        // wrc persists across the page's items, so subtracting each previous item's height keeps
        // the remaining height up to date.
        wrc.Height -= height;

        // Get marker
        if (list is PdfList)
        {
            currentMarker = (list as PdfList).Marker;
        }
        else
        {
            currentMarker = (list as PdfSortedList).Marker;
        }

        // Continue the item which did not fit on the previous page
        if (state.wsc)
        {
            // Resumes with the text and marker text that did not fit on the previous page.
            currentText = state.wse;
            remainText = state.wsf;
        }

        canDraw = true;
        PdfMarker unorderedMarker = currentMarker as PdfMarker;

        // Only a custom string marker is continued from its leftover text; every other case builds
        // a fresh marker result.
        if (remainText != null && unorderedMarker != null
                && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            // Layout the rest of the custom string marker
            markerResult = layouter.Layout(remainText, GetMarkerFont(currentMarker, item),
                    GetMarkerFormat(currentMarker, item), wrc);

            currentX += markerResult.ActualSize.Width; // add to X axis marker width
            state.wsh = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            // Layouting marker
            markerResult = CreateMarkerResult(index, list, listsStack, item);

            if (markerResult != null)
            {
                // Sorted lists advance X by the shared column width, so '9.' and '10.' both take
                // the width of the widest number and the texts line up.
                if (list is PdfSortedList)
                {
                    currentX += wri;
                    state.wsh = wri;
                }
                else
                {
                    currentX += markerResult.ActualSize.Width;
                    state.wsh = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;

                if (wrb != null)
                {
                    canDraw = markerHeight < wrc.Height;
                }

                // An empty marker result blocks drawing, even when its height fits.
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // Image and template markers return no layout result; their size is the font-size
                // square set by CreateUnorderedMarkerResult.
                currentX += unorderedMarker.Size.Width;
                state.wsh = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;

                if (wrb != null)
                {
                    canDraw = markerHeight < wrc.Height;
                }
            }
        }

        // With no marker remainder pending, the text is drawn even if the marker height check
        // failed.
        if (IsNullOrEmpty(remainText))
        {
            canDraw = true;
        }

        // Layout item string
        if (currentText != null && canDraw)
        {
            remainingSize = wrc;
            // The text width is reduced by the marker width and then by the item's text indent, or
            // by the list's indent when the item's is 0.
            remainingSize.Width -= state.wsh;

            if (item.TextIndent != 0)
            {
                remainingSize.Width -= item.TextIndent;
            }
            else
            {
                remainingSize.Width -= textIndent;
            }

            if ((remainingSize.Width <= 0 || remainingSize.Width < currentFont.Size) && wrb != null)
            {
                throw new Exception("");
            }

            float textX = currentX;

            // Right-to-left moves the text start back by the marker width, and also by the nesting
            // indent for right or centered alignment.
            if (currentMarker.RightToLeft)
            {
                textX -= state.wsh;

                if (currentFormat != null
                        && (currentFormat.Alignment == PdfTextAlignment.Right
                            || currentFormat.Alignment == PdfTextAlignment.Center))
                {
                    textX -= indent;
                }
            }
            else if (item.TextIndent != 0)
            {
                textX += item.TextIndent;
            }
            else
            {
                textX += textIndent;
            }

            // Without a page, the text is laid out left-aligned on a clone, so the shared format
            // object keeps its alignment.
            if (wrb == null && currentFormat != null)
            {
                currentFormat = (PdfStringFormat)currentFormat.Clone();
                currentFormat.Alignment = PdfTextAlignment.Left;
            }

            itemResult = layouter.Layout(currentText, currentFont, currentFormat, remainingSize);

            RectangleF destBounds = new RectangleF(textX, currentY, remainingSize.Width, remainingSize.Height);
            wqt.cfy(itemResult, currentFont, currentPen, currentBrush, destBounds, currentFormat);

            y = currentY;
            itemHeight = itemResult.ActualSize.Height;
        }

        // The row height is the larger of the text and marker heights.
        height = itemHeight < markerHeight ? markerHeight : itemHeight;

        // The item is complete only if neither result has a remainder and drawing was allowed.
        if ((itemResult == null || IsNullOrEmpty(itemResult.Remainder))
                && (markerResult == null || IsNullOrEmpty(markerResult.Remainder))
                && canDraw)
        {
            // Item is completely drawn
            state.wsc = false;
        }
        else
        {
            // Item continues on the next page
            y = 0;
            height = 0;

            if (itemResult != null)
            {
                state.wse = itemResult.Remainder;

                // If none of the text fit, the marker is held back as well, so it is drawn with
                // the text on the next page.
                if (itemResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.wse = null;
            }
            else
            {
                state.wse = item.Text;
            }

            if (markerResult != null)
            {
                state.wsf = markerResult.Remainder;
            }
            else
            {
                state.wsf = null;
            }

            state.wsc = true;
            // Zeroing wsd and wra.Y makes the continuation start at the top of the next page.
            state.wsd = 0;
            wra.Y = 0;
        }

        // wsi is the anchor X that markers are drawn to the left of. By default it is the text's
        // left edge. Centered: currentX 40, width 200 and text width 60 give 40 + 100 - 30 = 110.
        if (itemResult != null)
        {
            state.wsi = currentX;

            if (currentFormat != null)
            {
                switch (currentFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.wsi = currentX + remainingSize.Width / 2 - itemResult.ActualSize.Width / 2;
                        break;

                    case PdfTextAlignment.Right:
                        state.wsi = currentX + remainingSize.Width - itemResult.ActualSize.Width;
                        break;
                }
            }

            // Right-to-left moves the anchor past the text's right side plus the text indent, less
            // the nesting indent for right or centered alignment.
            if (currentMarker.RightToLeft)
            {
                state.wsi += itemResult.ActualSize.Width;

                if (item.TextIndent != 0)
                {
                    state.wsi += item.TextIndent;
                }
                else
                {
                    state.wsi += textIndent;
                }

                if (currentFormat != null
                        && (currentFormat.Alignment == PdfTextAlignment.Right
                            || currentFormat.Alignment == PdfTextAlignment.Center))
                {
                    state.wsi -= indent;
                }
            }
        }

        // Draw marker
        if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            // A custom string marker is drawn whenever it has a result, including a resumed
            // remainder, and the method returns without the canDraw check.
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, currentY, state.wsi);
                state.wsg = true;
                state.wsh = markerResult.ActualSize.Width;
            }
            return;
        }

        // wsg keeps a marker from being drawn twice for the same item.
        if (canDraw && !state.wsg)
        {
            state.wsg = DrawMarker(list, item, markerResult, currentY, state.wsi);

            if (list is PdfSortedList)
            {
                state.wsh = markerResult.ActualSize.Width;
            }
            else
            {
                state.wsh = unorderedMarker.Size.Width;
            }
        }
    }

    private static bool IsNullOrEmpty(String text)
    {
        if (text == null || text == String.Empty)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args =
                new EndItemLayoutEventArgs(item, page);

        OwnerList.awzf(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args =
                new BeginItemLayoutEventArgs(item, page);

        OwnerList.awzf(args);
    }

    /// <summary>
    /// Returns null when the event is disabled or there is no page; Layout treats null as not
    /// cancelled and no next page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;

        if (OwnerList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            OwnerList.btz(args);
        }

        return args;
    }

    /// <summary>
    /// When the handler runs, its Bounds replace wra even if unchanged, and wrd turns false for the
    /// rest of this layout.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool retVal = false;

        // Raise event first
        if (OwnerList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            OwnerList.btz(args);
            retVal = args.Cancel;

            // Bounds becames to changed boundaries
            wra = args.Bounds;
            wrd = false;
        }

        return retVal;
    }

    /// <summary>
    /// For unordered lists, the marker size filled in by CreateUnorderedMarkerResult is discarded
    /// here.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index,
        PdfListBase list,
        Stack<SavedListState> listsStack,
        PdfListItem item)
    {
        PdfStringLayoutResult itemResult = null;

        if (list is PdfSortedList)
        {
            itemResult = CreateOrderedMarkerResult(list, item, index, listsStack, false);
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            itemResult = CreateUnorderedMarkerResult(list, item, ref markerSize);
        }

        return itemResult;
    }

    /// <summary>
    /// Returns null for image and template styles and sets their marker size to a font-size square.
    /// Default styles lay out the string from marker.axbg() in ZapfDingbats at the font size. A pen
    /// enlarges cmk by twice its width on each axis: 10x10 with pen width 1 becomes 12x12.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(
            PdfListBase list,
            PdfListItem item,
            ref SizeF markerSize)
    {
        // Initialize final result variabes
        PdfStringLayoutResult itemResult = null;
        PdfFontBase currentFont;
        PdfStringFormat currentFormat;
        PdfStringLayouter layouter;
        PdfMarker marker;

        marker = (list as PdfList).Marker;

        // Apply font and size for marker
        currentFont = GetMarkerFont(marker, item);
        currentFormat = GetMarkerFormat(marker, item);
        layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            // Layout CustomString marker
            case PdfUnorderedMarkerStyle.CustomString:
                {
                    itemResult = layouter.Layout(marker.Text,
                            currentFont, currentFormat, wrc);

                    break;
                }

            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                {
                    markerSize = new SizeF(
                            currentFont.Size,
                            currentFont.Size);
                    marker.Size = markerSize;
                    break;
                }

            default:
                {
                    PdfFont markerFont = new PdfFont(
                            PdfFontFamily.ZapfDingbats, currentFont.Size);

                    itemResult = layouter.Layout(marker.axbg(),
                            markerFont, null, wrc);

                    marker.Size = itemResult.ActualSize;

                    // Apply margin to marker for pen width
                    if (marker.Pen != null)
                    {
                        itemResult.cmk = new SizeF(itemResult.ActualSize.Width + 2
                                * marker.Pen.Width, itemResult.ActualSize.Height + 2
                                * marker.Pen.Width);
                    }
                    break;
                }
        }

        return itemResult;
    }

    /// <summary>
    /// Builds the number text as awyo() plus Suffix. With MarkerHierarchy, it prepends saved parent
    /// strings, innermost first, because a Stack's ToArray lists the top first. If the parent's
    /// saved string is '2' and its delimiter is '.', an own text of '3.' becomes '2.3.'. The walk
    /// stops at a parent that is not a numbered list or has style None, and it stops after
    /// including a parent without MarkerHierarchy.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list,
        PdfListItem item,
        int number,
        Stack<SavedListState> listsStack,
        bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker currentMarker = sortedList.Marker;
        currentMarker.CurrentIndex = number;

        // Already layout prefix string
        String itemText = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            itemText = sortedList.Marker.awyo() + sortedList.Marker.Suffix;
        }

        // If list have marker with hierarchy
        //  then add parent markers to item string
        if (sortedList.MarkerHierarchy)
        {
            SavedListState[] revArray = listsStack.ToArray();
            int revIndex = 0;

            while (revIndex < revArray.Length)
            {
                SavedListState pair = revArray[revIndex];
                PdfSortedList parentList = pair.wrx() as PdfSortedList;

                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                // Concatenate list marker string map with delimiter
                itemText = pair.wry() + parentList.Marker.Delimiter + itemText;

                if (!parentList.MarkerHierarchy)
                {
                    break;
                }

                ++revIndex;
            }
        }

        // Layout sublist item string marker
        PdfStringLayouter layouter = new PdfStringLayouter();
        currentMarker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(currentMarker, item);
        PdfStringFormat format = GetMarkerFormat(currentMarker, item);
        SizeF remainRect
                = new SizeF(wrc.Width, wrc.Height);

        // Measuring uses the full remaining width and the format as found. Drawing confines the
        // number to the column width wri and applies marker alignment.
        if (!measureOnly)
        {
            remainRect.Width = wri;
            format = SetMarkerFormat(currentMarker, format);
        }

        // Layout
        PdfStringLayoutResult itemResult = layouter.Layout(itemText,
                font, format, remainRect);
        return itemResult;
    }

    /// <summary>
    /// Works on a clone or a new format, so the marker's own format is never changed. With no
    /// marker format set, numbers are right-aligned (left-aligned for right-to-left) so they line
    /// up against the text column. Without a page, they are forced to the left.
    /// </summary>
    private PdfStringFormat SetMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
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

        if (wrb == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker result, the marker is moved down to centre it:
    /// font 12 and cmk height 8 add 2 to y. Returns true.
    /// </summary>
    private bool DrawMarker(
            PdfListBase list,
            PdfListItem item,
            PdfStringLayoutResult markerResult,
            float y,
            float x)
    {
        // Add empty space for vertical align between list items
        if (list.Font != null && markerResult != null
                && list.Font.Size > markerResult.cmk.Height)
        {
            y += list.Font.Size / 2 - markerResult.cmk.Height / 2;
            markerResult.cmk.Height += y;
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
    /// x is the text anchor, so the marker is placed to its left by its own width. With no layout
    /// result (image or template), a font-size square is drawn at x minus the font size.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(
            PdfListBase list,
            PdfStringLayoutResult markerResult,
            PdfListItem item,
            float x,
            float y)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);

        if (markerResult != null)
        {
            PointF location = new PointF(x - markerResult.ActualSize.Width, y);
            marker.Size = markerResult.ActualSize;

            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                // Draw
                RectangleF destMarkerBounds = new RectangleF(location, markerResult.ActualSize);
                wqt.cfy(markerResult, font, pen, brush, destMarkerBounds, format);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.axbg(wqt, location, brush, pen);
            }
        }
        else
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(x - font.Size, y);
            marker.axbg(wqt, location, brush, pen);
        }

        return null;
    }

    /// <summary>
    /// The number is drawn in the column running from x minus wri to x, with the column width
    /// forced to wri so every number aligns at the same edge.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(
            PdfListBase list,
            PdfStringLayoutResult markerResult,
            PdfListItem item,
            float x,
            float y)
    {
        // Check list marker type
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;

        // Apply font and size for marker
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);

        PointF itemerPoint = new PointF(
                x - wri, y);

        // Draw marker
        RectangleF destMarkerBounds
                = new RectangleF(itemerPoint, markerResult.ActualSize);
        destMarkerBounds.Width = wri;

        // Reduce string format painting
        format = SetMarkerFormat(marker, format);

        // Draw
        wqt.cfy(
                markerResult,
                font,
                pen,
                brush,
                destMarkerBounds,
                format);

        return markerResult;
    }

    /// <summary>
    /// Precedence is marker, then item, then cached font. The result is written back to
    /// marker.Font, so later items find it on the marker first, even if they set their own font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font;

        font = marker.Font;
        if (font == null)
        {
            font = item.Font;
        }
        if (font == null)
        {
            font = wrg; // Current font
        }
        marker.Font = (font);
        return font;
    }

    /// <summary>
    /// Same precedence as GetMarkerFont, but without writing the result back to the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = marker.StringFormat;
        if (format == null)
        {
            format = item.StringFormat;
        }
        if (format == null)
        {
            format = wrh;
        }
        return format;
    }

    /// <summary>
    /// Marker pen first, then the item's pen, then the cached pen; the marker is not modified.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen = marker.Pen;
        if (pen == null)
        {
            pen = item.Pen;
        }
        if (pen == null)
        {
            pen = wrf; // Current pen
        }
        return pen;
    }

    /// <summary>
    /// Marker brush first, then the item's brush, then the cached brush; the marker is not
    /// modified.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush = marker.Brush;
        if (brush == null)
        {
            brush = item.Brush;
        }
        if (brush == null)
        {
            brush = wre; // Current brush
        }
        return brush;
    }
    #endregion
}
