/*
 * Lays out a list and its nested sublists onto one or more PDF pages, or onto a bare canvas, using
 * an explicit stack instead of recursion. LayoutList runs a per-page loop that raises begin and
 * end page events and calls LayoutItems, which walks items and pushes a ListNestingEntry for each
 * sublist it enters. LayoutItem measures and draws one item's marker and text, and when something
 * does not fit it stores the leftover text in ListLayoutState so the next page resumes at the same
 * item. Fields such as currentList, currentIndex, indent, clientSize, allMaxWidth, the drawing
 * settings and finished persist across pages, so LayoutItems picks up where the previous page
 * stopped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

/// <summary>
/// Lays out a PdfListBase object.
/// </summary>
internal partial class PdfListLayouter : LayoutBase
{
    /// <summary>
    /// Current list.
    /// </summary>
    public PdfListBase ResolveList()
    {
        // The as-cast yields null when the laid-out element is not a PdfListBase.
        return GetElement() as PdfListBase;
    }

    /// <summary>
    /// applyPaginateBounds starts true and is cleared permanently once a begin-page handler
    /// supplies its own bounds.
    /// </summary>
    public PdfListLayouter(PdfListBase owner) : base(owner)
    {
        stack = new Stack<ListNestingEntry>();
        applyPaginateBounds = true;
    }

    /// <summary>
    /// Uses an empty size, which LayoutList replaces with the page client size only when a page is
    /// present.
    /// </summary>
    public void DrawListAtCoordinates(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF rectangle = new RectangleF(location, SizeF.Empty);
        DrawListInBounds(canvas, rectangle);
    }

    public void DrawListAtLocation(PdfCanvas canvas, PointF point)
    {
        RectangleF rectangle = new RectangleF(point, SizeF.Empty);
        DrawListInBounds(canvas, rectangle);
    }

    /// <summary>
    /// Lays the list out once on the given canvas; the OnePage layout type stops LayoutList after a
    /// single pass, even if items remain.
    /// </summary>
    public void DrawListInBounds(PdfCanvas canvas, RectangleF rectangle)
    {
        string argumentName = "canvas";

        if (canvas == null)
        {
            throw new ArgumentNullException(argumentName);
        }

        // Kept as the drawing target when no page is supplied, because LayoutList overwrites
        // canvas only when a page exists.
        this.canvas = canvas;

        PdfLayoutParams pdfLayoutParams = new PdfLayoutParams();
        pdfLayoutParams.Bounds = rectangle;
        pdfLayoutParams.Format = new PdfTextLayout();
        pdfLayoutParams.Format.Layout = PdfLayoutType.OnePage;

        Layout(pdfLayoutParams);
    }

    protected override PdfLayoutResult LayoutList(PdfLayoutParams param)
    {
        page = param.Page;
        bounds = param.Bounds;
        RectangleF paramBounds = param.Bounds;

        // An empty size means "fill the page": the client size minus the origin, e.g. client
        // 500x700 at (50,100) gives 450x600.
        if (paramBounds.Size == SizeF.Empty && page != null)
        {
            bounds.Size = page.GetClientSize();
            bounds.Width -= bounds.X;
            bounds.Height -= bounds.Y;
        }

        if (page != null)
        {
            canvas = page.Canvas;
        }

        ListLayoutState state = new ListLayoutState();
        state.PageBreak = false;
        state.Y = bounds.Y;
        currentList = ResolveList();
        // The starting indent is the top list's; LayoutItems adds each sublist's Indent while
        // descending and subtracts it again on return.
        indent = ResolveList().Indent;
        SetParameters(ResolveList());

        // SetParameters leaves a field unchanged when the list value is null, so these lines fall
        // back to black and the document default font.
        if (ResolveList().Brush == null)
        {
            brush = PdfBrushes.Black;
        }

        if (ResolveList().Font == null)
        {
            font = PdfNewDocument.DefaultFont;
        }

        // The widest number marker is measured up front so every marker of a numbered list shares
        // one column width and the item texts line up.
        if (currentList is PdfSortedList)
        {
            allMaxWidth = GetItemsMaxWidth(currentList as PdfSortedList, stack);
        }

        bool isOnePage = param.Format.Layout == PdfLayoutType.OnePage;

        while (!finished)
        {
            // The begin-page handler may cancel the page or replace bounds; state.Y is then
            // re-read from the possibly changed bounds.
            bool isCancel = RaiseBeginPageLayout(bounds, page, currentList);
            state.Y = bounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;

            if (!isCancel)
            {
                state = LayoutItems(state);
                endArgs = RaiseEndPageLayout(bounds, page, currentList);
                isCancel = endArgs != null && endArgs.Cancel;
            }

            // A one-page layout or a cancel from either event stops the loop, even with items
            // left.
            if (isOnePage || isCancel)
            {
                break;
            }

            // Without a page there is nothing to advance to, so the loop repeats LayoutItems on
            // the same canvas until finished ends it.
            if (page == null || finished)
            {
                continue;
            }

            // A next page chosen by the end-page handler takes precedence over GetNextPage.
            if (endArgs != null && endArgs.NextPage != null)
            {
                page = endArgs.NextPage;
            }
            else
            {
                page = GetNextPage(page);
            }

            canvas = page.Canvas;

            // The size is recomputed per page only when the caller gave an empty size. bounds.Y
            // was zeroed at the page break, so effectively only X is subtracted.
            if (param.Bounds.Size == SizeF.Empty)
            {
                bounds.Size = page.GetClientSize();
                bounds.Width -= bounds.X;
                bounds.Height -= bounds.Y;
            }

            // Paginate bounds apply only while no begin-page handler has replaced the bounds.
            if (param.Format != null && param.Format.UsePaginateBounds && applyPaginateBounds)
            {
                bounds = param.Format.PaginateBounds;
            }
        }

        // Clearing the stack keeps nesting entries from leaking into a later layout with this
        // layouter.
        stack.Clear();
        // The height is layoutedHeight, which is only the height accumulated on the final page's
        // pass.
        return new PdfLayoutResult(page, new RectangleF(bounds.X, state.Y, bounds.Width, layoutedHeight));
    }

    /// <summary>
    /// Measures each item's marker with isMeasure true, so at full client width and without the
    /// forced alignment, and keeps the widest. Numbers start at Marker.StartNumber, so markers "9."
    /// and "10." give the width of "10.". An empty list returns -1.
    /// </summary>
    private float GetItemsMaxWidth(PdfSortedList owner, Stack<ListNestingEntry> stack)
    {
        float maxWidth = -1;
        int index = 0;

        while (index < owner.Items.Count)
        {
            PdfStringLayoutResult res = GetListMarkerSize(owner, owner.Items[index], index + owner.Marker.StartNumber, stack, true);
            if (maxWidth < res.ActualSize.Width)
            {
                maxWidth = res.ActualSize.Width;
            }

            index++;
        }

        return maxWidth;
    }

    /// <summary>
    /// Overwrites only the settings the list defines; null values keep whatever the enclosing level
    /// set.
    /// </summary>
    private void SetParameters(PdfListBase owner)
    {
        if (owner.Brush != null)
        {
            brush = owner.Brush;
        }

        if (owner.Font != null)
        {
            font = owner.Font;
        }

        if (owner.Pen != null)
        {
            pen = owner.Pen;
        }

        if (owner.StringFormat != null)
        {
            format = owner.StringFormat;
        }
    }

    /// <summary>
    /// Same override rule for an item. LayoutItems applies the parent item's settings before the
    /// sublist's own, so the sublist wins where both are set.
    /// </summary>
    private void SetParameters(PdfListItem owner)
    {
        if (owner.Brush != null)
        {
            brush = owner.Brush;
        }

        if (owner.Font != null)
        {
            font = owner.Font;
        }

        if (owner.Pen != null)
        {
            pen = owner.Pen;
        }

        if (owner.StringFormat != null)
        {
            format = owner.StringFormat;
        }
    }

    /// <summary>
    /// Walks items through the currentList and currentIndex fields rather than locals, so returning
    /// on a page break leaves the position intact for the next page's call.
    /// </summary>
    private ListLayoutState LayoutItems(ListLayoutState state)
    {
        PdfListItem currentItem = null;
        float itemHeight = 0;
        float resultHeight = 0;
        // After a page break bounds.Y is 0, so the first item on a new page starts at the top.
        float y = bounds.Y;
        float x = bounds.X;

        // The usable width is reduced by the accumulated indent of all enclosing levels.
        clientSize = bounds.Size;
        clientSize.Width -= indent;

        while (true)
        {
            if (currentIndex < currentList.Items.Count)
            {
                currentItem = currentList.Items[currentIndex];

                // When resuming a broken item, the begin-item event is skipped so it fires only
                // once per item.
                if (page != null && !state.PageBreak)
                {
                    BeginItem(currentItem, page);
                }

                // LayoutItem updates itemHeight and y by reference; the next item is placed at y
                // plus that height.
                LayoutItem(ref state, x, currentList, currentIndex, indent, stack, currentItem, ref itemHeight, ref y);
                resultHeight += itemHeight;

                // Returns before EndItem and before currentIndex advances, so the same item
                // continues on the next page.
                if (state.PageBreak)
                {
                    return state;
                }

                if (page != null)
                {
                    EndItem(currentItem, page);
                }

                // Cleared so the next item draws its own marker.
                state.MarkerWritten = false;

                // Only non-empty sublists are entered; an empty one is skipped like a plain item.
                if (currentItem.SubList != null && currentItem.SubList.Items.Count > 0)
                {
                    ListNestingEntry entry;
                    if (currentList is PdfSortedList)
                    {
                        PdfSortedList sortedList = currentList as PdfSortedList;
                        // Pointing the marker at this item makes GetNumberText return the parent's
                        // number, which is saved so child markers can prefix it in hierarchical
                        // numbering.
                        sortedList.Marker.CurrentIndex = currentIndex;
                        entry = new ListNestingEntry(currentList, currentIndex, sortedList.Marker.GetNumberText());
                        entry.SetBrush(brush);
                        entry.SetFont(font);
                        entry.SetStringFormat(format);
                        entry.SetPen(pen);
                        // Saves the parent's column width so it can be restored when the sublist
                        // finishes.
                        entry.MarkerWidth = allMaxWidth;
                    }
                    else
                    {
                        entry = new ListNestingEntry(currentList, currentIndex);
                        entry.SetBrush(brush);
                        entry.SetFont(font);
                        entry.SetStringFormat(format);
                        entry.SetPen(pen);
                    }
                    stack.Push(entry);

                    currentList = currentItem.SubList;

                    if (currentList is PdfSortedList)
                    {
                        allMaxWidth = GetItemsMaxWidth(currentList as PdfSortedList, stack);
                    }

                    // Set to -1 because the increment below brings it to 0, the sublist's first
                    // item.
                    currentIndex = -1;
                    // The indent accumulates, e.g. parent 10 plus child 15 gives 25 for the child
                    // items.
                    indent += currentList.Indent;
                    clientSize.Width -= currentList.Indent;
                    SetParameters(currentItem);
                    SetParameters(currentList);
                }

                currentIndex++;
            }
            else if (stack.Count == 0)
            {
                layoutedHeight = resultHeight;
                finished = true;
                return state;
            }
            else
            {
                // Pops back to the parent list and resumes after the item that owned the sublist.
                // The indent and width are restored using the child's Indent before currentList
                // switches back, so this order matters.
                ListNestingEntry snp = stack.Pop();
                currentIndex = snp.GetIndex() + 1;
                indent -= currentList.Indent;
                clientSize.Width += currentList.Indent;
                allMaxWidth = snp.MarkerWidth;
                brush = snp.GetBrush();
                pen = snp.GetPen();
                font = snp.GetFont();
                format = snp.GetStringFormat();
                currentList = snp.GetList();
            }
        }
    }

    /// <summary>
    /// Lays out one item. height and y arrive as the previous item's height and top and leave as
    /// this item's. state carries remainders and marker placement across pages.
    /// </summary>
    private void LayoutItem(ref ListLayoutState state, float x, PdfListBase list, int index, float listIndent, Stack<ListNestingEntry> nesting, PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float textIndent = list.TextIndent;
        // The item's top is just below the previous item: previous top plus previous height.
        float posY = height + y;
        float posX = listIndent + x;
        float textHeight = 0;
        float markerHeight = 0;
        SizeF textSize = clientSize;
        string text = item.Text;
        string markerText = null;

        // Item-level brush, pen, font and format override the inherited ones for this item only.
        PdfBrush itemBrush = brush;
        if (item.Brush != null)
        {
            itemBrush = item.Brush;
        }

        PdfPen itemPen = pen;
        if (item.Pen != null)
        {
            itemPen = item.Pen;
        }

        PdfFontBase itemFont = font;
        if (item.Font != null)
        {
            itemFont = item.Font;
        }

        PdfStringFormat itemFormat = format;
        if (item.StringFormat != null)
        {
            itemFormat = item.StringFormat;
        }

        // With a page, the layout fails when less width remains than one font-size unit.
        if ((clientSize.Width <= 0 || clientSize.Width < itemFont.Size) && page != null)
        {
            throw new Exception("The list item does not fit in the available width.");
        }

        // The remaining height shrinks by the previous item's height; fit checks below compare
        // against it.
        clientSize.Height -= height;

        PdfMarkerBase marker;
        if (list is PdfList)
        {
            marker = (list as PdfList).Marker;
        }
        else
        {
            marker = (list as PdfSortedList).Marker;
        }
        // Null for numbered lists; the unordered-only branches below rely on that.
        PdfMarker unorderedMarker = marker as PdfMarker;

        // When resuming after a page break, the leftover text and marker text from the previous
        // page are laid out instead of the full strings.
        if (state.PageBreak)
        {
            text = state.RemainingText;
            markerText = state.RemainingMarkerText;
        }

        bool fits = true;

        // A leftover custom-string marker is laid out again as text and treated as fitting.
        if (markerText != null && unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetMarkerFont(marker, item), GetMarkerStringFormat(marker, item), clientSize);
            posX += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
            fits = true;
        }
        else
        {
            // Otherwise the marker is measured fresh; the result is null for image and template
            // markers, which are sized from the font instead.
            markerResult = GetListMarkerSize(index, list, nesting, item);

            if (markerResult == null)
            {
                posX += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;

                if (page != null)
                {
                    // A marker fits only when its height is strictly less than the remaining
                    // height.
                    fits = markerHeight < clientSize.Height;
                }
            }
            else
            {
                // Numbered lists advance by the shared column width so all item texts start at the
                // same x.
                if (list is PdfSortedList)
                {
                    posX += allMaxWidth;
                    state.MarkerWidth = allMaxWidth;
                }
                else
                {
                    posX += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }

                markerHeight = markerResult.ActualSize.Height;

                if (page != null)
                {
                    fits = markerHeight < clientSize.Height;
                }

                // An empty layout result means none of the marker fit.
                if (markerResult.Empty)
                {
                    fits = false;
                }
            }
        }

        // IsEmpty treats null as empty, so fits is forced true whenever no marker remainder was
        // carried over, including for every fresh item.
        if (IsEmpty(markerText))
        {
            fits = true;
        }

        if (text != null && fits)
        {
            textSize = clientSize;
            // The text width is the client width minus the marker and the indent, with a nonzero
            // item TextIndent taking precedence; e.g. 400 - 20 - 5 = 375.
            textSize.Width -= state.MarkerWidth;

            if (item.TextIndent != 0)
            {
                textSize.Width -= item.TextIndent;
            }
            else
            {
                textSize.Width -= textIndent;
            }

            if ((textSize.Width <= 0 || textSize.Width < itemFont.Size) && page != null)
            {
                throw new Exception("The list item does not fit in the available width.");
            }

            float textX = posX;

            // Right to left, the text is moved back over the marker, and for right or centred text
            // also back over the list indent.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;

                if (itemFormat != null
                    && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                {
                    textX -= listIndent;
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

            // Without a page the format is cloned before it is forced to left alignment, leaving
            // the shared format object unchanged.
            if (page == null && itemFormat != null)
            {
                itemFormat = (PdfStringFormat)itemFormat.Clone();
                itemFormat.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, itemFont, itemFormat, textSize);
            RectangleF textBounds = new RectangleF(textX, posY, textSize.Width, textSize.Height);
            canvas.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, textBounds, itemFormat);
            // Recording this item's top lets the caller place the next item at y plus height.
            y = posY;
            textHeight = textResult.ActualSize.Height;
        }

        // The item's height is the taller of text and marker.
        height = textHeight < markerHeight ? markerHeight : textHeight;

        bool isTextDone = textResult == null || IsEmpty(textResult.Remainder);
        bool isMarkerDone = markerResult == null || IsEmpty(markerResult.Remainder);

        if (isTextDone && isMarkerDone && fits)
        {
            state.PageBreak = false;
        }
        else
        {
            // On a break, positions are zeroed so the continuation starts at the top of the next
            // page.
            y = 0;
            height = 0;

            if (textResult != null)
            {
                state.RemainingText = textResult.Remainder;

                // If none of the text was placed, fits is cleared so the marker is drawn with the
                // text on the next page instead of alone here.
                if (textResult.Remainder == item.Text)
                {
                    fits = false;
                }
            }
            else if (fits)
            {
                state.RemainingText = null;
            }
            else
            {
                // The marker did not fit and no text was laid out, so the whole item text carries
                // over.
                state.RemainingText = item.Text;
            }

            if (markerResult == null)
            {
                state.RemainingMarkerText = null;
            }
            else
            {
                state.RemainingMarkerText = markerResult.Remainder;
            }

            state.PageBreak = true;
            state.Y = 0;
            // Zeroing bounds.Y makes LayoutItems and LayoutList start the next page from the top.
            bounds.Y = 0;
        }

        // MarkerX is the x at which the marker's right edge is placed; the draw helpers subtract
        // the marker width from it.
        if (textResult != null)
        {
            state.MarkerX = posX;

            if (itemFormat != null)
            {
                switch (itemFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        // Keeps the marker beside centred text, e.g. posX 30, width 300, text 100
                        // gives 30 + 150 - 50 = 130.
                        state.MarkerX = posX + textSize.Width / 2 - textResult.ActualSize.Width / 2;
                        break;
                    case PdfTextAlignment.Right:
                        state.MarkerX = posX + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }

            // Right to left, the marker moves past the end of the text, plus the text indent,
            // minus the list indent for right or centred text.
            if (marker.RightToLeft)
            {
                state.MarkerX += textResult.ActualSize.Width;

                if (item.TextIndent != 0)
                {
                    state.MarkerX += item.TextIndent;
                }
                else
                {
                    state.MarkerX += textIndent;
                }

                if (itemFormat != null
                    && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                {
                    state.MarkerX -= listIndent;
                }
            }
        }

        // Custom-string markers are drawn whenever a layout exists, so a split marker continues
        // across pages.
        if (unorderedMarker != null && unorderedMarker.Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                SetPositions(list, item, markerResult, posY, state.MarkerX);
                state.MarkerWritten = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
        }
        else if (fits && !state.MarkerWritten)
        {
            state.MarkerWritten = SetPositions(list, item, markerResult, posY, state.MarkerX);

            if (list is PdfSortedList)
            {
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            else
            {
                state.MarkerWidth = unorderedMarker.Size.Width;
            }
        }
    }

    /// <summary>
    /// Null counts as empty.
    /// </summary>
    private static bool IsEmpty(string text)
    {
        if (text != null)
        {
            return text == string.Empty;
        }
        return true;
    }

    /// <summary>
    /// The event is raised on the top-level list even for items of nested sublists.
    /// </summary>
    private void EndItem(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs eilea = new EndItemLayoutEventArgs(item, page);
        this.ResolveList().RaiseEndItemLayout(eilea);
    }

    private void BeginItem(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs bilea = new BeginItemLayoutEventArgs(item, page);
        this.ResolveList().RaiseBeginItemLayout(bilea);
    }

    /// <summary>
    /// Returns null when the event is switched off or there is no page; LayoutList then treats the
    /// page as not cancelled and calls GetNextPage.
    /// </summary>
    private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase format)
    {
        if (this.ResolveList().RaiseEndPageLayout && page != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(page, bounds);
            ListEndPageLayoutEventArgs args = new ListEndPageLayoutEventArgs(result, format);
            this.ResolveList().RaiseEndPage(args);
            return args;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// A handler may replace the bounds, which also disables paginate bounds for the rest of this
    /// layouter's use.
    /// </summary>
    private bool RaiseBeginPageLayout(RectangleF bounds, PdfPageBase page, PdfListBase format)
    {
        if (this.ResolveList().RaiseBeginPageLayout && page != null)
        {
            ListBeginPageLayoutEventArgs args = new ListBeginPageLayoutEventArgs(bounds, page, format);
            this.ResolveList().RaiseBeginPage(args);
            bool result = args.Cancel;
            this.bounds = args.Bounds;
            applyPaginateBounds = false;
            return result;
        }
        return false;
    }

    /// <summary>
    /// Numbered lists go through the number-text overload with isMeasure false; all others go
    /// through the unordered one.
    /// </summary>
    private PdfStringLayoutResult GetListMarkerSize(int index, PdfListBase owner, Stack<ListNestingEntry> stack, PdfListItem item)
    {
        PdfStringLayoutResult result = null;
        if (owner is PdfSortedList)
        {
            result = GetListMarkerSize(owner, item, index, stack, false);
        }
        else
        {
            SizeF size = SizeF.Empty;
            result = GetListMarkerSize(owner, item, ref size);
        }
        return result;
    }

    /// <summary>
    /// Custom strings are laid out as text. Image and template markers get a square of the font
    /// size and return null. Other styles lay out a ZapfDingbats glyph and record its size; a pen
    /// widens the extended size on each side, e.g. 10x12 with pen 1 becomes 12x14.
    /// </summary>
    private PdfStringLayoutResult GetListMarkerSize(PdfListBase owner, PdfListItem item, ref SizeF size)
    {
        PdfList pdfList = owner as PdfList;
        PdfMarker marker = pdfList.Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat stringFormat = GetMarkerStringFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfUnorderedMarkerStyle style = marker.Style;
        switch (style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, markerFont, stringFormat, clientSize);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
            case PdfUnorderedMarkerStyle.CustomTemplate:
                size = new SizeF(markerFont.Size, markerFont.Size);
                marker.Size = size;
                break;
            default:
                {
                    PdfFont zapfFont = new PdfFont(PdfFontFamily.ZapfDingbats, markerFont.Size);
                    result = layouter.Layout(marker.GetMarkerText(), zapfFont, null, clientSize);
                    marker.Size = result.ActualSize;
                    if (marker.Pen != null)
                    {
                        result.ExtendedSize = new SizeF(result.ActualSize.Width + 2 * marker.Pen.Width,
                                                        result.ActualSize.Height + 2 * marker.Pen.Width);
                    }
                    break;
                }
        }
        return result;
    }

    /// <summary>
    /// Builds the number text plus suffix, or empty for style None. With MarkerHierarchy, parent
    /// numbers are prepended innermost first, stopping at an unnumbered or unordered parent, or
    /// after one without hierarchy; e.g. 1, 3, 2 with "." gives "1.3.2.".
    /// </summary>
    private PdfStringLayoutResult GetListMarkerSize(PdfListBase owner, PdfListItem item, int index, Stack<ListNestingEntry> stack, bool isMeasure)
    {
        PdfSortedList sortedList = owner as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        marker.CurrentIndex = index;
        string text = string.Empty;

        if (sortedList.Marker.Style != PdfNumberStyle.None)
        {
            text = string.Concat(sortedList.Marker.GetNumberText(), sortedList.Marker.Suffix);
        }

        if (sortedList.MarkerHierarchy)
        {
            ListNestingEntry[] entries = stack.ToArray();
            for (int i = 0; i < entries.Length; i++)
            {
                ListNestingEntry entry = entries[i];
                PdfSortedList parentList = entry.GetList() as PdfSortedList;
                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                {
                    break;
                }

                text = string.Concat(entry.GetNumberText(), parentList.Marker.Delimiter, text);

                if (!parentList.MarkerHierarchy)
                {
                    break;
                }
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfFontBase markerFont = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerStringFormat(marker, item);
        SizeF finalSize = new SizeF(clientSize.Width, clientSize.Height);

        // When measuring, the full client width is used; when drawing, the text is confined to the
        // shared column and realigned.
        if (!isMeasure)
        {
            finalSize.Width = allMaxWidth;
            markerFormat = ModifyMarkerFormat(marker, markerFormat);
        }

        return layouter.Layout(text, markerFont, markerFormat, finalSize);
    }

    /// <summary>
    /// Works on a clone so the marker's or item's format is not mutated. Right alignment, or left
    /// for right to left, applies only when the marker has no format of its own, and with no page
    /// the format is always left-aligned.
    /// </summary>
    private PdfStringFormat ModifyMarkerFormat(PdfOrderedMarker marker, PdfStringFormat format)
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

        if (page == null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }

        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker, the marker is shifted down to centre it, e.g.
    /// font 12 and height 8 add 2. The return is always true.
    /// </summary>
    private bool SetPositions(PdfListBase owner, PdfListItem item, PdfStringLayoutResult result, float y, float x)
    {
        if (owner.Font != null && result != null && owner.Font.Size > result.ExtendedSize.Height)
        {
            y += owner.Font.Size / 2 - result.ExtendedSize.Height / 2;
            result.ExtendedSize.Height += y;
        }

        if (owner is PdfSortedList)
        {
            DrawOrderedMarker(owner, result, item, x, y);
        }
        else
        {
            DrawUnorderedMarker(owner, result, item, x, y);
        }

        return true;
    }

    /// <summary>
    /// x is the marker's right edge. Without a layout result the marker is a font-size square drawn
    /// at x minus that size.
    /// </summary>
    private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase listBase, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfList pdfList = listBase as PdfList;
        PdfMarker pdfMarker = pdfList.Marker;
        PdfFontBase fontBase = GetMarkerFont(pdfMarker, item);
        PdfPen markerPen = GetMarkerPen(pdfMarker, item);
        PdfBrush markerBrush = GetMarkerBrush(pdfMarker, item);
        PdfStringFormat markerFormat = GetMarkerStringFormat(pdfMarker, item);

        if (result == null)
        {
            pdfMarker.Size = new SizeF(fontBase.Size, fontBase.Size);
            PointF location = new PointF(x - fontBase.Size, y);
            pdfMarker.Draw(canvas, location, markerBrush, markerPen);
            return null;
        }

        PointF point = new PointF(x - result.ActualSize.Width, y);
        pdfMarker.Size = result.ActualSize;

        if (pdfMarker.Style != PdfUnorderedMarkerStyle.CustomString)
        {
            // Glyph styles are drawn with a ZapfDingbats font at the marker font's size.
            pdfMarker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, fontBase.Size);
            pdfMarker.Draw(canvas, point, markerBrush, markerPen);
        }
        else
        {
            RectangleF rectangle = new RectangleF(point, result.ActualSize);
            canvas.DrawStringLayoutResult(result, fontBase, markerPen, markerBrush, rectangle, markerFormat);
        }

        return null;
    }

    /// <summary>
    /// The number is drawn in a column of width allMaxWidth ending at x, so right-aligned numbers
    /// line up by their right edges.
    /// </summary>
    private PdfStringLayoutResult DrawOrderedMarker(PdfListBase listBase, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = listBase as PdfSortedList;
        PdfOrderedMarker marker = sortedList.Marker;
        PdfFontBase fontBase = GetMarkerFont(marker, item);
        PdfStringFormat markerFormat = GetMarkerStringFormat(marker, item);
        PdfPen markerPen = GetMarkerPen(marker, item);
        PdfBrush markerBrush = GetMarkerBrush(marker, item);
        PointF point = new PointF(x - allMaxWidth, y);
        RectangleF rectangle = new RectangleF(point, result.ActualSize);
        rectangle.Width = allMaxWidth;
        markerFormat = ModifyMarkerFormat(marker, markerFormat);
        canvas.DrawStringLayoutResult(result, fontBase, markerPen, markerBrush, rectangle, markerFormat);
        return result;
    }

    /// <summary>
    /// Resolution order is marker, then item, then inherited font. The result is written back to
    /// the marker, so later calls reuse the font found for the first item.
    /// </summary>
    private PdfFontBase GetMarkerFont(PdfMarkerBase markerBase, PdfListItem item)
    {
        PdfFontBase pdfFontBase = markerBase.Font;
        if (markerBase.Font == null)
        {
            pdfFontBase = item.Font;
            if (item.Font == null)
            {
                pdfFontBase = font;
            }
        }
        markerBase.Font = pdfFontBase;
        return pdfFontBase;
    }

    /// <summary>
    /// Same precedence as the font, without writing the result back to the marker; the pen and
    /// brush getters below follow the same order.
    /// </summary>
    private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase markerBase, PdfListItem item)
    {
        PdfStringFormat pdfStringFormat = markerBase.StringFormat;
        if (markerBase.StringFormat == null)
        {
            pdfStringFormat = item.StringFormat;
            if (item.StringFormat == null)
            {
                pdfStringFormat = format;
            }
        }
        return pdfStringFormat;
    }

    private PdfPen GetMarkerPen(PdfMarkerBase markerBase, PdfListItem item)
    {
        PdfPen pdfPen = markerBase.Pen;
        if (markerBase.Pen == null)
        {
            pdfPen = item.Pen;
            if (item.Pen == null)
            {
                pdfPen = pen;
            }
        }
        return pdfPen;
    }

    private PdfBrush GetMarkerBrush(PdfMarkerBase markerBase, PdfListItem item)
    {
        PdfBrush pdfBrush = markerBase.Brush;
        if (markerBase.Brush == null)
        {
            pdfBrush = item.Brush;
            if (item.Brush == null)
            {
                pdfBrush = brush;
            }
        }
        return pdfBrush;
    }
}
