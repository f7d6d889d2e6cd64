/*
 * Lays out a list, which may contain nested sub-lists, onto a PDF canvas or a run of pages,
 * drawing each item's marker and text and moving to further pages when content overflows. Layout
 * runs one pass per page: it raises the begin and end page events and calls LayoutOnPage.
 * LayoutOnPage walks the items depth-first, pushing a ListNestingState when an item has a sub-list
 * and popping it to restore the parent's list, index, indent, marker width and styles. LayoutItem
 * measures and draws one item and records any unfinished text or marker remainder in the shared
 * LayoutState, so the next page resumes that same item. The current* fields carry position and
 * style between these calls, so one instance holds the state of a single run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal class PdfListLayouter : GridLayoutBase
{
    /// <summary>
    /// Canvas every draw call targets; whenever a page is present it is replaced by that page's
    /// canvas.
    /// </summary>
    private PdfCanvas currentCanvas;
    /// <summary>
    /// Set only by LayoutOnPage once the root list and every open sub-list are exhausted; it ends
    /// the page loop in Layout.
    /// </summary>
    private bool finished;
    private PdfListBase currentList;
    /// <summary>
    /// Parent contexts of the open sub-lists; popping one resumes the parent list just after the
    /// item that owned the sub-list.
    /// </summary>
    private Stack<ListNestingState> nestingStack;
    /// <summary>
    /// Index into currentList.Items of the item being laid out; it survives across pages, so a new
    /// page resumes where the last one stopped.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Sum of the Indent of the root list and of every sub-list currently open.
    /// </summary>
    private float currentIndent;
    private float listHeight;
    /// <summary>
    /// Layout area of the current page; after an item splits its Y is set to 0, so the next page
    /// starts at its top.
    /// </summary>
    private RectangleF currentBounds;
    private PdfPageBase currentPage;
    /// <summary>
    /// Width is the bounds width minus the running indent, and height shrinks by each item's height
    /// inside LayoutItem.
    /// </summary>
    private SizeF availableSize;
    /// <summary>
    /// Cleared once a begin-page handler has run, so PaginateBounds then no longer overrides bounds
    /// the handler supplied.
    /// </summary>
    private bool applyPaginateBounds;
    private PdfBrush currentBrush;
    private PdfPen currentPen;
    private PdfFontBase currentFont;
    private PdfStringFormat currentFormat;
    /// <summary>
    /// Widest ordered marker of the current sorted list; every number in that list uses this width,
    /// so the text starts in one column.
    /// </summary>
    private float markerMaxWidth;

    public PdfListBase RootList
    {
        // Uses "as", so this is null when jlb() does not return a PdfListBase.
        get { return jlb() as PdfListBase; }
    }

    public PdfListLayouter(PdfListBase list) : base(list)
    {
        nestingStack = new Stack<ListNestingState>();
        applyPaginateBounds = true;
    }

    /// <summary>
    /// Zero size means that, when a page is present, Layout sizes the area from the page's client
    /// size.
    /// </summary>
    public void LayoutAtCoordinates(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    public void LayoutAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF bounds = new RectangleF(location, SizeF.Empty);
        LayoutInBounds(canvas, bounds);
    }

    /// <summary>
    /// Throws on a null canvas, then asks for OnePage layout, so Layout's page loop ends after a
    /// single pass.
    /// </summary>
    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        PdfLayoutParams layoutParams;
        int keyIndex = 5;
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", keyIndex));
        }

        currentCanvas = canvas;
        layoutParams = new PdfLayoutParams();
        layoutParams.Bounds = bounds;
        layoutParams.Format = new PdfTextLayout();
        layoutParams.Format.Layout = PdfLayoutType.OnePage;
        jle(layoutParams);
    }

    /// <summary>
    /// Resolves the bounds, sets up root styles and marker width, then loops once per page until
    /// the list is finished, a handler cancels, or the layout is OnePage.
    /// </summary>
    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        currentPage = param.Page;
        currentBounds = param.Bounds;
        RectangleF bounds = param.Bounds;
        // With no size given, the area runs from the given origin to the page's client edge; a
        // 500x700 client with origin (50,40) gives 450x660.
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

        // vvs false means no item is being resumed; vvt records the top Y that goes into the
        // result.
        LayoutState state = new LayoutState();
        state.vvs = false;
        state.vvt = currentBounds.Y;
        currentList = RootList;
        currentIndent = RootList.Indent;
        ApplyListStyle(RootList);
        // These fallbacks run after ApplyListStyle, so an explicit root brush or font still wins.
        if (RootList.Brush == null)
        {
            currentBrush = PdfBrushes.Black;
        }

        if (RootList.Font == null)
        {
            currentFont = PdfNewDocument.DefaultFont;
        }

        // Markers are measured before the first item, so the first number is already placed in the
        // shared column.
        if (currentList is PdfSortedList)
        {
            markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, nestingStack);
        }

        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;
        while (!finished)
        {
            bool cancel = RaiseBeginPageLayout(currentBounds, currentPage, currentList);
            state.vvt = currentBounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                // When a begin-page handler cancels, this page is not laid out and the loop breaks
                // below.
                state = LayoutOnPage(state);
                endArgs = RaiseEndPageLayout(currentBounds, currentPage, currentList);
                cancel = endArgs != null && endArgs.Cancel;
            }

            if (onePage || cancel)
            {
                break;
            }

            // With no page there is nothing to advance to, so the loop runs LayoutOnPage again on
            // the same canvas; once finished is set, continue just re-tests the loop condition and
            // exits.
            if (currentPage == null || finished)
            {
                continue;
            }

            // A next page supplied by the end-page handler takes precedence over the one jle
            // returns.
            if (endArgs != null && endArgs.NextPage != null)
            {
                currentPage = endArgs.NextPage;
            }
            else
            {
                currentPage = jle(currentPage);
            }

            currentCanvas = currentPage.Canvas;
            RectangleF pageBounds = param.Bounds;
            // Each new page gets its size recomputed from its own client size when the caller gave
            // none.
            if (pageBounds.Size == SizeF.Empty)
            {
                currentBounds.Size = currentPage.GetClientSize();
                currentBounds.Width -= currentBounds.X;
                currentBounds.Height -= currentBounds.Y;
            }

            if (param.Format != null && param.Format.UsePaginateBounds && applyPaginateBounds)
            {
                currentBounds = param.Format.PaginateBounds;
            }
        }

        // Emptied, so no nesting context carries into a later layout.
        nestingStack.Clear();
        // Height is the total LayoutOnPage summed on its final pass; Y is 0 if any item split onto
        // a new page.
        RectangleF resultBounds = new RectangleF(currentBounds.X, state.vvt, currentBounds.Width, listHeight);
        return new PdfLayoutResult(currentPage, resultBounds);
    }

    /// <summary>
    /// Lays out every item's number in measure-only mode and keeps the widest; numbering is offset
    /// by StartNumber, so three items starting at 9 are measured as 9, 10 and 11. It returns -1 for
    /// a list with no items.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListNestingState> stack)
    {
        float maxWidth = -1f;
        for (int index = 0; index < list.Items.Count; index++)
        {
            PdfStringLayoutResult result = CreateOrderedMarkerResult(list, list.Items[index], index + list.Marker.StartNumber, stack, true);
            if (maxWidth < result.ActualSize.Width)
            {
                maxWidth = result.ActualSize.Width;
            }
        }

        return maxWidth;
    }

    /// <summary>
    /// Only non-null values replace the current ones, so anything the list leaves unset is
    /// inherited from the enclosing level.
    /// </summary>
    private void ApplyListStyle(PdfListBase list)
    {
        if (list.Brush != null)
        {
            currentBrush = list.Brush;
        }

        if (list.Pen != null)
        {
            currentPen = list.Pen;
        }

        if (list.Font != null)
        {
            currentFont = list.Font;
        }

        if (list.StringFormat != null)
        {
            currentFormat = list.StringFormat;
        }
    }

    /// <summary>
    /// Same override rule for an item; it is applied when entering that item's sub-list, so the
    /// sub-list inherits its owner's style before its own is applied.
    /// </summary>
    private void ApplyItemStyle(PdfListItem item)
    {
        if (item.Brush != null)
        {
            currentBrush = item.Brush;
        }

        if (item.Pen != null)
        {
            currentPen = item.Pen;
        }

        if (item.Font != null)
        {
            currentFont = item.Font;
        }

        if (item.StringFormat != null)
        {
            currentFormat = item.StringFormat;
        }
    }

    /// <summary>
    /// Iterative depth-first walk over the current list and its sub-lists. It returns early when an
    /// item splits (state.vvs) and otherwise returns after the root list is done, setting finished.
    /// </summary>
    private LayoutState LayoutOnPage(LayoutState state)
    {
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = currentBounds.Y;
        float x = currentBounds.X;
        availableSize = currentBounds.Size;
        availableSize.Width -= currentIndent;
        while (true)
        {
            if (currentIndex < currentList.Items.Count)
            {
                PdfListItem item = currentList.Items[currentIndex];
                // Skipped while resuming a split item, so the begin-item event fires only once for
                // each item.
                if (currentPage != null && !state.vvs)
                {
                    RaiseBeginItemLayout(item, currentPage);
                }

                LayoutItem(ref state, x, currentList, currentIndex, currentIndent, nestingStack, item, ref itemHeight, ref y);
                totalHeight += itemHeight;
                // Returns before the end-item event and before the index moves, so the next page
                // resumes this same item.
                if (state.vvs)
                {
                    return state;
                }

                if (currentPage != null)
                {
                    RaiseEndItemLayout(item, currentPage);
                }

                // Cleared per finished item; while an item is split it stays set, so its marker is
                // not drawn again on the continuation page.
                state.vvw = false;
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    // A sorted parent also stores its marker's avmp() value and its
                    // markerMaxWidth, so the parent's column width returns on pop.
                    if (currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = currentList as PdfSortedList;
                        sortedList.Marker.CurrentIndex = currentIndex;
                        ListNestingState orderedState = new ListNestingState(currentList, currentIndex, sortedList.Marker.avmp());
                        orderedState.vvm(currentBrush);
                        orderedState.vvm(currentFont);
                        orderedState.vvm(currentFormat);
                        orderedState.vvm(currentPen);
                        orderedState.vvk = markerMaxWidth;
                        nestingStack.Push(orderedState);
                    }
                    else
                    {
                        ListNestingState nestedState = new ListNestingState(currentList, currentIndex);
                        nestedState.vvm(currentBrush);
                        nestedState.vvm(currentFont);
                        nestedState.vvm(currentFormat);
                        nestedState.vvm(currentPen);
                        nestingStack.Push(nestedState);
                    }

                    currentList = item.SubList;
                    if (currentList is PdfSortedList)
                    {
                        markerMaxWidth = GetMarkerMaxWidth(currentList as PdfSortedList, nestingStack);
                    }

                    // Set to -1 so the increment below starts the sub-list at index 0.
                    currentIndex = -1;
                    currentIndent += currentList.Indent;
                    availableSize.Width -= currentList.Indent;
                    // The item style goes first and the list style second, so the sub-list's own
                    // settings override its owner's.
                    ApplyItemStyle(item);
                    ApplyListStyle(currentList);
                }

                currentIndex++;
            }
            else if (nestingStack.Count != 0)
            {
                ListNestingState parentState = nestingStack.Pop();
                // Resumes at the item after the one that owned the finished sub-list.
                currentIndex = parentState.vvl() + 1;
                // The child's indent is removed while currentList still points to the child,
                // before it is replaced by the parent.
                currentIndent -= currentList.Indent;
                availableSize.Width += currentList.Indent;
                markerMaxWidth = parentState.vvk;
                currentBrush = parentState.vvp();
                currentPen = parentState.vvm();
                currentFont = parentState.vvq();
                currentFormat = parentState.vvr();
                currentList = parentState.vvn();
            }
            else
            {
                listHeight = totalHeight;
                finished = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Lays out one item at y + height, where height comes in as the previous item's height; y
    /// becomes this item's top and height its own height, so the next call stacks below. Text is
    /// laid out and drawn first, then the marker is positioned from where the text landed.
    /// </summary>
    private void LayoutItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListNestingState> stack, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = availableSize;
        string text = item.Text;
        string markerText = null;
        // Per-item overrides are local here and never change the current* fields that later items
        // inherit.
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

        PdfStringFormat format = currentFormat;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // Only raised when drawing to a page; a width below one font size is treated as too narrow
        // to lay out.
        if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null)
        {
            throw new Exception("Cannot draw the list items completely.");
        }

        availableSize.Height -= height;
        PdfMarkerBase marker = null;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // On a resumed item, the saved text and marker remainders replace the full strings.
        if (state.vvs)
        {
            text = state.vvu;
            markerText = state.vvv;
        }

        bool canDraw = true;
        // Only a CustomString marker with a saved remainder takes this branch; it lays out the
        // remainder and shifts the text by its width.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), availableSize);
            posX += markerResult.ActualSize.Width;
            state.vvx = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, stack, item);
            // A null result comes from image and template markers, whose size
            // CreateUnorderedMarkerResult set to a font-size square.
            if (markerResult == null)
            {
                PdfMarker unorderedMarker = marker as PdfMarker;
                posX += unorderedMarker.Size.Width;
                state.vvx = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (currentPage != null)
                {
                    // With a page, the marker must fit within the remaining height for the item to
                    // be drawn.
                    canDraw = markerHeight < availableSize.Height;
                }
            }
            else
            {
                // Sorted lists shift by the shared column width rather than this number's own
                // width, so all texts align.
                if (list is PdfSortedList)
                {
                    posX += markerMaxWidth;
                    state.vvx = markerMaxWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.vvx = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < availableSize.Height;
                }

                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
        }

        // On a first pass markerText is null, so this forces drawing and overrides the fit checks
        // above; they only take effect on a resumed item.
        if (IsNullOrEmpty(markerText))
        {
            canDraw = true;
        }

        if (text != null && canDraw)
        {
            // Text width is the available width minus the marker width minus the text indent,
            // using the item's indent when it is nonzero: 400 - 20 - 10 = 370.
            textSize = availableSize;
            textSize.Width -= state.vvx;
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
                throw new Exception("Cannot draw the list items completely.");
            }

            float textX = posX;
            // Right-to-left text moves back by the marker width, and by the indent too for right
            // or centre alignment.
            if (marker.RightToLeft)
            {
                textX -= state.vvx;
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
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

            // Without a page, text is forced to left alignment on a clone, so the caller's format
            // object is not altered.
            if (currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            currentCanvas.bux(textResult, font, pen, brush, textBounds, format);
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        // The row is as tall as the taller of the text and the marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        // The item is complete only when neither text nor marker left a remainder and drawing was
        // allowed.
        if ((textResult == null || IsNullOrEmpty(textResult.Remainder)) && (markerResult == null || IsNullOrEmpty(markerResult.Remainder)) && canDraw)
        {
            state.vvs = false;
        }
        else
        {
            // Split: y and height are zeroed so the continuation starts at the top of the next
            // page. If the whole text came back as remainder, nothing fit, so the marker is not
            // drawn here.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.vvu = textResult.Remainder;
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.vvu = null;
            }
            else
            {
                state.vvu = item.Text;
            }

            if (markerResult != null)
            {
                state.vvv = markerResult.Remainder;
            }
            else
            {
                state.vvv = null;
            }

            // vvs makes LayoutOnPage return and resume this item, and the Y values restart at 0
            // for the new page.
            state.vvs = true;
            state.vvt = 0f;
            currentBounds.Y = 0f;
        }

        // vvy is the marker's anchor: the text's left edge shifted for alignment. With posX 50,
        // width 300 and text width 100, centre gives 150 and right gives 250.
        if (textResult != null)
        {
            state.vvy = posX;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.vvy = posX + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.vvy = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // Right-to-left puts the marker past the end of the text, plus the text indent.
            if (marker.RightToLeft)
            {
                state.vvy += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.vvy += item.TextIndent;
                }
                else
                {
                    state.vvy += textIndent;
                }

                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    state.vvy -= indent;
                }
            }
        }

        // CustomString markers are drawn whenever a layout result exists, ignoring canDraw and
        // vvw, and then the method returns.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, state.vvy);
                state.vvw = true;
                state.vvx = markerResult.ActualSize.Width;
            }

            return;
        }

        // Other markers are drawn at most once per item and only when drawing is allowed.
        if (canDraw && !state.vvw)
        {
            state.vvw = DrawMarker(list, item, markerResult, posY, state.vvy);
            if (list is PdfSortedList)
            {
                state.vvx = markerResult.ActualSize.Width;
            }
            else
            {
                state.vvx = (marker as PdfMarker).Size.Width;
            }
        }
    }

    /// <summary>
    /// Same result as string.IsNullOrEmpty.
    /// </summary>
    private static bool IsNullOrEmpty(string text)
    {
        if (text != null)
        {
            return text == string.Empty;
        }

        return true;
    }

    private void RaiseEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        RootList.avne(args);
    }

    private void RaiseBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        RootList.avne(args);
    }

    /// <summary>
    /// Returns null when the event is disabled or there is no page; Layout treats null as not
    /// cancelled and gets the next page from jle.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (RootList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            RootList.bjo((EndPageLayoutEventArgs)args);
        }

        return args;
    }

    /// <summary>
    /// The handler may cancel the page or replace the bounds; once it has run, PaginateBounds is
    /// disabled for the rest of the run.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (RootList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            RootList.bjo((BeginPageLayoutEventArgs)args);
            cancel = args.Cancel;
            currentBounds = args.Bounds;
            applyPaginateBounds = false;
        }

        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListNestingState> stack, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (list is PdfSortedList)
        {
            result = CreateOrderedMarkerResult(list, item, index, stack, false);
        }
        else
        {
            SizeF size = SizeF.Empty;
            result = CreateUnorderedMarkerResult(list, item, ref size);
        }

        return result;
    }

    /// <summary>
    /// CustomString lays out the marker text; image and template give no result and set a square
    /// size of font.Size; every other style lays out the avpd() symbol in ZapfDingbats. A pen
    /// widens cbz by its width on each side: 8x8 with a 1-wide pen gives 10x10.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF size)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, font, format, availableSize);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                size = new SizeF(font.Size, font.Size);
                marker.Size = size;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                size = new SizeF(font.Size, font.Size);
                marker.Size = size;
                break;
            default:
                PdfFont symbolFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                result = layouter.Layout(marker.avpd(), symbolFont, null, availableSize);
                marker.Size = result.ActualSize;
                if (marker.Pen != null)
                {
                    result.cbz = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                }

                break;
        }

        return result;
    }

    /// <summary>
    /// Builds avmp() plus Suffix, or an empty string for style None. With MarkerHierarchy it walks
    /// the stack from the innermost parent outward, prepending each parent's vvo() and Delimiter.
    /// The walk stops at a non-sorted parent, a parent with style None, or after the first parent
    /// without MarkerHierarchy.
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListNestingState> stack, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string text = string.Empty;
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = string.Concat(sortedList.Marker.avmp(), sortedList.Marker.Suffix);
        }

        if (sortedList.MarkerHierarchy)
        {
            ListNestingState[] states = stack.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                ListNestingState nestingState = states[i];
                sortedList = nestingState.vvn() as PdfSortedList;
                if (sortedList == null || sortedList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                marker = sortedList.Marker;
                text = string.Concat(nestingState.vvo(), marker.Delimiter, text);
                if (!sortedList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        sortedList = list as PdfSortedList;
        marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        SizeF size = new SizeF(availableSize.Width, availableSize.Height);
        // Measuring uses the full width; drawing uses the shared column width and the adjusted
        // format, so numbers right-align within it.
        if (!measureOnly)
        {
            size.Width = markerMaxWidth;
            format = AdjustMarkerFormat(marker, format);
        }

        return layouter.Layout(text, font, format, size);
    }

    /// <summary>
    /// Works on a clone or a new format, so a shared format is not changed. Without its own format,
    /// a marker is right-aligned, or left-aligned when right-to-left; with no page, it is always
    /// left-aligned.
    /// </summary>
    private PdfStringFormat AdjustMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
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

        if (currentPage == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        // Centres the marker vertically when the list font is taller than it: font 12 and marker
        // height 8 move y down by 2. The method always returns true.
        if (list.Font != null && markerResult != null && list.Font.Size > markerResult.cbz.Height)
        {
            y += list.Font.Size / 2f - markerResult.cbz.Height / 2f;
            markerResult.cbz.Height += y;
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
    /// x is the text-side anchor, so the marker is drawn to its left. Image and template markers
    /// (null result) occupy a font-size square ending at x. It always returns null.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        if (markerResult == null)
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF markerLocation = new PointF(x - font.Size, y);
            marker.avpd(currentCanvas, markerLocation, brush, pen);
            return null;
        }

        PointF location = new PointF(x - markerResult.ActualSize.Width, y);
        marker.Size = markerResult.ActualSize;
        if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
            currentCanvas.bux(markerResult, font, pen, brush, markerBounds, format);
        }
        else
        {
            marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
            marker.avpd(currentCanvas, location, brush, pen);
        }

        return null;
    }

    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        // The box starts one column width left of x and is exactly that wide, so right-aligned
        // numbers end at the same position.
        PointF location = new PointF(x - markerMaxWidth, y);
        RectangleF markerBounds = new RectangleF(location, markerResult.ActualSize);
        markerBounds.Width = markerMaxWidth;
        format = AdjustMarkerFormat(marker, format);
        currentCanvas.bux(markerResult, font, pen, brush, markerBounds, format);
        return markerResult;
    }

    /// <summary>
    /// Resolves marker, then item, then current font, and stores the result in marker.Font, so
    /// later calls return that font even for items with a different font.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font;
        if (marker.Font == null)
        {
            font = item.Font;
            if (item.Font == null)
            {
                font = currentFont;
            }
        }

        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Same marker, then item, then current fallback chain, without storing the result back.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            format = item.StringFormat;
            if (item.StringFormat == null)
            {
                format = currentFormat;
            }
        }

        return format;
    }

    /// <summary>
    /// Marker, then item, then current pen, with nothing stored back.
    /// </summary>
    private PdfPen GetMarkerPen(PdfMarkerBase marker, PdfListItem item)
    {
        PdfPen pen = marker.Pen;
        if (marker.Pen == null)
        {
            pen = item.Pen;
            if (item.Pen == null)
            {
                pen = currentPen;
            }
        }

        return pen;
    }

    /// <summary>
    /// Marker, then item, then current brush, with nothing stored back.
    /// </summary>
    private PdfBrush GetMarkerBrush(PdfMarkerBase marker, PdfListItem item)
    {
        PdfBrush brush = marker.Brush;
        if (marker.Brush == null)
        {
            brush = item.Brush;
            if (item.Brush == null)
            {
                brush = currentBrush;
            }
        }

        return brush;
    }
}
