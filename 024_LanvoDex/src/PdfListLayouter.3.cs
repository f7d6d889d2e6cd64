/*
 * Lays out a list and its nested sub-lists item by item, on one page or across several, and draws
 * each item's marker and text on a canvas. The drawing entry points build a one-page layout
 * request and pass it to jvq. LayoutPages then loops page by page, calling LayoutItems each time
 * until every item is done or a page event cancels. Nesting is walked without recursion: before a
 * sub-list starts, the parent list, its item index and its current style are pushed as a
 * ListLayoutFrame on FrameStack, and they are popped when the sub-list runs out. ItemIndex,
 * CurrentList, the current brush, font, pen and format, AvailableSize and OrderedMarkerWidth carry
 * across passes, so an item cut at the end of a page resumes from its remainder on the next page.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using LanvoDex;
using System;

/// <summary>
/// Lays out and draws a list.
/// </summary>
internal partial class PdfListLayouter : GridLayoutBase
{
    /// <summary>
    /// Gets the list.
    /// </summary>
    public PdfListBase ListBase()
    {
        // Uses an as cast, so this yields null when jvn's result is not a PdfListBase.
        return jvn() as PdfListBase;
    }

    #region Constructor

    /// <summary>
    /// Starts with an empty frame stack and IsFirstPage set, so paginate bounds can still be
    /// applied in LayoutPages until a begin-page event clears the flag.
    /// </summary>
    public PdfListLayouter(PdfListBase pdfList)
        : base(pdfList)
    {
        FrameStack = new Stack<ListLayoutFrame>();
        IsFirstPage = true;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Wraps the point in bounds with an empty size; LayoutPages replaces an empty size with the
    /// page's client area only when a page is present.
    /// </summary>
    public void DrawListAt(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawListInBounds(canvas, bounds);
    }

    public void DrawListAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawListInBounds(canvas, bounds);
    }

    /// <summary>
    /// Throws on a null canvas, stores it in Canvas2 for every later draw call, and requests a
    /// OnePage layout, so the loop in LayoutPages ends after its first pass even if items remain.
    /// </summary>
    public void DrawListInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }

        Canvas2 = canvas;

        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        param.Format.Layout = PdfLayoutType.OnePage;
        jvq(param);
    }

    /// <summary>
    /// Lays out the list starting on param.Page inside param.Bounds and returns the last page used,
    /// with a rectangle that starts at state.wyh and has height LayoutHeight.
    /// </summary>
    protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
    {
        CurrentPage = param.Page;
        LayoutBounds = param.Bounds;
        RectangleF bounds = param.Bounds;

        // An empty size means the rest of the page: the client size minus the offset. For example,
        // a 500x700 client area with X=50 and Y=100 gives 450x600.
        if (bounds.Size == SizeF.Empty && CurrentPage != null)
        {
            LayoutBounds.Size = CurrentPage.GetClientSize();
            LayoutBounds.Width -= LayoutBounds.X;
            LayoutBounds.Height -= LayoutBounds.Y;
        }

        if (CurrentPage != null)
            Canvas2 = CurrentPage.Canvas;

        // LayoutItem sets state.wyg when an item is cut off, and the state starts with it clear,
        // so the first item begins from its full text.
        ListLayoutState state = new ListLayoutState();
        state.wyg = false;
        state.wyh = LayoutBounds.Y;
        CurrentList = ListBase();
        IndentWidth = ListBase().Indent;
        ApplyListStyle(ListBase());

        // ApplyListStyle has already taken the list's brush and font when they are set; these
        // defaults fill in only when the list leaves them null.
        if (ListBase().Brush == null)
            CurrentBrush = PdfBrushes.Black;

        if (ListBase().Font == null)
            CurrentFont = PdfNewDocument.DefaultFont;

        // The widest number is measured once per sorted list, so every marker in that list is
        // drawn in one shared column.
        if (CurrentList is PdfSortedList)
            OrderedMarkerWidth = GetMaxMarkerWidth(CurrentList as PdfSortedList, FrameStack);

        bool singlePage = param.Format.Layout == PdfLayoutType.OnePage;

        // Each pass raises the begin-page event, which can cancel or replace LayoutBounds, then
        // lays out items, then raises the end-page event, which can cancel or supply the next
        // page.
        while (!ItemLayoutDone)
        {
            bool cancel = RaiseBeginPageLayout(LayoutBounds, CurrentPage, CurrentList);
            state.wyh = LayoutBounds.Y;
            ListEndPageLayoutEventArgs endLayout = null;

            if (!cancel)
            {
                state = LayoutItems(state);
                endLayout = RaiseEndPageLayout(LayoutBounds, CurrentPage, CurrentList);
                cancel = endLayout != null && endLayout.Cancel;
            }

            // A OnePage request or a cancel stops after this pass, even when items are still
            // pending.
            if (singlePage || cancel)
                break;

            // continue re-tests the loop condition, so the loop ends once all items are done;
            // without a page there is no next page to fetch.
            if (CurrentPage == null || ItemLayoutDone)
                continue;

            // A page chosen by the end-page handler takes priority over the page that jvq returns.
            if (endLayout != null && endLayout.NextPage != null)
                CurrentPage = endLayout.NextPage;
            else
                CurrentPage = jvq(CurrentPage);

            Canvas2 = CurrentPage.Canvas;
            // When the request had an empty size, the new page's bounds are recomputed. LayoutItem
            // sets LayoutBounds.Y to 0 after a cut, so the height covers the page from its top.
            RectangleF pageBounds = param.Bounds;
            if (pageBounds.Size == SizeF.Empty)
            {
                LayoutBounds.Size = CurrentPage.GetClientSize();
                LayoutBounds.Width -= LayoutBounds.X;
                LayoutBounds.Height -= LayoutBounds.Y;
            }

            // Paginate bounds replace the computed bounds only while IsFirstPage is still set.
            if (param.Format != null && param.Format.UsePaginateBounds && IsFirstPage)
                LayoutBounds = param.Format.PaginateBounds;
        }

        // The frame stack is cleared so a later layout with this layouter starts with no pending
        // parent lists.
        FrameStack.Clear();
        RectangleF rct = new RectangleF(LayoutBounds.X, state.wyh, LayoutBounds.Width, LayoutHeight);
        PdfLayoutResult pdfResult = new PdfLayoutResult(CurrentPage, rct);

        return pdfResult;
    }

    /// <summary>
    /// Measures every number with layout set to true, so each is laid out against the full
    /// available size. Numbering starts at StartNumber, so StartNumber 1 with 12 items measures 1
    /// through 12. Returns -1 for a list with no items. Each call also leaves marker.CurrentIndex
    /// at the last number measured.
    /// </summary>
    private float GetMaxMarkerWidth(PdfSortedList list, Stack<ListLayoutFrame> stack)
    {
        float width = -1;
        for (int i = 0; i < list.Items.Count; i++)
        {
            PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, stack, true);
            if (width < result.ActualSize.Width)
                width = result.ActualSize.Width;
        }
        return width;
    }

    /// <summary>
    /// Only non-null settings override, so anything the list leaves unset is inherited from the
    /// enclosing list or item.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Brush != null)
            CurrentBrush = list.Brush;
        if (list.Font != null)
            CurrentFont = list.Font;
        if (list.Pen != null)
            CurrentPen = list.Pen;
        if (list.StringFormat != null)
            CurrentFormat = list.StringFormat;
    }

    /// <summary>
    /// Used when entering a sub-list, before ApplyListStyle, so the item's style sits under the
    /// sub-list's own settings.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Brush != null)
            CurrentBrush = item.Brush;
        if (item.Font != null)
            CurrentFont = item.Font;
        if (item.Pen != null)
            CurrentPen = item.Pen;
        if (item.StringFormat != null)
            CurrentFormat = item.StringFormat;
    }

    /// <summary>
    /// Walks the list tree depth-first from the current ItemIndex. It returns either when every
    /// item is done (ItemLayoutDone) or when an item is cut at the page end (state.wyg), leaving
    /// ItemIndex on that item so it resumes on the next pass.
    /// </summary>
    private ListLayoutState LayoutItems(ListLayoutState state)
    {
        float height = 0f;
        float fullHeight = 0f;
        float y = LayoutBounds.Y;
        float x = LayoutBounds.X;

        // AvailableSize is rebuilt from LayoutBounds on each pass, minus the indent of the current
        // nesting depth.
        AvailableSize = LayoutBounds.Size;
        AvailableSize.Width -= IndentWidth;

        while (true)
        {
            // The current list has run out: if no parent frame is left, the whole tree is finished
            // and the accumulated height is recorded.
            if (ItemIndex >= CurrentList.Items.Count)
            {
                if (FrameStack.Count == 0)
                {
                    LayoutHeight = fullHeight;
                    ItemLayoutDone = true;
                    return state;
                }

                // Resumes the parent one index after the value wxz returns. CurrentList is still
                // the sub-list here, so subtracting its Indent undoes the indent added on entry.
                ListLayoutFrame info = FrameStack.Pop();
                ItemIndex = info.wxz() + 1;
                IndentWidth -= CurrentList.Indent;
                AvailableSize.Width += CurrentList.Indent;

                OrderedMarkerWidth = info.wxy;
                CurrentBrush = info.wyd();
                CurrentPen = info.wya();
                CurrentFont = info.wye();
                CurrentFormat = info.wyf();
                CurrentList = info.wyb();
                continue;
            }

            PdfListItem item = CurrentList.Items[ItemIndex];

            // The begin-item event is skipped when resuming a cut item, so it fires once per item,
            // not once per page the item spans.
            if (CurrentPage != null && !state.wyg)
                RaiseBeginItemLayout(item, CurrentPage);

            // height comes back as this item's row height, and y is advanced through the ref
            // parameter.
            LayoutItem(ref state, x, CurrentList, ItemIndex, IndentWidth, FrameStack, item, ref height, ref y);
            fullHeight += height;

            if (state.wyg)
                return state;

            if (CurrentPage != null)
                RaiseEndItemLayout(item, CurrentPage);

            // state.wyk makes LayoutItem draw a non-custom marker only once per item, so it is
            // cleared only after an item finishes.
            state.wyk = false;

            // Only a non-empty sub-list is entered; an empty one is skipped as if absent.
            if (item.SubList != null && item.SubList.Items.Count > 0)
            {
                if (CurrentList is PdfSortedList)
                {
                    PdfSortedList list = CurrentList as PdfSortedList;
                    // With CurrentIndex set to this item, the frame stores axkw()'s value;
                    // CreateOrderedMarkerResult later reads it through wyc() to prefix nested
                    // numbers.
                    list.Marker.CurrentIndex = ItemIndex;
                    ListLayoutFrame info = new ListLayoutFrame(CurrentList, ItemIndex, list.Marker.axkw());
                    info.wya(CurrentBrush);
                    info.wya(CurrentFont);
                    info.wya(CurrentFormat);
                    info.wya(CurrentPen);
                    // The parent's marker column width is saved here and restored on pop, because
                    // GetMaxMarkerWidth below overwrites it for the sub-list.
                    info.wxy = OrderedMarkerWidth;
                    FrameStack.Push(info);
                }
                else
                {
                    ListLayoutFrame info = new ListLayoutFrame(CurrentList, ItemIndex);
                    info.wya(CurrentBrush);
                    info.wya(CurrentFont);
                    info.wya(CurrentFormat);
                    info.wya(CurrentPen);
                    FrameStack.Push(info);
                }

                CurrentList = item.SubList;

                if (CurrentList is PdfSortedList)
                    OrderedMarkerWidth = GetMaxMarkerWidth(CurrentList as PdfSortedList, FrameStack);

                // Set to -1 because the ItemIndex++ at the end of the loop brings it to 0, the
                // sub-list's first item.
                ItemIndex = -1;
                IndentWidth += CurrentList.Indent;
                AvailableSize.Width -= CurrentList.Indent;
                // The order matters: the item's style is applied first, then the sub-list's own
                // non-null settings override it.
                ApplyItemStyle(item);
                ApplyListStyle(CurrentList);
            }

            ItemIndex++;
        }
    }

    /// <summary>
    /// Lays out one item's marker and text at x plus indent. On return, rslt records whether the
    /// item was cut, the leftover text and marker text, the marker width (wyl) and the x anchor for
    /// the marker (wym).
    /// </summary>
    private void LayoutItem(ref ListLayoutState rslt, float x, PdfListBase list, int index, float indent, Stack<ListLayoutFrame> stack, PdfListItem item, ref float height, ref float fullheight)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult indexResult = null;
        PdfStringLayoutResult itemResult = null;
        float textIndent = list.TextIndent;
        // The incoming height is the previous item's row height and fullheight is the running y,
        // so a previous y of 100 with height 20 puts this item at 120.
        float y = height + fullheight;
        float fullwidth = indent + x;
        float h = 0f;
        float markerHeight = 0f;
        SizeF rstSize = AvailableSize;
        string text = item.Text;
        string nextText = null;

        // The item's own brush, pen, font and format take precedence over the inherited current
        // ones for this item only.
        PdfBrush brush = CurrentBrush;
        if (item.Brush != null)
            brush = item.Brush;

        PdfPen pen = CurrentPen;
        if (item.Pen != null)
            pen = item.Pen;

        PdfFontBase font = CurrentFont;
        if (item.Font != null)
            font = item.Font;

        PdfStringFormat format = CurrentFormat;
        if (item.StringFormat != null)
            format = item.StringFormat;

        // The width check throws only when laying out on a page; on a bare canvas it goes on with
        // whatever width is left.
        if ((AvailableSize.Width <= 0f || AvailableSize.Width < font.Size) && CurrentPage != null)
            throw new Exception("The list item cannot be laid out in the available space.");

        // The height left shrinks by the previous row, so the marker and text fit checks below
        // compare against the remaining space.
        AvailableSize.Height -= height;

        PdfMarkerBase marker;
        // Any list that is not a PdfList is cast as a PdfSortedList.
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // When resuming a cut item, its leftover text and leftover marker text replace the full
        // text.
        if (rslt.wyg)
        {
            text = rslt.wyi;
            nextText = rslt.wyj;
        }

        bool canDraw = true;
        // A leftover custom-string marker is laid out again from its remainder instead of being
        // rebuilt.
        if (nextText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            indexResult = layouter.Layout(nextText, GetMarkerFont(marker, item), GetMarkerStringFormat(marker, item), AvailableSize);
            fullwidth += indexResult.ActualSize.Width;
            rslt.wyl = indexResult.ActualSize.Width;
            markerHeight = indexResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            // Sorted lists advance by the shared OrderedMarkerWidth so text lines up; unordered
            // lists use the marker's own measured width.
            indexResult = CreateMarkerResult(index, list, stack, item);
            if (indexResult != null)
            {
                if (list is PdfSortedList)
                {
                    fullwidth += OrderedMarkerWidth;
                    rslt.wyl = OrderedMarkerWidth;
                }
                else
                {
                    fullwidth += indexResult.ActualSize.Width;
                    rslt.wyl = indexResult.ActualSize.Width;
                }

                markerHeight = indexResult.ActualSize.Height;

                // On a page, a marker taller than the remaining height marks the item as not
                // drawable.
                if (CurrentPage != null)
                    canDraw = markerHeight < AvailableSize.Height;

                if (indexResult.Empty)
                    canDraw = false;
            }
            else
            {
                // A null result comes from image and template markers, whose size
                // CreateUnorderedMarkerResult set to a square of the font size.
                PdfMarker unorderedMarker = marker as PdfMarker;
                fullwidth += unorderedMarker.Size.Width;
                rslt.wyl = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;

                if (CurrentPage != null)
                    canDraw = markerHeight < AvailableSize.Height;
            }
        }

        // When no marker remainder is pending, which includes every first pass of an item, canDraw
        // is forced true, so the height checks above only matter when resuming with a marker
        // remainder.
        if (IsNullOrEmpty(nextText))
            canDraw = true;

        if (text != null && canDraw)
        {
            // Text width is the available width minus the marker and the text indent, where the
            // item's non-zero indent wins. For example, 400 minus a 20 marker minus 10 indent
            // gives 370.
            rstSize = AvailableSize;
            rstSize.Width -= rslt.wyl;

            if (item.TextIndent != 0)
                rstSize.Width -= item.TextIndent;
            else
                rstSize.Width -= textIndent;

            if ((rstSize.Width <= 0f || rstSize.Width < font.Size) && CurrentPage != null)
                throw new Exception("The list item cannot be laid out in the available space.");

            // Left to right, text starts after the marker plus the indent. Right to left, it is
            // moved back by the marker width, and also by the indent for right or center
            // alignment.
            float textX = fullwidth;
            if (marker.RightToLeft)
            {
                textX -= rslt.wyl;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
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

            // Without a page, the format is cloned before it is forced to left alignment, so the
            // caller's shared format object is not changed.
            if (CurrentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            itemResult = layouter.Layout(text, font, format, rstSize);
            RectangleF bounds = new RectangleF(textX, y, rstSize.Width, rstSize.Height);
            // Writing y back into fullheight updates the caller's y through the ref parameter.
            Canvas2.cfx(itemResult, font, pen, brush, bounds, format);
            fullheight = y;
            h = itemResult.ActualSize.Height;
        }

        // The row is as tall as the taller of the text and the marker.
        height = (h < markerHeight) ? markerHeight : h;

        // The item is complete only when neither the text nor the marker left a remainder and it
        // was drawable.
        if ((itemResult == null || IsNullOrEmpty(itemResult.Remainder))
            && (indexResult == null || IsNullOrEmpty(indexResult.Remainder))
            && canDraw)
        {
            rslt.wyg = false;
        }
        else
        {
            // After a cut, the heights are zeroed so the caller does not advance, and the
            // leftovers are stored for the next page. If the remainder equals the full text,
            // nothing fit and canDraw is cleared so the marker is not drawn yet.
            fullheight = 0f;
            height = 0f;

            if (itemResult != null)
            {
                rslt.wyi = itemResult.Remainder;
                if (itemResult.Remainder == item.Text)
                    canDraw = false;
            }
            else if (canDraw)
            {
                rslt.wyi = null;
            }
            else
            {
                rslt.wyi = item.Text;
            }

            if (indexResult != null)
                rslt.wyj = indexResult.Remainder;
            else
                rslt.wyj = null;

            // LayoutBounds.Y becomes 0 so the next page's bounds start at its top edge.
            rslt.wyg = true;
            rslt.wyh = 0f;
            LayoutBounds.Y = 0f;
        }

        // wym is the x the marker is drawn against: the text start, shifted for alignment. For
        // example, center with fullwidth 50, column 300 and text 100 gives 50+150-50=150.
        if (itemResult != null)
        {
            rslt.wym = fullwidth;

            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        rslt.wym = fullwidth + rstSize.Width / 2f - itemResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        rslt.wym = fullwidth + rstSize.Width - itemResult.ActualSize.Width;
                        break;
                }
            }

            // Right to left, the anchor moves past the end of the text, so the marker sits on the
            // text's right side.
            if (marker.RightToLeft)
            {
                rslt.wym += itemResult.ActualSize.Width;

                if (item.TextIndent != 0)
                    rslt.wym += item.TextIndent;
                else
                    rslt.wym += textIndent;

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    rslt.wym -= indent;
            }
        }

        // Custom-string markers are drawn whenever a result exists, continuations included, and
        // the return skips the one-time drawing below.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (indexResult != null)
            {
                DrawMarker(list, item, indexResult, y, rslt.wym);
                rslt.wyk = true;
                rslt.wyl = indexResult.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn at most once per item because state.wyk stays set until
        // LayoutItems clears it.
        if (canDraw && !rslt.wyk)
        {
            rslt.wyk = DrawMarker(list, item, indexResult, y, rslt.wym);

            if (list is PdfSortedList)
                rslt.wyl = indexResult.ActualSize.Width;
            else
                rslt.wyl = (marker as PdfMarker).Size.Width;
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
    /// Raises the end-item event through axln with the item and page.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        ListBase().axln(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        ListBase().axln(args);
    }

    /// <summary>
    /// Returns null when the flag is off or there is no page, which LayoutPages reads as no cancel
    /// and no handler-chosen next page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs endLayout = null;
        if (ListBase().RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            endLayout = new ListEndPageLayoutEventArgs(result, list);
            ListBase().btw(endLayout);
        }
        return endLayout;
    }

    /// <summary>
    /// The handler may cancel the pass and replace LayoutBounds. IsFirstPage is cleared only when
    /// the event is actually raised.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (ListBase().RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs beginLayout = new ListBeginPageLayoutEventArgs(bounds, page, list);
            ListBase().btw(beginLayout);
            cancel = beginLayout.Cancel;
            LayoutBounds = beginLayout.Bounds;
            IsFirstPage = false;
        }
        return cancel;
    }

    /// <summary>
    /// Sorted lists produce numbered text; other lists produce their unordered marker.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListLayoutFrame> stack, PdfListItem item)
    {
        if (!(list is PdfSortedList))
        {
            SizeF size = SizeF.Empty;
            return CreateUnorderedMarkerResult(list, item, ref size);
        }
        else
        {
            return CreateOrderedMarkerResult(list, item, index, stack, false);
        }
    }

    /// <summary>
    /// The CustomString style returns its laid-out text before the pen padding below is added.
    /// Image and template styles return null and set size and marker.Size to a square of the font
    /// size. Other styles lay out axnn()'s text in ZapfDingbats at the font's size.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF size)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerStringFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                {
                    result = layouter.Layout(marker.Text, font, format, AvailableSize);
                    return result;
                }
            case PdfUnorderedMarkerStyle.CustomImage:
                {
                    size = new SizeF(font.Size, font.Size);
                    marker.Size = size;
                    return result;
                }
            case PdfUnorderedMarkerStyle.CustomTemplate:
                {
                    size = new SizeF(font.Size, font.Size);
                    marker.Size = size;
                    return result;
                }
            default:
                {
                    PdfFont fon = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                    result = layouter.Layout(marker.axnn(), fon, null, AvailableSize);
                    marker.Size = result.ActualSize;
                    break;
                }
        }

        // A pen widens cmp by its width on every side, so a 1-point pen on a 6x8 marker gives
        // 8x10.
        if (marker.Pen != null)
        {
            result.cmp = new SizeF(result.ActualSize.Width + 2 * marker.Pen.Width,
                result.ActualSize.Height + 2 * marker.Pen.Width);
        }

        return result;
    }

    /// <summary>
    /// Builds the number text as axkw() plus Suffix. With MarkerHierarchy, it prefixes each parent
    /// frame's wyc() and Delimiter, nearest parent first. For example, parent "2", delimiter "."
    /// and own "3" with suffix ")" gives "2.3)". The walk stops at a non-sorted or None-style
    /// parent, or after a parent without MarkerHierarchy.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListLayoutFrame> stack, bool layout)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string val = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
            val = sortedList.Marker.axkw() + sortedList.Marker.Suffix;

        if (sortedList.MarkerHierarchy)
        {
            ListLayoutFrame[] frames = stack.ToArray();
            for (int i = 0; i < frames.Length; i++)
            {
                ListLayoutFrame info = frames[i];
                sortedList = info.wyb() as PdfSortedList;

                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                    break;

                marker = sortedList.Marker;
                val = info.wyc() + marker.Delimiter + val;

                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }

        // sortedList and marker are reset because the loop reassigned them to parent lists.
        PdfStringLayouter stringLayouter = new PdfStringLayouter();
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerStringFormat(marker, item);
        SizeF size = new SizeF(AvailableSize.Width, AvailableSize.Height);

        // When drawing rather than measuring, the box is exactly the shared column width and the
        // format is adjusted, so numbers right-align inside that column.
        if (!layout)
        {
            size.Width = OrderedMarkerWidth;
            format = AdjustMarkerFormat(marker, format);
        }

        return stringLayouter.Layout(val, font, format, size);
    }

    /// <summary>
    /// Clones or creates the format so shared formats are never changed. It right-aligns by
    /// default, or left-aligns for right to left, only when the marker has no format of its own.
    /// Without a page, left alignment always wins.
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

        if (CurrentPage == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker's cmp height, y moves down by half the
    /// difference: a font of 12 with a marker of 8 adds 2. It always returns true, which LayoutItem
    /// stores in state.wyk.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x)
    {
        if (list.Font != null && result != null
            && list.Font.Size > result.cmp.Height)
        {
            y += list.Font.Size / 2 - (result.cmp.Height) / 2;
            result.cmp.Height += y;
        }

        if (list is PdfSortedList)
            DrawOrderedMarker(list, result, item, x, y);
        else
            DrawUnorderedMarker(list, result, item, x, y);

        return true;
    }

    /// <summary>
    /// Draws the marker so it ends at x, moved left by its width.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfFontBase wmFont = GetMarkerFont(marker, item);
        PdfPen wmPen = GetMarkerPen(marker, item);
        PdfBrush wmBrush = GetMarkerBrush(marker, item);
        PdfStringFormat wmFm = GetMarkerStringFormat(marker, item);

        if (result != null)
        {
            PointF p = new PointF(x - result.ActualSize.Width, y);
            marker.Size = result.ActualSize;

            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF rect = new RectangleF(p, result.ActualSize);
                Canvas2.cfx(result, wmFont, wmPen, wmBrush, rect, wmFm);
            }
            else
            {
                // Non-string styles are drawn by axnn using a ZapfDingbats font at the marker
                // font's size.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, wmFont.Size);
                marker.axnn(Canvas2, p, wmBrush, wmPen);
            }
        }
        else
        {
            // With no layout result, the marker is a square of the font size placed just left of
            // x.
            marker.Size = new SizeF(wmFont.Size, wmFont.Size);
            PointF p = new PointF(x - wmFont.Size, y);
            marker.axnn(Canvas2, p, wmBrush, wmPen);
        }

        return null;
    }

    /// <summary>
    /// The box starts OrderedMarkerWidth left of x and is forced to that width, so right-aligned
    /// numbers of different lengths share a right edge.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList p = list as PdfSortedList;
        PdfOrderedMarker marker = p.Marker;
        PdfFontBase wmFont = GetMarkerFont(marker, item);
        PdfStringFormat wmfm = GetMarkerStringFormat(marker, item);

        PdfPen wmPen = GetMarkerPen(marker, item);
        PdfBrush wmBrush = GetMarkerBrush(marker, item);

        PointF point = new PointF(x - OrderedMarkerWidth, y);
        RectangleF rect = new RectangleF(point, result.ActualSize);

        rect.Width = OrderedMarkerWidth;

        wmfm = AdjustMarkerFormat(marker, wmfm);

        Canvas2.cfx(result, wmFont, wmPen, wmBrush, rect, wmfm);
        return result;
    }

    /// <summary>
    /// Precedence is marker, then item, then current font. The choice is written back to
    /// marker.Font, so later calls return it even when another item has its own font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font;
        if (marker.Font != null)
            font = marker.Font;
        else if (item.Font != null)
            font = item.Font;
        else
            font = CurrentFont;

        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same precedence as GetMarkerFont, but nothing is written back to the marker.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format;
        if (marker.StringFormat != null)
            format = marker.StringFormat;
        else if (item.StringFormat != null)
            format = item.StringFormat;
        else
            format = CurrentFormat;

        return format;
    }

    /// <summary>
    /// Marker pen first, then the item's pen, then the current pen; it is not stored on the marker.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen;
        if (marker.Pen != null)
            pen = marker.Pen;
        else if (item.Pen != null)
            pen = item.Pen;
        else
            pen = CurrentPen;

        return pen;
    }

    /// <summary>
    /// Marker brush first, then the item's brush, then the current brush; it is not stored on the
    /// marker.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush;
        if (marker.Brush != null)
            brush = marker.Brush;
        else if (item.Brush != null)
            brush = item.Brush;
        else
            brush = CurrentBrush;

        return brush;
    }

    #endregion
}
