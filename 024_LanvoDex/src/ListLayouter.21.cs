/*
 * Lays out a list that can contain nested lists and draws it onto a canvas, either on one page or
 * across several pages. Layout runs the page loop and raises the page events. LayoutItems walks
 * the items depth-first, pushing a ListMarkerState when it enters a sublist and popping it when
 * that sublist runs out, so the parent list, item index, indent and style are restored. DrawItem
 * measures and draws one item's marker and text. If the text does not fit, DrawItem stores the
 * leftover text in the LayoutState, and the next page carries on with the same item. The marker
 * getters resolve each style from the marker first, then the item, then the current list style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Lists;
using LanvoDex.Graphics;

internal partial class ListLayouter : ElementLayouter
{
    /// <summary>
    /// Casts the element held by the base class; it is null if that element is not a PdfListBase.
    /// </summary>
    public PdfListBase RootList
    { get { return jfe() as PdfListBase; } }

    /// <summary>
    /// Starts with an empty marker stack. uwv stays true until a begin-page handler supplies its
    /// own bounds.
    /// </summary>
    public ListLayouter(PdfListBase list) : base(list)
    {
        this.uwo = new Stack<ListMarkerState>();
        this.uwv = true;
    }

    /// <summary>
    /// An empty size means no bounds; Layout fills the size from the client size only when a page
    /// is present.
    /// </summary>
    public void DrawAt(PdfCanvas canvas, float x, float y)
    {
        this.DrawInBounds(canvas, new RectangleF(new PointF(x, y), SizeF.Empty));
    }

    public void DrawAtPoint(PdfCanvas canvas, PointF location)
    {
        this.DrawInBounds(canvas, new RectangleF(location, SizeF.Empty));
    }

    /// <summary>
    /// Stores the canvas before layout starts, because with no page Layout keeps uwl and draws on
    /// it. OnePage makes the page loop stop after its first pass.
    /// </summary>
    public void DrawInBounds(PdfCanvas canvas, RectangleF layoutRectangle)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");
        this.uwl = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = layoutRectangle;
        param.Format = new PdfTextLayout();
        param.Format.Layout = PdfLayoutType.OnePage;
        jfh(param);
    }

    /// <summary>
    /// Resets per-run fields from the params, then repeats LayoutItems page by page until uwm shows
    /// that every item is placed. Progress (uwn, uwp, uwq, uwo) is kept in fields, so each page
    /// resumes where the last one stopped.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        this.uwt = param.Page;
        this.uws = param.Bounds;
        // With no size given, the bounds fill the page from their origin. For example, origin
        // (50,20) on a 500x700 client area gives a 450x680 area.
        if (param.Bounds.Size == SizeF.Empty && this.uwt != null)
        {
            this.uws.Size = this.uwt.GetClientSize();
            this.uws.Width -= this.uws.X;
            this.uws.Height -= this.uws.Y;
        }
        if (this.uwt != null)
            this.uwl = this.uwt.Canvas;

        // uxu marks an item that is still unfinished and must continue on the next page. uxv is
        // the Y reported in the result.
        LayoutState state = new LayoutState();
        state.uxu = false;
        state.uxv = this.uws.Y;
        this.uwn = this.RootList;
        this.uwq = this.RootList.Indent;
        // Root list values override the current style only where they are set. Black and
        // DefaultFont are used only when the root leaves brush or font unset.
        this.ApplyListStyle(this.RootList);
        if (this.RootList.Brush == null)
            this.uww = PdfBrushes.Black;
        if (this.RootList.Font == null)
            this.uwy = PdfNewDocument.DefaultFont;
        // Ordered markers share one column whose width is the widest number in the list, so the
        // text of every item starts at the same x.
        if (this.uwn is PdfSortedList)
            this.uxa = this.GetMaxMarkerWidth(this.uwn as PdfSortedList, this.uwo);
        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

        while (!this.uwm)
        {
            // A handler may cancel the page or replace uws. The Y is read again after the event
            // for that reason.
            bool cancel = this.RaiseBeginPageLayout(this.uws, this.uwt, this.uwn);
            state.uxv = this.uws.Y;
            ListEndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = this.LayoutItems(state);
                args = this.RaiseEndPageLayout(this.uws, this.uwt, this.uwn);
                cancel = args != null && args.Cancel;
            }
            // A one-page layout and any cancel both stop here, even if items remain. The result
            // then covers only what was drawn.
            if (onePage || cancel)
                break;
            if (this.uwt == null || this.uwm)
                continue;
            // A next page supplied by the end-page handler takes precedence over the page obtained
            // from jfh.
            if (args != null && args.NextPage != null)
                this.uwt = args.NextPage;
            else
                this.uwt = jfh(this.uwt);
            this.uwl = this.uwt.Canvas;
            if (param.Bounds.Size == SizeF.Empty)
            {
                this.uws.Size = this.uwt.GetClientSize();
                this.uws.Width -= this.uws.X;
                this.uws.Height -= this.uws.Y;
            }
            // PaginateBounds is applied only while uwv is true. Once a begin-page handler has set
            // bounds, those bounds are not overwritten.
            if (param.Format != null && param.Format.UsePaginateBounds && this.uwv)
                this.uws = param.Format.PaginateBounds;
        }

        // Clears the stack so a later layout starts with no saved parent levels. The result height
        // is the summed item height that LayoutItems stored in uwr.
        this.uwo.Clear();
        RectangleF resultBounds = new RectangleF(this.uws.X, state.uxv, this.uws.Width, this.uwr);
        return new PdfLayoutResult(this.uwt, resultBounds);
    }

    /// <summary>
    /// Measures the marker of every item with measureOnly set, so the full available width is used
    /// and no alignment change is applied. Numbers start at StartNumber; for example, StartNumber 1
    /// and three items measure 1, 2 and 3. An empty list returns -1.
    /// </summary>
    private float GetMaxMarkerWidth(PdfSortedList list, Stack<ListMarkerState> markerStack)
    {
        float width = -1;
        for (int i = 0; i < list.Items.Count; i++)
        {
            PdfStringLayoutResult layoutResult = this.CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, markerStack, true);
            if (width < layoutResult.ActualSize.Width)
            {
                SizeF size = layoutResult.ActualSize;
                width = size.Width;
            }
        }
        return width;
    }

    /// <summary>
    /// Only non-null settings replace the current style, so unset values are inherited from the
    /// enclosing list or item.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Brush != null)
            this.uww = (list.Brush);
        if (list.Font != null)
            this.uwy = (list.Font);
        if (list.Pen != null)
            this.uwx = (list.Pen);
        if (list.StringFormat != null)
            this.uwz = (list.StringFormat);
    }

    /// <summary>
    /// Same override rule as ApplyListStyle, applied from an item. It is used before entering that
    /// item's sublist.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Brush != null)
            this.uww = (item.Brush);
        if (item.Font != null)
            this.uwy = (item.Font);
        if (item.Pen != null)
            this.uwx = (item.Pen);
        if (item.StringFormat != null)
            this.uwz = (item.StringFormat);
    }

    /// <summary>
    /// Works as a loop over three cases. An item remains at uwp in the current list; the current
    /// list is exhausted but a parent is on the stack; or everything is done. It returns early when
    /// an item is left unfinished for the next page.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float itemHeight = 0;
        float totalHeight = 0;
        float top = this.uws.Y;
        float left = this.uws.X;
        // The width available to items is the area width minus the accumulated indent of all open
        // levels.
        this.uwu = this.uws.Size;
        this.uwu.Width -= (this.uwq);
        while (true)
        {
            if (this.uwp < this.uwn.Items.Count)
            {
                PdfListItem pdfListItem = this.uwn.Items[this.uwp];
                // On a continuation page the begin event is not raised again for the item already
                // in progress.
                if (this.uwt != null && !state.uxu)
                    this.RaiseBeginItemLayout(pdfListItem, this.uwt);
                this.DrawItem(ref state, left, this.uwn, this.uwp, this.uwq, this.uwo, pdfListItem, ref itemHeight, ref top);
                totalHeight += itemHeight;
                // uwp is not advanced here, so the same item is laid out again on the next page
                // from its stored remainder.
                if (state.uxu)
                    return state;
                if (this.uwt != null)
                    this.RaiseEndItemLayout(pdfListItem, this.uwt);
                // Resets the marker-drawn flag so the next item gets its own marker. During a
                // continuation it stays set, and the marker is not drawn twice.
                state.uxy = false;
                if (pdfListItem.SubList != null && pdfListItem.SubList.Items.Count > 0)
                {
                    if (this.uwn is PdfSortedList)
                    {
                        PdfSortedList sortedList = this.uwn as PdfSortedList;
                        // CurrentIndex is set before asxn() is read, so the value saved in the
                        // state belongs to this parent item.
                        sortedList.Marker.CurrentIndex = this.uwp;
                        ListMarkerState markerState = new ListMarkerState(this.uwn, this.uwp, sortedList.Marker.asxn());
                        markerState.uxo(this.uww);
                        markerState.uxo(this.uwy);
                        markerState.uxo(this.uwz);
                        markerState.uxo(this.uwx);
                        // The parent's marker column width is saved so it can be restored when the
                        // sublist ends.
                        markerState.uxm = this.uxa;
                        this.uwo.Push(markerState);
                    }
                    else
                    {
                        ListMarkerState markerState = new ListMarkerState(this.uwn, this.uwp);
                        markerState.uxo(this.uww);
                        markerState.uxo(this.uwy);
                        markerState.uxo(this.uwz);
                        markerState.uxo(this.uwx);
                        this.uwo.Push(markerState);
                    }
                    this.uwn = pdfListItem.SubList;
                    if (this.uwn is PdfSortedList)
                        this.uxa = this.GetMaxMarkerWidth(this.uwn as PdfSortedList, this.uwo);
                    // Set to -1 because the uwp++ below brings it to 0, the sublist's first item.
                    this.uwp = -1;
                    this.uwq += (this.uwn.Indent);
                    this.uwu.Width -= (this.uwn.Indent);
                    // The item's style is applied first and the sublist's own settings second, so
                    // the sublist wins wherever both are set.
                    this.ApplyItemStyle(pdfListItem);
                    this.ApplyListStyle(this.uwn);
                }
                this.uwp++;
            }
            else if (this.uwo.Count != 0)
            {
                // Resumes the parent at the item after the one that owned the sublist.
                ListMarkerState markerState = this.uwo.Pop();
                this.uwp = markerState.uxn() + 1;
                // The indent is removed using uwn before uwn is restored. Reversing the order
                // would subtract the parent's indent instead of the child's.
                this.uwq -= (this.uwn.Indent);
                this.uwu.Width += (this.uwn.Indent);
                this.uxa = markerState.uxm;
                this.uww = markerState.uxr();
                this.uwx = markerState.uxo();
                this.uwy = markerState.uxs();
                this.uwz = markerState.uxt();
                this.uwn = markerState.uxp();
            }
            else
            {
                // Reached only when every list level is finished. Setting uwm ends the page loop
                // in Layout.
                this.uwr = totalHeight;
                this.uwm = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws one item's text and marker at the running y. It returns the item height through
    /// height, and the next item starts at y plus that height. If the text or marker leaves a
    /// remainder, it zeroes y and height, stores the remainder in state and sets uxu, so
    /// LayoutItems stops and the next page continues this item.
    /// </summary>
    private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListMarkerState> markerStack, PdfListItem item, ref float height, ref float y)
    {
        PdfPen pen = null;
        PdfFontBase font = null;
        PdfStringFormat format = null;
        PdfMarkerBase marker = null;
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        bool markerDrawn = false;
        bool canDraw = false;
        float textIndent = list.TextIndent;
        float top = height + y;
        float left = indent + x;
        float textHeight = 0;
        float markerHeight = 0;
        float textLeft = 0;
        SizeF size = this.uwu;
        String text = item.Text;
        String markerText = null;
        // Each style value comes from the item when set, otherwise from the current list style.
        PdfBrush color = this.uww;
        if (item.Brush != null)
            color = item.Brush;
        pen = this.uwx;
        if (item.Pen != null)
            pen = item.Pen;
        font = this.uwy;
        if (item.Font != null)
            font = item.Font;
        format = this.uwz;
        if (item.StringFormat != null)
            format = item.StringFormat;
        // With a page, a width of zero or less, or a width narrower than the font size, throws.
        // Drawing with no page skips this check.
        if ((this.uwu.Width <= 0 || this.uwu.Width < font.Size) && this.uwt != null)
            throw new Exception();

        // Shrinks the remaining height by the previous item's height before the fit checks below.
        this.uwu.Height -= height;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;
        // When continuing on a new page, the stored remainders replace the item's full text and
        // marker text.
        if (state.uxu)
        {
            text = state.uxw;
            markerText = state.uxx;
        }

        canDraw = true;
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            // A custom-string remainder is laid out as it stands and is not rebuilt from the
            // marker.
            markerResult = layouter.Layout(markerText, this.GetMarkerFont(marker, item), this.GetMarkerStringFormat(marker, item), this.uwu);
            left += markerResult.ActualSize.Width;
            state.uxz = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
        }
        else
        {
            markerResult = this.CreateMarkerResult(index, list, markerStack, item);
            // A null result comes from image or template markers, whose size is set from the font
            // size.
            if (markerResult == null)
            {
                left += (marker as PdfMarker).Size.Width;
                state.uxz = (marker as PdfMarker).Size.Width;
                markerHeight = (marker as PdfMarker).Size.Height;
                if (this.uwt != null)
                    canDraw = markerHeight < this.uwu.Height;
            }
            else
            {
                if (list is PdfSortedList)
                {
                    // Ordered lists use the shared column width, not the width of this number, so
                    // that the text lines up.
                    left += this.uxa;
                    state.uxz = this.uxa;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.uxz = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (this.uwt != null)
                    canDraw = markerHeight < this.uwu.Height;
                if (markerResult.Empty)
                    canDraw = false;
            }
        }
        // Without a marker remainder this sets canDraw back to true, whatever the marker height
        // checks found.
        if (markerText == null || markerText == string.Empty)
            canDraw = true;

        if (text != null && canDraw)
        {
            size = this.uwu;
            // The text width is what remains after the marker width and the text indent. The
            // item's own TextIndent replaces the list's when it is non-zero.
            size.Width -= state.uxz;
            if (item.TextIndent != 0)
                size.Width -= item.TextIndent;
            else
                size.Width -= textIndent;
            if ((size.Width <= 0 || size.Width < font.Size) && this.uwt != null)
                throw new Exception();

            textLeft = left;
            // For right-to-left the text starts back at the marker's left edge. For right or
            // center alignment the level indent is also removed.
            if (marker.RightToLeft)
            {
                textLeft -= state.uxz;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    textLeft -= indent;
            }
            else if (item.TextIndent != 0)
                textLeft += item.TextIndent;
            else
                textLeft += textIndent;

            // With no page, a copy of the format is aligned left, so the caller's format object is
            // left unchanged.
            if (this.uwt == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }
            textResult = layouter.Layout(text, font, format, size);
            RectangleF layoutRectangle = new RectangleF(textLeft, top, size.Width, size.Height);
            this.uwl.btx(textResult, font, pen, color, layoutRectangle, format);
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The item height is the taller of text and marker. For example, text 30 high with a
        // marker 12 high gives 30.
        if (textHeight < markerHeight)
            height = markerHeight;
        else
            height = textHeight;

        // The item is complete only when neither the text nor the marker has a remainder and
        // drawing was allowed.
        if ((textResult == null || IsEmptyText(textResult.Remainder)) && (markerResult == null || IsEmptyText(markerResult.Remainder)) && canDraw)
        {
            state.uxu = false;
        }
        else
        {
            // The continuation restarts at the top of the next page, so y, height and the area Y
            // are all reset to 0.
            y = 0;
            height = 0;
            if (textResult == null)
            {
                if (canDraw)
                    state.uxw = null;
                else
                    state.uxw = item.Text;
            }
            else
            {
                state.uxw = textResult.Remainder;
                // If nothing of the text fit, canDraw is cleared so the marker is not drawn on
                // this page.
                if (textResult.Remainder == item.Text)
                    canDraw = false;
            }
            if (markerResult == null)
                state.uxx = null;
            else
                state.uxx = markerResult.Remainder;
            state.uxu = true;
            state.uxv = 0;
            this.uws.Y = 0;
        }

        // uya is the x where the marker is placed, moved to match the text alignment. For example,
        // center with left 40, width 200 and text 80 gives 40 + 100 - 40 = 100.
        if (textResult != null)
        {
            state.uya = left;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.uya = left + size.Width / 2 - textResult.ActualSize.Width / 2;
                        break;
                    case PdfTextAlignment.Right:
                        state.uya = left + size.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            // For right-to-left, the marker position moves past the text and its indent.
            if (marker.RightToLeft)
            {
                state.uya += textResult.ActualSize.Width;
                if (item.TextIndent != 0)
                    state.uya += item.TextIndent;
                else
                    state.uya += textIndent;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    state.uya -= indent;
            }
        }

        // Custom-string markers are drawn whenever a layout result exists, and the method returns.
        // This path skips the canDraw and already-drawn checks below.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                markerDrawn = this.DrawMarker(list, item, markerResult, top, state.uya);
                state.uxy = true;
                state.uxz = markerResult.ActualSize.Width;
            }
            return;
        }
        if (canDraw && !state.uxy)
        {
            markerDrawn = this.DrawMarker(list, item, markerResult, top, state.uya);
            state.uxy = markerDrawn;
            if (list is PdfSortedList)
                state.uxz = markerResult.ActualSize.Width;
            else
                state.uxz = (marker as PdfMarker).Size.Width;
        }
    }

    /// <summary>
    /// Treats null the same as an empty string, so a missing remainder counts as fully drawn.
    /// </summary>
    private static bool IsEmptyText(string text)
    {
        if (text != null)
            return text == string.Empty;
        return true;
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        this.RootList.asxz(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        this.RootList.asxz(args);
    }

    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args;
        // Returns null when the event is off or there is no page. Layout treats null as "not
        // cancelled" and then asks jfh for the next page.
        if (this.RootList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            this.RootList.bir(args);
        }
        else
            args = null;
        return args;
    }

    private bool RaiseBeginPageLayout(RectangleF layoutBounds, PdfPageBase currentPage, PdfListBase list)
    {
        bool cancel = false;
        // Setting uwv false keeps Layout from replacing the handler's bounds with PaginateBounds.
        if (this.RootList.RaiseBeginPageLayout && currentPage != null)
        {
            ListBeginPageLayoutEventArgs e = new ListBeginPageLayoutEventArgs(layoutBounds, currentPage, list);
            this.RootList.bir(e);
            cancel = e.Cancel;
            this.uws = (e.Bounds);
            this.uwv = (false);
        }
        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int itemIndex, PdfListBase list, Stack<ListMarkerState> indentListNum, PdfListItem item)
    {
        PdfStringLayoutResult layoutResult;
        if (list is PdfSortedList)
        {
            layoutResult = this.CreateOrderedMarkerResult(list, item, itemIndex, indentListNum, false);
        }
        else
        {
            SizeF result = SizeF.Empty;
            layoutResult = this.CreateUnorderedMarkerResult(list, item, ref result);
        }
        return layoutResult;
    }

    /// <summary>
    /// The size parameter is filled only for image and template markers. Those cases return a null
    /// result, and the caller falls back to marker.Size.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF size)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, this.uwu);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                // Image and template markers are sized as a square whose side is the font size.
                size = new SizeF(font.Size, font.Size);
                marker.Size = size;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                size = new SizeF(font.Size, font.Size);
                marker.Size = size;
                break;
            default:
                // Built-in styles draw the glyph from atag() in a ZapfDingbats font at the item
                // font size.
                PdfFont actFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.atag(), actFont, null, this.uwu);
                marker.Size = (result.ActualSize);
                // A pen widens ccm by twice its width in each dimension. For example, 10x10 with a
                // pen of 1 becomes 12x12.
                if (marker.Pen != null)
                    result.ccm = new SizeF(result.ActualSize.Width + 2 * marker.Pen.Width, result.ActualSize.Height + 2 * marker.Pen.Width);
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds the number text, optionally prefixed with values from the stacked parent levels, and
    /// lays it out. When measureOnly is false the layout width is the shared column width and the
    /// alignment is adjusted.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int itemIndex, Stack<ListMarkerState> indentListNum, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = itemIndex;
        string text = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
            text = string.Concat(sortedList.Marker.asxn(), sortedList.Marker.Suffix);
        if (sortedList.MarkerHierarchy)
        {
            // ToArray on a Stack lists the top (innermost parent) first, so each prefix is added
            // in front of the text built so far. It stops at a parent with no number style or
            // without MarkerHierarchy.
            ListMarkerState[] arr = indentListNum.ToArray();
            for (int i = 0; i < arr.Length; i++)
            {
                sortedList = (arr[i].uxp() as PdfSortedList);
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                    break;
                marker = sortedList.Marker;
                text = string.Concat(arr[i].uxq(), marker.Delimiter, text);
                if (!sortedList.MarkerHierarchy)
                    break;
            }
        }
        PdfStringLayouter layouter = new PdfStringLayouter();
        // sortedList and marker were reassigned in the loop, so they are reset to the list being
        // drawn.
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        SizeF position = new SizeF(this.uwu.Width, this.uwu.Height);
        if (!measureOnly)
        {
            position.Width = this.uxa;
            format = this.AdjustOrderedFormat(marker, format);
        }
        PdfStringLayoutResult result = layouter.Layout(text, font, format, position);
        return result;
    }

    /// <summary>
    /// Always returns a copy or a new format, so the shared format is not changed.
    /// </summary>
    private PdfStringFormat AdjustOrderedFormat(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
            format = (PdfStringFormat)format.Clone();
        else
            format = new PdfStringFormat();
        // Unless the marker has its own format, numbers are right-aligned in the column, so their
        // ends line up next to the text. For right-to-left they are left-aligned.
        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
                format.Alignment = PdfTextAlignment.Left;
        }
        // With no page the marker is left-aligned, matching the text handling in DrawItem.
        if (this.uwt == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float top, float left)
    {
        // Centers a shorter marker on the list font size. For example, font size 12 with a marker
        // 8 high moves top down by 2.
        if (list.Font != null && markerResult != null)
            if (list.Font.Size > markerResult.ccm.Height)
            {
                top += list.Font.Size / 2 - (markerResult.ccm.Height / 2);
                // This changes the ccm height on the shared result object passed in.
                markerResult.ccm.Height += top;
            }
        if (list is PdfSortedList)
        {
            this.DrawOrderedMarker(list, markerResult, item, left, top);
        }
        else
        {
            this.DrawUnorderedMarker(list, markerResult, item, left, top);
        }
        return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfPen pen = this.GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        // A null result means an image or template marker; it is drawn one font-size to the left
        // of x.
        if (markerResult == null)
        {
            marker.Size = (new SizeF(font.Size, font.Size));
            PointF imageLocation = new PointF(x - font.Size, y);
            marker.atag(this.uwl, imageLocation, brush, pen);
            return null;
        }
        // The marker is drawn ending at x, so it sits just left of the text.
        PointF location = new PointF(x - markerResult.ActualSize.Width, y);
        marker.Size = (markerResult.ActualSize);
        if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
        {
            marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
            marker.atag(this.uwl, location, brush, pen);
        }
        else
        {
            RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
            this.uwl.btx(markerResult, font, pen, brush, layoutRectangle, format);
        }
        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = this.GetMarkerFont(marker, item);
        PdfStringFormat format = this.GetMarkerStringFormat(marker, item);
        PdfPen pen = this.GetMarkerPen(marker, item);
        PdfBrush brush = this.GetMarkerBrush(marker, item);
        // The marker rectangle is one column width wide and ends at x, and the adjusted alignment
        // places the number inside it.
        PointF location = new PointF(x - this.uxa, y);
        RectangleF layoutRectangle = new RectangleF(location, markerResult.ActualSize);
        layoutRectangle.Width = (this.uxa);
        format = this.AdjustOrderedFormat(marker, format);
        this.uwl.btx(markerResult, font, pen, brush, layoutRectangle, format);
        return markerResult;
    }

    /// <summary>
    /// The marker font wins, then the item font, then the current font. The result is written back
    /// to marker.Font, so later calls return it even for items that set their own font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase result;
        if (marker.Font == null)
        {
            if (item.Font == null)
                result = this.uwy;
            else
                result = item.Font;
        }
        else
            result = marker.Font;
        marker.Font = result;
        return result;
    }

    /// <summary>
    /// Unlike GetMarkerFont, this and the pen and brush getters do not store their choice on the
    /// marker.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat result;
        if (marker.StringFormat == null)
        {
            if (item.StringFormat == null)
                result = this.uwz;
            else
                result = item.StringFormat;
        }
        else
            result = marker.StringFormat;
        return result;
    }

    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen result;
        if (marker.Pen == null)
        {
            if (item.Pen == null)
                result = this.uwx;
            else
                result = item.Pen;
        }
        else
            result = marker.Pen;
        return result;
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush result;
        if (marker.Brush == null)
        {
            if (item.Brush == null)
                result = this.uww;
            else
                result = item.Brush;
        }
        else
            result = marker.Brush;
        return result;
    }
}
