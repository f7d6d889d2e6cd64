/*
 * Lays out and draws a list of items, including nested sub-lists, onto a canvas or across a series
 * of pages. The Draw methods wrap a canvas and bounds into one-page layout parameters and call
 * Layout. LayoutContent runs a page loop that calls LayoutItems once per pass until the finish
 * flag is set or a page event cancels. LayoutItems walks items depth-first, pushing a ListFrame
 * onto listStack when it enters a sub-list and popping it to restore the parent's list, position,
 * marker width and style when the sub-list runs out. LayoutItem sizes and draws one item's marker
 * and text, and records in LayoutState what text is left when a page overflows, so the next pass
 * resumes there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System.Drawing;
using LanvoDex;

/// <summary>
/// Progress lives in shared fields (itemIndex, currentList, indent, clientSize, finish, listStack
/// and the current style), so one layout carries on across successive LayoutItems calls instead of
/// restarting each page.
/// </summary>
internal class PdfListLayouter : ListLayoutBase
{
    /// <summary>
    /// The element given to the base constructor, cast with as, so an element of another type
    /// yields null.
    /// </summary>
    public PdfListBase GetList()
    {
        return (GetElement() as PdfListBase);
    }

    public PdfListLayouter(PdfListBase list)
        : base(list)
    {
        // usePaginateBounds starts true and is cleared once a begin-page handler has run; after
        // that, PaginateBounds no longer replace the bounds of later pages.
        listStack = new Stack<ListFrame>();
        usePaginateBounds = true;
    }

    public void Draw(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        // With a zero size, LayoutContent widens the bounds to the page client area only if the
        // parameters carry a page.
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    public void DrawAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        DrawInBounds(canvas, bounds);
    }

    public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException("canvas");
        }
        // Stored before layout so LayoutItem and the marker helpers have a drawing target;
        // LayoutContent replaces it with the page canvas whenever a page is set.
        currentCanvas = canvas;

        PdfLayoutParams parameters = new PdfLayoutParams();
        parameters.Bounds = bounds;
        parameters.Format = new PdfTextLayout();
        // OnePage makes the page loop in LayoutContent stop after its first pass, so no further
        // pages are requested.
        parameters.Format.Layout = PdfLayoutType.OnePage;
        Layout(parameters);
    }

    protected override PdfLayoutResult LayoutContent(PdfLayoutParams parameters)
    {
        currentPage = parameters.Page;
        currentBounds = parameters.Bounds;
        RectangleF bounds = parameters.Bounds;
        // A zero size means fill the page from the given origin, e.g. client size 500x700 with
        // X=50 and Y=100 gives 450x600.
        if (bounds.Size == SizeF.Empty && currentPage != null)
        {
            currentBounds.Size = currentPage.GetClientSize();
            currentBounds.Width -= currentBounds.X;
            currentBounds.Height -= currentBounds.Y;
        }
        if (currentPage != null)
        {
            currentCanvas = currentPage.Canvas;
        }

        LayoutState index = new LayoutState();
        index.PageBreak = false;
        index.Y = currentBounds.Y;
        currentList = GetList();
        indent = GetList().Indent;
        // List style is applied first; black and the document default font fill in only where the
        // list sets no brush or font.
        ApplyStyle(GetList());
        if (GetList().Brush == null)
        {
            currentBrush = PdfBrushes.Black;
        }
        if (GetList().Font == null)
        {
            currentFont = PdfNewDocument.DefaultFont;
        }
        if (currentList is PdfSortedList)
        {
            // For numbered lists the widest marker is measured up front, so all numbers share one
            // column width and the text after them lines up.
            markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listStack);
        }
        bool onePage = parameters.Format.Layout == PdfLayoutType.OnePage;

        // Each pass lays out one page. LayoutItems sets finish only when the outermost list and
        // all its sub-lists are done; a page break returns earlier and leaves it false.
        while (!finish)
        {
            // A begin-page handler may cancel the page or replace currentBounds, which is why
            // index.Y is re-read from currentBounds after the call.
            bool cancel = RaiseBeginPageLayout(currentBounds, currentPage, currentList);
            index.Y = currentBounds.Y;
            ListEndPageLayoutEventArgs args = null;
            if (!cancel)
            {
                index = LayoutItems(index);
                args = RaiseEndPageLayout(currentBounds, currentPage, currentList);
                cancel = args != null && args.Cancel;
            }
            // A one-page layout stops after the first pass even if items remain, as does a cancel
            // from either page event.
            if (onePage || cancel)
            {
                break;
            }
            // Without a page there is nothing to advance to, so the pass simply repeats; once
            // finish is set the while condition ends the loop.
            if (currentPage == null || finish)
            {
                continue;
            }
            // An end-page handler can supply the next page; otherwise GetNextPage provides one.
            if (args != null && args.NextPage != null)
            {
                currentPage = args.NextPage;
            }
            else
            {
                currentPage = GetNextPage(currentPage);
            }
            currentCanvas = currentPage.Canvas;
            RectangleF pageBounds = parameters.Bounds;
            // The size is recomputed from the new page only when the caller gave a zero size; X
            // and Y stay as the last page left them, and LayoutItem sets Y to 0 on a page break.
            if (pageBounds.Size == SizeF.Empty)
            {
                currentBounds.Size = currentPage.GetClientSize();
                currentBounds.Width -= currentBounds.X;
                currentBounds.Height -= currentBounds.Y;
            }
            // PaginateBounds take over for follow-on pages only when the format asks for it and no
            // begin-page handler has run.
            if (parameters.Format != null && parameters.Format.UsePaginateBounds && usePaginateBounds)
            {
                currentBounds = parameters.Format.PaginateBounds;
            }
        }
        // Drops any frames left when a cancelled or one-page layout stopped inside a sub-list.
        listStack.Clear();
        // resultHeight is set only when LayoutItems reaches the end of all items; the rectangle
        // starts at the last Y reached.
        RectangleF bounds2 = new RectangleF(currentBounds.X, index.Y, currentBounds.Width, resultHeight);
        PdfLayoutResult layoutResult = new PdfLayoutResult(currentPage, bounds2);
        return layoutResult;
    }

    /// <summary>
    /// Lays out the marker text for every item number, starting from Marker.StartNumber, in
    /// measure-only mode and keeps the widest; with StartNumber 1 and three items it measures 1, 2
    /// and 3. An empty list returns -1. Each measurement also sets Marker.CurrentIndex as a side
    /// effect.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListFrame> indexes)
    {
        float markerWidth = -1;
        for (int i = 0; i < list.Items.Count; i++)
        {
            PdfStringLayoutResult paintParams = CreateOrderedMarkerResult(list, list.Items[i], i + list.Marker.StartNumber, indexes, true);
            if (markerWidth < paintParams.ActualSize.Width)
            {
                markerWidth = paintParams.ActualSize.Width;
            }
        }

        return markerWidth;
    }

    /// <summary>
    /// Copies only the style properties the list sets; unset ones keep the inherited current
    /// values, which is how a nested list inherits from its parent.
    /// </summary>
    private void ApplyStyle(PdfListBase list)
    {
        if (list.Font != null)
        {
            currentFont = list.Font;
        }
        if (list.StringFormat != null)
        {
            currentFormat = list.StringFormat;
        }
        if (list.Brush != null)
        {
            currentBrush = list.Brush;
        }
        if (list.Pen != null)
        {
            currentPen = list.Pen;
        }
    }

    /// <summary>
    /// Same rule for an item. LayoutItems calls it on the parent item before the sub-list's own
    /// call, so the sub-list inherits the item's style and its own settings win.
    /// </summary>
    private void ApplyStyle(PdfListItem item)
    {
        if (item.Font != null)
        {
            currentFont = item.Font;
        }
        if (item.StringFormat != null)
        {
            currentFormat = item.StringFormat;
        }
        if (item.Brush != null)
        {
            currentBrush = item.Brush;
        }
        if (item.Pen != null)
        {
            currentPen = item.Pen;
        }
    }

    /// <summary>
    /// Lays out items from itemIndex onward, depth-first through sub-lists, until a page break or
    /// the end of the outermost list. height and y pass by reference: LayoutItem places each item
    /// at y + height and stores its own top and height back, so an item at 100 with height 14 puts
    /// the next at 114.
    /// </summary>
    private LayoutState LayoutItems(LayoutState index)
    {
        float height = 0;
        float totalHeight = 0;
        float y = currentBounds.Y;
        float x = currentBounds.X;
        // clientSize holds the width left after indentation; LayoutItem also shrinks its height by
        // each laid-out item's height.
        clientSize = currentBounds.Size;
        clientSize.Width -= indent;

        while (true)
        {
            // When the current list runs out, the parent frame is popped and its list, position,
            // style and marker width restored; with no frame left, every item is done.
            if (itemIndex >= currentList.Items.Count)
            {
                if (listStack.Count == 0)
                {
                    break;
                }
                ListFrame indexObject = listStack.Pop();
                // Resume at the item after the one that owned the finished sub-list.
                itemIndex = indexObject.GetIndex() + 1;
                // Uses currentList while it is still the finished sub-list, so this must run
                // before currentList is switched back below.
                indent -= currentList.Indent;
                clientSize.Width += currentList.Indent;
                markerMaxWidth = indexObject.MarkerMaxWidth;
                currentBrush = indexObject.GetBrush();
                currentPen = indexObject.GetPen();
                currentFont = indexObject.GetFont();
                currentFormat = indexObject.GetFormat();
                currentList = indexObject.GetList();
                continue;
            }
            PdfListItem item = currentList.Items[itemIndex];
            // Begin-item events fire only with a page, and not when resuming an item split across
            // pages, so a split item gets a single begin event.
            if (currentPage != null && !index.PageBreak)
            {
                RaiseBeginItemLayout(item, currentPage);
            }
            LayoutItem(ref index, x, currentList, itemIndex, indent, listStack, item, ref height, ref y);
            totalHeight += height;
            // On a page break the item is unfinished: itemIndex stays on it and index holds its
            // remaining text for the next pass.
            if (index.PageBreak)
            {
                return index;
            }
            if (currentPage != null)
            {
                RaiseEndItemLayout(item, currentPage);
            }
            // Reset so the next item draws its own marker; a resumed item returned above with the
            // flag still set, so it gets no second marker.
            index.MarkerDrawn = false;
            if (item.SubList != null && item.SubList.Items.Count > 0)
            {
                if ((currentList is PdfSortedList))
                {
                    PdfSortedList currentSortedList = currentList as PdfSortedList;
                    // For numbered lists the frame also records this item's number, which
                    // CreateOrderedMarkerResult prefixes to child numbers when MarkerHierarchy is
                    // on.
                    currentSortedList.Marker.CurrentIndex = itemIndex;
                    ListFrame indexObject = new ListFrame(currentList, itemIndex, currentSortedList.Marker.GetNumber());
                    indexObject.SetBrush(currentBrush);
                    indexObject.SetFont(currentFont);
                    indexObject.SetFormat(currentFormat);
                    indexObject.SetPen(currentPen);
                    indexObject.MarkerMaxWidth = markerMaxWidth;
                    listStack.Push(indexObject);
                }
                else
                {
                    ListFrame indexObject = new ListFrame(currentList, itemIndex);
                    indexObject.SetBrush(currentBrush);
                    indexObject.SetFont(currentFont);
                    indexObject.SetFormat(currentFormat);
                    indexObject.SetPen(currentPen);
                    listStack.Push(indexObject);
                }
                currentList = item.SubList;
                if ((currentList is PdfSortedList))
                {
                    markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listStack);
                }
                // -1 because the increment at the loop end brings it to 0, the first sub-list
                // item.
                itemIndex = -1;
                indent += currentList.Indent;
                clientSize.Width -= currentList.Indent;
                // Item style first, then sub-list style, so the sub-list's own settings win.
                ApplyStyle(item);
                ApplyStyle(currentList);
            }
            itemIndex++;
        }

        // totalHeight only sums items laid out in this call, i.e. since the last page break.
        resultHeight = totalHeight;
        finish = true;
        return index;
    }

    /// <summary>
    /// Lays out one item: resolves its style, sizes and places the marker, lays out the text in the
    /// width left after indent, marker and text indent, draws both, and fills index with page-break
    /// state when something did not fit. number is the item index, identation the current indent
    /// and startPosition the bounds' left edge.
    /// </summary>
    private void LayoutItem(
        ref LayoutState index,
        float startPosition,
        PdfListBase list,
        int number,
        float identation,
        Stack<ListFrame> indexes,
        PdfListItem item,
        ref float height,
        ref float y)
    {
        PdfStringLayouter stringLayouter = new PdfStringLayouter();
        PdfStringLayoutResult markerParams = null;
        PdfStringLayoutResult paintParams = null;
        float textIndent = list.TextIndent;
        // The item starts directly below the previous one.
        float top = height + y;
        float x = identation + startPosition;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF newClientBounds = clientSize;
        string text = item.Text;
        string markerText = null;

        // Item-level style overrides the inherited style for this item only, without touching the
        // shared fields.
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
        PdfStringFormat stringFormat = currentFormat;
        if (item.StringFormat != null)
        {
            stringFormat = item.StringFormat;
        }

        // Checked only when drawing on a page; a width at or below zero, or narrower than the font
        // size, is rejected.
        if ((clientSize.Width <= 0 || clientSize.Width < font.Size) && currentPage != null)
        {
            throw new Exception("The list item does not fit into the available width.");
        }

        // The remaining height shrinks by the previous item's height.
        clientSize.Height -= height;
        PdfMarkerBase marker = null;
        // Any list that is not a PdfList is treated as a PdfSortedList.
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // When resuming after a page break, the text and marker text left from the previous page
        // replace the item's own.
        if (index.PageBreak)
        {
            text = index.RemainingText;
            markerText = index.RemainingMarkerText;
        }

        bool canDraw = true;
        // A custom-string marker with leftover marker text is laid out again from that text; every
        // other case builds the marker result from scratch.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerParams = stringLayouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), clientSize);
            x += markerParams.ActualSize.Width;
            index.MarkerWidth = markerParams.ActualSize.Width;
            markerHeight = markerParams.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerParams = CreateMarkerResult(number, list, indexes, item);
            if (markerParams != null)
            {
                // Numbered markers all take the precomputed column width so the text lines up;
                // bullets use their own measured width.
                if (list is PdfSortedList)
                {
                    x += markerMaxWidth;
                    index.MarkerWidth = markerMaxWidth;
                }
                else
                {
                    x += markerParams.ActualSize.Width;
                    index.MarkerWidth = markerParams.ActualSize.Width;
                }
                markerHeight = markerParams.ActualSize.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < clientSize.Height;
                }
                if (markerParams.Empty)
                {
                    canDraw = false;
                }
            }
            else
            {
                // A null result comes from a template or image bullet, whose size
                // CreateUnorderedMarkerResult set to a square of the font size.
                PdfMarker unorderedMarker = marker as PdfMarker;
                x += unorderedMarker.Size.Width;
                index.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < clientSize.Height;
                }
            }
        }

        // canDraw is forced true whenever there is no leftover marker text, as on an item's first
        // layout, so the height and empty checks above only count when resuming with marker text.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }

        if (text != null && canDraw)
        {
            // Text width is the available width minus the marker width minus the item's text
            // indent, or the list's when the item's is 0; e.g. 400 - 20 - 10 = 370.
            newClientBounds = clientSize;
            newClientBounds.Width -= index.MarkerWidth;
            if (item.TextIndent != 0)
            {
                newClientBounds.Width -= item.TextIndent;
            }
            else
            {
                newClientBounds.Width -= textIndent;
            }

            if ((newClientBounds.Width <= 0 || newClientBounds.Width < font.Size) && currentPage != null)
            {
                throw new Exception("The list item does not fit into the available width.");
            }

            float textX = x;
            // For right-to-left markers the text moves back to the indented left edge, and for
            // right or centre alignment further back to the bounds' left edge.
            if (marker.RightToLeft)
            {
                textX -= index.MarkerWidth;
                if (stringFormat != null
                    && (stringFormat.Alignment == PdfTextAlignment.Right || stringFormat.Alignment == PdfTextAlignment.Center))
                {
                    textX -= identation;
                }
            }
            else
            {
                if (item.TextIndent != 0)
                {
                    textX += item.TextIndent;
                }
                else
                {
                    textX += textIndent;
                }
            }

            // Without a page the text is forced to left alignment on a copy, so the caller's
            // format object stays unchanged.
            if (currentPage == null && stringFormat != null)
            {
                stringFormat = (PdfStringFormat)stringFormat.Clone();
                stringFormat.Alignment = PdfTextAlignment.Left;
            }

            paintParams = stringLayouter.Layout(text, font, stringFormat, newClientBounds);
            RectangleF textBounds = new RectangleF(textX, top, newClientBounds.Width, newClientBounds.Height);
            currentCanvas.DrawStringLayoutResult(paintParams, font, pen, brush, textBounds, stringFormat);
            // y keeps this item's top so the caller places the next item below it.
            y = top;
            textHeight = paintParams.ActualSize.Height;
        }

        height = textHeight < markerHeight ? markerHeight : textHeight;

        // A remainder from the text or marker layout, or a marker that can't be drawn, means the
        // item continues on the next page.
        bool textFits = paintParams == null || IsNullOrEmpty(paintParams.Remainder);
        bool markerFits = markerParams == null || IsNullOrEmpty(markerParams.Remainder);
        if (textFits && markerFits && canDraw)
        {
            index.PageBreak = false;
        }
        else
        {
            // Coordinates go to 0 so the next page starts at its top edge.
            y = 0f;
            height = 0f;
            if (paintParams != null)
            {
                index.RemainingText = paintParams.Remainder;
                // If none of the text fit, canDraw is cleared so no marker is drawn now; the
                // marker comes with the text on the next page.
                if (paintParams.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                index.RemainingText = null;
            }
            else
            {
                index.RemainingText = item.Text;
            }
            index.RemainingMarkerText = markerParams != null ? markerParams.Remainder : null;
            index.PageBreak = true;
            index.Y = 0f;
            currentBounds.Y = 0f;
        }

        if (paintParams != null)
        {
            // TextX records where the text actually starts, shifted by alignment within the text
            // width; centring 100 units of text in 370 gives x + 135. Markers are drawn ending at
            // this point.
            index.TextX = x;
            if (stringFormat != null)
            {
                switch (stringFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        index.TextX = x + newClientBounds.Width / 2 - paintParams.ActualSize.Width / 2;
                        break;
                    case PdfTextAlignment.Right:
                        index.TextX = x + newClientBounds.Width - paintParams.ActualSize.Width;
                        break;
                }
            }
            // The text spans from the indented edge by its width, so TextX lands past the text's
            // end plus the text indent and the marker is drawn to the right of the text.
            if (marker.RightToLeft)
            {
                index.TextX += paintParams.ActualSize.Width;
                if (item.TextIndent != 0)
                {
                    index.TextX += item.TextIndent;
                }
                else
                {
                    index.TextX += textIndent;
                }
                if (stringFormat != null
                    && (stringFormat.Alignment == PdfTextAlignment.Right || stringFormat.Alignment == PdfTextAlignment.Center))
                {
                    index.TextX -= identation;
                }
            }
        }

        // Custom-string markers are drawn whenever a marker result exists, including on a resumed
        // item, and the method ends here.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerParams != null)
            {
                DrawMarker(list, item, markerParams, top, index.TextX);
                index.MarkerDrawn = true;
                index.MarkerWidth = markerParams.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn once per item: MarkerDrawn stops a resumed item from drawing it
        // again, and a false canDraw defers it.
        if (canDraw && !index.MarkerDrawn)
        {
            index.MarkerDrawn = DrawMarker(list, item, markerParams, top, index.TextX);
            if (list is PdfSortedList)
            {
                index.MarkerWidth = markerParams.ActualSize.Width;
            }
            else
            {
                index.MarkerWidth = (marker as PdfMarker).Size.Width;
            }
        }
    }

    private static bool IsNullOrEmpty(string text)
    {
        if (text == null || text == string.Empty)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Item events go to the outermost list from GetList, not to the sub-list owning the item.
    /// </summary>
    private void RaiseEndItemLayout(PdfListItem li, PdfPageBase page)
    {
        EndItemLayoutEventArgs endItemArgs = new EndItemLayoutEventArgs(li, page);
        GetList().OnEndItemLayout(endItemArgs);
    }

    private void RaiseBeginItemLayout(PdfListItem li, PdfPageBase page)
    {
        BeginItemLayoutEventArgs beginItemArgs = new BeginItemLayoutEventArgs(li, page);
        GetList().OnBeginItemLayout(beginItemArgs);
    }

    /// <summary>
    /// Raised only when the list opts in and a page exists; otherwise null, which LayoutContent
    /// treats as no cancel and no next page.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF currentBounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (GetList().RaiseEndPageLayout)
        {
            if (page != null)
            {
                PdfLayoutResult result = new PdfLayoutResult(page, currentBounds);
                args = new ListEndPageLayoutEventArgs(result, list);
                GetList().OnEndPageLayout(args);
            }
        }
        return args;
    }

    /// <summary>
    /// A handler can cancel the page and replace the bounds; after it runs, usePaginateBounds is
    /// cleared so PaginateBounds don't overwrite the handler's bounds on later pages.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (GetList().RaiseBeginPageLayout)
        {
            if (page != null)
            {
                ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
                GetList().OnBeginPageLayout(args);
                cancel = args.Cancel;
                currentBounds = args.Bounds;
                usePaginateBounds = false;
            }
        }
        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int number, PdfListBase list, Stack<ListFrame> indexes, PdfListItem item)
    {
        if (!(list is PdfSortedList))
        {
            SizeF sz = SizeF.Empty;
            return CreateUnorderedMarkerResult(list, item, ref sz);
        }
        return CreateOrderedMarkerResult(list, item, number, indexes, false);
    }

    /// <summary>
    /// Bullet styles other than template, image and custom string are laid out in ZapfDingbats at
    /// the marker font size; marker.Size keeps the plain size while the result grows by twice the
    /// pen width on each axis, so 6x10 with a 1-point pen becomes 8x12. Template and image bullets
    /// get a font-size square and return null; custom strings lay out marker.Text.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF size)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult paintParams = null;
        PdfFontBase font = GetMarkerFont(marker, item); // get the acutal font
        PdfStringFormat stringFormat = GetMarkerFormat(marker, item);// get the acutal stringformat
        PdfStringLayouter stringLayouter = new PdfStringLayouter();
        PdfUnorderedMarkerStyle style = marker.Style;
        switch (style)
        {
            default:
                {
                    PdfFont markerFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                    paintParams = stringLayouter.Layout(marker.GetMarkerText(), markerFont, null, clientSize);
                    marker.Size = paintParams.ActualSize;
                    if (marker.Pen != null)
                    {
                        paintParams.actualSize = new SizeF(paintParams.ActualSize.Width + 2 * marker.Pen.Width,
                            paintParams.ActualSize.Height + 2 * marker.Pen.Width);
                    }
                    break;
                }
            case PdfUnorderedMarkerStyle.CustomTemplate:
                {
                    size = new SizeF(font.Size, font.Size);
                    marker.Size = size;
                    break;
                }
            case PdfUnorderedMarkerStyle.CustomImage:
                {
                    size = new SizeF(font.Size, font.Size);
                    marker.Size = size;
                    break;
                }
            case PdfUnorderedMarkerStyle.CustomString:
                {
                    paintParams = stringLayouter.Layout(marker.Text, font, stringFormat, clientSize);
                    break;
                }
        }
        return paintParams;
    }

    /// <summary>
    /// Builds the number text from GetNumber plus Suffix, or empty for style None. With
    /// MarkerHierarchy it walks the frames innermost first (Stack.ToArray returns the top first),
    /// prefixing each frame's marker text and delimiter, and stops at a parent that isn't numbered
    /// or lacks MarkerHierarchy; parent 2, delimiter '.' and child '1.' give '2.1.'.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int number, Stack<ListFrame> indexes, bool measureOnly)
    {
        PdfSortedList sl = list as PdfSortedList;
        PdfOrderedMarker marker = sl.Marker;
        // This changes the marker's state, which later GetNumber calls read.
        marker.CurrentIndex = number;

        string text = string.Empty;
        if (sl.Marker.Style != PdfNumberStyle.None)
        {
            text = sl.Marker.GetNumber() + sl.Marker.Suffix;
        }

        if (sl.MarkerHierarchy)
        {
            ListFrame[] array = indexes.ToArray();
            for (int i = 0; i < array.Length; i++)
            {
                ListFrame st = array[i];
                sl = st.GetList() as PdfSortedList;
                if (sl == null || sl.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                marker = sl.Marker;
                text = st.GetMarkerText() + marker.Delimiter + text;
                if (!sl.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter stringLayouter = new PdfStringLayouter();
        // Font and format come from the item's own list marker, not from a parent reached in the
        // hierarchy walk.
        PdfOrderedMarker currentMarker = (list as PdfSortedList).Marker;
        PdfFontBase font = GetMarkerFont(currentMarker, item);
        PdfStringFormat stringFormat = GetMarkerFormat(currentMarker, item);

        SizeF clientBounds = new SizeF(clientSize.Width, clientSize.Height);
        // When drawing, the layout width is the shared column width and the format gets marker
        // alignment; measuring keeps the full client width so the natural width is found.
        if (!measureOnly)
        {
            clientBounds.Width = markerMaxWidth;
            stringFormat = GetOrderedMarkerFormat(currentMarker, stringFormat);
        }
        return stringLayouter.Layout(text, font, stringFormat, clientBounds);
    }

    /// <summary>
    /// Works on a copy. With no marker format, numbers align right in their column, or left for
    /// right-to-left; without a page, alignment is forced left.
    /// </summary>
    private PdfStringFormat GetOrderedMarkerFormat(PdfOrderedMarker marker, PdfStringFormat stringFormat)
    {
        if (stringFormat != null)
        {
            stringFormat = (PdfStringFormat)stringFormat.Clone();
        }
        else
        {
            stringFormat = new PdfStringFormat();
        }
        if (marker.StringFormat == null)
        {
            stringFormat.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
            {
                stringFormat.Alignment = PdfTextAlignment.Left;
            }
        }
        if (currentPage == null)
        {
            stringFormat = (PdfStringFormat)stringFormat.Clone();
            stringFormat.Alignment = PdfTextAlignment.Left;
        }
        return stringFormat;
    }

    /// <summary>
    /// When the list font size exceeds the marker height, the marker is centred on it: font 20 and
    /// marker 12 move y down by 4, and the result's height is then increased by the new y. Always
    /// returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult paintParams, float y, float startIdent)
    {
        if (list is PdfSortedList)
        {
            if (list.Font != null && paintParams != null && list.Font.Size > paintParams.actualSize.Height)
            {
                y += list.Font.Size / 2 - paintParams.actualSize.Height / 2;
                paintParams.actualSize.Height += y;
            }
            DrawOrderedMarker(list, paintParams, item, startIdent, y);
        }
        else
        {
            if (list.Font != null && paintParams != null && list.Font.Size > paintParams.actualSize.Height)
            {
                y += list.Font.Size / 2 - paintParams.actualSize.Height / 2;
                paintParams.actualSize.Height += y;
            }
            DrawUnorderedMarker(list, paintParams, item, startIdent, y);
        }
        return true;
    }

    /// <summary>
    /// With a layout result, the marker is placed so its right edge meets startIdent; custom
    /// strings draw the result, other bullets draw through the marker with a ZapfDingbats font.
    /// Without one (template or image), a font-size square is drawn ending at startIdent.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult paintParams, PdfListItem item, float startIdent, float y)
    {
        PdfList currentList = list as PdfList;
        PdfMarker marker = currentList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PdfStringFormat stringFormat = GetMarkerFormat(marker, item);
        if (paintParams != null)
        {
            PointF location = new PointF(startIdent - paintParams.ActualSize.Width, y);
            marker.Size = paintParams.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF bounds = new RectangleF(location, paintParams.ActualSize);
                currentCanvas.DrawStringLayoutResult(paintParams, font, pen, brush, bounds, stringFormat);
            }
            else
            {
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                marker.Draw(currentCanvas, location, brush, pen);
            }
        }
        else
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF p = new PointF(startIdent - font.Size, y);
            marker.Draw(currentCanvas, p, brush, pen);
        }
        return null;
    }

    /// <summary>
    /// Draws into a box markerMaxWidth wide ending at startIdent, so with right alignment all
    /// numbers end at the same x.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult paintParams, PdfListItem item, float startIdent, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat stringformat = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);

        PointF location = new PointF(startIdent - markerMaxWidth, y);
        RectangleF bounds = new RectangleF(location, paintParams.ActualSize);
        bounds.Width = markerMaxWidth;
        stringformat = GetOrderedMarkerFormat(marker, stringformat);
        currentCanvas.DrawStringLayoutResult(paintParams, font, pen, brush, bounds, stringformat);
        return paintParams;
    }

    /// <summary>
    /// Falls back from the marker font to the item font to the current font, and writes the choice
    /// back to marker.Font, so later calls for other items reuse this first resolved font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font;
        if (font == null)
        {
            font = currentFont;
            if (item.Font != null)
            {
                font = item.Font;
            }
        }
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same fallback as GetMarkerFont, but nothing is written back to the marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat stringformat = marker.StringFormat;
        if (stringformat == null)
        {
            stringformat = currentFormat;
            if (item.StringFormat != null)
            {
                stringformat = item.StringFormat;
            }
        }
        return stringformat;
    }

    /// <summary>
    /// Marker pen, else the item pen, else the current pen.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen = marker.Pen;
        if (pen == null)
        {
            pen = currentPen;
            if (item.Pen != null)
            {
                pen = item.Pen;
            }
        }
        return pen;
    }

    /// <summary>
    /// Marker brush, else the item brush, else the current brush.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush = marker.Brush;
        if (brush == null)
        {
            brush = currentBrush;
            if (item.Brush != null)
            {
                brush = item.Brush;
            }
        }
        return brush;
    }
}
