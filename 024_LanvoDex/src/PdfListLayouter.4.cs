/*
 * Lays out a possibly nested PDF list of bulleted or numbered items, either onto a bare canvas in
 * one pass or across a run of pages. The LayoutAt and LayoutInBounds entry points build one-page
 * params, while Layout drives a page loop. That loop raises the begin-page event, calls
 * LayoutOnPage, raises the end-page event and then moves to the next page. LayoutOnPage walks the
 * items depth first, pushing a ListStackEntry that saves the parent list, item index and drawing
 * settings when it enters a sub list, and restoring them on the way back. DrawItem measures and
 * draws each marker and text; when an item does not fit, it stores the leftover text in the
 * LayoutState so the next page resumes that same item. The fields currentList, currentItemIndex,
 * indentWidth, availableSize, markerWidth, the current brush, pen, font and format, and
 * hasOverflowed persist between passes, and hasOverflowed becoming true is what ends the page
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal partial class PdfListLayouter : GridLayouterBase
{
    /// <summary>
    /// Uses an as cast, so it yields null rather than throwing when jnf() returns something other
    /// than a PdfListBase. Events are raised on this root list even while a nested sub list is
    /// being drawn.
    /// </summary>
    public PdfListBase CurrentList
    {
        get
        {
            return jnf() as PdfListBase;
        }
    }

    /// <summary>
    /// isBeforeFirstPage stays true until a begin-page event has been raised, and until then Layout
    /// may switch to the format's PaginateBounds on a page change.
    /// </summary>
    public PdfListLayouter(PdfListBase list)
        : base(list)
    {
        listStack = new Stack<ListStackEntry>();
        isBeforeFirstPage = true;
    }

    /// <summary>
    /// Passes a zero-size rectangle, which Layout treats as a layout without a size limit.
    /// </summary>
    public void LayoutAt(PdfCanvas canvas, float x, float y)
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

    public void LayoutInBounds(PdfCanvas canvas, RectangleF bounds)
    {
        // A canvas is required because this path may run without a page, and then every drawing
        // call goes to currentCanvas.
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        }
        currentCanvas = canvas;
        PdfLayoutParams param = new PdfLayoutParams();
        param.Bounds = bounds;
        param.Format = new PdfTextLayout();
        // OnePage makes Layout break out of its page loop after the first pass.
        param.Format.Layout = PdfLayoutType.OnePage;
        jni(param);
    }

    protected override PdfLayoutResult Layout(PdfLayoutParams param)
    {
        currentPage = param.Page;
        remainingBounds = param.Bounds;
        // With an empty size, the space runs from the given point to the page's client edge; for
        // example, origin (50, 100) on a 500x700 client area gives a width of 450 and a height of
        // 600.
        if (param.Bounds.Size == SizeF.Empty && currentPage != null)
        {
            remainingBounds.Size = currentPage.GetClientSize();
            remainingBounds.Width -= remainingBounds.X;
            remainingBounds.Height -= remainingBounds.Y;
        }
        if (currentPage != null)
        {
            currentCanvas = currentPage.Canvas;
        }

        // state.wfi holds the top Y reported in the result, and state.wfh marks an item left
        // unfinished on the previous page.
        LayoutState state = new LayoutState();
        state.wfh = false;
        state.wfi = remainingBounds.Y;
        currentList = CurrentList;
        indentWidth = CurrentList.Indent;
        SetCurrentParameters(CurrentList);
        // SetCurrentParameters never assigns nulls, so these defaults apply only when the list
        // itself has no brush or font.
        if (CurrentList.Brush == null)
        {
            currentBrush = PdfBrushes.Black;
        }
        if (CurrentList.Font == null)
        {
            currentFont = PdfNewDocument.DefaultFont;
        }
        // Numbered markers share one column as wide as the widest marker, so that width must be
        // known before any item is drawn.
        if (currentList is PdfSortedList)
        {
            markerWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listStack);
        }

        bool isOnePage = param.Format.Layout == PdfLayoutType.OnePage;
        // hasOverflowed becomes true only once every item at every nesting level has been laid
        // out; a cancel from either page event or a OnePage layout also ends the loop.
        while (!hasOverflowed)
        {
            bool cancel = BeforePageLayout(remainingBounds, currentPage, currentList);
            state.wfi = remainingBounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutOnPage(state);
                endArgs = AfterPageLayouted(remainingBounds, currentPage, currentList);
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (isOnePage || cancel)
            {
                break;
            }
            // Without a page there is nothing to advance to, so the loop only re-tests
            // hasOverflowed.
            if (currentPage == null || hasOverflowed)
            {
                continue;
            }

            // An end-page handler may pick the next page itself; otherwise jni supplies one from
            // the current page.
            if (endArgs != null && endArgs.NextPage != null)
            {
                currentPage = endArgs.NextPage;
            }
            else
            {
                currentPage = jni(currentPage);
            }
            currentCanvas = currentPage.Canvas;
            // Resizes the space for the new page from the same offsets; DrawItem sets
            // remainingBounds.Y to 0 when an item splits, so the full client height is used from
            // the top.
            if (param.Bounds.Size == SizeF.Empty)
            {
                remainingBounds.Size = currentPage.GetClientSize();
                remainingBounds.Width -= remainingBounds.X;
                remainingBounds.Height -= remainingBounds.Y;
            }
            // PaginateBounds replaces the bounds only while no begin-page event has been raised.
            if (param.Format != null && param.Format.UsePaginateBounds && isBeforeFirstPage)
            {
                remainingBounds = param.Format.PaginateBounds;
            }
        }

        // Clearing the stack lets a later layout start from the root list. layoutHeight is only
        // set on the final pass, as the sum of item heights drawn on that pass.
        listStack.Clear();
        RectangleF resultBounds = new RectangleF(remainingBounds.X, state.wfi, remainingBounds.Width, layoutHeight);
        return new PdfLayoutResult(currentPage, resultBounds);
    }

    /// <summary>
    /// Measures every item's marker numbered from StartNumber and keeps the widest, so "12." sets
    /// the column width rather than "9."; returns -1 for a list with no items.
    /// </summary>
    private float GetMarkerMaxWidth(PdfSortedList list, Stack<ListStackEntry> stack)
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
    /// Overwrites only the settings the list defines, so unset ones are inherited from the
    /// enclosing scope.
    /// </summary>
    private void SetCurrentParameters(PdfListBase list)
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
            currentStringFormat = list.StringFormat;
        }
    }

    /// <summary>
    /// Same inheritance rule at item level; LayoutOnPage applies it to the parent item before the
    /// sub list, so the sub list's own settings win.
    /// </summary>
    private void SetCurrentParameters(PdfListItem item)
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
            currentStringFormat = item.StringFormat;
        }
    }

    /// <summary>
    /// Resumes from currentItemIndex and currentList, which persist across pages, and returns
    /// either when an item splits or when everything is done. itemHeight carries the previous
    /// item's height into DrawItem, which uses it to place the next item.
    /// </summary>
    private LayoutState LayoutOnPage(LayoutState state)
    {
        float itemHeight = 0f;
        float totalHeight = 0f;
        float y = remainingBounds.Y;
        float x = remainingBounds.X;
        availableSize = remainingBounds.Size;
        // indentWidth is the sum of the indents of all open levels, so the usable width shrinks
        // with depth.
        availableSize.Width -= indentWidth;

        while (true)
        {
            if (currentItemIndex < currentList.Items.Count)
            {
                PdfListItem item = currentList.Items[currentItemIndex];
                // On a resumed split item the begin-item event was already raised on the earlier
                // page, so it is skipped.
                if (currentPage != null && !state.wfh)
                {
                    BeforeItemLayout(item, currentPage);
                }
                DrawItem(ref state, x, currentList, currentItemIndex, indentWidth, listStack, item, ref itemHeight, ref y);
                totalHeight += itemHeight;
                // currentItemIndex is not advanced here, so the next page continues this same item
                // from the remainder saved in state.
                if (state.wfh)
                {
                    return state;
                }
                if (currentPage != null)
                {
                    AfterItemLayouted(item, currentPage);
                }
                // state.wfl set means the marker for the current item was already drawn; clearing
                // it lets the next item draw its own marker.
                state.wfl = false;

                // Before entering a sub list, the parent position and settings are saved. For
                // numbered lists this also saves the parent's marker value at this index, which
                // CreateOrderedMarkerResult later reads through wfd as the prefix of a
                // hierarchical number, together with the parent's marker column width.
                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = currentList as PdfSortedList;
                        sortedList.Marker.CurrentIndex = currentItemIndex;
                        ListStackEntry entry = new ListStackEntry(currentList, currentItemIndex, sortedList.Marker.awir());
                        entry.wfb(currentBrush);
                        entry.wfb(currentFont);
                        entry.wfb(currentStringFormat);
                        entry.wfb(currentPen);
                        entry.wez = markerWidth;
                        listStack.Push(entry);
                    }
                    else
                    {
                        ListStackEntry entry = new ListStackEntry(currentList, currentItemIndex);
                        entry.wfb(currentBrush);
                        entry.wfb(currentFont);
                        entry.wfb(currentStringFormat);
                        entry.wfb(currentPen);
                        listStack.Push(entry);
                    }

                    currentList = item.SubList;
                    if (currentList is PdfSortedList)
                    {
                        markerWidth = GetMarkerMaxWidth(currentList as PdfSortedList, listStack);
                    }
                    // Set to -1 because the increment below makes it 0, the first item of the sub
                    // list.
                    currentItemIndex = -1;
                    // For example, a root indent of 10 with a sub list indent of 15 places sub
                    // items at 25.
                    indentWidth += currentList.Indent;
                    availableSize.Width -= currentList.Indent;
                    SetCurrentParameters(item);
                    SetCurrentParameters(currentList);
                }
                currentItemIndex++;
            }
            else if (listStack.Count != 0)
            {
                ListStackEntry entry = listStack.Pop();
                currentItemIndex = entry.wfa() + 1;
                // The indent must be removed while currentList is still the sub list, before it is
                // reassigned below.
                indentWidth -= currentList.Indent;
                availableSize.Width += currentList.Indent;
                markerWidth = entry.wez;
                currentBrush = entry.wfe();
                currentPen = entry.wfb();
                currentFont = entry.wff();
                currentStringFormat = entry.wfg();
                currentList = entry.wfc();
            }
            else
            {
                // All levels are done: this pass's height becomes the result height and the Layout
                // loop stops.
                layoutHeight = totalHeight;
                hasOverflowed = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Draws one item's text and marker at the position below the previous item. On return, height
    /// and y describe this item, or they are both zero when the item split and must continue at the
    /// top of the next page.
    /// </summary>
    private void DrawItem(ref LayoutState state, float x, PdfListBase list, int index, float indent, Stack<ListStackEntry> stack, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // height and y still hold the previous item's height and top on entry, so the previous top
        // 100 with height 14 gives 114.
        float posY = height + y;
        float posX = indent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF size = availableSize;
        string text = item.Text;
        string markerText = null;

        // Item-level settings apply only to this call and leave the inherited current settings
        // unchanged.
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
        PdfStringFormat format = currentStringFormat;
        if (item.StringFormat != null)
        {
            format = item.StringFormat;
        }

        // Laying out on a page fails when the width left after indenting is below the font size.
        if ((availableSize.Width <= 0f || availableSize.Width < font.Size) && currentPage != null)
        {
            throw new Exception(PdfNamedAction.b("", 3));
        }

        // Shrinking the height by the previous item's height is how the remaining page space is
        // tracked from item to item.
        availableSize.Height -= height;
        PdfMarkerBase marker;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }

        // A resumed item uses the leftover text and marker text saved when it split.
        if (state.wfh)
        {
            text = state.wfj;
            markerText = state.wfk;
        }

        bool canDraw = true;
        // A leftover custom-string marker is laid out again, and its width shifts the text.
        if (markerText != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerFormat(marker, item), availableSize);
            posX += markerResult.ActualSize.Width;
            state.wfm = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            canDraw = true;
        }
        else
        {
            markerResult = CreateMarkerResult(index, list, stack, item);
            // A null result means an image or template marker, whose size
            // CreateUnorderedMarkerResult set to a square of the font size.
            if (markerResult == null)
            {
                posX += (marker as PdfMarker).Size.Width;
                state.wfm = (marker as PdfMarker).Size.Width;
                markerHeight = (marker as PdfMarker).Size.Height;
                if (currentPage != null)
                {
                    canDraw = markerHeight < availableSize.Height;
                }
            }
            else
            {
                // Numbered text starts after the shared marker column, so every item's text aligns
                // regardless of its own number's width.
                if (list is PdfSortedList)
                {
                    posX += markerWidth;
                    state.wfm = markerWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.wfm = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null)
                {
                    // On a page the marker must be strictly shorter than the remaining height,
                    // otherwise it is deferred.
                    canDraw = markerHeight < availableSize.Height;
                }
                if (markerResult.Empty)
                {
                    canDraw = false;
                }
            }
        }

        // For a fresh item markerText is null, so canDraw is always true and the text is tried.
        // The marker-height results above only take effect when a resumed item carries leftover
        // marker text.
        if (markerText == null || markerText == string.Empty)
        {
            canDraw = true;
        }

        if (text != null && canDraw)
        {
            // The text width is the available width minus the marker width minus the indent, where
            // the item's TextIndent wins when non-zero; for example, 400 - 20 - 5 = 375.
            size = availableSize;
            size.Width -= state.wfm;
            if (item.TextIndent != 0f)
            {
                size.Width -= item.TextIndent;
            }
            else
            {
                size.Width -= textIndent;
            }
            if ((size.Width <= 0f || size.Width < font.Size) && currentPage != null)
            {
                throw new Exception(PdfNamedAction.b("", 3));
            }

            float textX = posX;
            // Right-to-left text starts back at the marker's left edge, and right- or
            // center-aligned text moves back further by the level indent.
            if (marker.RightToLeft)
            {
                textX -= state.wfm;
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

            // Without a page the format is cloned before forcing left alignment, so the shared
            // format object is not changed.
            if (currentPage == null && format != null)
            {
                format = (PdfStringFormat)format.Clone();
                format.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, font, format, size);
            RectangleF textBounds = new RectangleF(textX, posY, size.Width, size.Height);
            currentCanvas.ceb(textResult, font, pen, brush, textBounds, format);
            // y becomes this item's top so the next call's posY equals this top plus this item's
            // height.
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        height = textHeight < markerHeight ? markerHeight : textHeight;

        // The item is finished only if neither the text nor the marker left a remainder and it
        // could be drawn.
        bool fits = (textResult == null || IsNullOrEmptyText(textResult.Remainder))
            && (markerResult == null || IsNullOrEmptyText(markerResult.Remainder))
            && canDraw;
        if (fits)
        {
            state.wfh = false;
        }
        else
        {
            // The split item is resumed at the top of the next page, so positions reset to zero
            // and the remainders are stored.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.wfj = textResult.Remainder;
                // When the remainder equals the whole text, nothing was drawn, so the marker is
                // also held back for the next page.
                if (textResult.Remainder == item.Text)
                {
                    canDraw = false;
                }
            }
            else if (canDraw)
            {
                state.wfj = null;
            }
            else
            {
                state.wfj = item.Text;
            }

            if (markerResult == null)
            {
                state.wfk = null;
            }
            else
            {
                state.wfk = markerResult.Remainder;
            }
            state.wfh = true;
            state.wfi = 0f;
            remainingBounds.Y = 0f;
        }

        // state.wfn is the X where the marker's right edge meets the text; for example, centering
        // 100 wide text in 300 from posX 30 gives 30 + 150 - 50 = 130.
        if (textResult != null)
        {
            state.wfn = posX;
            if (format != null)
            {
                switch (format.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.wfn = posX + size.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.wfn = posX + size.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            if (marker.RightToLeft)
            {
                state.wfn += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                {
                    state.wfn += item.TextIndent;
                }
                else
                {
                    state.wfn += textIndent;
                }
                if (format != null && (format.Alignment == PdfTextAlignment.Right || format.Alignment == PdfTextAlignment.Center))
                {
                    state.wfn -= indent;
                }
            }
        }

        // A custom-string marker is drawn on every call that produced a marker result, including
        // resumed pieces of it, and then returns before the marker-drawn check.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, posY, state.wfn);
                state.wfl = true;
                state.wfm = markerResult.ActualSize.Width;
            }
            return;
        }

        // Skips the marker when the item was deferred or when its marker was already drawn on an
        // earlier page.
        if (!canDraw || state.wfl)
        {
            return;
        }
        state.wfl = DrawMarker(list, item, markerResult, posY, state.wfn);
        if (list is PdfSortedList)
        {
            state.wfm = markerResult.ActualSize.Width;
        }
        else
        {
            state.wfm = (marker as PdfMarker).Size.Width;
        }
    }

    private static bool IsNullOrEmptyText(string value)
    {
        return value == null || value == string.Empty;
    }

    /// <summary>
    /// Raised on the root list through CurrentList, not on the sub list being drawn.
    /// </summary>
    private void AfterItemLayouted(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs args = new EndItemLayoutEventArgs(item, page);
        CurrentList.awje(args);
    }

    private void BeforeItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs args = new BeginItemLayoutEventArgs(item, page);
        CurrentList.awje(args);
    }

    /// <summary>
    /// Returns null when the event is off or there is no page, and Layout reads that as no cancel
    /// and no chosen next page.
    /// </summary>
    private ListEndPageLayoutEventArgs AfterPageLayouted(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        ListEndPageLayoutEventArgs args = null;
        if (CurrentList.RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            args = new ListEndPageLayoutEventArgs(result, list);
            CurrentList.bso(args);
        }
        return args;
    }

    /// <summary>
    /// A handler may move or resize the bounds and cancel the page; the first raised event clears
    /// isBeforeFirstPage.
    /// </summary>
    private bool BeforePageLayout(RectangleF bounds, PdfPageBase page, PdfListBase list)
    {
        bool cancel = false;
        if (CurrentList.RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, list);
            CurrentList.bso(args);
            cancel = args.Cancel;
            remainingBounds = args.Bounds;
            isBeforeFirstPage = false;
        }
        return cancel;
    }

    private PdfStringLayoutResult CreateMarkerResult(int index, PdfListBase list, Stack<ListStackEntry> stack, PdfListItem item)
    {
        if (list is PdfSortedList)
        {
            return CreateOrderedMarkerResult(list, item, index, stack, false);
        }
        SizeF markerSize = SizeF.Empty;
        return CreateUnorderedMarkerResult(list, item, ref markerSize);
    }

    /// <summary>
    /// A custom-string marker lays out its text, an image or template marker gets a font-size
    /// square with a null result, and any other style lays out a ZapfDingbats glyph. For a glyph, a
    /// marker pen grows ckd by twice the pen width on each axis, so an 8x10 glyph with a 1-wide pen
    /// gives 10x12.
    /// </summary>
    private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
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
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(font.Size, font.Size);
                marker.Size = markerSize;
                break;
            default:
                {
                    PdfFont markerFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
                    result = layouter.Layout(marker.awlm(), markerFont, null, availableSize);
                    marker.Size = result.ActualSize;
                    if (marker.Pen != null)
                    {
                        result.ckd = new SizeF(result.ActualSize.Width + 2f * marker.Pen.Width, result.ActualSize.Height + 2f * marker.Pen.Width);
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Builds the number text, plus its suffix unless the style is None. With MarkerHierarchy it
    /// walks saved parents from the innermost outward, since ToArray on a stack yields the top
    /// first, prefixing each parent's value and delimiter. It stops at a parent that is not
    /// numbered or not hierarchical; for example, the parent value "2" with delimiter "." and the
    /// own text "3." gives "2.3.".
    /// </summary>
    private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase list, PdfListItem item, int index, Stack<ListStackEntry> stack, bool isMeasuring)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string markerText = string.Empty;
        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            markerText = sortedList.Marker.awir() + sortedList.Marker.Suffix;
        }

        if (sortedList.MarkerHierarchy)
        {
            ListStackEntry[] entries = stack.ToArray();
            for (int i = 0; i < entries.Length; i++)
            {
                ListStackEntry entry = entries[i];
                PdfSortedList parentList = entry.wfc() as PdfSortedList;
                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }
                markerText = entry.wfd() + parentList.Marker.Delimiter + markerText;
                if (!parentList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);
        SizeF size = new SizeF(availableSize.Width, availableSize.Height);
        // Measuring uses the full available width, while drawing uses the shared column width with
        // the marker alignment.
        if (!isMeasuring)
        {
            size.Width = markerWidth;
            format = SetMarkerStringFormat(marker, format);
        }
        return layouter.Layout(markerText, font, format, size);
    }

    /// <summary>
    /// Works on a copy so the marker's or item's format stays untouched. Without a marker format,
    /// numbers are right-aligned so they end at the column edge, or left-aligned for right-to-left;
    /// without a page, alignment is always left.
    /// </summary>
    private PdfStringFormat SetMarkerStringFormat(PdfOrderedMarker marker, PdfStringFormat format)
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

        if (currentPage == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult markerResult, float y, float x)
    {
        // A marker shorter than the list font is centered against it; for example, font size 12
        // with a marker height of 8 moves it down by 2.
        if (list.Font != null && markerResult != null && list.Font.Size > markerResult.ckd.Height)
        {
            y += list.Font.Size / 2f - markerResult.ckd.Height / 2f;
            markerResult.ckd.Height += y;
        }

        if (list is PdfSortedList)
        {
            DrawOrderedMarker(list, markerResult, item, x, y);
        }
        else
        {
            DrawUnorderedMarker(list, markerResult, item, x, y);
        }
        // Always reports true, and DrawItem stores that as the marker-drawn flag.
        return true;
    }

    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase list, PdfStringLayoutResult markerResult, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase font = GetMarkerFont(marker, item);
        PdfPen pen = GetMarkerPen(marker, item);
        PdfBrush brush = GetMarkerBrush(marker, item);
        PdfStringFormat format = GetMarkerFormat(marker, item);

        // An image or template marker is drawn as a font-size square ending at x.
        if (markerResult == null)
        {
            marker.Size = new SizeF(font.Size, font.Size);
            PointF imageLocation = new PointF(x - font.Size, y);
            marker.awlm(currentCanvas, imageLocation, brush, pen);
            return null;
        }

        // The marker ends at x, the point DrawItem computed where the text begins.
        PointF location = new PointF(x - markerResult.ActualSize.Width, y);
        marker.Size = markerResult.ActualSize;
        if (marker.Style != PdfUnorderedMarkerStyle.CustomString)
        {
            marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, font.Size);
            marker.awlm(currentCanvas, location, brush, pen);
        }
        else
        {
            RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
            currentCanvas.ceb(markerResult, font, pen, brush, bounds, format);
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
        // The number is drawn in the shared column that spans from x - markerWidth to x.
        PointF location = new PointF(x - markerWidth, y);
        RectangleF bounds = new RectangleF(location, markerResult.ActualSize);
        bounds.Width = markerWidth;
        format = SetMarkerStringFormat(marker, format);
        currentCanvas.ceb(markerResult, font, pen, brush, bounds, format);
        return markerResult;
    }

    /// <summary>
    /// Resolves the font as marker, then item, then current, and writes it back to marker.Font.
    /// Later calls for other items therefore stop at the marker and reuse the first resolved font.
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
    /// Same marker, item and current fallback as the font, but nothing is written back to the
    /// marker.
    /// </summary>
    private PdfStringFormat GetMarkerFormat(PdfMarkerBase marker, PdfListItem item)
    {
        PdfStringFormat format = marker.StringFormat;
        if (marker.StringFormat == null)
        {
            format = item.StringFormat;
            if (item.StringFormat == null)
            {
                format = currentStringFormat;
            }
        }
        return format;
    }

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
