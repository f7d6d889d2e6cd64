/*
 * Lays out and draws a possibly nested bulleted or numbered list, either onto one canvas or across
 * pages. The public draw methods and the base layout call enter LayoutPage, which runs one page at
 * a time: it raises page events, calls LayoutItems, then picks the next page. LayoutItems walks
 * the list tree depth-first, using an explicit stack of parent states instead of recursion, and
 * calls Draw for each item. The current list, item index, indent, marker column width and
 * inherited styles are instance fields, so a page break resumes at the same item with the leftover
 * text held in LayoutState.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;

internal class ListLayouter : GridLayoutBase
{
    /// <summary>
    /// Target surface; set from the caller's canvas for direct drawing, otherwise replaced by each
    /// page's canvas.
    /// </summary>
    private PdfCanvas graphics;
    /// <summary>
    /// Set only when every item in the whole tree, nested ones included, has been laid out; ends
    /// the page loop.
    /// </summary>
    private bool finished;
    /// <summary>
    /// The list currently being walked, which may be a nested sublist, unlike CurrentList which is
    /// always the root element.
    /// </summary>
    private PdfListBase list;
    /// <summary>
    /// Saved parent positions and styles; pushed when entering a sublist, popped when it runs out
    /// of items.
    /// </summary>
    private Stack<ListNestingState> listStack;
    /// <summary>
    /// Index into the current list; a field so it survives page breaks and the same item is resumed
    /// on the next page.
    /// </summary>
    private int itemIndex;
    /// <summary>
    /// Total left offset for the current nesting depth, the sum of the Indent of every list on the
    /// path.
    /// </summary>
    private float indent;
    private float resultHeight;
    private RectangleF bounds;
    private PdfPageBase currentPage;
    /// <summary>
    /// Space left for items on this page: width is reduced by the indent, and height is reduced by
    /// each drawn item.
    /// </summary>
    private SizeF size;
    /// <summary>
    /// Stays true until a begin-page handler runs; while true, paginate bounds from the layout
    /// format may replace the bounds for later pages.
    /// </summary>
    private bool isIgnoreCheckLength;
    private PdfBrush brush;
    private PdfPen pen;
    private PdfFontBase listFont;
    private PdfStringFormat stringFormat;
    /// <summary>
    /// Width of the number column of the current sorted list, measured as the widest marker among
    /// its items.
    /// </summary>
    private float textIndent;

    public PdfListBase CurrentList
    {
        // The root element given to the base class, as opposed to the list field that follows
        // nesting.
        get { return GetElement() as PdfListBase; }
    }

    public ListLayouter(PdfListBase list)
        : base(list)
    {
        this.listStack = new Stack<ListNestingState>();
        // Paginate bounds are honoured until a begin-page handler takes control of the bounds.
        this.isIgnoreCheckLength = true;
    }

    /// <summary>
    /// Draws at a point with an empty size; with no page, the area is not resized and the width
    /// checks in Draw do not throw.
    /// </summary>
    public void DrawAt(PdfCanvas canvas, float x, float y)
    {
        PointF location = new PointF(x, y);
        RectangleF layoutRectangle = new RectangleF(location, SizeF.Empty);
        this.DrawInRectangle(canvas, layoutRectangle);
    }

    public void DrawAtPoint(PdfCanvas canvas, PointF location)
    {
        RectangleF layoutRectangle = new RectangleF(location, SizeF.Empty);
        this.DrawInRectangle(canvas, layoutRectangle);
    }

    /// <summary>
    /// Forces OnePage layout, so LayoutPage makes a single pass and returns even if text is left
    /// over.
    /// </summary>
    public void DrawInRectangle(PdfCanvas canvas, RectangleF layoutRectangle)
    {
        if (canvas == null)
            throw new ArgumentNullException("canvas");
        // Set before Layout because, without a page, LayoutPage keeps this canvas as the drawing
        // target.
        this.graphics = canvas;
        PdfLayoutParams stateParams = new PdfLayoutParams();
        stateParams.Bounds = layoutRectangle;
        stateParams.Format = new PdfTextLayout();
        stateParams.Format.Layout = PdfLayoutType.OnePage;
        this.Layout(stateParams);
    }

    protected override PdfLayoutResult LayoutPage(PdfLayoutParams param)
    {
        currentPage = param.Page;
        bounds = param.Bounds;
        RectangleF paramBounds = param.Bounds;
        // An empty size means "use the rest of the page": for a client size of 500x700 and bounds
        // at (50,100), the area becomes 450x600.
        if (paramBounds.Size == SizeF.Empty && currentPage != null)
        {
            bounds.Size = currentPage.GetClientSize();
            bounds.Width -= bounds.X;
            bounds.Height -= bounds.Y;
        }
        if (currentPage != null)
            graphics = currentPage.Canvas;

        LayoutState state = new LayoutState();
        state.PageEnded = false;
        state.Y = bounds.Y;
        list = CurrentList;
        indent = CurrentList.Indent;
        // Copies the root list's non-null styles; the two checks below only fill in black and the
        // default font when the list gives none.
        setPropertiesOfListBase(CurrentList);
        if (CurrentList.Brush == null)
            brush = PdfBrushes.Black;
        if (CurrentList.Font == null)
            listFont = PdfNewDocument.DefaultFont;
        // The number column is measured up front so every item's text starts at the same x.
        if (list is PdfSortedList)
            textIndent = GetTextIndent(list as PdfSortedList, listStack);
        bool onePage = param.Format.Layout == PdfLayoutType.OnePage;

        // One pass per page; LayoutItems returns either when the tree is done or when an item
        // overflows the page.
        while (!finished)
        {
            // A begin-page handler may cancel or replace the bounds; state.Y is reset after it so
            // the handler's bounds take effect.
            bool cancel = CallBeginPageLayout(bounds, currentPage, list);
            state.Y = bounds.Y;
            ListEndPageLayoutEventArgs endArgs = null;
            if (!cancel)
            {
                state = LayoutItems(state);
                endArgs = CallEndPageLayout(bounds, currentPage, list);
                // A null result means no handler ran, which counts as not cancelled.
                cancel = endArgs != null && endArgs.Cancel;
            }
            if (onePage || cancel)
                break;
            // When finished is true, continue simply re-tests the loop condition and leaves it.
            if (currentPage == null || finished)
                continue;

            // An end-page handler can choose the next page; otherwise the base class supplies one.
            if (endArgs != null && endArgs.NextPage != null)
                currentPage = endArgs.NextPage;
            else
                currentPage = GetNextPage(currentPage);
            graphics = currentPage.Canvas;
            RectangleF pageBounds = param.Bounds;
            // The area is recomputed from the new page's client size only when the caller gave no
            // explicit size.
            if (pageBounds.Size == SizeF.Empty)
            {
                bounds.Size = currentPage.GetClientSize();
                bounds.Width -= bounds.X;
                bounds.Height -= bounds.Y;
            }
            if (param.Format != null && param.Format.UsePaginateBounds && isIgnoreCheckLength)
                bounds = param.Format.PaginateBounds;
        }

        // Cleared so stale parent states cannot leak into a later layout with this instance.
        listStack.Clear();
        // The result rectangle starts at the last item's top and uses the summed height of all
        // drawn items.
        RectangleF resultBounds = new RectangleF(bounds.X, state.Y, bounds.Width, resultHeight);
        return new PdfLayoutResult(currentPage, resultBounds);
    }

    /// <summary>
    /// Lays out every item's full marker text, including parent prefixes, and keeps the widest;
    /// returns -1 for a list with no items.
    /// </summary>
    private float GetTextIndent(PdfSortedList list, Stack<ListNestingState> test)
    {
        float indent = -1f;
        for (int index = 0; index < list.Items.Count; index++)
        {
            PdfStringLayoutResult result_marker = GetStringLayoutResult(list, list.Items[index], index + list.Marker.StartNumber, test, true);
            if (indent < result_marker.ActualSize.Width)
                indent = result_marker.ActualSize.Width;
        }
        return indent;
    }

    /// <summary>
    /// Copies only non-null styles, so a sublist without its own brush, pen, font or format
    /// inherits the current ones.
    /// </summary>
    private void setPropertiesOfListBase(PdfListBase li)
    {
        if (li.Brush != null)
            brush = li.Brush;
        if (li.Pen != null)
            pen = li.Pen;
        if (li.Font != null)
            listFont = li.Font;
        if (li.StringFormat != null)
            stringFormat = li.StringFormat;
    }

    /// <summary>
    /// Applies the parent item's non-null styles before entering its sublist, ahead of the
    /// sublist's own styles.
    /// </summary>
    private void SetFormattingStyles(PdfListItem item)
    {
        if (item.Brush != null)
            brush = item.Brush;
        if (item.Pen != null)
            pen = item.Pen;
        if (item.Font != null)
            listFont = item.Font;
        if (item.StringFormat != null)
            stringFormat = item.StringFormat;
    }

    /// <summary>
    /// Draws items from itemIndex onward until the tree ends or the page fills; height and y are
    /// carried between Draw calls so each item starts below the previous one.
    /// </summary>
    private LayoutState LayoutItems(LayoutState state)
    {
        float height = 0f;
        float totalHeight = 0f;
        float y = bounds.Y;
        float x = bounds.X;
        size = bounds.Size;
        // Items are narrowed by the cumulative indent before any drawing.
        size.Width -= indent;

        while (true)
        {
            if (itemIndex < list.Items.Count)
            {
                PdfListItem item = list.Items[itemIndex];
                if (currentPage != null && !state.PageEnded)
                    CallBeginItemLayout(item, currentPage);
                // Draw sets height to this item's height and y to its top; the next item's top is
                // their sum, e.g. top 100 plus height 14 gives 114.
                Draw(ref state, x, list, itemIndex, indent, listStack, item, ref height, ref y);
                totalHeight += height;
                // Returns before itemIndex++ so the next page redraws the same item using the
                // remaining text in state.
                if (state.PageEnded)
                    return state;
                if (currentPage != null)
                    CallEndItemLayout(item, currentPage);
                // Reset only after an item fully fits, so a marker drawn before a page break is
                // not drawn again for the continuation.
                state.IsMarkerDrawn = false;

                if (item.SubList != null && item.SubList.Items.Count > 0)
                {
                    if (list is PdfSortedList)
                    {
                        PdfSortedList sortedList = list as PdfSortedList;
                        sortedList.Marker.CurrentIndex = itemIndex;
                        // Stores the parent's number text so nested markers can use it as a prefix
                        // when MarkerHierarchy is on.
                        ListNestingState sortedInfo = new ListNestingState(list, itemIndex, sortedList.Marker.GetNumber());
                        sortedInfo.SetBrush(brush);
                        sortedInfo.SetFont(listFont);
                        sortedInfo.SetFormat(stringFormat);
                        sortedInfo.SetPen(pen);
                        // Saved so the parent's number column width can be restored when returning
                        // from the sublist.
                        sortedInfo.MarkerWidth = textIndent;
                        listStack.Push(sortedInfo);
                    }
                    else
                    {
                        ListNestingState subList = new ListNestingState(list, itemIndex);
                        subList.SetBrush(brush);
                        subList.SetFont(listFont);
                        subList.SetFormat(stringFormat);
                        subList.SetPen(pen);
                        listStack.Push(subList);
                    }

                    list = item.SubList;
                    if (list is PdfSortedList)
                        textIndent = GetTextIndent(list as PdfSortedList, listStack);
                    // Set to -1 because itemIndex++ below moves it to 0, the first child.
                    itemIndex = -1;
                    indent += list.Indent;
                    size.Width -= list.Indent;
                    // Item styles are applied before the sublist's own styles, so the sublist's
                    // non-null values win.
                    SetFormattingStyles(item);
                    setPropertiesOfListBase(list);
                }
                itemIndex++;
            }
            else if (listStack.Count != 0)
            {
                // Sublist exhausted: resume at the parent item after the one that owns this
                // sublist.
                ListNestingState oldList = listStack.Pop();
                itemIndex = oldList.GetIndex() + 1;
                // Done before list is replaced, so the indent of the sublist just left is the
                // amount removed.
                indent -= list.Indent;
                size.Width += list.Indent;
                textIndent = oldList.MarkerWidth;
                brush = oldList.GetBrush();
                pen = oldList.GetPen();
                listFont = oldList.GetFont();
                stringFormat = oldList.GetFormat();
                list = oldList.GetList();
            }
            else
            {
                // Only reached once the stack is empty and the root list has no more items.
                resultHeight = totalHeight;
                finished = true;
                return state;
            }
        }
    }

    /// <summary>
    /// Lays out one item's text inside the remaining area and draws it with its marker; on overflow
    /// it records what is left in state and marks the page as ended.
    /// </summary>
    private void Draw(ref LayoutState state, float x, PdfListBase list,
                int listItemNum, float listIndent, Stack<ListNestingState> test,
                PdfListItem item, ref float height, ref float y)
    {
        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult markerResult = null;
        PdfStringLayoutResult textResult = null;
        float listTextIndent = list.TextIndent;
        // height holds the previous item's height on entry, so the top follows directly below it.
        float top = height + y;
        float left = listIndent + x;
        float textHeight = 0f;
        float markerHeight = 0f;
        SizeF textSize = size;
        string text = item.Text;
        string markerText = null;

        // Item styles override the inherited ones only for this item, without changing the fields.
        PdfBrush itemBrush = brush;
        if (item.Brush != null)
            itemBrush = item.Brush;
        PdfPen itemPen = pen;
        if (item.Pen != null)
            itemPen = item.Pen;
        PdfFontBase itemFont = listFont;
        if (item.Font != null)
            itemFont = item.Font;
        PdfStringFormat itemFormat = stringFormat;
        if (item.StringFormat != null)
            itemFormat = item.StringFormat;

        // Only enforced when drawing to a page; direct canvas drawing with an empty size skips it.
        if ((size.Width <= 0f || size.Width < itemFont.Size) && currentPage != null)
            throw new Exception("The layout area is too small to draw the list item.");

        // Remaining page height shrinks by the previous item's height.
        size.Height -= height;
        PdfMarkerBase marker;
        if (list is PdfList)
            marker = (list as PdfList).Marker;
        else
            marker = (list as PdfSortedList).Marker;

        // On a resumed item, only the leftover text and marker text from the previous page are
        // drawn.
        if (state.PageEnded)
        {
            text = state.RemainingText;
            markerText = state.RemainingMarkerText;
        }

        bool canDraw = true;
        // A custom-string marker that did not fit earlier is continued from its own leftover text.
        if (markerText != null && marker is PdfMarker
            && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            markerResult = layouter.Layout(markerText, GetValidFont(marker, item), GetValidFormat(marker, item), size);
            left += markerResult.ActualSize.Width;
            state.MarkerWidth = markerResult.ActualSize.Width;
            markerHeight = markerResult.ActualSize.Height;
        }
        else
        {
            markerResult = GetStringLayoutResult(listItemNum, list, test, item);
            // A null result means an image or template marker, sized as a square of the font size.
            if (markerResult == null)
            {
                PdfMarker unorderedMarker = marker as PdfMarker;
                left += unorderedMarker.Size.Width;
                state.MarkerWidth = unorderedMarker.Size.Width;
                markerHeight = unorderedMarker.Size.Height;
                if (currentPage != null)
                    canDraw = markerHeight < size.Height;
            }
            else
            {
                if (list is PdfSortedList)
                {
                    // Sorted lists use the shared number column width so all item texts line up.
                    left += textIndent;
                    state.MarkerWidth = textIndent;
                }
                else
                {
                    left += markerResult.ActualSize.Width;
                    state.MarkerWidth = markerResult.ActualSize.Width;
                }
                markerHeight = markerResult.ActualSize.Height;
                if (currentPage != null)
                    canDraw = markerHeight < size.Height;
                if (markerResult.Empty)
                    canDraw = false;
            }
        }
        // markerText is null unless resuming, so on an item's first attempt canDraw always ends up
        // true here.
        if (markerText == null || markerText == string.Empty)
            canDraw = true;

        if (text != null && canDraw)
        {
            // Text width is the remaining width minus the marker and the item's text indent, or
            // the list's when the item sets none.
            textSize = size;
            textSize.Width -= state.MarkerWidth;
            if (item.TextIndent != 0f)
                textSize.Width -= item.TextIndent;
            else
                textSize.Width -= listTextIndent;

            if ((textSize.Width <= 0f || textSize.Width < itemFont.Size) && currentPage != null)
                throw new Exception("The layout area is too small to draw the list item.");

            float textX = left;
            // With right-to-left markers the marker comes after the text, so the text is moved
            // back by the marker width.
            if (marker.RightToLeft)
            {
                textX -= state.MarkerWidth;
                if (itemFormat != null
                    && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                    textX -= listIndent;
            }
            else
            {
                if (item.TextIndent != 0f)
                    textX += item.TextIndent;
                else
                    textX += listTextIndent;
            }

            // Without a page, alignment is forced to left on a clone, so the shared format object
            // keeps its setting.
            if (currentPage == null && itemFormat != null)
            {
                itemFormat = (PdfStringFormat)itemFormat.Clone();
                itemFormat.Alignment = PdfTextAlignment.Left;
            }

            textResult = layouter.Layout(text, itemFont, itemFormat, textSize);
            RectangleF rect = new RectangleF(textX, top, textSize.Width, textSize.Height);
            graphics.DrawStringLayoutResult(textResult, itemFont, itemPen, itemBrush, rect, itemFormat);
            y = top;
            textHeight = textResult.ActualSize.Height;
        }

        // The item takes the taller of its text and its marker.
        if (textHeight < markerHeight)
            height = markerHeight;
        else
            height = textHeight;

        // A page break is needed if text or marker text did not fit or the marker could not be
        // drawn.
        bool needsNextPage = (textResult != null && !IsEmptyText(textResult.Remainder))
            || (markerResult != null && !IsEmptyText(markerResult.Remainder))
            || !canDraw;

        if (needsNextPage)
        {
            // The next page starts at its top, so y, height and the bounds' top are all reset to
            // 0.
            y = 0f;
            height = 0f;
            if (textResult != null)
            {
                state.RemainingText = textResult.Remainder;
                // If none of the text fit, canDraw is cleared so the marker is not drawn on this
                // page either.
                if (textResult.Remainder == item.Text)
                    canDraw = false;
            }
            else if (canDraw)
            {
                state.RemainingText = null;
            }
            else
            {
                // Nothing was laid out and the marker did not fit, so the whole item moves to the
                // next page.
                state.RemainingText = item.Text;
            }

            if (markerResult != null)
                state.RemainingMarkerText = markerResult.Remainder;
            else
                state.RemainingMarkerText = null;

            state.PageEnded = true;
            state.Y = 0f;
            bounds.Y = 0f;
        }
        else
        {
            state.PageEnded = false;
        }

        // TextX is where the marker ends, since markers are drawn to its left; for left 30, width
        // 200 and text width 80, Center gives 90 and Right gives 150.
        if (textResult != null)
        {
            state.TextX = left;
            if (itemFormat != null)
            {
                switch (itemFormat.Alignment)
                {
                    case PdfTextAlignment.Center:
                        state.TextX = left + textSize.Width / 2f - textResult.ActualSize.Width / 2f;
                        break;
                    case PdfTextAlignment.Right:
                        state.TextX = left + textSize.Width - textResult.ActualSize.Width;
                        break;
                }
            }
            if (marker.RightToLeft)
            {
                state.TextX += textResult.ActualSize.Width;
                if (item.TextIndent != 0f)
                    state.TextX += item.TextIndent;
                else
                    state.TextX += listTextIndent;
                if (itemFormat != null
                    && (itemFormat.Alignment == PdfTextAlignment.Right || itemFormat.Alignment == PdfTextAlignment.Center))
                    state.TextX -= listIndent;
            }
        }

        // Custom-string markers are drawn every pass where a result exists, including continuation
        // pages.
        if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
        {
            if (markerResult != null)
            {
                DrawMarker(list, item, markerResult, top, state.TextX);
                state.IsMarkerDrawn = true;
                state.MarkerWidth = markerResult.ActualSize.Width;
            }
            return;
        }

        // Other markers are drawn once per item; IsMarkerDrawn stays set across a page break.
        if (canDraw && !state.IsMarkerDrawn)
        {
            state.IsMarkerDrawn = DrawMarker(list, item, markerResult, top, state.TextX);
            if (list is PdfSortedList)
                state.MarkerWidth = markerResult.ActualSize.Width;
            else
                state.MarkerWidth = (marker as PdfMarker).Size.Width;
        }
    }

    /// <summary>
    /// Treats null as empty, so a missing remainder means everything fit.
    /// </summary>
    private static bool IsEmptyText(string text)
    {
        if (text != null)
            return text == string.Empty;
        return true;
    }

    private void CallBeginItemLayout(PdfListItem item, PdfPageBase page)
    {
        BeginItemLayoutEventArgs beginEo = new BeginItemLayoutEventArgs(item, page);
        this.CurrentList.RaiseBeginItemLayout(beginEo);
    }

    private void CallEndItemLayout(PdfListItem item, PdfPageBase page)
    {
        EndItemLayoutEventArgs endEo = new EndItemLayoutEventArgs(item, page);
        this.CurrentList.RaiseEndItemLayout(endEo);
    }

    /// <summary>
    /// Raised only when the root list enables the event and a page exists; otherwise returns null.
    /// </summary>
    private ListEndPageLayoutEventArgs CallEndPageLayout(RectangleF bounds, PdfPageBase nextPage, PdfListBase list)
    {
        ListEndPageLayoutEventArgs retLayoutResult = null;
        if (this.CurrentList.RaiseEndPageLayout && nextPage != null)
        {
            PdfLayoutResult result = new PdfLayoutResult(nextPage, bounds);
            retLayoutResult = new ListEndPageLayoutEventArgs(result, list);
            this.CurrentList.OnEndPageLayout(retLayoutResult);
        }
        return retLayoutResult;
    }

    /// <summary>
    /// A handler may cancel and replace the bounds; once one runs, paginate bounds from the layout
    /// format are no longer applied.
    /// </summary>
    private bool CallBeginPageLayout(RectangleF bounds, PdfPageBase nextPage, PdfListBase list)
    {
        bool cancel = false;
        if (this.CurrentList.RaiseBeginPageLayout && nextPage != null)
        {
            ListBeginPageLayoutEventArgs beginArgs = new ListBeginPageLayoutEventArgs(bounds, nextPage, list);
            this.CurrentList.OnBeginPageLayout(beginArgs);
            cancel = beginArgs.Cancel;
            this.bounds = beginArgs.Bounds;
            this.isIgnoreCheckLength = false;
        }
        return cancel;
    }

    /// <summary>
    /// Sorted lists get the full hierarchical number text fitted into the number column; other
    /// lists get their symbol or custom text.
    /// </summary>
    private PdfStringLayoutResult GetStringLayoutResult(int listItemNum, PdfListBase list, Stack<ListNestingState> test, PdfListItem item)
    {
        if (list is PdfSortedList)
            return GetStringLayoutResult(list, item, listItemNum, test, false);
        SizeF markerSize = SizeF.Empty;
        return GetStringLayoutResult(list, item, ref markerSize);
    }

    /// <summary>
    /// Lays out the unordered marker and updates marker.Size; image and template styles return null
    /// and get a square size, e.g. 12x12 for a 12pt font.
    /// </summary>
    private PdfStringLayoutResult GetStringLayoutResult(PdfListBase list, PdfListItem item, ref SizeF markerSize)
    {
        PdfMarker marker = (list as PdfList).Marker;
        PdfStringLayoutResult result = null;
        PdfFontBase markerTextFont = GetValidFont(marker, item);
        PdfStringFormat format = GetValidFormat(marker, item);
        PdfStringLayouter layouter = new PdfStringLayouter();

        switch (marker.Style)
        {
            case PdfUnorderedMarkerStyle.CustomString:
                result = layouter.Layout(marker.Text, markerTextFont, format, size);
                break;
            case PdfUnorderedMarkerStyle.CustomImage:
                markerSize = new SizeF(markerTextFont.Size, markerTextFont.Size);
                marker.Size = markerSize;
                break;
            case PdfUnorderedMarkerStyle.CustomTemplate:
                markerSize = new SizeF(markerTextFont.Size, markerTextFont.Size);
                marker.Size = markerSize;
                break;
            default:
                // Built-in symbols are measured with the ZapfDingbats font at the chosen font's
                // size.
                PdfFont fontOriginal = new PdfFont(PdfFontFamily.ZapfDingbats, markerTextFont.Size);
                result = layouter.Layout(marker.GetSymbolText(), fontOriginal, null, size);
                marker.Size = result.ActualSize;
                // The pen width is added on both sides after marker.Size is set, e.g. 8x10 with a
                // 1pt pen reports 10x12.
                if (marker.Pen != null)
                {
                    result.actualSize = new SizeF(
                        result.ActualSize.Width + 2f * marker.Pen.Width,
                        result.ActualSize.Height + 2f * marker.Pen.Width);
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds number text plus suffix, prefixing parent numbers when hierarchy is on; measureOnly
    /// lays out with the full width and the unchanged format.
    /// </summary>
    private PdfStringLayoutResult GetStringLayoutResult(PdfListBase list, PdfListItem item, int index, Stack<ListNestingState> test, bool measureOnly)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker sortedListMarker = sortedList.Marker;
        sortedListMarker.CurrentIndex = index;
        string text = string.Empty;

        // With the None style the own text is empty, though parent prefixes may still be added.
        if (sortedList.Marker.Style != PdfNumberStyle.None)
            text = string.Concat(sortedList.Marker.GetNumber(), sortedList.Marker.Suffix);

        if (sortedList.MarkerHierarchy)
        {
            // The stack array lists the innermost parent first, so each prefix is placed in front:
            // parent "2", delimiter ".", own "3" gives "2.3".
            ListNestingState[] states = test.ToArray();
            for (int i = 0; i < states.Length; i++)
            {
                ListNestingState parentState = states[i];
                PdfSortedList parentList = parentState.GetList() as PdfSortedList;
                // The chain stops at a parent that is not sorted or shows no numbers.
                if (parentList == null || parentList.Marker.Style == PdfNumberStyle.None)
                    break;
                text = string.Concat(parentState.GetNumberText(), parentList.Marker.Delimiter, text);
                // A parent without hierarchy contributes its number but ends the chain.
                if (!parentList.MarkerHierarchy)
                    break;
            }
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfFontBase font = GetValidFont(sortedListMarker, item);
        PdfStringFormat sortedListFromat = GetValidFormat(sortedListMarker, item);
        SizeF numberSize = new SizeF(size.Width, size.Height);
        if (!measureOnly)
        {
            // When drawing, the number is fitted into the shared column width and aligned within
            // it.
            numberSize.Width = textIndent;
            sortedListFromat = SetInternalStringFormatStyles(sortedListMarker, sortedListFromat);
        }
        return layouter.Layout(text, font, sortedListFromat, numberSize);
    }

    /// <summary>
    /// Always returns a new format so the marker's or item's own object is never changed.
    /// </summary>
    private PdfStringFormat SetInternalStringFormatStyles(PdfOrderedMarker marker, PdfStringFormat format)
    {
        if (format != null)
            format = (PdfStringFormat)format.Clone();
        else
            format = new PdfStringFormat();

        // Without a marker-specific format, numbers are right-aligned against the text, or
        // left-aligned for right-to-left.
        if (marker.StringFormat == null)
        {
            format.Alignment = PdfTextAlignment.Right;
            if (marker.RightToLeft)
                format.Alignment = PdfTextAlignment.Left;
        }

        // Without a page, left alignment overrides the choice above.
        if (currentPage == null && format != null)
        {
            format = (PdfStringFormat)format.Clone();
            format.Alignment = PdfTextAlignment.Left;
        }
        return format;
    }

    /// <summary>
    /// When the list font is taller than the marker, the marker is moved down to centre it: font 12
    /// and height 8 move it by 2.
    /// </summary>
    private bool DrawMarker(PdfListBase list, PdfListItem item, PdfStringLayoutResult result, float y, float x)
    {
        if (list.Font != null && result != null && list.Font.Size > result.actualSize.Height)
        {
            y += list.Font.Size / 2f - result.actualSize.Height / 2f;
            result.actualSize.Height += y;
        }

        if (list is PdfSortedList)
            LayoutTextNumberMarker(list, result, item, x, y);
        else
            LayoutMarker(list, result, item, x, y);
        return true;
    }

    /// <summary>
    /// Draws an unordered marker so it ends at x; always returns null.
    /// </summary>
    private PdfStringLayoutResult LayoutMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfList unorderedList = list as PdfList;
        PdfMarker marker = unorderedList.Marker;
        PdfFontBase unicodeFont = GetValidFont(marker, item);
        PdfPen pen = GetValidPen(marker, item);
        PdfBrush brush = GetValidBrush(marker, item);
        PdfStringFormat format = GetValidFormat(marker, item);

        if (result != null)
        {
            PointF point = new PointF(x - result.ActualSize.Width, y);
            marker.Size = result.ActualSize;
            if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
            {
                RectangleF layoutRectangle = new RectangleF(point, result.ActualSize);
                graphics.DrawStringLayoutResult(result, unicodeFont, pen, brush, layoutRectangle, format);
            }
            else
            {
                // Built-in symbols are drawn with ZapfDingbats at the resolved font size.
                marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, unicodeFont.Size);
                marker.Draw(graphics, point, brush, pen);
            }
        }
        else
        {
            // Image and template markers are drawn as a square of the font size ending at x.
            marker.Size = new SizeF(unicodeFont.Size, unicodeFont.Size);
            PointF point2 = new PointF(x - unicodeFont.Size, y);
            marker.Draw(graphics, point2, brush, pen);
        }
        return null;
    }

    private PdfStringLayoutResult LayoutTextNumberMarker(PdfListBase list, PdfStringLayoutResult result, PdfListItem item, float x, float y)
    {
        PdfSortedList sortedList = list as PdfSortedList;
        PdfOrderedMarker sortedListMarker = sortedList.Marker;
        PdfFontBase font = GetValidFont(sortedListMarker, item);
        PdfStringFormat format = GetValidFormat(sortedListMarker, item);
        PdfPen pen = GetValidPen(sortedListMarker, item);
        PdfBrush brush = GetValidBrush(sortedListMarker, item);
        // The number is drawn in a box textIndent wide that ends at the text start.
        PointF point2 = new PointF(x - textIndent, y);
        RectangleF layoutRectangle = new RectangleF(point2, result.ActualSize);
        layoutRectangle.Width = textIndent;
        format = SetInternalStringFormatStyles(sortedListMarker, format);
        graphics.DrawStringLayoutResult(result, font, pen, brush, layoutRectangle, format);
        return result;
    }

    /// <summary>
    /// Resolution order is marker, then item, then current list font; the result is written back to
    /// the marker, so later items reuse it.
    /// </summary>
    private PdfFontBase GetValidFont(PdfMarkerBase marker, PdfListItem item)
    {
        PdfFontBase font = marker.Font;
        if (font == null)
        {
            font = item.Font;
            if (font == null)
                font = listFont;
        }
        marker.Font = font;
        return font;
    }

    /// <summary>
    /// Resolution order is marker, then item, then current list format.
    /// </summary>
    private PdfStringFormat GetValidFormat(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.StringFormat != null)
            return marker.StringFormat;
        if (item.StringFormat != null)
            return item.StringFormat;
        return stringFormat;
    }

    /// <summary>
    /// Resolution order is marker, then item, then current list pen.
    /// </summary>
    private PdfPen GetValidPen(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.Pen != null)
            return marker.Pen;
        if (item.Pen != null)
            return item.Pen;
        return pen;
    }

    /// <summary>
    /// Resolution order is marker, then item, then current list brush.
    /// </summary>
    private PdfBrush GetValidBrush(PdfMarkerBase marker, PdfListItem item)
    {
        if (marker.Brush != null)
            return marker.Brush;
        if (item.Brush != null)
            return item.Brush;
        return brush;
    }
}
