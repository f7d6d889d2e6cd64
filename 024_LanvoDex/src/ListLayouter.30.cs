/*
 * Lays out and draws a plain or sorted list, with nested sublists, onto PDF pages or onto a single
 * canvas, moving down the page item by item. The drawing entry points build bounds and a one-page
 * layout request and pass it to gbc; LayoutPages then repeats LayoutItems once per page, raising
 * page events between passes. LayoutItems walks the items depth-first and pushes a ListStackEntry
 * onto pio whenever it enters a sublist, so the parent's list, index, options and marker width can
 * be restored later. DrawItem measures and draws each item's text and marker, and stores any text
 * left over in LayoutState so the next page can continue it. Fields such as pis (current bounds),
 * pit (page), pil (canvas), pin/pip (current list and index), piq (indent) and piu (available
 * size) are shared by all of these methods and change as the layout proceeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Represents a PdfListbase layout.
/// </summary>
internal partial class ListLayouter : BaseTableLayouter
{
    /// <summary>
    /// Gets current <see cref="PdfListBase"/>.
    /// </summary>
    public PdfListBase List
    {
        get
        {
            // Casts the object returned by gaz() to a list; the result is null if that object is
            // not a PdfListBase.
            return gaz() as PdfListBase;
        }
    }

    /// <summary>
    /// Creates a new instance of the list layouter
    /// with specified list.
    /// </summary>
    /// <param name="list">Layouting list.</param>
    public ListLayouter(PdfListBase list)
        : base(list)
    {
        // store state
        pio = new Stack<ListStackEntry>();

        // piv stays true until a begin-page handler runs; while it is true, LayoutPages may
        // replace the bounds with the format's PaginateBounds.
        piv = true;
    }

    /// <summary>
    /// Draws list with specified font, location, page layout and base brush.
    /// </summary>
    /// <param name="canvas">Grapics context of PDF page.</param>
    /// <param name="x">X coordinate for the left edge of list.</param>
    /// <param name="y">Y coordinate for the upper edge of list.</param>
    public void DrawAtCoordinates(PdfCanvas canvas, float x, float y)
    {
        // create empty list bounds
        PointF point = new PointF(x, y);
        // An empty size tells LayoutPages to derive width and height from the page's client area
        // when a page is present.
        RectangleF bounds = new RectangleF(point, SizeF.Empty);

        // do draw
        DrawInBounds(canvas, bounds);
    }

    /// <summary>
    /// Draws list with the specified font, location, page layout and base brush.
    /// </summary>
    /// <param name="canvas">Grapics context of PDF page.</param>
    /// <param name="point">Upper-left corner of list.</param>
    public void DrawAtPoint(PdfCanvas canvas, PointF point)
    {
        // create empty list bounds
        RectangleF bounds = new RectangleF(point, SizeF.Empty);

        // do draw
        DrawInBounds(canvas, bounds);
    }

    /// <summary>
    /// Draws list with specified font, location, page layout and base brush.
    /// </summary>
    /// <param name="canvas">Grapics context of PDF page.</param>
    /// <param name="bounds">List bounds in points units.</param>
    public void DrawInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        // The canvas is required because drawing with no page writes through pil.
        if (canvas == null)
            throw new ArgumentNullException("canvas");

        // ----------------------------------------

        // store current canvas reference for drawing text
        pil = canvas;

        // create layout parameters
        PdfLayoutParams layoutParams = new PdfLayoutParams();
        // Keeping the caller's bounds unchanged lets LayoutPages tell an empty size apart from an
        // explicit one.
        layoutParams.Bounds = bounds;

        // create one-page layout 
        // Note: we don't want to use page height limits
        layoutParams.Format = new PdfTextLayout();
        // OnePage makes the page loop in LayoutPages exit after its first pass, whether or not all
        // items were laid out.
        layoutParams.Format.Layout = PdfLayoutType.OnePage;

        // do actual layouting
        gbc(layoutParams);
    }

    /// <summary>
    /// Layouts the list using specified layout format.
    /// </summary>
    /// <param name="param">Layout parameters.</param>
    protected override PdfLayoutResult LayoutPages(PdfLayoutParams param)
    {
        // store start page reference
        pit = param.Page;
        // pis is the working copy of the bounds; DrawItem and event handlers may change it, while
        // param.Bounds stays unchanged.
        pis = param.Bounds;

        RectangleF bounds = param.Bounds;
        if (bounds.Size == SizeF.Empty && pit != null)
        {
            // With an empty size, the area runs from the given corner to the page's client size;
            // for example, a 595x842 client area with origin (50,100) gives a width of 545 and a
            // height of 742.
            pis.Size = pit.GetClientSize();
            pis.Width -= pis.X;
            pis.Height -= pis.Y;
        }

        // A page's own canvas takes priority over one stored by DrawInBounds.
        if (pit != null)
            pil = pit.Canvas;

        LayoutState state = new LayoutState();
        state.pju = false;
        // pju false means no item is being continued from an earlier page; pjv records the top at
        // which this pass starts.
        state.pjv = pis.Y;
        pin = List;
        piq = List.Indent;
        // Only the list's non-null options are copied; the brush and font defaults below apply
        // when the list has none.
        ApplyFormat(List);

        // default printing options
        if (List.Brush == null)
            piw = PdfBrushes.Black;

        if (List.Font == null)
            piy = PdfNewDocument.DefaultFont;

        // Sorted lists are measured up front so every marker in the list shares one column as wide
        // as the widest marker.
        if (pin is PdfSortedList)
            pja = GetMarkerMaxWidth(pin as PdfSortedList, pio);

        // check for tricky one-page scenario
        bool onePage = (param.Format.Layout == PdfLayoutType.OnePage);

        // pim is set by LayoutItems once every item, including all sublist items, has been laid
        // out.
        while (!pim)
        {
            // ask event
            bool cancel = RaiseBeginPageLayout(pis, pit, pin);
            // Taken after the begin-page event, because a handler may have replaced pis.
            state.pjv = pis.Y;
            ListEndPageLayoutEventArgs args = null;

            if (!cancel)
            {
                // layout list items
                state = LayoutItems(state);
                // The end-page handler can cancel further pages or supply the next page through
                // args.NextPage.
                args = RaiseEndPageLayout(pis, pit, pin);
                cancel = args != null && args.Cancel;
            }

            // One-page layout or a cancel ends the loop even when items remain.
            if (onePage || cancel)
                break;

            if (pit == null || pim)
                continue;

            // move to the next page
            if (args != null && args.NextPage != null)
                pit = args.NextPage;
            else
                pit = gbc(pit);

            // The canvas must follow the new page before any item is drawn on it.
            pil = pit.Canvas;
            RectangleF nextBounds = param.Bounds;
            if (nextBounds.Size == SizeF.Empty)
            {
                // pis.Y was reset to 0 by DrawItem on overflow, so the new height runs from the
                // top of the new page.
                pis.Size = pit.GetClientSize();
                pis.Width -= pis.X;
                pis.Height -= pis.Y;
            }

            // PaginateBounds are used only if no begin-page handler has run, since a handler's
            // bounds take priority.
            if (param.Format != null && param.Format.UsePaginateBounds && piv)
                pis = param.Format.PaginateBounds;
        }

        // ----------------------------------------

        // clear state
        pio.Clear();

        // ----------------------------------------

        // prepare layout
        RectangleF bounds2 = new RectangleF(pis.X, state.pjv, pis.Width, pir);
        // The result spans the current bounds' X and width, starts at the last recorded top and
        // has pir, the total item height, as its height.
        PdfLayoutResult result = new PdfLayoutResult(pit, bounds2);
        return result;
    }

    /// <summary>
    /// Measures the marker of every item with measure set to true, so the full available width is
    /// used, and returns the widest; an empty list returns -1. For example, markers "9." and "10."
    /// give the width of "10.".
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListStackEntry> levels)
    {
        float result = -1;
        for (int i = 0; i < list.Items.Count; i++)
        {
            // measure sublist items
            PdfStringLayoutResult itemResult = CreateOrderedMarkerResult(
                list, list.Items[i], i + list.Marker.StartNumber, levels, true);

            if (result < itemResult.ActualSize.Width)
                result = itemResult.ActualSize.Width;
        }
        return result;
    }

    /// <summary>
    /// Only non-null options replace the current ones, so options inherited from a parent list or
    /// item remain in effect.
    /// </summary>
    private void ApplyFormat(PdfListBase list)
    {
        // clone printing options
        if (list.Font != null)
            piy = list.Font;

        if (list.Brush != null)
            piw = list.Brush;

        if (list.Pen != null)
            pix = list.Pen;

        if (list.StringFormat != null)
            piz = list.StringFormat;
    }

    /// <summary>
    /// Same override rule as the list overload: only the item's non-null options replace the
    /// current ones.
    /// </summary>
    private void ApplyFormat(PdfListItem item)
    {
        // clone printing options
        if (item.Font != null)
            piy = item.Font;

        if (item.Brush != null)
            piw = item.Brush;

        if (item.Pen != null)
            pix = item.Pen;

        if (item.StringFormat != null)
            piz = item.StringFormat;
    }

    /// <summary>
    /// Lays out items from the current position (pin, pip) until a page overflows or the whole list
    /// tree is done; returns the state so LayoutPages can resume on the next page.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float itemHeight = 0;
        float totalHeight = 0;
        float top = pis.Y;
        float left = pis.X;

        // store initial width
        piu = pis.Size;
        // Available width is the bounds width minus the accumulated indent of all enclosing lists.
        piu.Width -= piq;

        // ----------------------------------------

        while (pip < pin.Items.Count || pio.Count > 0)
        {
            // The current list is exhausted, so the parent list saved when this sublist was
            // entered is restored and layout continues after the item that owned the sublist.
            if (pip >= pin.Items.Count)
            {
                // restore state of the parent list
                ListStackEntry entry = pio.Pop();

                // restore item index
                pip = entry.pjn() + 1;

                // Undoes the sublist indent; this must run before pin is switched back, because
                // pin.Indent still refers to the sublist here.
                piq -= pin.Indent;
                piu.Width += pin.Indent;
                pja = entry.pjm;
                piw = entry.pjr();
                pix = entry.pjo();
                piy = entry.pjs();
                piz = entry.pjt();
                // pin is restored last for the same reason.
                pin = entry.pjp();
                continue;
            }

            PdfListItem item = pin.Items[pip];

            // A continued item already raised its begin event on the earlier page.
            if (pit != null && !state.pju)
                RaiseBeginItemLayout(item, pit);

            // draw list item
            DrawItem(ref state, left, pin, pip, piq, pio, item, ref itemHeight, ref top);
            // totalHeight adds up item heights across the whole call, including items from every
            // nesting level.
            totalHeight += itemHeight;

            // break on page overflow
            if (state.pju)
                return state;

            if (pit != null)
                RaiseEndItemLayout(item, pit);

            // pjy marks a marker as already drawn; clearing it here lets the next item draw its
            // own marker.
            state.pjy = false;

            // Sublists are laid out immediately after their owning item, depth-first.
            if (item.SubList != null && item.SubList.Items.Count > 0)
            {
                if (pin is PdfSortedList)
                {
                    PdfSortedList sortedList = pin as PdfSortedList;
                    // Setting CurrentIndex first makes bsm() produce this item's marker text,
                    // which is stored in the entry for hierarchical numbering such as "2.1".
                    sortedList.Marker.CurrentIndex = pip;

                    // store state
                    ListStackEntry entry = new ListStackEntry(pin, pip, sortedList.Marker.bsm());
                    entry.pjo(piw);
                    entry.pjo(piy);
                    entry.pjo(piz);
                    entry.pjo(pix);
                    // The shared marker width is saved only for sorted parents, because only those
                    // use pja.
                    entry.pjm = pja;
                    pio.Push(entry);
                }
                else
                {
                    // store state
                    ListStackEntry entry = new ListStackEntry(pin, pip);
                    entry.pjo(piw);
                    entry.pjo(piy);
                    entry.pjo(piz);
                    entry.pjo(pix);
                    pio.Push(entry);
                }

                // move to sublist
                pin = item.SubList;
                if (pin is PdfSortedList)
                    pja = GetMarkerMaxWidth(pin as PdfSortedList, pio);

                // Set to -1 so the pip++ at the end of the loop starts the sublist at item 0.
                pip = -1;
                piq += pin.Indent;
                piu.Width -= pin.Indent;
                // Item options are applied before the sublist's own, so the sublist's non-null
                // options win.
                ApplyFormat(item);
                ApplyFormat(pin);
            }

            pip++;
        }

        // store actual size
        pir = totalHeight;
        // Reached only when no overflow happened, which ends the page loop in LayoutPages.
        pim = true;
        return state;
    }

    /// <summary>
    /// Draws one item's text and marker starting below the previous item; height and y carry the
    /// previous item's height and top in and this item's values out.
    /// </summary>
    private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListStackEntry> levels, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();

        // create items layout
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult result = null;
        float textIndent = list.TextIndent;
        // The item starts below the previous one; for example, a previous top of 100 and height of
        // 14 give 114.
        float top = height + y;
        float left = indent + x;
        float textHeight = 0;
        float markerHeight = 0;
        float textLeft = 0;
        SizeF textSize = piu;
        string text = item.Text;
        string markerText = null;

        // request printing options
        PdfBrush brush = piw;
        // Item-level options override those inherited from the list for this item only, without
        // changing the shared fields.
        if (item.Brush != null)
            brush = item.Brush;

        PdfPen pen = pix;
        if (item.Pen != null)
            pen = item.Pen;

        PdfFontBase font = piy;
        if (item.Font != null)
            font = item.Font;

        PdfStringFormat format = piz;
        if (item.StringFormat != null)
            format = item.StringFormat;

        // With a page, layout stops with an exception when the available width is not positive or
        // is narrower than the font size.
        if ((piu.Width <= 0 || piu.Width < font.Size) && pit != null)
            throw new Exception("IllegalState");

        // Remaining height shrinks by the previous item's height, so the fit checks below compare
        // against the space still left.
        piu.Height -= height;

        PdfMarkerBase marker;
        // The cast assumes the list is either a PdfList or a PdfSortedList.
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // Null for sorted lists, whose markers are ordered markers.
        PdfMarker unorderedMarker = marker as PdfMarker;

        // continue the rest of the item from the previous page
        if (state.pju)
        {
            // A continued item resumes with the text and marker text left over from the previous
            // page.
            text = state.pjw;
            markerText = state.pjx;
        }

        bool canDraw = true;
        // Only a continued custom-string marker is laid out from its remainder here; every other
        // case builds a fresh marker result.
        if (markerText != null && unorderedMarker != null
            && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(
                markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), piu);
            left += markerResult.ActualSize.Width;
            state.pjz = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, levels, item);
            if (markerResult != null)
            {
                if (list is PdfSortedList)
                {
                    // Sorted lists advance by the shared column width pja rather than by this
                    // marker's own width, so all texts line up.
                    left += pja;
                    state.pjz = pja;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.pjz = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;
                // With a page, the marker fits only if its height is strictly less than the
                // remaining height.
                if (pit != null)
                    canDraw = markerHeight < piu.Height;

                if (markerResult.Empty)
                    canDraw = false;
            }
            else
            {
                // A null result means an image or template marker, whose square size was set from
                // the font size in CreateUnorderedMarkerResult.
                left += unorderedMarker.Size.Width;
                state.pjz = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (pit != null)
                    canDraw = markerHeight < piu.Height;
            }
        }

        // markerText is null for every item not continued from a previous page, so for those items
        // canDraw ends up true regardless of the checks above.
        if (IsEmptyText(markerText))
            canDraw = true;

        // ----------------------------------------

        if (text != null && canDraw)
        {
            // Text width is what remains after the marker and text indent; for example, 500
            // available, a 20-wide marker and an indent of 5 leave 475.
            textSize = piu;
            textSize.Width -= state.pjz;

            // check for indentation
            if (item.TextIndent != 0)
                textSize.Width -= item.TextIndent;
            else
                textSize.Width -= textIndent;

            if ((textSize.Width <= 0 || textSize.Width < font.Size) && pit != null)
                throw new Exception("IllegalState");

            textLeft = left;
            // For right-to-left markers the text moves back by the marker width, and by the list
            // indent when it is right- or center-aligned.
            if (marker.RightToLeft)
            {
                textLeft -= state.pjz;
                if (format != null
                    && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    textLeft -= indent;
            }
            else if (item.TextIndent != 0)
            {
                textLeft += item.TextIndent;
            }
            else
            {
                textLeft += textIndent;
            }

            // Without a page the format is cloned before forcing left alignment, so the shared
            // format object is not changed.
            if (pit == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            // layout and draw text
            result = layouter.Layout(text, font, format, textSize);
            RectangleF textBounds = new RectangleF(textLeft, top, textSize.Width, textSize.Height);
            pil.aloa(result, font, pen, brush, textBounds, format);
            // y becomes this item's top, so the next item's top is this top plus the height
            // computed below.
            y = top;
            textHeight = result.ActualSize.Height;
        }

        // store maximum as result size
        height = textHeight < markerHeight ? markerHeight : textHeight;

        // The item is complete only if no text or marker remainder is left and the marker could be
        // drawn.
        bool finished = (result == null || IsEmptyText(result.Remainder))
            && (markerResult == null || IsEmptyText(markerResult.Remainder))
            && canDraw;

        if (finished)
        {
            state.pju = false;
        }
        else
        {
            // store the rest for the next page
            y = 0;
            // Zeroed so the continued item starts at the top of the next page.
            height = 0;

            if (result != null)
            {
                state.pjw = result.Remainder;
                // If none of the text fit on this page, the marker is not drawn here either, so it
                // appears with the text on the next page.
                if (result.Remainder == item.Text)
                    canDraw = false;
            }
            else if (canDraw)
            {
                state.pjw = null;
            }
            else
            {
                // When nothing could be drawn, the whole item text is carried over.
                state.pjw = item.Text;
            }

            if (markerResult != null)
                state.pjx = markerResult.Remainder;
            else
                state.pjx = null;

            // pju marks the overflow for LayoutItems and LayoutPages; pis.Y is set to 0 so the
            // next page's bounds start at its top edge.
            state.pju = true;
            state.pjv = 0;
            pis.Y = 0;
        }

        // calculate marker position
        if (result != null)
        {
            // Marker position follows the text's alignment; for example, centered text 100 wide in
            // a 400-wide area with left 60 gives 60 + 200 - 50 = 210.
            state.pka = left;
            if (format != null)
            {
                if (format.Alignment == PdfTextAlignment.Center)
                    state.pka = left + textSize.Width / 2 - result.ActualSize.Width / 2;
                else if (format.Alignment == PdfTextAlignment.Right)
                    state.pka = left + textSize.Width - result.ActualSize.Width;
            }

            if (marker.RightToLeft)
            {
                // For right-to-left markers the position moves to the right end of the text plus
                // its indent.
                state.pka += result.ActualSize.Width;

                if (item.TextIndent != 0)
                    state.pka += item.TextIndent;
                else
                    state.pka += textIndent;

                if (format != null
                    && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                    state.pka -= indent;
            }
        }

        // draw marker
        if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            // A custom-string marker is drawn whenever a result exists, even on pages where the
            // text continues, and the method ends here.
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, top, state.pka);
                state.pjy = true;
                state.pjz = markerResult.ActualSize.Width;
            }
            return;
        }

        // A marker is skipped if the item could not be drawn or its marker was already drawn; pjy
        // stays set across continuation pages until LayoutItems clears it.
        if (!canDraw || state.pjy)
            return;

        state.pjy = DrawMarker(list, item, markerResult, top, state.pka);

        // Sorted lists take the width from the laid-out marker text; plain lists take it from the
        // marker size.
        if (list is PdfSortedList)
            state.pjz = markerResult.ActualSize.Width;
        else
            state.pjz = unorderedMarker.Size.Width;
    }

    /// <summary>
    /// Treats null and "" the same, so both count as no remaining text.
    /// </summary>
    private static bool IsEmptyText(string text)
    {
        // special "no string" case is ok for us
        return text == null || text == string.Empty;
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        // fire event
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        // Begin and end item events both go through List.btf, with args carrying the item and its
        // page.
        List.btf(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        // fire event
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        List.btf(args);
    }

    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        // The event is raised only when the list enables it and a page exists; otherwise null is
        // returned, which LayoutPages reads as not cancelled.
        ListEndPageLayoutEventArgs returnArguments = null;

        // fire event
        if (List.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult e = new PdfLayoutResult(page, bounds);
            returnArguments = new ListEndPageLayoutEventArgs(e, list);
            List.bqk(returnArguments);
        }

        return returnArguments;
    }

    /// <summary>
    /// Returns the handler's cancel flag and adopts its bounds; a handler that runs also stops
    /// PaginateBounds from being used later.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool returnValue = false;

        // fire event
        if (List.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            List.bqk(args);
            returnValue = args.Cancel;
            pis = args.Bounds;

            piv = false;
        }

        return returnValue;
    }

    /// <summary>
    /// Sorted lists get a numbered marker fitted to the marker column; plain lists get a bullet
    /// result, which is null for image and template styles.
    /// </summary>
    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListStackEntry> levels, PdfListItem item)
    {
        if (list is PdfSortedList)
        {
            PdfStringLayoutResult layoutResult = CreateOrderedMarkerResult(list, item, index, levels, false);
            return layoutResult;
        }
        else
        {
            SizeF markerSize = SizeF.Empty;
            PdfStringLayoutResult result1 = CreateUnorderedMarkerResult(list, item, ref markerSize);
            return result1;
        }
    }

    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;

        // create layout helper
        PdfStringLayoutResult result = null;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        // Custom strings and bullet styles are laid out as text; image and template styles return
        // null and only record a square size equal to the font size.
        switch (marker.Style)
        {
            // draw string marker
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, piu);
                break;

            // draw image marker
            case PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;

            // draw template marker
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;

            default:
                // draw marker with char using symbol font
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                // The string from marker.bvc() is laid out in a ZapfDingbats font of the marker
                // font's size.
                result = layouter.Layout(marker.bvc(), symbolFont, null, piu);

                // store marker size
                marker.Size = result.ActualSize;

                if (marker.Pen != null)
                {
                    // With a pen, alub grows by the pen width on every side; for example, a 10x10
                    // bullet and a pen width of 1 give 12x12.
                    result.alub = new SizeF(
                        result.ActualSize.Width + 2 * marker.Pen.Width,
                        result.ActualSize.Height + 2 * marker.Pen.Width);
                }
                break;
        }

        return result;
    }

    // used for sorted list
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListStackEntry> levels, bool measure)
    {
        // Builds the marker text for the item at index and lays it out; with measure true the full
        // available width is used, otherwise only the column width pja.
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        // bsm() reads CurrentIndex, so it must be set before the text is built.
        marker.CurrentIndex = index;

        // build marker
        string text = string.Empty;
        // With style None the number part stays empty, although the marker may still gain parent
        // prefixes below.
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = sortedList.Marker.bsm() + sortedList.Marker.Suffix;
        }

        // build complex string like 1.1.1
        if (sortedList.MarkerHierarchy)
        {
            // Stack.ToArray puts the nearest parent first, and each parent's stored text is
            // prepended; for example, a parent entry holding "2" with delimiter "." before "3)"
            // gives "2.3)".
            ListStackEntry[] states = levels.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                // move to next state
                ListStackEntry state = states[i];

                // move to parent list
                PdfSortedList parent = state.pjp() as PdfSortedList;
                // Prefixing stops at the first parent that is not sorted or has no numbering, and
                // after a parent without hierarchy.
                if (parent == null || parent.Marker.Style == PdfNumberStyle.None)
                    break;

                text = state.pjq() + parent.Marker.Delimiter + text;

                if (!parent.MarkerHierarchy)
                    break;
            }
        }

        // create layout helper
        PdfStringLayouter layouter = new PdfStringLayouter();

        // create marker layout format
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);

        SizeF layoutBounds = new SizeF(
            piu.Width, piu.Height);

        // ----------------------------------------

        if (!measure)
        {
            // alter layouter
            layoutBounds.Width = pja;
            // When drawing, the marker is laid out in the shared column width with the adjusted
            // alignment, so it ends where the text begins.
            format = AdjustMarkerFormat(marker, format);
        }

        // request layout
        return layouter.Layout(
            text, font, format, layoutBounds);
    }

    /// <summary>
    /// Always returns a new or cloned format, so the caller's format is never changed; markers with
    /// no format of their own are right-aligned, or left-aligned for right-to-left, and drawing
    /// without a page forces left alignment.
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

        if (pit == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// Centers the marker vertically against the list font when that font is taller than the
    /// marker; for example, font size 12, marker height 8 and top 100 give top 102, and alub's
    /// height becomes 110. Always returns true.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float top, float left)
    {
        // draw marker
        if (list is PdfSortedList)
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.alub.Height)
            {
                // apply height
                top += list.Font.Size / 2 - markerResult.alub.Height / 2;

                // adjust height
                markerResult.alub.Height += top;
            }

            DrawOrderedMarker(list, markerResult, item, left, top);
        }
        else
        {
            if (list.Font != null && markerResult != null && list.Font.Size > markerResult.alub.Height)
            {
                // apply height
                top += list.Font.Size / 2 - markerResult.alub.Height / 2;

                // adjust height
                markerResult.alub.Height += top;
            }

            DrawUnorderedMarker(list, markerResult, item, left, top);
        }

        return true;
    }

    /// <summary>
    /// A null result means an image or template marker, drawn by the marker itself one font size to
    /// the left of the text; both paths return null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float left, float top)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);

        // ----------------------------------------

        if (markerResult == null)
        {
            // draw image or template marker
            marker.Size = new SizeF(font.Size, font.Size);
            PointF location = new PointF(left - font.Size, top);
            marker.bvc(pil, location, brush, pen);
            return null;
        }

        // The bullet is placed immediately left of the text start, with its measured width.
        PointF bulletMarkerPoint = new PointF(left - markerResult.ActualSize.Width, top);
        marker.Size = markerResult.ActualSize;

        if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            // draw marker with custom string
            RectangleF rect = new RectangleF(
                bulletMarkerPoint, markerResult.ActualSize);

            pil.aloa(
                markerResult, font, pen, brush, rect, format);
        }
        else
        {
            // draw marker with symbol font
            marker.UnicodeFont = new PdfFont(
                PdfFontFamily.ZapfDingbats, font.Size);
            marker.bvc(pil, bulletMarkerPoint, brush, pen);
        }

        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float left, float top)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);

        // The marker rectangle spans the whole column, from left - pja to left, so the aligned
        // number lines up across items.
        PointF point = new PointF(left - pja, top);
        RectangleF rect = new RectangleF(point, markerResult.ActualSize);
        rect.Width = pja;
        format = AdjustMarkerFormat(marker, format);
        pil.aloa(
            markerResult, font, pen, brush, rect, format);
        return markerResult;
    }

    /// <summary>
    /// Fallback order is marker, then item, then current list font; the chosen font is written back
    /// to the marker, so later calls return it directly.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font ?? (item.Font ?? piy);
        marker.Font = font;
        return font;
    }

    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        // Same fallback order as the font, but nothing is written back to the marker.
        return marker.StringFormat ?? (item.StringFormat ?? piz);
    }

    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        return marker.Pen ?? (item.Pen ?? pix);
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        return marker.Brush ?? (item.Brush ?? piw);
    }
}
